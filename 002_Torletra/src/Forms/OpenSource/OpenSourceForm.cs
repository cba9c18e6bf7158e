/*
 * A small read-only dialog listing the bundled libraries and their licences from a constant
 * string.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Torletra.Forms.OpenSource
{
    /// <summary>The open-source components the add-in ships with, and their licences.</summary>
    public class OpenSourceForm : Form
    {
        /// <summary>
        /// Lines end in CRLF, which the multiline TextBox needs to show each entry on its own line.
        /// </summary>
        private const string Licenses =
            "Newtonsoft.Json - MIT License\r\n" +
            "HtmlAgilityPack - MIT License\r\n" +
            "log4net - Apache License 2.0\r\n" +
            "BouncyCastle - MIT License\r\n" +
            "Stubble - MIT License\r\n";

        public OpenSourceForm()
        {
            Text = "Open Source Licenses";
            Size = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, Text = Licenses });
        }
    }
}
