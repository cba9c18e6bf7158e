using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torletra.Forms.Controls
{
    /// <summary>
    /// A close box drawn from three images (normal, hover, pressed), or as an "×" without them;
    /// a click closes the parent step's form, or the form it sits on.
    /// </summary>
    public class CloseButton : UserControl
    {
        private bool _hover;
        private bool _pressed;

        public CloseButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            Cursor = Cursors.Hand;
        }

        public Image NormalImage { get; set; }

        public Image HoverImage { get; set; }

        public Image PressedImage { get; set; }

        /// <summary>The step that the button closes; null for the form the button is on.</summary>
        public UserControl ParentStep { get; set; }

        protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

        protected override void OnMouseLeave(EventArgs e) { _hover = _pressed = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnMouseDown(MouseEventArgs e) { _pressed = true; Invalidate(); base.OnMouseDown(e); }

        protected override void OnMouseUp(MouseEventArgs e) { _pressed = false; Invalidate(); base.OnMouseUp(e); }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            (ParentStep?.FindForm() ?? FindForm())?.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var image = _pressed ? PressedImage : _hover ? HoverImage : NormalImage;
            if (image != null)
            {
                e.Graphics.DrawImage(image, ClientRectangle);
                return;
            }
            TextRenderer.DrawText(e.Graphics, "\u00D7", new Font(FontFamily.GenericSansSerif, 12f), ClientRectangle,
                _hover ? Color.Black : Color.DimGray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
