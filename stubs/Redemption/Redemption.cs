// Stand-in for Redemption (the extended MAPI library, not served), over the in-memory Outlook store.
namespace Redemption
{
    /// <summary>MAPI property tags (type in the low word).</summary>
    public enum MAPITags
    {
        PR_PrimarySMTPAddress = 0x39FE001F,
        PR_PrimarySMTPAddress_A = 0x39FE001E,
        PR_FOLDER_TYPE = 0x36010003,
        PR_EMS_AB_PROXY_ADDRESSES = unchecked((int)0x800F101F)
    }
}
