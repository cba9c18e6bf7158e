/*
 * Holds one email's authorization row: the address, its state and whether it is being activated.
 * Each change is raised on this object's own PropertyChanged event and also passed to the callback
 * given at construction, so an owner can react without subscribing to every row.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Torletra.Annotations;
using QuareNex.v2.Data;

namespace Torletra.Forms.Wpf.Activation.EmailAuth
{
    public class AuthorizingEmail : INotifyPropertyChanged
    {
        #region class members
        private readonly Action<string> notifyPropertyChanged;

        private AuthorizingState authorizingState;

        private Boolean isCurrentlyActivating;

        private String email;
        #endregion

        #region CTOR

        /// <summary>
        /// The callback is invoked without a null check, so passing null makes the first property
        /// set throw.
        /// </summary>
        public AuthorizingEmail(Action<String> notifyPropertyChanged)
        {
            this.notifyPropertyChanged = notifyPropertyChanged;
        }
        #endregion

        #region Public Properties

        public String Email
        {
            get => email;

            set
            {
                email = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only Activated shows the activated word; every other state shows the pending word.
        /// </summary>
        public String StateString => this.AuthorizingState == AuthorizingState.Activated
                                         ? ActivationCodeBehind.ActivatedWord
                                         : ActivationCodeBehind.PendingWord;

        public AuthorizingState AuthorizingState
        {
            get => authorizingState;

            set
            {
                this.authorizingState = value;
                this.OnPropertyChanged();
                // StateString has no setter and depends on this value, so it has to be announced
                // here for the bound text to update.
                this.OnPropertyChanged(nameof(StateString));
            }
        }

        public Boolean IsCurrentlyActivating
        {
            get => isCurrentlyActivating;

            set
            {
                isCurrentlyActivating = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Plain auto-property, so assigning it raises no notification and does not call the
        /// callback.
        /// </summary>
        public UserSettingsBundle UserSettingsBundle { get; set; }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            this.notifyPropertyChanged(propertyName);
        }
        #endregion
    }
}
