/*
 * Drives the success-or-fail screen from a collection of account list items. Every displayed value
 * is computed on read from the items' IsSelected and IsActivated flags, and no result is stored.
 * To keep the view current, the class listens to the collection and to each added item. On any
 * change it raises PropertyChanged for all derived properties at once. Titles and button texts
 * come from the branded resource manager, chosen by success, partial success and account count.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using HtmlAgilityPack;
using Torletra.Annotations;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;


namespace Torletra.Forms.Wpf.Activation.SuccessOrFail
{
    public class SuccessStepViewModel : BaseStepViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Pixel heights read by ControlHeight, where Item1 serves a single account and Item2
        /// serves several.
        /// </summary>
        private Tuple<int, int>[] heights = new[]
        {
            new Tuple<int, int>(586,656),
            new Tuple<int, int>(656,707),
            new Tuple<int, int>(556,0),
        };

        private ObservableCollection<AccountActivationListItem> emailAddressContexts;

        /// <summary>
        /// Success needs at least one selected item that is activated; unselected items are
        /// ignored. A null collection makes the chain yield null, which is not true, so it reads as
        /// failure.
        /// </summary>
        public bool IsSuccessMode =>
            EmailAddressContexts?
                .Where(c => c.IsSelected)
                .Any(c => c.IsActivated)
            == true;

        /// <summary>
        /// Counts every item, selected or not, and is true only when at least one is activated and
        /// at least one is not; null or empty gives false.
        /// </summary>
        public bool IsPartialSuccess =>
            EmailAddressContexts?
                .Any(c => c.IsActivated)
                == true
            &&
            EmailAddressContexts?
                .Any(c => !c.IsActivated)
                == true;

        /// <summary>
        /// An empty collection gives true, because Any returns false. A null collection gives null,
        /// which is not == false, so the result is false.
        /// </summary>
        public bool AllAccountsActivatedMode =>
            EmailAddressContexts?
                .Any(c => !c.IsActivated) == false;


        public bool IsFailureMode => !IsSuccessMode;

        /// <summary>
        /// Example: success with 1 account gives 586, success with 3 gives 656, failure with 1
        /// gives 656 and failure with 3 gives 656.
        /// </summary>
        public int ControlHeight =>
            IsSuccessMode
                    ? SingleAccountMode
                        ? heights[0].Item1
                        : heights[0].Item2
                    : SingleAccountMode
                        ? heights[1].Item1
                        : heights[0].Item2;

        /// <summary>
        /// With a null collection this becomes null &lt;= 1, which is false, so it counts as
        /// multi-account; zero or one item counts as single.
        /// </summary>
        public bool SingleAccountMode => EmailAddressContexts?.Count <= 1;

        public ObservableCollection<AccountActivationListItem> EmailAddressContexts
        {
            get => emailAddressContexts;
            // Moves the CollectionChanged subscription to the new collection, so a replaced
            // collection stops refreshing this view model, then refreshes every derived property.
            set
            {
                if (emailAddressContexts != null)
                {
                    // unsubscribe from old collection:
                    emailAddressContexts.CollectionChanged -=
                        EmailAddressContexts_CollectionChanged;
                }
                emailAddressContexts = value;
                if(emailAddressContexts != null)
                {
                    // subscribe to new collection:
                    emailAddressContexts.CollectionChanged += 
                        EmailAddressContexts_CollectionChanged;
                }
                emailAddressContextsPropertyChanged();
            }
        }

        /// <summary>
        /// Hooks added items and unhooks removed ones so that a property change on any single item
        /// refreshes the view. Each item must implement INotifyPropertyChanged or the cast throws.
        /// On Reset both lists are null, so only the refresh runs.
        /// </summary>
        private void EmailAddressContexts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    ((INotifyPropertyChanged)newItem).PropertyChanged +=
                        EmailAddressContextsItem_PropertyChanged;
                }
            }
            if(e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    ((INotifyPropertyChanged)oldItem).PropertyChanged -=
                        EmailAddressContextsItem_PropertyChanged;
                }
            }
            emailAddressContextsPropertyChanged();
        }

        private void EmailAddressContextsItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            emailAddressContextsPropertyChanged();
        }


        /// <summary>
        /// Raises every computed property, including EmailAddressContexts itself, because each
        /// reads the items afresh.
        /// </summary>
        private void emailAddressContextsPropertyChanged()
        {
            OnPropertyChanged(nameof(FirstEmailAddress));
            OnPropertyChanged(nameof(SingleAccountMode));
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(DescriptionMultipleAccount));
            OnPropertyChanged(nameof(DescriptionSingleAccountFragment1));
            OnPropertyChanged(nameof(DescriptionSingleAccountFragment2));
            OnPropertyChanged(nameof(IsSuccessMode));
            OnPropertyChanged(nameof(IsFailureMode));
            OnPropertyChanged(nameof(ControlHeight));
            OnPropertyChanged(nameof(AllAccountsActivatedMode));
            OnPropertyChanged(nameof(PrimaryButtonText));
            OnPropertyChanged(nameof(CancelButtonText));
            OnPropertyChanged(nameof(EmailAddressContexts));
        }

        public string FirstEmailAddress => EmailAddressContexts?.FirstOrDefault()?.EmailAddress;

        /// <summary>
        /// Example: two items, both selected, one activated gives success, multi-account and
        /// partial, so the title is SuccessStep_Partial_TitlePlural.
        /// </summary>
        public string Title =>
            IsSuccessMode ?
                SingleAccountMode ?
                    BrandedResourceManager.GetString("SuccessStep_TitleSingular") :
                    BrandedResourceManager.GetString(IsPartialSuccess ? "SuccessStep_Partial_TitlePlural" : "SuccessStep_TitlePlural") :
                SingleAccountMode ?
                    BrandedResourceManager.GetString("FailStep_TitleSingular") :
                    BrandedResourceManager.GetString("FailStep_TitlePlural"); 

        public string DescriptionMultipleAccount =>
            BrandedResourceManager.GetString(IsPartialSuccess ? "FailStep_Description": "SuccessStep_Description");

        public string DescriptionSingleAccountFragment1 =>
            BrandedResourceManager.GetString("SuccessStep_DescriptionFragment1");

        public string DescriptionSingleAccountFragment2 =>
            BrandedResourceManager.GetString("SuccessStep_DescriptionFragment2");
        
        /// <summary>
        /// Shows the success label only when some selected item is activated and no selected item
        /// failed. Example: A activated and B not, both selected, gives FailStep_PrimaryButton.
        /// </summary>
        public string PrimaryButtonText =>
            IsSuccessMode && EmailAddressContexts?.Any(c => !c.IsActivated && c.IsSelected) == false
                ? BrandedResourceManager.GetString("SuccessStep_PrimaryButton")
                : BrandedResourceManager.GetString("FailStep_PrimaryButton");
        

        public string CancelButtonText =>
            IsSuccessMode ?
                BrandedResourceManager.GetString("SuccessStep_CancelButton") :
                BrandedResourceManager.GetString("FailStep_CancelButton");


        public FrameworkElement GetSuccessImage => GetMainImage("SucceededImage");


        public FrameworkElement GetFailedImage => GetMainImage("FailedImage");





        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
