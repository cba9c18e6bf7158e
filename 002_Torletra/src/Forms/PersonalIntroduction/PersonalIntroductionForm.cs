/*
 * Holds an editable introduction text and a checkbox. SetWelcomeMessage fills the box,
 * GetWelcomeMessage and ApplyToCurrentEmailOnly read the user's answer, and OK or Cancel close the
 * form with that DialogResult.
 */
using System.Windows.Forms;
using Torletra.Properties;

namespace Torletra.Forms
{
    /// <summary>
    /// The personal introduction of a secure mail: clear text shown above the secure message,
    /// for this mail only or as the account's default.
    /// </summary>
    public class PersonalIntroductionForm : Form
    {
        private readonly TextBox welcomeMessage = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        /// <summary>
        /// Checked by default, so unless the user unticks it the text applies to the current mail
        /// only.
        /// </summary>
        private readonly CheckBox applyToCurrentEmailOnly = new CheckBox { Dock = DockStyle.Bottom, Checked = true };

        public PersonalIntroductionForm()
        {
            Text = Resources.PersonalIntroCaption;
            applyToCurrentEmailOnly.Text = Resources.PersonalIntroApplyToCurrentEmailOnly;
            ClientSize = new System.Drawing.Size(420, 240);
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // The text box comes first so it is docked last and fills what the checkbox and the
            // buttons leave.
            Controls.AddRange(new Control[] { welcomeMessage, applyToCurrentEmailOnly, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public bool ApplyToCurrentEmailOnly => applyToCurrentEmailOnly.Checked;

        /// <summary>
        /// Null is shown as an empty box.
        /// </summary>
        public void SetWelcomeMessage(string message) => welcomeMessage.Text = message ?? string.Empty;

        public string GetWelcomeMessage() => welcomeMessage.Text;
    }
}
