/*
 * Shows a centered overlay panel with a logo, a status line and an optional transfer progress bar
 * during encrypting, auto-encrypting, decrypting and plain-text states. Each Show* method re-posts
 * itself to the UI thread with BeginInvoke, sets which child controls are visible, decides whether
 * a border is painted, then calls Show, which forces a repaint. The constructor subscribes to the
 * shared RetryHttpClient progress event and Dispose unsubscribes it. UpdateProgress reveals the
 * bar and its label only when a large transfer reports progress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Torletra.Forms.Controls.TorletraAnimation
{
  public partial class TorletraAnimationControl: UserControl
  {
    private readonly Color _borderColor = Color.FromArgb(99, 150, 255);
    /// <summary>
    /// Set by each Show* method and read by tableLayoutPanel1Paint to decide whether a border is
    /// drawn.
    /// </summary>
    private bool _showBorder;

    public TorletraAnimationControl()
    {
      InitializeComponent();
      VisibleChanged += torletraAnimationVisibleChanged;
      SizeChanged += TorletraAnimationSizeChanged;
      this.tableLayoutPanel1.Paint += new PaintEventHandler(this.tableLayoutPanel1Paint);
      if (Branding.IsBranded)
      {
        this.pictureBoxLogo.Image = Branding.mso_spinninglogo_blue_2;
      }

      // The event lives on a shared instance, so this handler must be removed in Dispose, or the
      // instance keeps this control alive and keeps calling it.
      RetryHttpClient.Instance.TransferProgress += UpdateProgress;
    }

    /// <summary>
    /// Hides the base Show with new, so a call made through a Control or UserControl reference
    /// skips the forced redraw.
    /// </summary>
    public new void Show()
    {
      base.Show();
      this.DoubleBuffered = true;
      RedrawFrame();
    }

    /// <summary>
    /// progressBar1.Maximum is set to 1000 here because UpdateProgress reports progress in
    /// thousandths, not percent.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(TorletraAnimationControl));
      this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.labelText = new Torletra.Forms.Controls.TorletraAnimation.ClearTypeLabel();
      this.AutoEncryptLabel1 = new Torletra.Forms.Controls.TorletraAnimation.ClearTypeLabel();
      this.AutoEncryptLabel2 = new Torletra.Forms.Controls.TorletraAnimation.ClearTypeLabel();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.progressLabel = new Torletra.Forms.Controls.TorletraAnimation.ClearTypeLabel();
      this.stretchLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // pictureBoxLogo
      // 
      resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
      this.pictureBoxLogo.Image = global::Torletra.Properties.Resources.mso_spinninglogo_blue_2;
      this.pictureBoxLogo.Name = "pictureBoxLogo";
      this.pictureBoxLogo.TabStop = false;
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
      this.tableLayoutPanel1.Controls.Add(this.pictureBoxLogo, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.labelText, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.AutoEncryptLabel1, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.AutoEncryptLabel2, 0, 5);
      this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.progressLabel, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.stretchLabel, 0, 6);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // labelText
      // 
      resources.ApplyResources(this.labelText, "labelText");
      this.labelText.AutoEllipsis = true;
      this.labelText.BackColor = System.Drawing.Color.Transparent;
      this.labelText.Name = "labelText";
      this.labelText.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      this.labelText.UseMnemonic = false;
      // 
      // AutoEncryptLabel1
      // 
      resources.ApplyResources(this.AutoEncryptLabel1, "AutoEncryptLabel1");
      this.AutoEncryptLabel1.ForeColor = System.Drawing.Color.DimGray;
      this.AutoEncryptLabel1.Name = "AutoEncryptLabel1";
      this.AutoEncryptLabel1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      // 
      // AutoEncryptLabel2
      // 
      resources.ApplyResources(this.AutoEncryptLabel2, "AutoEncryptLabel2");
      this.AutoEncryptLabel2.ForeColor = System.Drawing.Color.DimGray;
      this.AutoEncryptLabel2.Name = "AutoEncryptLabel2";
      this.AutoEncryptLabel2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      // 
      // progressBar1
      // 
      resources.ApplyResources(this.progressBar1, "progressBar1");
      this.progressBar1.Maximum = 1000;
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      // 
      // progressLabel
      // 
      resources.ApplyResources(this.progressLabel, "progressLabel");
      this.progressLabel.Name = "progressLabel";
      this.progressLabel.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      // 
      // stretchLabel
      // 
      resources.ApplyResources(this.stretchLabel, "stretchLabel");
      this.stretchLabel.ForeColor = System.Drawing.Color.White;
      this.stretchLabel.Name = "stretchLabel";
      // 
      // TorletraAnimationControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.tableLayoutPanel1);
      this.DoubleBuffered = true;
      this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(135)))), ((int)(((byte)(255)))));
      this.Name = "TorletraAnimationControl";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Centers the control in its parent. For example, a parent 800 wide and a control 300 wide
    /// give x = 500 / 2 = 250; a control wider than its parent is pinned at 0.
    /// </summary>
    public void TorletraAnimationSizeChanged(object sender, EventArgs e)
    {
      if (Parent != null)
      {
        int x = Parent.ClientSize.Width - Width;
        int y = Parent.ClientSize.Height - Height;

        x = x <= 0 ? 0 : x / 2;
        y = y <= 0 ? 0 : y / 2;
        Left = x;
        Top = y;
        if (Visible) RedrawFrame();
      }
    }

    public void UpdateProgress(TransferProgressEventArgs e)
    {
      // Checked on the calling thread before marshaling: updates are dropped while hidden, and
      // transfers of 100000 bytes or less never show the bar.
      if (!Visible || e.BytesTotal <= 100000L) return;
      if (InvokeRequired)
      {
        // Invoke is synchronous, so the transfer thread waits until the UI has applied the update.
        Invoke((Action<TransferProgressEventArgs>)UpdateProgress, e);
      }
      else
      {
        // The decimal cast avoids integer division. For example, 250000 of 1000000 bytes gives
        // 0.25 × 1000 = 250, on the bar's 0–1000 scale.
        var percentTransferred = (int)((decimal)e.BytesProcessed / e.BytesTotal * 1000);
        this.progressBar1.Value = percentTransferred;
        string displayString = string.Empty;

        if (e.State == TransferState.Downloading ||
            e.State == TransferState.Uploading)
        {
          string timeRemainingDisplay = string.Empty;

          if (e.State == TransferState.Downloading &&
              e.KiloBytePerSecond > 0)
          {
            string leftLocalized = TorletraAnimationCodeBehind.Left;
            // Only downloads with a positive rate get an estimate, which avoids dividing by zero.
            // For example, 2048000 bytes remaining at 500 kB/s gives 2000 / 500 = 4s.
            timeRemainingDisplay =
              $@" {(e.BytesRemaining / 1024 / e.KiloBytePerSecond)}s {leftLocalized}";
          }

          var secondsAbbreviation = TorletraAnimationCodeBehind.SecondsAbbreviation;
          var downloadingText = TorletraAnimationCodeBehind.Downloading;
          var uploadingText = TorletraAnimationCodeBehind.Uploading;

          displayString =
            $"{(e.State == TransferState.Downloading ? downloadingText : uploadingText)} - {e.BytesProcessed / 1024}/{e.BytesTotal / 1024}kB {e.KiloBytePerSecond}kB/{secondsAbbreviation} {timeRemainingDisplay}";
        }
        else if (e.State == TransferState.RetryScheduled)
        {
          // Any state other than downloading, uploading or retry-scheduled leaves the label empty.
          displayString = TorletraAnimationCodeBehind.FinalizingTransfer;
        }

        this.progressLabel.Text = displayString;

        if (!this.progressBar1.Visible) this.progressBar1.Visible = true;
        if (!this.progressLabel.Visible) this.progressLabel.Visible = true;
      }
    }

    private void tableLayoutPanel1Paint(object sender, PaintEventArgs e)
    {
      if (_showBorder)
      {
        // When the logo is hidden, as in ShowOverlayText, the border wraps only the text label.
        Rectangle borderBounds = pictureBoxLogo.Visible == true ? tableLayoutPanel1.Bounds : labelText.Bounds;

        ControlPaint.DrawBorder(e.Graphics, borderBounds,
          _borderColor, 2, ButtonBorderStyle.Solid, // left
          _borderColor, 2, ButtonBorderStyle.Solid, // top
          _borderColor, 2, ButtonBorderStyle.Solid, // right
          _borderColor, 2, ButtonBorderStyle.Solid); // bottom
      }
    }

    private void torletraAnimationVisibleChanged(object sender, EventArgs e)
    {
      // Keeps the logo enabled only while both the control and the logo are visible.
      pictureBoxLogo.Enabled = Visible && pictureBoxLogo.Visible;
    }

    public void ShowEncrypting(string text = null)
    {
      if (InvokeRequired)
      {
        // BeginInvoke returns before the UI changes, so callers on other threads do not wait for
        // the overlay to appear.
        BeginInvoke((Action<string>)ShowEncrypting, text);
      }
      else
      {
        this.AccessibleName = "Acme " + TorletraAnimationCodeBehind.Encrypting;
        this.AccessibleRole = AccessibleRole.Animation;
        this.AutoEncryptLabel1.Visible = false;
        this.AutoEncryptLabel2.Visible = false;
        this.pictureBoxLogo.Visible = true;
        // Resets the bar so a value from an earlier transfer is not shown when a later one reveals
        // it.
        this.progressBar1.Value = 0;
        this.progressBar1.Visible = false;
        this.progressLabel.Visible = false;
        labelText.Text = text ?? TorletraAnimationCodeBehind.Encrypting;
        labelText.Visible = true;
        _showBorder = !(text == null);
        Show();
      }
    }

    public void ShowAutoEncrypting()
    {
      if (InvokeRequired)
      {
        BeginInvoke((Action)ShowAutoEncrypting);
      }
      else
      {
        this.AccessibleName = "Acme " + TorletraAnimationCodeBehind.AutoEncrypting;
        this.AccessibleRole = AccessibleRole.Animation;
        this.AutoEncryptLabel1.Visible = true;
        this.AutoEncryptLabel2.Visible = true;
        this.pictureBoxLogo.Visible = true;
        this.progressBar1.Value = 0;
        this.progressBar1.Visible = false;
        this.progressLabel.Visible = false;
        labelText.Text = TorletraAnimationCodeBehind.AutoEncrypting;
        this.labelText.Visible = true;
        this._showBorder = true;
        Show();
      }
    }

    public void ShowDecrypting(string text = null, bool prependDecryptingText = false)
    {
      if (InvokeRequired)
      {
        BeginInvoke((Action<string, bool>)ShowDecrypting, text, prependDecryptingText);
      }
      else
      {
        // The prefix is added only for non-empty text with the flag set, e.g. "a.txt" becomes the
        // localized Decrypting text plus " a.txt".
        if (!string.IsNullOrEmpty(text) & prependDecryptingText)
        {
          text = TorletraAnimationCodeBehind.Decrypting + " " + text;
        }
        this.AccessibleName = "Acme " + TorletraAnimationCodeBehind.Decrypting;
        this.AccessibleRole = AccessibleRole.Animation;
        this.AutoEncryptLabel1.Visible = false;
        this.AutoEncryptLabel2.Visible = false;
        this.pictureBoxLogo.Visible = true;
        labelText.Text = text ?? TorletraAnimationCodeBehind.Decrypting;
        labelText.Visible = true;
        this.progressBar1.Value = 0;
        this.progressBar1.Visible = false;
        this.progressLabel.Visible = false;
        // The border follows the text after prefixing, so an empty string still counts as supplied
        // text and draws a border.
        _showBorder = !(text == null);
        Show();
      }
    }

    public void ShowOverlayText(string text = null)
    {
      if (InvokeRequired)
      {
        BeginInvoke((Action<string>)ShowOverlayText, text);
      }
      else
      {
        this.AccessibleName = "Acme " + text;
        this.AccessibleRole = AccessibleRole.Animation;
        this.AutoEncryptLabel1.Visible = false;
        this.AutoEncryptLabel2.Visible = false;
        // With the logo hidden, only the label area gets a border.
        this.pictureBoxLogo.Visible = false;
        this.progressBar1.Visible = false;
        this.progressLabel.Visible = false;
        labelText.Text = text ?? string.Empty;
        labelText.Visible = true;
        _showBorder = !(text == null);
        Show();
      }
    }

    public void HideForm()
    {
      if (this.InvokeRequired)
      {
        BeginInvoke((Action)HideForm);
      }
      else
      {
        Hide();
      }
    }

    public void RedrawFrame()
    {
      // Invalidates the whole client area, then Update paints it at once instead of waiting for
      // the message loop.
      Rectangle rectangle = new Rectangle(0, 0, Width, Height);
      Invalidate(rectangle);
      Update();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        components?.Dispose();
        RetryHttpClient.Instance.TransferProgress -= UpdateProgress;
      }
      base.Dispose(disposing);
    }
  }
}
