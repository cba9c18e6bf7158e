using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Torletra.AutoUpdates;
using Torletra.Util;
using Torletra.Forms.OpenSource;

namespace Torletra.Forms.Controls
{
    public class AboutTorletra : Form
    {
        private CloseButton closeButton1;
        private PictureBox pictureBox1;
        private ClearTypeLabel lblVersion;
        private PictureBox pictureBox2;
        private ClearTypeLabel label2;
        private ClearTypeLabel lblUpdatedOn;
        private ClearTypeLinkLabel linkLabel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ClearTypeLabel label1;
        private ClearTypeLabel label3;
        private ClearTypeLinkLabel clearTypeLinkLabel1;
        private IContainer components = null;

        public AboutTorletra()
        {
            InitializeComponent();

            var version = string.Format("{0:G}", ReleaseChannel.Name).ToUpper();

			#if DEBUG
							lblVersion.Text = $"File Version {Utils.GetAssemblyFileVersion()} (DEBUG)({version})";
			#else
							lblVersion.Text = $"File Version {Utils.GetAssemblyFileVersion()} ({version})";
			#endif // DEBUG

			lblUpdatedOn.Text = $"Last updated on {Utils.GetBuildDateTime()}";
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (var shadowBrush = new LinearGradientBrush(ClientRectangle,
                Color.White,
                Color.FromArgb(243, 243, 243),
                90f))
            {
                e.Graphics.FillRectangle(shadowBrush, ClientRectangle);
            }
        }

        private void linkLabel1LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://www.vendor.example");
        }

        private void clearTypeLinkLabel1LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (OpenSourceForm openSourceForm = new OpenSourceForm())
                {
                    openSourceForm.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info("TorletraAbout-OpenSourceLink", ex, "Could not show the Open Source License Form.");
            }
        }

        private void closeButton1_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            closeButton1 = new CloseButton();
            lblVersion = new ClearTypeLabel();
            lblUpdatedOn = new ClearTypeLabel();
            label2 = new ClearTypeLabel();
            linkLabel1 = new ClearTypeLinkLabel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            label3 = new ClearTypeLabel();
            label1 = new ClearTypeLabel();
            pictureBox1 = new PictureBox();
            pictureBox2 = new PictureBox();
            clearTypeLinkLabel1 = new ClearTypeLinkLabel();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            ((ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            // 
            // closeButton1
            // 
            closeButton1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton1.AutoSize = true;
            closeButton1.BackColor = Color.Transparent;
            closeButton1.BackgroundImageLayout = ImageLayout.None;
            closeButton1.Font = new Font("Microsoft Sans Serif", 7.875f, FontStyle.Underline, GraphicsUnit.Point, 0);
            closeButton1.ForeColor = Color.Transparent;
            closeButton1.HoverImage = null;
            closeButton1.Location = new Point(994, 12);
            closeButton1.Margin = new Padding(0);
            closeButton1.Name = "closeButton1";
            closeButton1.NormalImage = null;
            closeButton1.ParentStep = null;
            closeButton1.PressedImage = null;
            closeButton1.Size = new Size(29, 26);
            closeButton1.TabIndex = 0;
            closeButton1.Load += closeButton1_Load;
            // 
            // lblVersion
            // 
            lblVersion.AutoEllipsis = true;
            lblVersion.AutoSize = true;
            lblVersion.BackColor = Color.Transparent;
            tableLayoutPanel1.SetColumnSpan(lblVersion, 3);
            lblVersion.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblVersion.ForeColor = Color.FromArgb(77, 77, 77);
            lblVersion.Location = new Point(13, 101);
            lblVersion.Margin = new Padding(0);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(321, 46);
            lblVersion.TabIndex = 2;
            lblVersion.Text = "File Version 0.0.0.0";
            lblVersion.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // lblUpdatedOn
            // 
            lblUpdatedOn.AutoEllipsis = true;
            lblUpdatedOn.AutoSize = true;
            lblUpdatedOn.BackColor = Color.Transparent;
            tableLayoutPanel1.SetColumnSpan(lblUpdatedOn, 3);
            lblUpdatedOn.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblUpdatedOn.ForeColor = Color.FromArgb(77, 77, 77);
            lblUpdatedOn.Location = new Point(13, 147);
            lblUpdatedOn.Margin = new Padding(0, 0, 0, 24);
            lblUpdatedOn.Name = "lblUpdatedOn";
            lblUpdatedOn.Size = new Size(276, 46);
            lblUpdatedOn.TabIndex = 4;
            lblUpdatedOn.Text = "Last updated on";
            lblUpdatedOn.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // label2
            // 
            label2.AutoEllipsis = true;
            label2.AutoSize = true;
            label2.BackColor = Color.Transparent;
            tableLayoutPanel1.SetColumnSpan(label2, 3);
            label2.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.ForeColor = Color.FromArgb(77, 77, 77);
            label2.Location = new Point(13, 217);
            label2.Margin = new Padding(0);
            label2.Name = "label2";
            label2.Size = new Size(733, 46);
            label2.TabIndex = 5;
            label2.Text = "Torletra protects your emails and attachments.";
            label2.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // linkLabel1
            // 
            linkLabel1.AutoEllipsis = true;
            linkLabel1.AutoSize = true;
            linkLabel1.BackColor = Color.Transparent;
            linkLabel1.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            linkLabel1.LinkColor = Color.FromArgb(71, 64, 250);
            linkLabel1.Location = new Point(330, 309);
            linkLabel1.Margin = new Padding(0);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(277, 46);
            linkLabel1.TabIndex = 6;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "www.vendor.example";
            linkLabel1.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            linkLabel1.LinkClicked += linkLabel1LinkClicked;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.BackColor = Color.Transparent;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(label3, 0, 6);
            tableLayoutPanel1.Controls.Add(label1, 0, 5);
            tableLayoutPanel1.Controls.Add(pictureBox1, 0, 1);
            tableLayoutPanel1.Controls.Add(label2, 0, 4);
            tableLayoutPanel1.Controls.Add(lblVersion, 0, 2);
            tableLayoutPanel1.Controls.Add(lblUpdatedOn, 0, 3);
            tableLayoutPanel1.Controls.Add(pictureBox2, 2, 6);
            tableLayoutPanel1.Controls.Add(linkLabel1, 1, 6);
            tableLayoutPanel1.Controls.Add(clearTypeLinkLabel1, 1, 1);
            tableLayoutPanel1.Controls.Add(closeButton1, 2, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(13, 12, 13, 12);
            tableLayoutPanel1.RowCount = 7;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            tableLayoutPanel1.Size = new Size(1036, 539);
            tableLayoutPanel1.TabIndex = 7;
            // 
            // label3
            // 
            label3.AutoEllipsis = true;
            label3.AutoSize = true;
            label3.BackColor = Color.Transparent;
            label3.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.ForeColor = Color.FromArgb(77, 77, 77);
            label3.Location = new Point(13, 309);
            label3.Margin = new Padding(0);
            label3.Name = "label3";
            label3.Size = new Size(317, 46);
            label3.TabIndex = 8;
            label3.Text = "please visit us at --";
            label3.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            tableLayoutPanel1.SetColumnSpan(label1, 3);
            label1.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.FromArgb(77, 77, 77);
            label1.Location = new Point(13, 263);
            label1.Margin = new Padding(0);
            label1.Name = "label1";
            label1.Size = new Size(744, 46);
            label1.TabIndex = 7;
            label1.Text = "To learn more about how Torletra protects you,";
            label1.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.Transparent;
            pictureBox1.Image = ResourceOutlookShared.onboarding_logotext_1_5x;
            pictureBox1.Location = new Point(13, 12);
            pictureBox1.Margin = new Padding(0, 0, 0, 35);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(148, 54);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            pictureBox2.BackColor = Color.Transparent;
            pictureBox2.Image = ResourceOutlookShared.generic_popup_logo_1x;
            pictureBox2.Location = new Point(923, 489);
            pictureBox2.Margin = new Padding(0);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(100, 38);
            pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox2.TabIndex = 3;
            pictureBox2.TabStop = false;
            // 
            // clearTypeLinkLabel1
            // 
            clearTypeLinkLabel1.Anchor = AnchorStyles.None;
            clearTypeLinkLabel1.AutoSize = true;
            clearTypeLinkLabel1.Font = new Font("Segoe UI", 12.75f, FontStyle.Bold);
            clearTypeLinkLabel1.LinkColor = Color.FromArgb(71, 64, 250);
            clearTypeLinkLabel1.Location = new Point(369, 16);
            clearTypeLinkLabel1.Margin = new Padding(0, 0, 0, 35);
            clearTypeLinkLabel1.Name = "clearTypeLinkLabel1";
            clearTypeLinkLabel1.Size = new Size(515, 46);
            clearTypeLinkLabel1.TabIndex = 9;
            clearTypeLinkLabel1.TabStop = true;
            clearTypeLinkLabel1.Text = "Open Source Software Licenses";
            clearTypeLinkLabel1.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            clearTypeLinkLabel1.LinkClicked += clearTypeLinkLabel1LinkClicked;
            // 
            // AboutTorletra
            // 
            AutoScaleDimensions = new SizeF(12f, 25f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1036, 539);
            Controls.Add(tableLayoutPanel1);
            Margin = new Padding(4, 4, 4, 4);
            Name = "AboutTorletra";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)pictureBox1).EndInit();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
