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
        AuthProviderSelect,
        /// <summary>Account activation itself: the wizard opens at the provider selection.</summary>
        PembertonAuth = AuthProviderSelect
    }
}
