using System;
using System.Globalization;
using System.Windows.Forms;
using Zentevo.Text;
using Zentevo.WindowsMobile.Forms;

namespace Zentevo.WindowsMobile.Controls
{
  /// <summary>
  /// Text box for a number in the current culture; an empty box counts as its empty value.
  /// </summary>
  public class DoubleTextBox : TextBox
  {
    #region DoubleTextBox fields

    private string _emptyValue = string.Empty;

    private bool _validationError;

    #endregion

    #region Public DoubleTextBox methods

    /// <summary>
    /// Sets the numeric input mode and keeps ValidationError in step with every edit.
    /// </summary>
    public void Initialize()
    {
      ControlUtility.SetInputMode(this, InputMode.Numeric);
      this.TextChanged += new EventHandler(DoubleTextBox_TextChanged);
      DoubleTextBox_TextChanged(this, EventArgs.Empty);
    }

    public void SetEmptyValue(string emptyValue)
    {
      _emptyValue = emptyValue;
      DoubleTextBox_TextChanged(this, EventArgs.Empty);
    }

    #endregion

    #region DoubleTextBox properties

    /// <summary>
    /// The number of the text; text that is no number gives 0.
    /// </summary>
    public double Value
    {
      get
      {
        double value;
        TryGetValue(out value);
        return value;
      }
    }

    public bool ValidationError
    {
      get { return _validationError; }
    }

    #endregion

    #region Private DoubleTextBox methods

    private bool TryGetValue(out double value)
    {
      string text = this.Text.Trim();
      if (StringUtility.IsNullOrEmpty(text))
        text = _emptyValue;

      return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
    }

    private void DoubleTextBox_TextChanged(object sender, EventArgs e)
    {
      double value;
      _validationError = !TryGetValue(out value);
    }

    #endregion
  }
}
