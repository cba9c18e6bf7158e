namespace Torletra.Analytics.Model
{
    /// <summary>
    /// The activation event name. For example, 
    /// if the activation source is RestartOutlook, 
    /// it indicates next time the user opens Outlook. 
    /// It suggests the modal is shown until next Outlook restart.
    /// "ActivationDelay" and "AutoActivationModal" is defined by 
    /// Torletra Outlook; others can be pushed by IdP.
    /// </summary>
    public enum ActivationEventName
    {
        /// <summary>
        /// If these names are written out as text, renaming a member changes the value that gets
        /// reported. Add new names at the end so the implicit numbers stay the same.
        /// </summary>
        AutoActivationModal,
        AccountsSelected,
        ActivationDelay,
        ActivationSuccess,
        FeatureTourStarted,
        FeatureTourCompleted,

        // The add-in's names: new events, and other names for the values above.
        ActivateWizardClosed,
        AuthApplicationStarted,
        AccountSettingsGrantSelected,
        Cancelled,
        activationStarted,
        ActivateWizardStarted,
        ActivateWizardTutorialStarted,
        ActivateAccountAuthFailed
    }
}
