/*
 * A small input dialog with a label, one text box and OK and Cancel menu items. The
 * InputDialogStyles flags drive GetErrors, which runs at construction and on every text change to
 * enable or disable OK. OK rechecks before copying the text into TextValue and closing; Cancel
 * closes without setting it, so TextValue stays null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zentevo.Text;
using Zentevo.WindowsCE.Forms;

namespace Zentevo.WindowsMobile.Forms
{
	internal sealed class SmpInputForm : Form
	{
    #region SmpInputForm constructors
    
    public SmpInputForm(string captionText, string labelText, string okayMenuText,
      string cancelMenuText, string textValue, InputDialogStyles dialogStyles)
    {
      // Required for Windows Form Designer support.
      InitializeComponent();

      // Position controls
      LabelTextLabel.Width = this.Width - LabelTextLabel.Left;
      // Runs after InitializeComponent, stretching the controls to the form's right edge.
      ValueTextBox.Width = this.Width - ValueTextBox.Left;

      // Set Texts
    	this.Text = captionText;
      LabelTextLabel.Text = labelText;
      OkMenuItem.Text = okayMenuText;
      CancelMenuItem.Text = cancelMenuText;
      ValueTextBox.Text = textValue;
      _dialogStyles = dialogStyles;

      // Numeric input mode also focuses the box, since SetInputMode focuses the control first.
      if ((_dialogStyles & InputDialogStyles.NumbersOnly) != 0)
        ControlUtility.SetInputMode(ValueTextBox, InputMode.Numeric);
      else
        ValueTextBox.Focus();

      // _dialogStyles must be set before this call so the prefilled text is checked.
      OkMenuItem.Enabled = (this.GetErrors() == 0);
    }

    #endregion

    #region SmpInputForm fields

    private readonly InputDialogStyles _dialogStyles;

    private System.Windows.Forms.MenuItem OkMenuItem;

    private System.Windows.Forms.MenuItem CancelMenuItem;

    private System.Windows.Forms.Label LabelTextLabel;

    private System.Windows.Forms.TextBox ValueTextBox;

    private System.Windows.Forms.MainMenu MainMenu;

    #endregion
    
    #region Private SmpInputForm methods

    #region InitializeComponent
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.MainMenu = new System.Windows.Forms.MainMenu();
      this.OkMenuItem = new System.Windows.Forms.MenuItem();
      this.CancelMenuItem = new System.Windows.Forms.MenuItem();
      this.LabelTextLabel = new System.Windows.Forms.Label();
      this.ValueTextBox = new System.Windows.Forms.TextBox();

      //
      // MainMenu
      //
      this.MainMenu.MenuItems.Add(this.OkMenuItem);
      this.MainMenu.MenuItems.Add(this.CancelMenuItem);

      //
      // OkMenuItem
      //
      this.OkMenuItem.Text = "OK";
      this.OkMenuItem.Click += new System.EventHandler(this.OkMenuItem_Click);

      //
      // CancelMenuItem
      //
      this.CancelMenuItem.Text = "Cancel";
      this.CancelMenuItem.Click += new System.EventHandler(this.CancelMenuItem_Click);

      //
      // LabelTextLabel
      //
      this.LabelTextLabel.Location = new System.Drawing.Point(4, 4);
      this.LabelTextLabel.Size = new System.Drawing.Size(169, 22);
      this.LabelTextLabel.Text = "Value:";

      //
      // ValueTextBox
      //
      this.ValueTextBox.Location = new System.Drawing.Point(4, 30);
      this.ValueTextBox.Size = new System.Drawing.Size(169, 24);
      this.ValueTextBox.TextChanged += new EventHandler(ValueTextBox_TextChanged);

      //
      // SmpInputForm
      //
      this.ClientSize = new System.Drawing.Size(176, 180);
      this.Controls.Add(this.LabelTextLabel);
      this.Controls.Add(this.ValueTextBox);
      this.Menu = this.MainMenu;
      this.Text = "Input";
    }
    #endregion

    /// <summary>
    /// Counts one error per violated flag, at most three. With MandatoryValue and
    /// FileNameCharsOnly, "" gives 1 and "a:b" gives 1; PathNameCharsOnly allows the backslash but
    /// not the forward slash.
    /// </summary>
    private int GetErrors()
    {
      int errors = 0;

      if (((_dialogStyles & InputDialogStyles.MandatoryValue) != 0) &&
        (StringUtility.IsNullOrEmpty(this.ValueTextBox.Text) == true))
      {
        errors++;
      }

      if (((_dialogStyles & InputDialogStyles.FileNameCharsOnly) != 0) &&
        (this.ValueTextBox.Text.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0))
      {
        errors++;
      }

      if (((_dialogStyles & InputDialogStyles.PathNameCharsOnly) != 0) &&
        (this.ValueTextBox.Text.IndexOfAny(new char[] { '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0))
      {
        errors++;
      }

      return errors;
    }

    #endregion

    #region Private SmpInputForm event handler

    private void OkMenuItem_Click(object sender, System.EventArgs e)
    {
      if (this.GetErrors() > 0)
        return;

      // Setting DialogResult closes the modal form.
      _textValue = this.ValueTextBox.Text;
      this.DialogResult = DialogResult.OK;
    }

    private void CancelMenuItem_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
    }

    private void ValueTextBox_TextChanged(object sender, System.EventArgs e)
    {
      OkMenuItem.Enabled = (this.GetErrors() == 0);
    }

    #endregion

    #region SmpInputForm properties

    private string _textValue;

    public string TextValue
    {
      get { return _textValue; }
    }

    #endregion
  }
}
