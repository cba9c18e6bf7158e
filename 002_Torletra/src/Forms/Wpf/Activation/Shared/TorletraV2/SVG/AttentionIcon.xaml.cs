/*
 * Icon user control whose code-behind only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2.SVG
{
    public partial class AttentionIcon : UserControl
    {
        public AttentionIcon()
        {
            InitializeComponent();
        }
    }
}
