using System.Windows.Forms;
using AddinExpress.OL;
using Torletra.Properties;

namespace Torletra.Forms
{
    /// <summary>
    /// The encrypted search box above the explorer's mail list: the phrase becomes each
    /// account's search tokens and Outlook searches for them.
    /// </summary>
    public class ExplorerSearchForm : ADXOlForm
    {
        private readonly TextBox searchPhrase = new TextBox { Dock = DockStyle.Fill };
        private readonly Button search = new Button { Dock = DockStyle.Right, AutoSize = true };

        public ExplorerSearchForm()
        {
            Height = 32;
            Controls.AddRange(new Control[] { searchPhrase, search });
            search.Click += (sender, e) => AddinModule.CurrentInstance?.ActiveExplorerEncryptedSearch(searchPhrase.Text);
            searchPhrase.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter) search.PerformClick();
            };
            RefreshLanguage();
        }

        public void RefreshLanguage()
        {
            search.Text = Resources.EncryptedSearchCaption;
        }
    }
}
