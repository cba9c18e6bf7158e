/*
 * Backs the account-picking step of the activation wizard. LoadEmailAccounts turns the add-in's
 * address contexts into list items, and the view shows those items. Each change to the list, or to
 * an item in it, is marshalled to the UI dispatcher and raised as an EmailAddressContexts change,
 * which in turn refreshes SelectedAccounts and IsAccountsSelected. When the user confirms, the
 * unchecked addresses are stored as excluded from authorization, and the owning step is told to
 * move on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GoogleCustom.Apis.Logging;
using log4net.Layout;
using Torletra.Annotations;
using Torletra.Forms.Settings;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;
using Torletra.Json.Outlook;

namespace Torletra.Forms.Wpf.Activation.AccountSelect
{
    #region class AccountSelectStepViewModel

    public class AccountSelectStepViewModel : BaseStepViewModel, INotifyPropertyChanged
    {
        #region class members
        private readonly ILogger _log = ApplicationContext.Logger.ForType<AccountSelectStepViewModel>();

        /// <summary>
        /// The owning view; the view model uses it to raise the step's Next and CloseWindow events.
        /// </summary>
        private readonly IAccountSelectStep accountSelectStep;

        /// <summary>
        /// The UI dispatcher; notifications raised off the UI thread are sent through it.
        /// </summary>
        private readonly Dispatcher dispatcher;

        private ObservableCollection<AccountActivationListItem> emailAddressContexts;
        #endregion

        #region CTOR

        public AccountSelectStepViewModel(IAccountSelectStep accountSelectStep, Dispatcher dispatcher)
        {
            this.accountSelectStep = accountSelectStep;
            this.dispatcher        = dispatcher;

            emailAddressContexts = new ObservableCollection<AccountActivationListItem>();

            // Hooking the collection here lets each item added later get its own PropertyChanged
            // handler, so that checkbox changes reach the computed properties.
            emailAddressContexts.CollectionChanged += EmailAddressContexts_CollectionChanged;
        }
        #endregion

        #region UI Strings

        public string CancelButtonText => BrandedResourceManager.GetString("AuthSelectStep_CancelButton");

        public string PrimaryButtonText => BrandedResourceManager.GetString("AuthSelectStep_PrimaryButton");

        public string Title => BrandedResourceManager.GetString("AuthSelectStep_Title");

        public string NextTooltipMsg => BrandedResourceManager.GetString("AuthSelectStep_NextDisabled");

        public FrameworkElement MainImage => GetMainImage("MainWelcomeImage");
        #endregion

        #region Properties

        /// <summary>
        /// Counts every checked item, activated ones included, because activated items are forced
        /// to checked when loaded.
        /// </summary>
        public int SelectedAccounts => this.EmailAddressContexts?.Count(x => x.IsSelected) ?? 0;

        /// <summary>
        /// Looks only at items that are not yet activated. One activated account with nothing else
        /// checked gives SelectedAccounts 1 but false here.
        /// </summary>
        public bool IsAccountsSelected => this.EmailAddressContexts?.Where(x => !x.IsActivated)
                                             .Any(x => x.IsSelected)
                                          ?? false;

        #endregion

        public ObservableCollection<AccountActivationListItem> EmailAddressContexts
        {
            get => emailAddressContexts;

            set
            {
                emailAddressContexts = value;

                OnPropertyChanged();
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            // The two computed properties have no setters, so they are announced whenever the list
            // is announced. The recursive calls use other names and so do not loop.
            if (propertyName == "EmailAddressContexts")
            {
                this.OnPropertyChanged("SelectedAccounts");
                this.OnPropertyChanged("IsAccountsSelected");
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// With exactly one account that is not yet activated, the step checks it and moves on at
        /// once. If that one account is already activated, or there are several accounts, the user
        /// must choose.
        /// </summary>
        public void OnStepActivated(CancellationToken cancelToken)
        {
            if (this.EmailAddressContexts.Count == 1)
            {
                var model = this.EmailAddressContexts.First();

                if (!model.IsActivated)
                {
                    this.EmailAddressContexts.First().IsSelected = true;
                    this.accountSelectStep.RaiseOnNext(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// With no list, or an empty one, every address the add-in reports is shown as is; with a
        /// list, only matching addresses are kept and all of them are checked.
        /// </summary>
        public void LoadEmailAccounts(List<string> emailsToActivate = null)
        {
            try
            {
                var module = AddinModule.CurrentInstance;
                if (module != null)
                {
                    var allAddresses = module.GetSmtpAddressContexts(null);

                    if (emailsToActivate?.Count > 0)
                    {
                        // Matching ignores case, so a requested address written in upper case
                        // still keeps the add-in's context.
                        allAddresses = allAddresses.Where(c => emailsToActivate.Contains(
                                                              c.EmailAddress,
                                                              StringComparer.OrdinalIgnoreCase))
                           .ToList();
                        // When no requested address is known to the add-in, a placeholder alias
                        // context is built for each requested address, so the list still shows
                        // those addresses.
                        if (allAddresses.Count == 0)
                        {
                            // Show the email we are syncing options for
                            var deferredEmailAddresses = emailsToActivate.Select(email => new EmailAddressContext
                                                                           {
                                                                               EmailAddress = email,
                                                                               SmtpAddressBundle =
                                                                                   new SmtpAddressBundle(email, null)
                                                                                   {
                                                                                       IsAlias = true
                                                                                   }
                                                                           });
                            allAddresses.AddRange(deferredEmailAddresses);
                        }

                        allAddresses.ForEach(c => c.IsSelected = true);
                    }

                    dataBindEmailAddressContexts(allAddresses);
                }
            }
            catch (Exception exp)
            {
                // Any failure is logged and swallowed, so the list stays as it was before the
                // call.
                this._log.Error(nameof(LoadEmailAccounts), exp);
            }
        }
        #endregion

        #region private methods

        private void dataBindEmailAddressContexts(IEnumerable<EmailAddressContext> emailContexts)
        {
            // Must clear because the UC is set as the binding context
            EmailAddressContexts.Clear();

            // AutomationId uses the position in the source order, before sorting. For inputs a
            // (not activated) and b (activated), the list shows b then a, with ids Account1 and
            // Account0.
            var convertedCollection = emailContexts.Select((x, index) => new AccountActivationListItem
                                                           {
                                                               EmailAddress       = x.EmailAddress,
                                                               IsActivated        = x.IsActivated,
                                                               IsSelected         = x.IsSelected || x.IsActivated,
                                                               SmtpAddressBundle  = x.SmtpAddressBundle,
                                                               AutomationId       = "Account" + index,
                                                               AutomationName = x.EmailAddress
                                                           })
                                                       .OrderByDescending(x => x.IsActivated)
                                                       .ToList();

            // Items are added one at a time, so each Add raises CollectionChanged and wires that
            // item's handler.
            foreach (var client in convertedCollection)
            {
                this.EmailAddressContexts.Add(client);
            }
        }

        #endregion

        public void ActivateEmailsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Only unchecked items are written as excluded; checked items, activated ones
            // included, are left out.
            OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization = this.EmailAddressContexts
                                                                                        .Where(item => !item.IsSelected)
                                                                                        .Select(item => item.EmailAddress)
                                                                                        .ToList();

            // Trigger the activation step
            this.accountSelectStep.RaiseOnNext(sender, e);
        }

        #region Private Methods

        /// <summary>
        /// Removed items are unsubscribed so they no longer trigger refreshes. Every change of any
        /// kind also re-announces the list.
        /// </summary>
        private void EmailAddressContexts_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    ((AccountActivationListItem)item).PropertyChanged += EmailAddressContextsItem_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    ((AccountActivationListItem)item).PropertyChanged -= EmailAddressContextsItem_PropertyChanged;
                }
            }

            this.raiseOnPropertyChangedEmailAddressContexts();
        }

        private void EmailAddressContextsItem_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            this.raiseOnPropertyChangedEmailAddressContexts();
        }

        /// <summary>
        /// Invoke blocks until the UI thread runs this method again, and on that thread CheckAccess
        /// is true, so the else branch raises the notification there.
        /// </summary>
        private void raiseOnPropertyChangedEmailAddressContexts()
        {
            if (!this.dispatcher.CheckAccess())
            {
                this.dispatcher.Invoke(new Action(this.raiseOnPropertyChangedEmailAddressContexts));
            }
            else
            {
                this.OnPropertyChanged("EmailAddressContexts");
            }
        }

        private void CloseLabel_OnClick(object sender, RoutedEventArgs e)
        {
            this.accountSelectStep.RaiseOnCloseWindow(sender, e);
        }
        #endregion
    }
    #endregion
}
