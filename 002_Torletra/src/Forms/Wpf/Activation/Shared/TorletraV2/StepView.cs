/*
 * Lays out a code-built wizard step: a title bound to a path on the view model, the content each
 * subclass adds, and a right-aligned row of buttons in the order they are added. DataContext holds
 * the view model, so the title and any bindings in added content resolve against it. Subclasses
 * raise OnNext and OnCloseWindow, and the wizard handles them.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    /// <summary>
    /// The common part of the wizard's code-only steps: a title, the step's own content and a
    /// button row, with the step events.
    /// </summary>
    public abstract class StepView<T> : UserControl
    {
        private readonly StackPanel body = new StackPanel { Margin = new Thickness(16) };
        private readonly StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

        protected StepView(string titlePath)
        {
            Width = 480;
            Height = 360;
            var title = new TextBlock { FontSize = 18, TextWrapping = TextWrapping.Wrap };
            title.SetBinding(TextBlock.TextProperty, titlePath);
            // The body is added last, so as the DockPanel's last child it fills whatever the title
            // and button row leave.
            Content = new DockPanel { Children = { title, buttons, body } };
            DockPanel.SetDock(title, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
        }

        public event EventHandler OnNext;

        public event EventHandler OnCloseWindow;

        public T ViewModel
        {
            get => (T)DataContext;
            set => DataContext = value;
        }

        /// <summary>
        /// Does nothing by default; steps that start work when entered override it.
        /// </summary>
        public virtual void OnStepActivated(CancellationToken cancelToken)
        {
        }

        public void RaiseOnNext(object sender, EventArgs e) => OnNext?.Invoke(sender, e);

        public void RaiseOnCloseWindow(object sender, EventArgs e) => OnCloseWindow?.Invoke(sender, e);

        protected void AddContent(UIElement element) => body.Children.Add(element);

        protected void AddButton(string text, RoutedEventHandler click)
        {
            var button = new Button { Content = text, Margin = new Thickness(4), Padding = new Thickness(12, 4, 12, 4) };
            button.Click += click;
            buttons.Children.Add(button);
        }
    }
}
