/*
 * Title-bar user control that performs no window actions itself. Its mouse handlers re-raise
 * presses as MinimizeButtonClicked, CloseButtonClicked and TitleBarDragged for subscribers to act
 * on. IsMinimizeEnabled reports each change through INotifyPropertyChanged so that bindings on it
 * refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torletra.Annotations;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    /// <summary>
    /// Interaction logic for TitleBar.xaml
    /// </summary>
    public partial class TitleBar : UserControl, INotifyPropertyChanged
    {
        public event EventHandler MinimizeButtonClicked;
        public event EventHandler CloseButtonClicked;
        public event MouseButtonEventHandler TitleBarDragged;

        private bool isMinimizeEnabled;

        public bool IsMinimizeEnabled
        {
            get => isMinimizeEnabled;
            set
            {
                isMinimizeEnabled = value;
                OnPropertyChanged();
            }
        }

        public TitleBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires on mouse-up and forwards the original sender and arguments, so subscribers see the
        /// pressed element rather than the TitleBar.
        /// </summary>
        void CloseButton_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            CloseButtonClicked?.Invoke(sender, e);
        }

        void MinimizeButton_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            MinimizeButtonClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Forwards mouse-down with its MouseButtonEventArgs, so a subscriber can check which
        /// button was pressed before dragging.
        /// </summary>
        void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            TitleBarDragged?.Invoke(sender, e);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
