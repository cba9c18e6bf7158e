using System;
using System.ComponentModel;
using System.Windows.Forms;
using Torletra.Forms.Controls;

namespace Torletra.Forms
{
    public class TorletraManagedAttachmentForm : Form
    {
        private System.Windows.Forms.PictureBox pictureBox2;
        public ClearTypeLinkLabel lnkCancelClose;

        public ClearTypeButton btnViewInBrowser;

        private ClearTypeLabel clearTypeLabel1;

        private System.ComponentModel.IContainer components = null;

        public TorletraManagedAttachmentForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        private void InitializeComponent()
        {
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lnkCancelClose = new ClearTypeLinkLabel();
            this.btnViewInBrowser = new ClearTypeButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.clearTypeLabel1 = new ClearTypeLabel();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TorletraManagedAttachmentForm));

            // pictureBox2
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = global::Torletra.ResourceOutlookShared.generic_popup_logo_1x;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;

            // lnkCancelClose
            resources.ApplyResources(this.lnkCancelClose, "lnkCancelClose");
            this.lnkCancelClose.ActiveLinkColor = System.Drawing.Color.FromArgb(69, 133, 235);
            this.lnkCancelClose.LinkColor = System.Drawing.Color.FromArgb(69, 133, 235);
            this.lnkCancelClose.Name = "lnkCancelClose";
            this.lnkCancelClose.TabStop = true;
            this.lnkCancelClose.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.lnkCancelClose.LinkClicked += lnkCancelClose_LinkClicked;

            // btnViewInBrowser
            resources.ApplyResources(this.btnViewInBrowser, "btnViewInBrowser");
            this.btnViewInBrowser.BackColor = System.Drawing.Color.FromArgb(74, 138, 255);            
            this.btnViewInBrowser.FlatAppearance.BorderSize = 0;
            this.btnViewInBrowser.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(24, 20, 206);
            this.btnViewInBrowser.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(74, 65, 255);
            this.btnViewInBrowser.ForeColor = System.Drawing.Color.White;
            this.btnViewInBrowser.Name = "btnViewInBrowser";
            this.btnViewInBrowser.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;             
            this.btnViewInBrowser.UseVisualStyleBackColor = false;
            this.btnViewInBrowser.Click += btnViewInBrowser_Click;

            // tableLayoutPanel1
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.btnViewInBrowser, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lnkCancelClose, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.clearTypeLabel1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";

            // clearTypeLabel1
            resources.ApplyResources(this.clearTypeLabel1, "clearTypeLabel1");
            this.clearTypeLabel1.Name = "clearTypeLabel1";
            this.clearTypeLabel1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // TorletraManagedAttachmentForm
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TorletraManagedAttachmentForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (keyData == System.Windows.Forms.Keys.Escape)
            {
                this.Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void lnkCancelClose_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Close();
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnViewInBrowser_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
    }
}
