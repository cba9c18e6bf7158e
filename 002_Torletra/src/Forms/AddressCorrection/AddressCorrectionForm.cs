/*
 * Shows a dialog with one row per recipient: a name label and an editable address box inside a
 * coloured panel. The constructor builds the rows, limits the table to six header-row heights and
 * shows the first error count. Each edit recolours its box green or pink by IsEmailAddress and
 * counts the errors again, and Enter presses the apply button. Applying writes each box's text
 * back to the MailItemRecipient held in its Tag. The form closes with OK only when no address is
 * invalid; otherwise focus moves to the first invalid box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Torletra.Forms.Controls;

namespace Torletra.Forms.AddressCorrection
{
  using Extensions;
  using Models;

  public class AddressCorrectionForm : Form
  {
    /// <summary>
    /// These recipient objects are changed in place when the user applies, and callers read the
    /// corrected addresses from them.
    /// </summary>
    private readonly IEnumerable<MailItemRecipient> addressCorrections;

    private readonly Color validEmailBackgroundColor = Color.LightGreen;
    private readonly Color invalidEmailBackgroundColor = Color.LightPink;

    /// <summary>
    /// Counts rows added so far. It is incremented before use, so row 0 stays the header. It also
    /// sets control names and tab order.
    /// </summary>
    private int recipientCount;

    private IContainer components = null;
    private TableLayoutPanel tableMain;
    private ClearTypeLabel headerTextLine1;
    private ClearTypeLabel headerTextLine2;
    private ClearTypeLabel headerTextLine3;
    private TableLayoutPanel tableAddressCorrections;
    private ClearTypeLabel columnHeaderRecipient;
    private ClearTypeLabel columnHeaderAddress;
    private ClearTypeButton editEmail;
    private ClearTypeButton applyAndSend;
    private PictureBox torletraLogo;
    private ClearTypeLabel errorLabel;

    public AddressCorrectionForm(IEnumerable<MailItemRecipient> addressCorrections)
    {
      this.addressCorrections = addressCorrections;
      InitializeComponent();
      // InitializeComponent must run first, because rows copy the header styles and go into
      // tableAddressCorrections. The error count needs the address boxes that this step creates.
      createRowsFromAddressCorrections();
      setMaxHeightForAddressCorrectionsTable(6);
      setErrorLabelAndGetErrorCount();
    }

    private void createRowsFromAddressCorrections()
    {
      tableAddressCorrections.SuspendLayout();
      try
      {
        foreach (var correction in addressCorrections)
        {
          recipientCount++;

          var recipientName = createRecipientNameLabel(correction);
          var addressCorrection = createAddressCorrectionTextEdit(correction);
          var addressCorrectionPanel = createPanelToContainTextEdit(addressCorrection);

          // With two corrections, rows 1 and 2 hold them below header row 0.
          tableAddressCorrections.RowStyles.Add(new RowStyle { });
          tableAddressCorrections.Controls.Add(recipientName, 0, recipientCount);
          tableAddressCorrections.Controls.Add(addressCorrectionPanel, 1, recipientCount);
        }
      }
      finally
      {
        tableAddressCorrections.ResumeLayout();
      }
    }

    private void setMaxHeightForAddressCorrectionsTable(int maxRowsToDisplay)
    {
      var rowHeight = columnHeaderRecipient.PreferredHeight;

      // A width of 0 in MaximumSize means no width limit. The height is, for example, 20 px × 6 =
      // 120 px, and further rows scroll.
      tableAddressCorrections.MaximumSize = new Size(0, rowHeight * maxRowsToDisplay);
    }

    private int setErrorLabelAndGetErrorCount()
    {
      // For example, one invalid box shows the singular text, and three show the plural text
      // formatted with 3.
      var errorCount = getTextEditControls()?.Where(c => !hasValidEmailAddress(c)).Count() ?? 0;
      if (errorCount > 0)
      {
        var errorText = errorCount > 1 ? AddressCorrectionCodeBehind.errorLabelTextPlural : AddressCorrectionCodeBehind.errorLabelTextSingular;
        errorLabel.Text = string.Format(errorText, errorCount);
        errorLabel.Visible = true;
      }
      else
      {
        errorLabel.Visible = false;
      }

      return errorCount;
    }

    private ClearTypeLabel createRecipientNameLabel(MailItemRecipient relatedAddressCorrection)
    {
      // The label copies the recipient header's look, and its Tag keeps the recipient.
      return new ClearTypeLabel
      {
        AutoEllipsis = columnHeaderRecipient.AutoEllipsis,
        AutoSize = columnHeaderRecipient.AutoSize,
        BackColor = tableAddressCorrections.BackColor,
        Dock = columnHeaderRecipient.Dock,
        Font = columnHeaderRecipient.Font,
        Location = columnHeaderRecipient.Location,
        Margin = columnHeaderRecipient.Margin,
        Padding = columnHeaderRecipient.Padding,
        Size = columnHeaderRecipient.Size,
        TabStop = false,
        TextAlign = columnHeaderRecipient.TextAlign,
        TextRenderingHint = columnHeaderRecipient.TextRenderingHint,
        Tag = relatedAddressCorrection,
        Name = string.Format("recipient-{0}", recipientCount),
        Text = relatedAddressCorrection.Name
      };
    }

    /* TextEdit event handlers */
    private ClearTypeTextEdit createAddressCorrectionTextEdit(MailItemRecipient relatedAddressCorrection)
    {
      // Text falls back to the input instruction when there is no address. TabIndex follows the
      // row number, so Tab moves down the list.
      var textEdit = new ClearTypeTextEdit
      {
        AutoSize = columnHeaderAddress.AutoSize,
        BackColor = invalidEmailBackgroundColor,
        BorderStyle = BorderStyle.None,
        Dock = DockStyle.Fill,
        Font = columnHeaderAddress.Font,
        Location = columnHeaderAddress.Location,
        Margin = Padding.Empty,
        Padding = Padding.Empty,
        TabStop = true,
        TextAlign = HorizontalAlignment.Left,
        TextRenderingHint = columnHeaderAddress.TextRenderingHint,
        Multiline = false,
        MaxLength = 254,
        Tag = relatedAddressCorrection,
        Name = string.Format("address-{0}", recipientCount),
        Text = relatedAddressCorrection.SmtpAddress ?? AddressCorrectionCodeBehind.InputInstruction,
        TabIndex = recipientCount
      };

      var textSize = TextRenderer.MeasureText(textEdit.Text, textEdit.Font);

      // The minimum size fits the starting text, whether that is an address or the instruction.
      textEdit.MinimumSize = textSize;

      textEdit.KeyPress += keyPress;
      textEdit.TextChanged += textEditTextChanged;
      textEdit.Validating += performDefaultValidation;

      return textEdit;
    }

    private Panel createPanelToContainTextEdit(Control addressCorrectionTextEdit)
    {
      // The panel gives the box a coloured frame. Its top padding is 2 px more than the header's.
      var panel = new Panel
      {
        BackColor = invalidEmailBackgroundColor,
        Location = columnHeaderAddress.Location,
        Margin = Padding.Empty,
        Padding = new Padding(columnHeaderAddress.Padding.Left, columnHeaderAddress.Padding.Top + 2, columnHeaderAddress.Padding.Right, columnHeaderAddress.Padding.Bottom),
        Dock = DockStyle.Fill,
        TabStop = false,
      };

      panel.Controls.Add(addressCorrectionTextEdit);

      panel.MinimumSize = addressCorrectionTextEdit.MinimumSize;
      panel.Size = panel.PreferredSize;

      return panel;
    }

    private void keyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == '\r')
      {
        // Marking Enter as handled keeps the key from the box, so it only presses apply.
        e.Handled = true;
        applyAndSend.PerformClick();
      }
    }

    private void textEditTextChanged(object sender, EventArgs e)
    {
      setBackColor(sender);
      setErrorLabelAndGetErrorCount();
    }

    /* Button event handlers */
    private void applyAndSendClick(object sender, EventArgs e)
    {
      // The button's DialogResult is OK, so setting None below is what keeps the form open while
      // errors remain.
      var errorCount = setErrorLabelAndGetErrorCount();
      if (errorCount == 0)
      {
        saveCorrectedAddresses();
        DialogResult = DialogResult.OK;
      }
      else
      {
        selectNextInvalidEmailAddressOrApplyAndSend();
        DialogResult = DialogResult.None;
      }
    }

    /* Event handler helper methods */
    private void setBackColor(object sender)
    {
      // The box and its parent panel are recoloured together, so the whole cell shows the state.
      if (sender is ClearTypeTextEdit textEdit)
      {
        textEdit.SuspendLayout();

        var text = textEdit.Text;
        var hasTextEmailValue = text.IsEmailAddress();

        Debug.WriteLine(string.Format("Text: {0} IsValid:{1}", text, hasTextEmailValue));

        textEdit.BackColor = hasTextEmailValue ? validEmailBackgroundColor : invalidEmailBackgroundColor;

        if (textEdit.Parent is Panel panel)
        {
          panel.BackColor = textEdit.BackColor;
        }

        textEdit.ResumeLayout(true);
      }
    }

    /// <summary>
    /// The handler only counts the errors again and never sets Cancel, so validation never blocks
    /// moving focus.
    /// </summary>
    private void performDefaultValidation(object sender, CancelEventArgs e)
    {
      setErrorLabelAndGetErrorCount();
    }
    private void saveCorrectedAddresses()
    {
      var textEdits = getTextEditControls();
      foreach (var textEdit in textEdits)
      {
        // The Tag links each box to its recipient, and boxes without one are skipped.
        if (textEdit.Tag is MailItemRecipient recipient)
        {
          recipient.SmtpAddress = textEdit.Text;
        }
      }
    }

    private IEnumerable<ClearTypeTextEdit> getTextEditControls()
    {
      // Flattening is needed because each box sits inside a panel. Children come in row order
      // (label, then panel with its box), so the boxes come out top to bottom.
      return tableAddressCorrections.FlattenChildren().OfType<ClearTypeTextEdit>();
    }

    private void selectNextInvalidEmailAddressOrApplyAndSend()
    {
      // Because the boxes come in row order, this finds the topmost invalid address.
      var firstInvalidEmailEntry = getTextEditControls().FirstOrDefault(c => !hasValidEmailAddress(c));
      if (firstInvalidEmailEntry != null)
      {
        firstInvalidEmailEntry.Select();
        firstInvalidEmailEntry.SelectAll();
        tableAddressCorrections.ScrollControlIntoView(firstInvalidEmailEntry);
      }
    }

    private bool hasValidEmailAddress(Control control)
    {
      // A null control or null text counts as invalid.
      return control?.Text?.IsEmailAddress() == true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a three-column main table: header lines in rows 0 to 2, the corrections table in
    /// row 3, the error label in row 4, and the logo and both buttons in row 6. editEmail is the
    /// CancelButton, so Escape closes the form with Cancel.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(AddressCorrectionForm));
      tableMain = new TableLayoutPanel();
      headerTextLine3 = new ClearTypeLabel();
      headerTextLine1 = new ClearTypeLabel();
      headerTextLine2 = new ClearTypeLabel();
      tableAddressCorrections = new TableLayoutPanel();
      columnHeaderRecipient = new ClearTypeLabel();
      columnHeaderAddress = new ClearTypeLabel();
      editEmail = new ClearTypeButton();
      applyAndSend = new ClearTypeButton();
      torletraLogo = new PictureBox();
      errorLabel = new ClearTypeLabel();

      tableMain.SuspendLayout();
      tableAddressCorrections.SuspendLayout();
      ((ISupportInitialize)torletraLogo).BeginInit();
      SuspendLayout();

      // tableMain
      resources.ApplyResources(tableMain, "tableMain");
      tableMain.BackColor = SystemColors.Control;
      tableMain.Controls.Add(headerTextLine3, 0, 2);
      tableMain.Controls.Add(headerTextLine1, 0, 0);
      tableMain.Controls.Add(headerTextLine2, 0, 1);
      tableMain.Controls.Add(tableAddressCorrections, 0, 3);
      tableMain.Controls.Add(editEmail, 1, 6);
      tableMain.Controls.Add(applyAndSend, 2, 6);
      tableMain.Controls.Add(torletraLogo, 0, 6);
      tableMain.Controls.Add(errorLabel, 0, 4);
      tableMain.Name = "tableMain";

      // headerTextLine3
      resources.ApplyResources(headerTextLine3, "headerTextLine3");
      tableMain.SetColumnSpan(headerTextLine3, 3);
      headerTextLine3.Name = "headerTextLine3";
      headerTextLine3.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

      // headerTextLine1
      resources.ApplyResources(headerTextLine1, "headerTextLine1");
      tableMain.SetColumnSpan(headerTextLine1, 3);
      headerTextLine1.Name = "headerTextLine1";
      headerTextLine1.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

      // headerTextLine2
      resources.ApplyResources(headerTextLine2, "headerTextLine2");
      tableMain.SetColumnSpan(headerTextLine2, 3);
      headerTextLine2.Name = "headerTextLine2";
      headerTextLine2.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

      // tableAddressCorrections
      resources.ApplyResources(tableAddressCorrections, "tableAddressCorrections");
      tableAddressCorrections.BackColor = Color.White;
      tableMain.SetColumnSpan(tableAddressCorrections, 3);
      tableAddressCorrections.Controls.Add(columnHeaderRecipient, 0, 0);
      tableAddressCorrections.Controls.Add(columnHeaderAddress, 1, 0);
      tableAddressCorrections.Name = "tableAddressCorrections";

      // columnHeaderRecipient
      resources.ApplyResources(columnHeaderRecipient, "columnHeaderRecipient");
      columnHeaderRecipient.BackColor = SystemColors.Control;
      columnHeaderRecipient.Name = "columnHeaderRecipient";
      columnHeaderRecipient.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

      // columnHeaderAddress
      resources.ApplyResources(columnHeaderAddress, "columnHeaderAddress");
      columnHeaderAddress.BackColor = SystemColors.Control;
      columnHeaderAddress.Name = "columnHeaderAddress";
      columnHeaderAddress.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

      // editEmail
      resources.ApplyResources(editEmail, "editEmail");
      editEmail.DialogResult = DialogResult.Cancel;
      editEmail.FlatAppearance.BorderColor = Color.Gray;
      editEmail.FlatAppearance.MouseDownBackColor = Color.DimGray;
      editEmail.FlatAppearance.MouseOverBackColor = Color.Silver;
      editEmail.Name = "editEmail";
      editEmail.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
      editEmail.UseVisualStyleBackColor = true;
      editEmail.Validating += performDefaultValidation;

      // applyAndSend
      resources.ApplyResources(applyAndSend, "applyAndSend");
      applyAndSend.AccessibleRole = AccessibleRole.Border;
      applyAndSend.DialogResult = DialogResult.OK;
      applyAndSend.FlatAppearance.BorderColor = Color.Gray;
      applyAndSend.FlatAppearance.MouseDownBackColor = Color.DimGray;
      applyAndSend.FlatAppearance.MouseOverBackColor = Color.Silver;
      applyAndSend.Name = "applyAndSend";
      applyAndSend.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
      applyAndSend.UseVisualStyleBackColor = true;
      applyAndSend.Click += applyAndSendClick;
      applyAndSend.KeyPress += keyPress;
      applyAndSend.Validating += performDefaultValidation;

      // torletraLogo
      resources.ApplyResources(torletraLogo, "torletraLogo");
      torletraLogo.Image = ResourceOutlookShared.torletra_logo_settings;
      torletraLogo.Name = "torletraLogo";
      torletraLogo.TabStop = false;

      // errorLabel
      resources.ApplyResources(errorLabel, "errorLabel");
      tableMain.SetColumnSpan(errorLabel, 3);
      errorLabel.ForeColor = Color.Red;
      errorLabel.Name = "errorLabel";
      errorLabel.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

      // AddressCorrectionForm
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = editEmail;
      Controls.Add(tableMain);
      DoubleBuffered = true;
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "AddressCorrectionForm";

      tableMain.ResumeLayout(false);
      tableMain.PerformLayout();
      tableAddressCorrections.ResumeLayout(false);
      tableAddressCorrections.PerformLayout();
      ((ISupportInitialize)torletraLogo).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
