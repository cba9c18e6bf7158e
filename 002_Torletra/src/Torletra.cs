/*
 * Gathers enums and constants shared across the add-in. Six enums are Flags bit sets whose members
 * are mostly single bits combined with |. The others are plain value lists, some starting at fixed
 * non-zero numbers, and several contain aliases that share another member's value. Consts holds
 * strings and numbers that the compiler inlines at each use. These include property and permission
 * names, MAPI property tag URIs, and an Outlook search filter whose text depends on two other
 * constants.
 */
using System;

namespace Torletra
{
    
    /// <summary>
    /// Values run from 0x4001 and are all distinct; a new message needs a number not already taken
    /// here.
    /// </summary>
    internal enum AddinModuleMessages
    {
        RefreshExplorerFormVisibility = 0x4001,
        ActivateOnboarding = 0x4002,
        RefreshActiveExplorerForm = 0x4003,
        SendMessageQueued = 0x4004,
        SendMessageFinished = 0x4005,
        ProcessOfflineComposedMails = 0x4006,
        RunUpdate = 0x4007,
        RefreshUserSettings = 0x4008,
        RunDlpUpdate = 0x4009,
        RefreshDlpRules = 0x4010,
        InitMainThreadMapi = 0x4011,
        TitusCalling = 0x4012,
        ActivateOnboardingEmbedded = 0x4013
    }



    /// <summary>
    /// The <see cref="CaptureMailItemFlags"/> to pass to capture functions.
    /// </summary>
    [Flags]
    public enum CaptureMailItemFlags : uint
    {
        None = 0,
        /// <summary>
        /// Each member is one bit (1 &lt;&lt; n), so SenderSmtpAddress | Subject, which is 3,
        /// requests both fields.
        /// </summary>
        SenderSmtpAddress = 1 << 0,
        Subject = 1 << 1,
        HtmlBody = 1 << 2,
        Recipients = 1 << 3,
        Attachments = 1 << 4,
        TextBody = 1 << 5,
        AttachmentCount = 1 << 6,
        AttachmentExtensions = 1 << 7,
        /// <summary>
        /// All sets all 32 bits, including bits no member names, so HasFlag on All is true for any
        /// flag, even one added later.
        /// </summary>
        All = 0xffffffff,
    }

    /// <summary>
    /// Flags to determine what kind of recipient it is.
    /// </summary>
    [Flags]
    public enum CapturedRecipientType
    {
        /// <summary>
        /// Unknown is 0. Other values may combine bits, for example To | Cc is 6 for a recipient in
        /// both lists.
        /// </summary>
        Unknown = 0,
        Originator = 1 << 0,
        To = 1 << 1,
        Cc = 1 << 2,
        Bcc = 1 << 3
    }


    [Flags]
    public enum ComposeType
    {
        /// <summary>
        /// New is 0, so HasFlag(New) is true for every value; test for New with == instead.
        /// </summary>
        New = 0x0,
        Reply = 0x1,
        Replyall = 0x2,
        Forward = 0x4
    }
    
    

    /// <summary>
    /// Backed by a byte, so only eight bits exist; the members use the low four.
    /// </summary>
    [Flags]
    internal enum DeliveryFlags : byte
    {
        fqUpload = 0x01,
        fqDownload = 0x02,
        /// <summary>
        /// 0x03 is fqUpload | fqDownload. With the separate async bit, 0x0B requests both
        /// directions asynchronously.
        /// </summary>
        fqUploadDownload = 0x03,

        fqShowProgress = 0x04,

        fqAsync = 0x08,
    }



    /// <summary>
    /// Various checkboxes for what we should ping against.
    /// </summary>
    [Flags]
    public enum InternetCheckOptions : uint
    {
        NONE = 0x0,
        WWWGOOGLE = 0x1,
        WWWVIRTRU = 0x2,
        ACM = 0x4,
        ACCOUNTS = 0x8,
        UNUSED = 0x10,
        PING8888 = 0x20,
        PING8844 = 0x40,
        /// <summary>
        /// ALL sets every bit, so each option, including any unnamed bit, tests as enabled; NONE
        /// enables none.
        /// </summary>
        ALL = 0xffffffff
    }
    
    /// <summary>
    /// Not a bit set: BCC's 3 equals To | CC numerically, so types are compared by equality.
    /// </summary>
    internal enum MAPIRecipientType
    {
        To = 0x01,
        CC = 0x02,
        BCC = 0x03
    }

    /// <summary>
    /// Higher enum values means they're larger.
    /// </summary>
    internal enum RibbonImageSize
    {
        /// <summary>
        /// Small is 0, so it is the default size.
        /// </summary>
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// Constants for the file names of the images we use.
    /// </summary>
    internal static class RibbonImageConsts
    {
        /// <summary>
        /// Each constant is an underscore and a number, appended to an image file name to form the
        /// name of one size variant.
        /// </summary>
        public const string s16  = "_16";
        public const string s20  = "_20";
        public const string s24  = "_24";
        public const string s32  = "_32";
        public const string s40  = "_40";
        public const string s48  = "_48";
        public const string s64  = "_64";
        public const string s80  = "_80";
        public const string s96  = "_96";
        public const string s128 = "_128";
        public const string s160 = "_160";
        public const string s192 = "_192";
    }

    /// <summary>
    /// Pending is 0, so a newly defaulted state reads as Pending.
    /// </summary>
    public enum SecureMessageState
    {
        Pending,
        Processing,
        Canceled,
        Faulted,
        Completed
    }



    /// <summary>
    /// These should specify image names as used internally.
    /// </summary>
    internal enum TorletraImageNames
    {
        /// <summary>
        /// Revoke is 0 and each following member counts up by one, so ExpandedWatermarking is 19.
        /// </summary>
        Revoke,
        Enable,
        Print,
        PersonalIntro,
        Off,
        On,
        Expiration,
        DisableForward,
        SendSecure,
        Version,
        AuthorizeAccounts,
        AboutTorletra,
        Dashboard,
        Tutorials,
        TorletraFilter,
        DebugLog,
        NoAuth,
        WatermarkedPdf,
        PersistentProtection,
        ExpandedWatermarking,

        // The send-secure button's pictures: its on and off states.
        SendSecureOn = On,
        /// <summary>
        /// SendSecureOff and ComposeIconOff equal Off (4), and ComposeIconOn equals On (5). With
        /// duplicate values, ToString may return any of the names sharing a value. Renumbering Off
        /// or On also moves these aliases.
        /// </summary>
        SendSecureOff = Off,
        ComposeIconOn = On,
        ComposeIconOff = Off
    }

    /// <summary>
    /// These are behaviors we support to be turned on / off through COM.
    /// </summary>
    [Flags]
    public enum UIOptions :
        uint
    {
        /// <summary>
        /// None is 0; each other member is one bit, from AutoActivation at bit 0 to Flag32 at bit
        /// 31.
        /// </summary>
        None = 0,
        AutoActivation = 1 << 0,
        SetLockIconOnTdfMailItems = 1 << 1,
        AutoSendSecureButtonOn = 1 << 2,
        AutoUpdates = 1 << 3,
        ScanAllStoresDuringActivation = 1 << 4,
        ScanSubFoldersDuringActivation = 1 << 5,
        FixBlankMessages = 1 << 6,
        /// <summary>
        /// Flag8 through Flag32 are named by their one-based position: FlagN is bit N - 1.
        /// </summary>
        Flag8 = 1 << 7,
        Flag9 = 1 << 8,
        Flag10 = 1 << 9,
        Flag11 = 1 << 10,
        Flag12 = 1 << 11,
        Flag13 = 1 << 12,
        Flag14 = 1 << 13,
        Flag15 = 1 << 14,
        Flag16 = 1 << 15,
        Flag17 = 1 << 16,
        Flag18 = 1 << 17,
        Flag19 = 1 << 18,
        Flag20 = 1 << 19,
        Flag21 = 1 << 20,
        Flag22 = 1 << 21,
        Flag23 = 1 << 22,
        Flag24 = 1 << 23,
        Flag25 = 1 << 24,
        Flag26 = 1 << 25,
        Flag27 = 1 << 26,
        Flag28 = 1 << 27,
        Flag29 = 1 << 28,
        Flag30 = 1 << 29,
        Flag31 = 1 << 30,
        /// <summary>
        /// 1u is needed because 1 &lt;&lt; 31 as an int constant is negative and cannot convert to
        /// this uint enum.
        /// </summary>
        Flag32 = 1u << 31
    }

    /// <summary>
    /// Where Torletra is located on the internet.
    /// </summary>
    public enum TorletraServerLocation
    {
        /// <summary>
        /// Production is 0, so it is the default location.
        /// </summary>
        Production,
        Staging,
        Development,
        Custom
    }

    public enum OfficeHostVersion
    {
        /// <summary>
        /// The numbers jump from 12 to 14, so casting 13 gives an unnamed value; Enum.IsDefined
        /// tells such values apart.
        /// </summary>
        Office2007 = 12,
        Office2010 = 14,
        Office2013 = 15,
        Office2016 = 16
    }

    /// <summary>
    /// Compile-time constants: the compiler copies each value into every use site, so changing one
    /// takes effect only after rebuilding those sites.
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// Entries are grouped by prefix, such as UserProperty_, Permissions_, PR_, UI_Caption_ and
        /// OOM_. The same text can appear under two prefixes.
        /// </summary>
        public const string SMTP = "SMTP";
        public const string EX = "EX";
        public const string IMAP = "IMAP";

        public const string UserProperty_IsOfflineSendSecure = "IsOfflineSendSecure";
        public const string UserProperty_SendFormId = "SendFormId";
        
        public const string UserProperty_TorletraSendSecure = "TorletraSendSecure";
        public const string UserProperty_InlineResponseSend = "TorletraInlineResponseSend";
        
        public const string UserProperty_ActiveBegin = "activeBegin";
        public const string UserProperty_ActiveEnd = "activeEnd";
        /// <summary>
        /// UserProperty_Forward and Permissions_Forward hold the same text, as do the Expire pair,
        /// the ManagedPdfs pair, and UserProperty_TorletraSendSecure with Permissions_SendSecure.
        /// They are separate constants, so editing one leaves its twin unchanged.
        /// </summary>
        public const string UserProperty_Forward = "forward";
        public const string UserProperty_Expire = "expire";
        public const string UserProperty_NoAuth = "TorletraNoAuth";

        public const string UserProperty_ManagedPdfs = "TorletraManagedPdfs";

        /// <summary>
        /// Its text differs from UserProperty_NoAuth's, so the two name different properties.
        /// </summary>
        public const string UserProperty_BririVioNoAuth = "NoAuth";
        
        public const string UserProperty_TorletraTemplate = "TorletraTemplate";
        public const string UserProperty_TorletraCustomHtmlBody = "TorletraCustomHtmlBody";

        public const string Permissions_Print = "print";
        public const string Permissions_Forward = "forward";
        public const string Permissions_Copy = "copy";
        public const string Permissions_Expire = "expire";
        public const string Permissions_Revoke = "revoke";
        public const string Permissions_Policies = "CanCreatePolicies";
        public const string Permissions_NoAuth = "no-auth";
        public const string Permissions_SendSecure = "TorletraSendSecure";
        public const string Permissions_NoAuthToggle = "CanToggleNoAuth";
        public const string Permissions_ManagedPdfs = "TorletraManagedPdfs";
        public const string PR_ATTACH_DATA_BIN = "http://schemas.microsoft.com/mapi/proptag/0x37010102";
        public const string PR_ICON_INDEX = "http://schemas.microsoft.com/mapi/proptag/0x10800003";
        public const string PR_COMMENT = "http://schemas.microsoft.com/mapi/proptag/0x3004001F";
        public const string PR_MESSAGE_FLAGS = "http://schemas.microsoft.com/mapi/proptag/0x0E070003";
        public const string PR_ATTR_HIDDEN = "http://schemas.microsoft.com/mapi/proptag/0x10F4000B";
        public const string PR_EMS_AB_PROXY_ADDRESSES = "http://schemas.microsoft.com/mapi/proptag/0x800F101F";
        public const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        public const string UI_Caption_Torletra_On = "Torletra ON";
        public const string UI_Caption_Torletra_Off = "Torletra Off";
        public const string UI_Caption_Activate = "Activate Torletra";

        public const string OOM_ActiveInlineResponse = "ActiveInlineResponse";
	    
        public const string OOM_SendUsingAccount = "SendUsingAccount";

        /// <summary>
        /// Both formats keep milliseconds. K writes Z for a UTC DateTime, the offset for a local
        /// one and nothing when the kind is unspecified.
        /// </summary>
        public const string StringFormat_ActiveBegin = "yyyy-MM-dd'T'HH:mm:ss.fffK";
        public const string StringFormat_ActiveEnd = "yyyy-MM-dd'T'HH:mm:ss.fffK";

        /// <summary>
        /// Opening and closing tags of the ribbon XML's contextualTabs element, as plain strings.
        /// </summary>
        public const string Ribbon_Contextual_Tab_Start = "<contextualTabs>";
        public const string Ribbon_Contextual_Tab_End = "</contextualTabs>";

        public const int SubmitOfflineComposedItemsDelay = 30000;

        public const string CommentID = "TORLETRA";
        public const string HiddenFolderName = "Torletra";

        public const string AddInFolderName = "Torletra for Outlook";
        public const string ArchiveFolderName = "Archives";

        /// <summary>
        /// SearchOutboxItemsCriteria below writes 272 and TORLETRA literally; changing IconIndex or
        /// CommentID without it breaks the search.
        /// </summary>
        public const int IconIndex = 272;
        /// <summary>
        /// The filter compares the PR_ICON_INDEX and PR_COMMENT tags against quoted text. Its URIs
        /// repeat those two constants character for character, so editing either constant alone
        /// leaves the filter on the old tag.
        /// </summary>
        public const string SearchOutboxItemsCriteria = "@SQL=\"http://schemas.microsoft.com/mapi/proptag/0x10800003\" = '272' AND \"http://schemas.microsoft.com/mapi/proptag/0x3004001F\" = 'TORLETRA'";

        public const string TorletraUserPrimaryOrganization = "torletra:user:access:primary-organization";
        /// <summary>
        /// Has one {0} slot for string.Format; for example, with "42" it yields
        /// torletra:data:org:42:cap-one:archived.
        /// </summary>
        public const string TemplateStringForPolicyArchiving = "torletra:data:org:{0}:cap-one:archived";
    }

}
