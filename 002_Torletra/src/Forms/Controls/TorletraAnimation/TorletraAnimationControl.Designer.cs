using System.Windows.Forms;

namespace Torletra.Forms.Controls.TorletraAnimation
{
  partial class TorletraAnimationControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    public PictureBox pictureBoxLogo;
    private TableLayoutPanel tableLayoutPanel1;
    private ClearTypeLabel AutoEncryptLabel1;
    private ClearTypeLabel AutoEncryptLabel2;
    public ClearTypeLabel labelText;
    private ProgressBar progressBar1;
    private ClearTypeLabel progressLabel;
    private Label stretchLabel;
  }
}
