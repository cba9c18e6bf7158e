namespace Torletra.Forms.Wpf.Activation
{
    /// <summary>
    /// Chooses the wizard page shown first.
    /// </summary>
    public enum ActivateWizardStartAt
    {
        Welcome,
        Tutorial,
        ContextualAuthorization,
        AuthProviderSelect
    }
}
