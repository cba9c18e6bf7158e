/*
 * Describes a data loss prevention action as a JSON-mapped record and builds the predefined set of
 * such actions from the DlpActionType enum. Create maps each known enum value to a fixed name,
 * audit text, description and display name, and GetAllDlpActions runs Create over every distinct
 * enum value to list them all. Type and ActionParams are kept out of JSON, so only the four string
 * fields travel through Newtonsoft serialization, and ToString reports just those two ignored
 * members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;

namespace Torletra.DataLossPrevention {

    /// <summary>
    /// This class represents the response from REST for dlpPolicy:get
    /// </summary>
    public class DlpAction {

        /// <summary>
        /// Identifier string; every action built by Create gets a value made of the "torletra:"
        /// prefix followed by an action key.
        /// </summary>
        [JsonProperty("name")]
        public string Name;

        /// <summary>
        /// Short text for the audit record of this action; values from Create differ from the
        /// display name, for example Warn yields "User Warned".
        /// </summary>
        [JsonProperty("auditAction")]
        public string AuditAction;

        [JsonProperty("description")]
        public string Description;

        /// <summary>
        /// Human-readable label; for the attachment and content cases Create uses past-tense
        /// wording such as "Removed attachments".
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName;

        /// <summary>
        /// Excluded from JSON, so a deserialized instance keeps the enum's default value here; only
        /// Create sets it from its argument.
        /// </summary>
        [JsonIgnore()]
        public DlpActionType Type;

        /// <summary>
        /// Also excluded from JSON and never set by Create, so it is null until a caller assigns
        /// it.
        /// </summary>
        [JsonIgnore()]
        public ActionParams ActionParams { get; set; }

        /// <summary>
        /// Prints only Type and ActionParams, one per line; for Create(DlpActionType.Warn) with no
        /// params the output is "type: Warn" then "actionParams: &lt;null&gt;", each ending in
        /// Environment.NewLine.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            // The G format gives the enum member name, or the number when the value matches no
            // named member.
            sb.AppendLine($"type: {Type:G}");
            sb.AppendLine($"actionParams: {ActionParams?.ToString() ?? "<null>"}");
            return sb.ToString();
        }

        /// <summary>
        /// Distinct collapses enum members that share an underlying value, since Enum.GetValues
        /// returns each of them and they would otherwise yield duplicate actions; if the enum holds
        /// a value with no case in Create, this call throws ArgumentOutOfRangeException rather than
        /// skipping it.
        /// </summary>
        public static List<DlpAction> GetAllDlpActions() => Enum.GetValues(typeof(DlpActionType)).Cast<DlpActionType>().Distinct().Select(Create).ToList();

        /// <summary>
        /// Create a DlpAction from a DlpActionType.
        /// </summary>
        public static DlpAction Create(DlpActionType type) {

            // Type is set before the switch so the returned object always matches the argument;
            // each case below fills only the four JSON string fields.
            DlpAction action = new DlpAction {Type = type};
            switch (type) {
                // The cases are fixed tables: the same input always yields the same strings, so
                // two calls give separate objects with equal field values.
                case DlpActionType.Empty:
                    action.Name = "torletra:Empty";
                    action.AuditAction = "Empty";
                    action.Description = "This is an empty action that does nothing.";
                    action.DisplayName = "Empty";
                    break;
                case DlpActionType.Ignore:
                    action.Name = "torletra:ignore";
                    action.AuditAction = "Violation Logged";
                    action.Description = "This action results in the violation being ignored. We will log this on the policy.";
                    action.DisplayName = "Ignore";
                    break;
                case DlpActionType.Warn:
                    action.Name = "torletra:warn";
                    action.AuditAction = "User Warned";
                    action.Description = "This action results in the user being warned about the violation; and being given the opportunity to encrypt; and/or modify the email prior to sending.";
                    action.DisplayName = "Warn";
                    break;
                case DlpActionType.Encrypt:
                    action.Name = "torletra:encrypt";
                    action.AuditAction = "Email Encrypted";
                    action.Description = "This action results in the email being encrypted.";
                    action.DisplayName = "Encrypt";
                    break;
                case DlpActionType.AddTo:
                    action.Name = "torletra:addTo";
                    action.AuditAction = "User added as recipient";
                    action.Description = "This action results in an email address being added to the email's To field.";
                    action.DisplayName = "Add To";
                    break;
                case DlpActionType.AddCc:
                    action.Name = "torletra:addCc";
                    action.AuditAction = "User CCed";
                    action.Description = "This action results in an email address being added to the email's CC field.";
                    action.DisplayName = "Add CC";
                    break;
                case DlpActionType.AddBcc:
                    action.Name = "torletra:addBcc";
                    action.AuditAction = "User BCCed";
                    action.Description = "This action results in an email address being added to the email's BCC field.";
                    action.DisplayName = "Add BCC";
                    break;
                case DlpActionType.StripAttachments:
                    action.Name = "torletra:stripAttachments";
                    action.AuditAction = "Attachment removed.";
                    action.Description = "This action results in any attachments being removed from the email.";
                    action.DisplayName = "Removed attachments";
                    break;
                case DlpActionType.AddContent:
                    action.Name = "torletra:addContent";
                    action.AuditAction = "Content added.";
                    action.Description = "This action results in content being added to the email body.";
                    action.DisplayName = "Content added";
                    break;
                case DlpActionType.DisableForwarding:
                    action.Name = "torletra:disableForwarding";
                    action.AuditAction = "Disable Forwarding";
                    action.Description = "This action results in the removal of the forwarding permission from the policy.";
                    action.DisplayName = "Disable Forwarding";
                    break;
                case DlpActionType.Expire:
                    action.Name = "torletra:expire";
                    action.AuditAction = "Expire";
                    action.Description = "This action results in addition of an expiration date to the policy. The autoExpireDuration value is an ISO-8601 string.";
                    action.DisplayName = "Expire";
                    break;
                case DlpActionType.NoAuth:
                    action.Name = "torletra:noAuth";
                    action.AuditAction = "One Click";
                    action.Description = "This action results in addition of an expiration date to the policy. The autoExpireDuration value is an ISO-8601 string.";
                    action.DisplayName = "One Click";
                    break;
                case DlpActionType.IsManaged:
                    action.Name = "torletra:isManaged";
                    action.AuditAction = "IsManaged";
                    action.Description = "All attachment policies will have the isManaged flag set.";
                    action.DisplayName = "IsManaged";
                    break;
                case DlpActionType.IsWatermark:
                    action.Name = "torletra:watermark";
                    action.AuditAction = "Watermark";
                    action.Description = "The policy will have watermarking enabled.";
                    action.DisplayName = "Watermark";
                    break;
                case DlpActionType.IsPreventDownload:
                    action.Name = "torletra:preventDownload";
                    action.AuditAction = "Prevent Download";
                    action.Description = "The policy will have prevent downloads enabled.";
                    action.DisplayName = "Prevent Download";
                    break;
                case DlpActionType.IsPersistentProtection:
                    action.Name = "torletra:persistentProtection";
                    action.AuditAction = "Persistent Protection";
                    action.Description = "The policy will have persistent protection enabled.";
                    action.DisplayName = "Persistent Protection";
                    break;
                case DlpActionType.Block:
                    action.Name = "torletra:block";
                    action.AuditAction = "Email Blocked";
                    action.Description = "This action results in the email not being sent until the violation is resolved.";
                    action.DisplayName = "Block";
                    break;
                default:
                    // Any value without a case, including a number cast to the enum that names no
                    // member, ends here instead of returning a half-filled action.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            return action;
        }

    } // end public class DlpAction {

}
