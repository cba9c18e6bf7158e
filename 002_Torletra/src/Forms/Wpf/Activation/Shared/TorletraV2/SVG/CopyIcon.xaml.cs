/*
 * Code-behind for the copy icon user control; it only loads the control's markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2.SVG
{
    /// <summary>
    /// Interaction logic for CopyIcon.xaml
    /// </summary>
    public partial class CopyIcon : UserControl
    {
        public CopyIcon()
        {
            InitializeComponent();
        }
    }
}
