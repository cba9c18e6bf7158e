/*
 * Models one user's settings, serialized to and from JSON with Json.NET: a settings bundle plus
 * locally held values such as a PEM key, a fingerprint, a search key and proxy settings. Most
 * members are JsonIgnore views into that bundle, so they are derived rather than stored. Each view
 * falls back to a default, mostly false, empty or OFF, when any link in the bundle chain is null.
 * The constructor seeds a bundle and an empty history list so the views have something to read.
 * The smaller classes hold per-draft state and a pairing of user id, raw JSON and settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Torletra.Archiving;
using Torletra.DataLossPrevention;
using Torletra.Interfaces;
using Torletra.Util;
using QuareNex.v2.Data;
using Attribute = QuareNex.v2.Data.Attribute;

namespace Torletra.Json.Outlook
{
	public class UserSettingsOutlook
	{
		/// <summary>
		/// Not serialized. A volatile flag plus an initially unsignaled event lets other threads
		/// read the update status without locking and block on the event.
		/// </summary>
		[JsonIgnore]
		public volatile bool PrivateKeyUpdating = false;

		[JsonIgnore]
		public ManualResetEvent PrivateKeyUpdatingEvent = new ManualResetEvent(false);


		/// <summary>
		/// Runs LoadDefaults so that a new instance, including one Json.NET creates before filling
		/// properties, already has a bundle with a platform name and an empty list of previous
		/// bundles.
		/// </summary>
		public UserSettingsOutlook()
		{
			LoadDefaults();
		}

		[JsonProperty("isAlias")]
		public bool IsAlias { get; set; }

		[JsonProperty("PemEncodedPrivateKey")]
		public string PemEncodedPrivateKey { get; set; }

		# region UserSettingsBundle

		/// <summary>
		/// Publicly settable and may be replaced with null, which is why every view below reads it
		/// with null-conditional access.
		/// </summary>
		[JsonProperty("userSettingsBundle")]
		public UserSettingsBundle UserSettingsBundle { get; set; }

		/// <summary>
		/// Private setter; LoadDefaults sets it to an empty list, and ActivationLinks iterates it
		/// treating null as empty.
		/// </summary>
		[JsonProperty("previousUserSettingsBundles")]
		public List<UserSettingsBundle> PreviousUserSettingsBundles { get; private set; }

		[JsonIgnore]
		public JObject DataLossPreventionJson
		{
			get { return UserSettingsBundle?.DLP; }
		}

		public DlpBundle DataLossPrevention { get; set; }

		/// <summary>
		/// A null DLP bundle, a null rule list or a null rule all count as not enabled. A rule
		/// counts only when isEnabled is exactly true.
		/// </summary>
		[JsonIgnore]
		public bool HasAnyDlpRulesEnabled
		{
			get
			{
				// force this to compare to true since a ? is present...
				return DataLossPrevention?.Rules?.Any(r => r?.definition?.isEnabled == true) == true;
			}
		}

		[JsonProperty("configuration")]
		public Configuration Configuration { get; set; }

		[JsonProperty("attributes")]
		public virtual List<Attribute> Attributes { get; set; }

		/// <summary>
		/// Matches an attribute whose key ends in :alias and whose value is a string equal to the
		/// address, with both tests ignoring case. For example, key org:alias with value ABC
		/// matches abc. A null Attributes list gives false.
		/// </summary>
		public bool HasAlias(string aliasSmtpAddress)
		{
			return Attributes?.Any(a => a?.Key?.EndsWith(":alias", StringComparison.OrdinalIgnoreCase) == true && string.Compare((a?.Value?.Value as string), aliasSmtpAddress, StringComparison.OrdinalIgnoreCase) == 0) == true;
		}

		/// <summary>
		/// Same test as HasAlias, but with the :group key suffix.
		/// </summary>
		public bool HasGroup(string groupSmtpAddress)
		{
			return Attributes?.Any(a => a?.Key?.EndsWith(":group", StringComparison.OrdinalIgnoreCase) == true && string.Compare((a?.Value?.Value as string), groupSmtpAddress, StringComparison.OrdinalIgnoreCase) == 0) == true;
		}

		[JsonIgnore]
		public byte[] SearchKeyBytes
		{
			// Gives null instead of an empty array when SearchKey is null or empty, and converts
			// afresh on each read.
			get
			{
				return !string.IsNullOrEmpty(SearchKey) ? Utils.StringToByteArray(SearchKey) : null;
			}
		}

		[JsonProperty("searchKey")]
		public string SearchKey { get; set; }

		[JsonProperty("displayAttachmentsInline")]
		public bool DisplayAttachmentsInline { get; set; }

		[JsonIgnore]
		public string UserId
		{
			get { return UserSettingsBundle?.AppIdBundle?.UserId ?? string.Empty; }
		}

		public string EmailActivationResponseUserId { get; set; }
		# endregion

		# region UserSettingsBundle.Permissions

		/// <summary>
		/// This and the permission views below return false when the bundle, its Permissions or the
		/// flag itself is null.
		/// </summary>
		[JsonIgnore]
		public bool CanCreatePolicies
		{
			get { return UserSettingsBundle?.Permissions?.canCreatePolicies ?? false; }
		}

		[JsonIgnore]
		public bool CanUseTorletra
		{
			get { return UserSettingsBundle?.Permissions?.canUseTorletra ?? false; }
		}

		[JsonIgnore]
		public bool CanCreateNoAuthPolicies
		{
			get { return UserSettingsBundle?.Permissions?.canCreateNoAuthPolicies ?? false; }
		}

		[JsonIgnore]
		public bool CanToggleNoAuth
		{
			get { return UserSettingsBundle?.Permissions?.canToggleNoAuth ?? false; }
		}

		[JsonIgnore]
		public bool CanSearchEncryptedEmails
		{
			get { return UserSettingsBundle?.Permissions?.canSearchEncryptedEmails ?? false; }
		}

		[JsonIgnore]
		public bool CanIndexEncryptedEmails
		{
			get { return UserSettingsBundle?.Permissions?.canIndexEncryptedEmails ?? false; }
		}

		[JsonIgnore]
		public bool CanUseExpandedWatermarking
		{
			get { return UserSettingsBundle?.Permissions?.canUseExpandedWatermarking ?? false; }
		}

		[JsonIgnore]
		public bool CanTogglePfp
		{
			get { return UserSettingsBundle?.Permissions?.canTogglePfp ?? false; }
		}

		[JsonIgnore]
		public bool UseAttachmentsV2
		{
			get { return UserSettingsBundle?.Permissions?.useAttachmentsV2 ?? false; }
		}

		[JsonIgnore]
		public bool HasSearchKey
		{
			get { return UserSettingsBundle?.HasSearchKey ?? false; }
		}
		[JsonIgnore]
		public OrgPublicKey OrgPublicKey
		{
			get { return UserSettingsBundle?.OrgPublicKey; }
		}

		[JsonIgnore]
		public OrgType OrgType
		{
			get
			{
				// Lower-cases and trims before matching, so " Office365 " gives OFFICE_365. A null
				// or unlisted value gives UNKNOWN.
				switch (UserSettingsBundle?.OrgType?.ToLower()?.Trim())
				{
					case "google-apps":
						return OrgType.GOOGLE_APPS;

					case "office365":
						return OrgType.OFFICE_365;
					case "ad-hoc":
						return OrgType.AD_HOC;
					default:
						return OrgType.UNKNOWN;
				}
			}
		}

		[JsonIgnore]
		public bool EnumerateGroupsAndLists
		{
			get
			{
				// True for AD_HOC and UNKNOWN, false for the other two org types.
				return (OrgType != OrgType.OFFICE_365 && OrgType != OrgType.GOOGLE_APPS);
			}
		}

		[JsonIgnore]
		public bool MessageIntegrityShowMetadataValidationUI
		{
			get { return UserSettingsBundle?.Permissions?.messageIntegrityShowMetadataValidationUI ?? false; }
		}

		[JsonIgnore]
		public string AppId
		{
			get { return UserSettingsBundle?.AppIdBundle?.AppId ?? string.Empty; }
		}

		[JsonIgnore]
		public bool SendUsageData
		{
			// Unlike the permission flags, this defaults to true when the preferences or the value
			// are missing.
			get { return UserSettingsBundle?.Preferences?.SendUsageData ?? true; }
		}

		private SecureMode ParseSecureModeString(string str)
		{
			// Matching is case-sensitive, which is why both callers lower-case first. Null or any
			// other text gives OFF.
			switch (str)
			{
				case "off":
					return SecureMode.OFF;
				case "on":
					return SecureMode.ON;
				case "sticky":
					return SecureMode.STICKY;
				default:
					return SecureMode.OFF;
			}
		}

		/// <summary>
		/// The org default wins unless the org allows an override; only then is the user's
		/// preference used. The org value is lower-cased before parsing.
		/// </summary>
		[JsonIgnore]
		public SecureMode SecureMode
		{
			// For example, an org default of Sticky with override false gives STICKY whatever the
			// user chose. With no OrgSettings at all, the user's preference decides.
			get
			{
				OrgSettings orgSettings = UserSettingsBundle?.OrgSettings;

				if (orgSettings != null && !orgSettings.DefaultTorletraStateOverride)
					return ParseSecureModeString(orgSettings.DefaultTorletraState?.ToLower());

				return ParseSecureModeString(UserSettingsBundle?.Preferences?.SecureMode?.ToLower());
			}
		}

		[JsonIgnore]
		public bool NoAuthDefaultValue
		{
			get { return UserSettingsBundle?.Preferences?.NoAuthDefaultValue.HasValue == true ? (UserSettingsBundle?.Preferences?.NoAuthDefaultValue ?? false) : false; }
		}

		[JsonIgnore]
		public string State
		{
			get { return UserSettingsBundle?.AppIdBundle != null ? UserSettingsBundle.AppIdBundle.State : string.Empty; }
			// Writes are silently dropped when there is no AppIdBundle, so setting State and then
			// reading it can still give an empty string.
			set { if (UserSettingsBundle?.AppIdBundle != null) UserSettingsBundle.AppIdBundle.State = value; }
		}

		[JsonIgnore]
		public bool IsActive
		{
			get { return string.Compare(State, "active", StringComparison.OrdinalIgnoreCase) == 0; }
		}

		[JsonIgnore]
		public string WelcomeMessage
		{
			get { return UserSettingsBundle?.Preferences?.PersonalIntro?.Replace("\n", "\r\n") ?? string.Empty; }
		}
		# endregion

		public string TemplateUri { get; set; }

		public List<EmailActivationLink> ActivationLinks
		{
			get
			{
				// Builds a new list on each read: the current bundle's link first, then each
				// previous bundle's link in list order, skipping null bundles and null links.
				// Changing the returned list changes no settings.
				List<EmailActivationLink> links = new List<EmailActivationLink>();
				if (UserSettingsBundle?.AppIdBundle?.EmailActivationLink != null)
					links.Add(UserSettingsBundle?.AppIdBundle.EmailActivationLink);

				foreach (UserSettingsBundle usb in PreviousUserSettingsBundles ?? Enumerable.Empty<UserSettingsBundle>())
				{
					if (usb?.AppIdBundle?.EmailActivationLink != null)
						links.Add(usb?.AppIdBundle.EmailActivationLink);
				}

				return links;
			}
		}

		[JsonProperty("PublicKeyFingerprint")]
		public string PublicKeyFingerprint { get; set; }

		#region Proxy

		[JsonProperty("Proxy")]
		public ProxySettings Proxy { get; set; }

		# endregion

		public override string ToString()
		{
			// The NULL text marks a missing AppIdBundle. When the bundle is present, null fields
			// print as empty text.
			if (UserSettingsBundle?.AppIdBundle != null)
				return "UserSettingsOutlook [appName = " + UserSettingsBundle?.AppIdBundle.Platform + "] [appId = " + UserSettingsBundle?.AppIdBundle.AppId + "] [userId = " + UserSettingsBundle?.AppIdBundle.UserId + "]";

			return "UserSettingsOutlook -- No AppIdBundle [appName = NULL] [appId = NULL] [userId = NULL]";
		}

		private void LoadDefaults()
		{
			// Only the platform is set; every other bundle part stays null, so the views return
			// their defaults until real settings replace this bundle.
			UserSettingsBundle = new UserSettingsBundle()
			{
				AppIdBundle = new AppIdBundle()
				{
					Platform = "Outlook_Desktop"
				}
			};

			PreviousUserSettingsBundles = new List<UserSettingsBundle>();
		}
	}

	public class MessageSettings
	{
		public MessageSettings()
		{

		}
		/// <summary>
		/// Initialized so the dictionary is not null on a new instance; each string key maps to one
		/// DraftState.
		/// </summary>
		public Dictionary<String, DraftState> TorletraONDraftState { get; set; } = new Dictionary<String, DraftState>();
	}

	public class DraftState
	{
		public DraftState()
		{

		}
		public Boolean IsTorletraON { get; set; }
		public DateTime LastSaveDate { get; set; }
	}

	/// <summary>
	/// UserId here is a stored string, not derived from a bundle as it is in UserSettingsOutlook.
	/// </summary>
	public class UserSettingsJson : IUserSettingsJson
	{
		public UserSettingsJson()
		{
		}
		public string UserId { get; set; }
		public string Json { get; set; }
		public UserSettingsOutlook SenderUserSetting { get; set; }
	}

}
