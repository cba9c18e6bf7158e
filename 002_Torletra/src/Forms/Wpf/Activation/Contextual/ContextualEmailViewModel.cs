using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Torletra.Forms.Wpf.Activation.Contextual
{
    /// <summary>The reading pane's prompt to activate the account a secure mail was sent to.</summary>
    public class ContextualEmailViewModel : INotifyPropertyChanged
    {
        private string emailAddress;

        public event PropertyChangedEventHandler PropertyChanged;

        public string EmailAddress
        {
            get => emailAddress;
            set { emailAddress = value; OnPropertyChanged(); }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
