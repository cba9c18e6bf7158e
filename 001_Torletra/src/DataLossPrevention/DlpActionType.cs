/*
 * Bit flags for DLP actions. Each base action owns one power of two from 1 to 32768, so several
 * can be combined in one value; for example, Warn | Encrypt = 6. The aliases reuse those same
 * bits.
 */
using System;

namespace Torletra.DataLossPrevention
{
    [Flags]
    public enum DlpActionType
    {
        /// <summary>
        /// Empty is zero, so HasFlag(Empty) is true for every value, and a test against Empty must
        /// use equality.
        /// </summary>
        Empty = 0,
        Ignore = 1,
        Warn = 2,
        Encrypt = 4,

        AddTo = 8,
        AddCc = 16,
        AddBcc = 32,
        StripAttachments = 64,
        AddContent = 128,
        DisableForwarding = 256,
        Expire = 512,
        NoAuth = 1024,
        IsManaged = 2048,
        IsWatermark = 4096,
        IsPreventDownload = 8192,
        IsPersistentProtection = 16384,
        Block = 32768,

        // The add-in's names for the same actions.
        Prompt = Warn,
        coach = Warn,
        /// <summary>
        /// EncryptUi and EncryptTenant both equal Encrypt, so a stored value cannot tell the two
        /// apart.
        /// </summary>
        EncryptUi = Encrypt,
        EncryptTenant = Encrypt,
        add_to = AddTo,
        add_cc = AddCc,
        add_bcc = AddBcc,
        strip_attachments = StripAttachments,
        add_content = AddContent,
        PolicyDenyForward = DisableForwarding,
        PolicyRequireExpiration = Expire,
        PolicyRequireExplicitAuth = NoAuth,
        PolicyApplyManagedWatermark = IsManaged,
        PolicyApplyEmbeddedWatermark = IsWatermark,
        PolicyDenyDownload = IsPreventDownload,
        PolicyPersistentProtection = IsPersistentProtection
    }
}
