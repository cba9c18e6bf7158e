/*
 * WinForms controls that copy their TextRenderingHint property onto the Graphics before the base
 * class paints, so the base painting runs with that hint set. Each class repeats the same two
 * members over a different base control. The two ClearTypeLabel subclasses in other namespaces
 * inherit the label's behaviour unchanged.
 */
using System.Drawing.Text;
using System.Windows.Forms;

namespace Torletra.Forms.Controls
{
    // The WinForms controls of the add-in's windows, drawing their text with the rendering hint set
    // on them (ClearType by default).

    public class ClearTypeLabel : Label
    {
        /// <summary>
        /// ClearTypeGridFit unless changed; any TextRenderingHint value can be set per control
        /// instance.
        /// </summary>
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            // Set before base.OnPaint so it is already in place on the Graphics when the base
            // class draws.
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// Same hint handling as ClearTypeLabel, over LinkLabel.
    /// </summary>
    public class ClearTypeLinkLabel : LinkLabel
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// Same hint handling, over Button.
    /// </summary>
    public class ClearTypeButton : Button
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// Same hint handling, over CheckBox.
    /// </summary>
    public class ClearTypeCheckBox : CheckBox
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// Same hint handling, over RadioButton.
    /// </summary>
    public class ClearTypeRadioButton : RadioButton
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }

    /// <summary>A combo box; its list is drawn by the system, so the hint applies to the owner-drawn edit only.</summary>
    public class ClearTypeComboBox : ComboBox
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// Same hint handling, over TextBox.
    /// </summary>
    public class ClearTypeTextEdit : TextBox
    {
        public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.ClearTypeGridFit;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }
    }
}

namespace Torletra.Forms.Controls.TorletraAnimation
{
    /// <summary>The animation overlay's label.</summary>
    public class ClearTypeLabel : Torletra.Forms.Controls.ClearTypeLabel
    {
    }
}

namespace TorletraCA
{
    /// <summary>The settings window's description labels.</summary>
    public class ClearTypeLabel : Torletra.Forms.Controls.ClearTypeLabel
    {
    }
}
