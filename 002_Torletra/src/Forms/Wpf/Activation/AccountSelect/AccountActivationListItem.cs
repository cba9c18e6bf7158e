/*
 * Holds one address's activation state for the wizard steps that share it. The three flags raise
 * PropertyChanged on every set, even when the value is unchanged, so bound views refresh each
 * time. The remaining properties are plain auto-properties and notify nothing, so a binding to
 * them only reads them once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Torletra.Forms.Wpf.Activation.AuthProviderSelect;
using Torletra.Json.Outlook;

namespace Torletra.Forms.Wpf.Activation.AccountSelect
{
    /// <summary>
    /// One account row of the activation wizard, shared by its steps.
    /// </summary>
    public class AccountActivationListItem : INotifyPropertyChanged
    {
        private bool isSelected;
        private bool isActivated;
        private bool activationAttemptFailed;

        public event PropertyChangedEventHandler PropertyChanged;

        public string EmailAddress { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        public bool IsActivated
        {
            get => isActivated;
            set { isActivated = value; OnPropertyChanged(); }
        }

        public bool ActivationAttemptFailed
        {
            get => activationAttemptFailed;
            set { activationAttemptFailed = value; OnPropertyChanged(); }
        }

        public bool IsSaml { get; set; }

        public AuthProviderType AuthProvider { get; set; }

        public SmtpAddressBundle SmtpAddressBundle { get; set; }

        public string AutomationId { get; set; }

        public string AutomationName { get; set; }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter reports its own
        /// change without spelling the name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
