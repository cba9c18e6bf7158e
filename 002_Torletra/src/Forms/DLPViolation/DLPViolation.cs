/*
 * Shows a borderless dialog with no taskbar entry that lists data-loss-prevention rule violations
 * carrying a Block action, one row each in a single violation control. The constructor builds the
 * layout, fills the control through addViolations, then hooks an Escape handler onto the control
 * tree so Escape cancels the dialog. Attachment rows take their localized prefix from
 * DLPViolationCodeBehind, which creates its ResourceManager on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torletra.DataLossPrevention;
using Torletra.Forms.Controls;

namespace Torletra.Forms.DLPViolation
{
    public partial class DLPViolationForm
    {
        /// <summary>
        /// Rebuilds the list from scratch: old rows are cleared, and only violations with at least
        /// one Block action are added. Layout is suspended for the loop and resumed once at the end
        /// rather than once per row.
        /// </summary>
        private void addViolations(IEnumerable<RuleViolation> violations)
        {
            dlpViolationControl21.SuspendLayout();
            dlpViolationControl21.ClearViolations();
            foreach (var v in violations.Where(v => v.Actions.Any(action => action.Type == DlpActionType.Block)))
            {
                var Info = v.TriggeredData;
                // A missing Rule, definition or description gives null instead of throwing, so the
                // row still appears with no description.
                string LongDescription = v.Rule?.definition?.description?.@long;
                var MatchingContent = Info?.MatchingContent;
                // For a match inside an attachment the description is prefixed, e.g. file
                // report.pdf and description Card found become the localized attachment word, then
                // report.pdf - Card found.
                if (Info?.MatchingAttachment?.FileName != null)
                {
                    LongDescription = DLPViolationCodeBehind.attachment + " " + Info?.MatchingAttachment?.FileName + " - " + LongDescription;
                }

                dlpViolationControl21.AddViolation(MatchingContent, string.Empty, LongDescription);
            }
            dlpViolationControl21.ResumeLayout(true);
        }
    }
}
namespace Torletra.Forms.DLPViolation
{
    public partial class DLPViolationForm
    {
        private void DLPViolationForm_Shown(object sender, EventArgs e)
        {
            dlpViolationControl21.FocusViolationsTablePanel();
        }

        /// <summary>
        /// Walks the control tree depth first and hooks control_KeyPress on each control that
        /// exists at call time; controls added later are not covered.
        /// </summary>
        private void attachOnKeyPress(Control control)
        {
            if (control != null)
            {
                control.KeyPress += control_KeyPress;
                foreach (Control k in control.Controls)
                {
                    attachOnKeyPress(k);
                }
            }
        }

        private void control_KeyPress(object sender, KeyPressEventArgs e)
        {
            var control = sender as Control;
            if (control != null)
            {
                // Character 27 is Escape in ASCII; setting DialogResult on a form shown with
                // ShowDialog closes it and returns Cancel to the caller.
                if (e.KeyChar == 27)
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
        }
    }
}
namespace Torletra.Forms.DLPViolation
{
    public partial class DLPViolationForm : Form
    {
        private DlpViolationControl3 dlpViolationControl21;
        /// <summary>
        /// InitializeComponent must run first because it creates dlpViolationControl21, which
        /// addViolations fills; key handlers are attached last, after the layout exists.
        /// </summary>
        public DLPViolationForm(List<RuleViolation> violations)
        {
            InitializeComponent();
            addViolations(violations);
            attachOnKeyPress(this);
        }
    }
}
namespace Torletra.Forms.DLPViolation
{
    public partial class DLPViolationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// With ControlBox false and FormBorderStyle None the form shows no title bar or close
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DLPViolationForm));
            dlpViolationControl21 = new Controls.DlpViolationControl3();
            SuspendLayout();
            // 
            // dlpViolationControl21
            // 
            resources.ApplyResources(dlpViolationControl21, "dlpViolationControl21");
            dlpViolationControl21.BorderStyle = BorderStyle.FixedSingle;
            dlpViolationControl21.ForeColor = Color.White;
            dlpViolationControl21.Name = "dlpViolationControl21";
            // 
            // DLPViolationForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(dlpViolationControl21);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "DLPViolationForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Shown += new EventHandler(DLPViolationForm_Shown);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
namespace Torletra.Forms.DLPViolation
{
    /// <summary>
    /// Exposes the form's localized strings by name from the embedded resource set named after this
    /// class.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DLPViolationCodeBehind
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DLPViolationCodeBehind()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and cached in resourceMan for every later lookup.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torletra.Forms.DLPViolation.DLPViolationCodeBehind", typeof(DLPViolationCodeBehind).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string attachment
        {
            get
            {
                // Looked up on each read, so a change to Culture applies to the next read; a null
                // Culture means the current UI culture.
                return ResourceManager.GetString("attachment", resourceCulture);
            }
        }
    }
}
