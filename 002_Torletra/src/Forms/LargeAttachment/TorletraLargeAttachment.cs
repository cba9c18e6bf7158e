/*
 * Collects files in a tool window: paths arrive by drag and drop or by Ctrl+V with a file list on
 * the clipboard, pass through addFile into FileList, and generateFileListUi then rebuilds one
 * label per entry. Each FileData keeps its label in Control, and each label keeps its highlight
 * state as a bool in Tag, which is how clicks, Ctrl+A and Delete map back to entries. Show
 * minimizes other windows and Hide reverses that, while user closing and Escape only hide the
 * form, so the instance and its list persist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torletra.Forms.Controls;
using Torletra.Util;

namespace Torletra.Forms.LargeAttachment
{
    public partial class TorletraLargeAttachmentForm
    {
        /// <summary>
        /// Minimizes other windows and centres the form before showing it; an already visible form
        /// is only brought to the front.
        /// </summary>
        public void Show()
        {
            NativeMethods.MinimizeAllWindows();
            CenterToScreen();
            if (!Visible)
            {
                base.Show();
            }
            else
            {
                BringToFront();
            }
        }

        /// <summary>
        /// Highlights are cleared so the next Show starts with no selection, then the minimizing
        /// done by Show is undone.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            clearAllHighlight();
            NativeMethods.MinimizeAllWindowsUndo();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parameters = base.CreateParams;
                // Masks the window style with a fixed constant, clearing the bits that are zero in
                // it from what the base form requests.
                parameters.Style &= -268435457;
                return parameters;
            }
        }
    }
}
namespace Torletra.Forms.LargeAttachment
{
    public partial class TorletraLargeAttachmentForm : Form
    {
        private PictureBox pictureBox2;
        public ClearTypeLinkLabel lnkCancelClose;
        private TableLayoutPanel tableMain;
        private ClearTypeLabel labelTop;
        private TableLayoutPanel tableFiles;
        private ClearTypeLabel labelTop2;

        /// <summary>
        /// Keys compare case-insensitively, so Report.pdf and report.pdf collide and the second
        /// gets a numbered name; enumeration follows sorted key order, which fixes the row order on
        /// screen.
        /// </summary>
        public readonly SortedList<string, FileData> FileList = new SortedList<string, FileData>(StringComparer.OrdinalIgnoreCase);
        private IContainer components = null;
    }
}
namespace Torletra.Forms.LargeAttachment
{
    public partial class TorletraLargeAttachmentForm
    {

        public TorletraLargeAttachmentForm()
        {
            InitializeComponent();
            MouseEnter += TorletraLargeAttachmentForm_MouseEnter;
            // Hooks drag, key and click handlers on the form and on every designer-created child,
            // so input reaches these handlers wherever it lands.
            wireEvents(this);
            tableFiles.HorizontalScroll.Maximum = 0;
            tableFiles.AutoScroll = false;
            tableFiles.VerticalScroll.Visible = false;
            tableFiles.AutoScroll = true;
        }

        /// <summary>
        /// Recursive, and also sets AllowDrop on each control; labels created later are hooked one
        /// by one in generateFileListUi.
        /// </summary>
        private void wireEvents(Control control)
        {
            control.DragEnter += TorletraLargeAttachmentForm_DragEnter;
            control.KeyPress += TorletraLargeAttachmentForm_KeyPress;
            control.KeyDown += TorletraLargeAttachmentForm_KeyDown;
            control.DragDrop += TorletraLargeAttachmentForm_DragDrop;
            control.Click += TorletraLargeAttachmentForm_Click;
            control.AllowDrop = true;

            foreach (Control k in control.Controls)
            {
                wireEvents(k);
            }
        }

        private void TorletraLargeAttachmentForm_MouseEnter(object sender, EventArgs e)
        {
            Activate();
        }

        private void TorletraLargeAttachmentForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V)
            {
                // Only a file drop list is taken from the clipboard; other clipboard content makes
                // Ctrl+V do nothing here.
                if (Clipboard.ContainsFileDropList())
                {
                    var files = Clipboard.GetFileDropList();
                    foreach (var k in files)
                    {
                        addFile(k);
                    }
                    generateFileListUi();
                }
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                setAllHighlight();
            }
            else if (e.KeyCode == Keys.Delete)
            {
                deleteHighlighted();
            }
        }

        private void TorletraLargeAttachmentForm_DragDrop(object sender, DragEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("TorletraLargeAttachmentForm_DragDrop");
            // Each dropped path is added in turn, and the list UI is rebuilt once at the end.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            foreach (string k in files)
            {
                addFile(k);
            }

            generateFileListUi();
        }

        /// <summary>
        /// Any exception, such as from an unreadable path, is swallowed, so that path is skipped
        /// without notice.
        /// </summary>
        private void addFile(string file)
        {
            try
            {
                FileInfo fi = new FileInfo(file);
                // Exists is false for directories and missing paths, which get a warning box
                // instead of an entry.
                if (fi.Exists)
                {
                    FileData info = new FileData()
                    {
                        FullPath = Path.GetFullPath(file),
                        UniqueFileName = Path.GetFileName(file),
                        Extention = Path.GetExtension(file),
                        Length = fi.Length,
                        LengthStr = fi.Length.BytesCountToHumanReadableString()
                    };

                    // Empty files and files of 400000000 bytes or more are skipped without notice.
                    if (info.UniqueFileName != null && info.Length > 0 && info.Length < 400000000)
                    {
                        var fileNameNotEx = Path.GetFileNameWithoutExtension(info.UniqueFileName);
                        var i = 1; 
                        var uniqueFile = info.UniqueFileName;
                        // Finds a free key by numbering: with report.pdf and report(1).pdf
                        // present, i goes 1 then 2 and the entry becomes report(2).pdf. Adding the
                        // same path twice therefore yields two entries.
                        while (FileList.ContainsKey(uniqueFile))
                        {
                            uniqueFile = $"{fileNameNotEx}({i}){info.Extention}";
                            i++;
                        }
                        info.UniqueFileName = uniqueFile;
                        FileList.Add(info.UniqueFileName, info);
                    }
                }
                else
                {
                    var message = LargeAttachmentCodeBehind.DirectoryMessage;
                    var caption = LargeAttachmentCodeBehind.DirectoryTitle;
                    MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Discards every label and row style and recreates them from FileList, so all highlights
        /// are lost on each rebuild. Exceptions are swallowed; finally resumes layout and activates
        /// the form so it takes focus after a drop or paste.
        /// </summary>
        private void generateFileListUi()
        {
            try
            {
                tableFiles.SuspendLayout();
                tableFiles.Controls.Clear();
                tableFiles.RowStyles.Clear();
                int i = 0;
                foreach (var item in FileList)
                {
                    if (item.Value != null)
                    {
                        tableFiles.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                        ClearTypeLabel label = new ClearTypeLabel()
                        {
                            AutoSize = true,
                            Text = $"{item.Value.UniqueFileName} {item.Value.LengthStr}",
                            Dock = DockStyle.Top,
                            Padding = new Padding(0),
                            Margin = new Padding(0)
                        };

                        // Linking the label to its entry lets deleteControl and deleteHighlighted
                        // find entries by label.
                        item.Value.Control = label;
                        wireEvents(label);
                        tableFiles.Controls.Add(label, 0, i);
                        i++;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                tableFiles.ResumeLayout();
                Activate();
            }
        }

        /// <summary>
        /// Any wired control can be the sender. Unless exactly Ctrl is held, all highlights are
        /// cleared first, so a plain click selects one row and a click outside the list clears the
        /// selection.
        /// </summary>
        private void TorletraLargeAttachmentForm_Click(object sender, EventArgs e)
        {
            var label = sender as Control;
            if (label != null)
            {
                tableFiles.SuspendLayout();
                if (ModifierKeys != Keys.Control)
                {
                    clearAllHighlight();
                }
                if (label.Parent == tableFiles)
                {
                    // Left button toggles the row's highlight; with any other mouse button state
                    // the row's file is removed from the list.
                    if (MouseButtons == MouseButtons.Left)
                    {
                        toggleLabelHighlight(label);
                    }
                    else
                    {
                        deleteControl(label);
                    }
                }
                tableFiles.ResumeLayout();
            }
        }

        private void clearAllHighlight()
        {
            foreach (Control control in tableFiles.Controls)
            {
                clearLabelHighlight(control);
            }
        }

        private void setAllHighlight()
        {
            foreach (Control control in tableFiles.Controls)
            {
                setLabelHighlight(control);
            }
        }

        private void toggleLabelHighlight(Control label)
        {
            if (label != null)
            {
                // Tag is null on a new label and counts as not highlighted.
                if ((bool)(label.Tag ?? false))
                {
                    clearLabelHighlight(label);
                }
                else
                {
                    setLabelHighlight(label);
                }
            }
        }

        private void setLabelHighlight(Control label)
        {
            if (label != null)
            {
                label.BackColor = Color.LightBlue;
                label.Tag = true;
            }
        }

        private void clearLabelHighlight(Control label)
        {
            if (label != null)
            {
                label.BackColor = tableFiles.BackColor;
                label.Tag = false;
            }
        }

        private void deleteControl(Control control)
        {
            // Keys are collected first and removed afterwards, since FileList cannot change while
            // being enumerated; a label with no entry leaves the list untouched.
            var list = FileList.Where(k => k.Value?.Control != null && k.Value.Control == control).Select(u => u.Key).ToList();
            if (list.Count > 0)
            {
                foreach (var k in list)
                {
                    FileList.Remove(k);
                }
                generateFileListUi();
            }
        }
        private void deleteHighlighted()
        {
            var list = FileList.Where(k => k.Value?.Control != null && (bool)(k.Value.Control.Tag ?? false)).Select(u => u.Key).ToList();
            if (list.Count > 0)
            {
                foreach (var k in list)
                {
                    FileList.Remove(k);
                }
                generateFileListUi();
            }
        }

        private void TorletraLargeAttachmentForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is Escape in ASCII; it hides the form and marks the key handled.
            if (e.KeyChar == 27)
            {
                Hide();
                e.Handled = true;
            }
        }

        private void lnkCancelClose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Hide();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// A user close is cancelled and turned into Hide, keeping the instance and FileList; other
        /// close reasons proceed.
        /// </summary>
        private void TorletraLargeAttachmentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void TorletraLargeAttachmentForm_DragEnter(object sender, DragEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("TorletraLargeAttachmentForm_DragEnter");
            // Only file drops get an effect; other data keeps the default None effect, so the drop
            // is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Link;
        }

        /// <summary>
        /// Returns the deepest visible control under pos, given in the container's client
        /// coordinates, or null. Each level subtracts the child's Left and Top: a child at (10, 20)
        /// and pos (15, 25) search that child at (5, 5). Among overlapping children the first in
        /// Controls order wins.
        /// </summary>
        public static Control FindControlAtPoint(Control container, Point pos)
        {
            return container.Controls.Cast<Control>()
                .Where(c => c.Visible && c.Bounds.Contains(pos))
                .Select(c => new { c, child = FindControlAtPoint(c, new Point(pos.X - c.Left, pos.Y - c.Top)) })
                .Select(a => a.child ?? a.c)
                .FirstOrDefault();
        }
    }
}

namespace Torletra.Forms.LargeAttachment
{
    public partial class TorletraLargeAttachmentForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// tableMain stacks the two header labels in rows 0 and 1, the file list in row 2, the
        /// cancel link in row 3 and the logo in row 4.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TorletraLargeAttachmentForm));
            pictureBox2 = new PictureBox();
            tableMain = new TableLayoutPanel();
            lnkCancelClose = new ClearTypeLinkLabel();
            labelTop = new ClearTypeLabel();
            tableFiles = new TableLayoutPanel();
            labelTop2 = new ClearTypeLabel();
            ((ISupportInitialize)pictureBox2).BeginInit();
            tableMain.SuspendLayout();
            SuspendLayout();
            // 
            // pictureBox2
            // 
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.BackColor = Color.Transparent;
            pictureBox2.Image = ResourceOutlookShared.generic_popup_logo_1x;
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // tableMain
            // 
            resources.ApplyResources(tableMain, "tableMain");
            tableMain.AllowDrop = true;
            tableMain.Controls.Add(pictureBox2, 0, 4);
            tableMain.Controls.Add(lnkCancelClose, 0, 3);
            tableMain.Controls.Add(labelTop, 0, 0);
            tableMain.Controls.Add(tableFiles, 0, 2);
            tableMain.Controls.Add(labelTop2, 0, 1);
            tableMain.Name = "tableMain";
            // 
            // lnkCancelClose
            // 
            resources.ApplyResources(lnkCancelClose, "lnkCancelClose");
            lnkCancelClose.ActiveLinkColor = Color.FromArgb(69, 133, 235);
            lnkCancelClose.LinkColor = Color.FromArgb(69, 133, 235);
            lnkCancelClose.Name = "lnkCancelClose";
            lnkCancelClose.TabStop = true;
            lnkCancelClose.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            lnkCancelClose.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkCancelClose_LinkClicked);
            // 
            // labelTop
            // 
            resources.ApplyResources(labelTop, "labelTop");
            labelTop.Name = "labelTop";
            labelTop.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // tableFiles
            // 
            resources.ApplyResources(tableFiles, "tableFiles");
            tableFiles.AllowDrop = true;
            tableFiles.Name = "tableFiles";
            // 
            // labelTop2
            // 
            resources.ApplyResources(labelTop2, "labelTop2");
            labelTop2.Name = "labelTop2";
            labelTop2.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // TorletraLargeAttachmentForm
            // 
            resources.ApplyResources(this, "$this");
            AllowDrop = true;
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(tableMain);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "TorletraLargeAttachmentForm";
            FormClosing += new FormClosingEventHandler(TorletraLargeAttachmentForm_FormClosing);
            DragEnter += new DragEventHandler(TorletraLargeAttachmentForm_DragEnter);
            ((ISupportInitialize)pictureBox2).EndInit();
            tableMain.ResumeLayout(false);
            tableMain.PerformLayout();
            ResumeLayout(false);
        }
    }
}
