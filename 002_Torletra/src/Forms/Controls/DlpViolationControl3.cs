/*
 * Builds the DLP prompt's layout in code: a heading label, a scrollable two-column table of
 * violations and a right-to-left row of three answer buttons. Callers clear the table and add one
 * row per violation. A button click only sets DialogResult on the containing form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torletra.Forms.Controls
{
    /// <summary>
    /// The body of the DLP prompt: the rules the mail breaks, one row each (the matching content
    /// and the rule's description), and the three answers, which set the form's DialogResult:
    /// Yes sends it secure, No sends it unencrypted, Cancel goes back to the mail.
    /// </summary>
    public class DlpViolationControl3 : UserControl
    {
        private readonly TableLayoutPanel _violations = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 2, BackColor = Color.White, ForeColor = Color.Black, TabStop = true };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };

        public DlpViolationControl3()
        {
            // The content column gets 40% of the width and the description column 60%.
            _violations.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            _violations.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            // With RightToLeft flow the first button added sits rightmost: Cancel, then Send
            // unencrypted, then Send secure at the left.
            addAnswer("cancelButton", "Cancel", DialogResult.Cancel);
            addAnswer("sendUnencryptedButton", "Send unencrypted", DialogResult.No);
            addAnswer("sendSecureButton", "Send secure", DialogResult.Yes);
            // Added first so that it is docked last and fills the space the heading and the button
            // row leave.
            Controls.Add(_violations);
            Controls.Add(_buttons);
            Controls.Add(new ClearTypeLabel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(8), Text = "This message breaks your organization's data rules." });
        }

        public void ClearViolations()
        {
            _violations.Controls.Clear();
            // Resetting RowCount makes the next AddViolation start again at row 0.
            _violations.RowCount = 0;
        }

        public void AddViolation(string content, string title, string description)
        {
            // Takes the current count as the new row's index before raising it: after
            // ClearViolations the first call fills row 0 and leaves RowCount at 1.
            var row = _violations.RowCount++;
            _violations.Controls.Add(new ClearTypeLabel { AutoSize = true, Text = string.IsNullOrEmpty(title) ? content : title + " " + content, Name = "violationContent" + row }, 0, row);
            _violations.Controls.Add(new ClearTypeLabel { AutoSize = true, Text = description, Name = "violationDescription" + row }, 1, row);
        }

        public void FocusViolationsTablePanel() => _violations.Focus();

        private void addAnswer(string name, string text, DialogResult result)
        {
            var button = new ClearTypeButton { Name = name, Text = text, AutoSize = true, ForeColor = Color.Black, BackColor = SystemColors.Control };
            button.Click += (s, e) =>
            {
                var form = FindForm();
                if (form != null)
                    form.DialogResult = result;
            };
            _buttons.Controls.Add(button);
        }
    }
}
