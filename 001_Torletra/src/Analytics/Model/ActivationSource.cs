namespace Torletra.Analytics.Model
{
    /// <summary>
    /// The activation source value given 
    /// by IdPs from the callback query string.
    /// </summary>
    public enum ActivationSource
    {
        /// <summary>
        /// Parsed from an IdP callback query string, so each member name must match the value that
        /// IdPs send.
        /// </summary>
        RestartOutlook,
        StartNewEmail,
        OpenSecureEmail,
        RibbonAuthAccounts,
        RibbonActivateSelected,
        RibbonActivateAll,

        // The add-in's names: new events, and other names for the values above.
        Ribbon,
        ActivationPane,
        Inspector,
        Explorer,
        ContextualAuthorization,
        accountSelectActivatedSelected,
        accountSelectAll
    }
}
