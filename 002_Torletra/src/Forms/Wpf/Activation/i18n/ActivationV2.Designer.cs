namespace Torletra.Forms.Wpf.Activation.i18n
{
    /// <summary>The ActivationV2 strings, looked up by the current UI culture.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class ActivationV2
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Torletra.Forms.Wpf.Activation.i18n.ActivationV2", typeof(ActivationV2).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Activate your accounts</summary>
        internal static string WizardTitle => ResourceManager.GetString("WizardTitle", resourceCulture);

        /// <summary>Choose how to sign in</summary>
        internal static string AuthSelectStep_Title => ResourceManager.GetString("AuthSelectStep_Title", resourceCulture);

        /// <summary>Cancel</summary>
        internal static string AuthSelectStep_CancelButton => ResourceManager.GetString("AuthSelectStep_CancelButton", resourceCulture);

        /// <summary>Choose a sign-in provider to continue</summary>
        internal static string AuthSelectStep_NextDisabled => ResourceManager.GetString("AuthSelectStep_NextDisabled", resourceCulture);

        /// <summary>Next</summary>
        internal static string AuthSelectStep_PrimaryButton => ResourceManager.GetString("AuthSelectStep_PrimaryButton", resourceCulture);

        /// <summary>Activating</summary>
        internal static string FedAuthStep_Activating => ResourceManager.GetString("FedAuthStep_Activating", resourceCulture);

        /// <summary>Close</summary>
        internal static string SuccessStep_CancelButton => ResourceManager.GetString("SuccessStep_CancelButton", resourceCulture);

        /// <summary>Close</summary>
        internal static string SuccessStep_CloseButton => ResourceManager.GetString("SuccessStep_CloseButton", resourceCulture);

        /// <summary>You can now send and read secure e-mail with</summary>
        internal static string SuccessStep_DescriptionFragment1 => ResourceManager.GetString("SuccessStep_DescriptionFragment1", resourceCulture);

        /// <summary>.</summary>
        internal static string SuccessStep_DescriptionFragment2 => ResourceManager.GetString("SuccessStep_DescriptionFragment2", resourceCulture);

        /// <summary>Next</summary>
        internal static string SuccessStep_NextButton => ResourceManager.GetString("SuccessStep_NextButton", resourceCulture);

        /// <summary>Take the tour</summary>
        internal static string SuccessStep_PrimaryButton => ResourceManager.GetString("SuccessStep_PrimaryButton", resourceCulture);

        /// <summary>Your account is activated</summary>
        internal static string SuccessStep_TitleSingular => ResourceManager.GetString("SuccessStep_TitleSingular", resourceCulture);

        /// <summary>Close</summary>
        internal static string FailStep_CancelButton => ResourceManager.GetString("FailStep_CancelButton", resourceCulture);

        /// <summary>Try again</summary>
        internal static string FailStep_PrimaryButton => ResourceManager.GetString("FailStep_PrimaryButton", resourceCulture);

        /// <summary>Some accounts could not be activated</summary>
        internal static string FailStep_TitlePlural => ResourceManager.GetString("FailStep_TitlePlural", resourceCulture);

        /// <summary>Your account could not be activated</summary>
        internal static string FailStep_TitleSingular => ResourceManager.GetString("FailStep_TitleSingular", resourceCulture);

        /// <summary>true</summary>
        internal static string FLAG_EnableTour => ResourceManager.GetString("FLAG_EnableTour", resourceCulture);

        /// <summary>true</summary>
        internal static string FLAG_ShowAutomaticActivationCheckbox => ResourceManager.GetString("FLAG_ShowAutomaticActivationCheckbox", resourceCulture);

        /// <summary>&lt;Grid xmlns=&quot;http://schemas.microsoft.com/winfx/2006/xaml/presentation&quot; Width=&quot;64&quot; Height=&quot;64&quot;/&gt;</summary>
        internal static string MainWelcomeImage => ResourceManager.GetString("MainWelcomeImage", resourceCulture);

        /// <summary>&lt;Grid xmlns=&quot;http://schemas.microsoft.com/winfx/2006/xaml/presentation&quot; Width=&quot;64&quot; Height=&quot;64&quot;/&gt;</summary>
        internal static string SucceededImage => ResourceManager.GetString("SucceededImage", resourceCulture);

        /// <summary>&lt;Grid xmlns=&quot;http://schemas.microsoft.com/winfx/2006/xaml/presentation&quot; Width=&quot;64&quot; Height=&quot;64&quot;/&gt;</summary>
        internal static string FailedImage => ResourceManager.GetString("FailedImage", resourceCulture);
    }
}
