/*
 * Supplies the welcome step's branded title, its welcome image and a contextual-mode flag that
 * notifies bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;

namespace Torletra.Forms.Wpf.Activation.Welcome
{
    /// <summary>The first step: a welcome, or, contextually, the account a send needs activated.</summary>
    public class WelcomeStepViewModel : BaseStepViewModel, INotifyPropertyChanged
    {
        private bool isContextualActivationMode;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is the same.
        /// </summary>
        public bool IsContextualActivationMode
        {
            get => isContextualActivationMode;
            set { isContextualActivationMode = value; OnPropertyChanged(); }
        }

        public string Title => Branding.BrandedResourceManager.GetString("WizardTitle");

        /// <summary>
        /// On each access, reads the image resource named MainWelcomeImage through the base class.
        /// </summary>
        public FrameworkElement GetWelcomeImage => GetMainImage("MainWelcomeImage");

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
