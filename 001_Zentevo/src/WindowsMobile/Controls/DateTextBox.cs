using System;
using System.Globalization;
using System.Windows.Forms;

namespace Zentevo.WindowsMobile.Controls
{
  /// <summary>
  /// Text box for a date in the current culture's short date pattern.
  /// </summary>
  public class DateTextBox : TextBox
  {
    #region DateTextBox fields

    private bool _validationError;

    #endregion

    #region Public DateTextBox methods

    /// <summary>
    /// Keeps ValidationError in step with every edit, starting with the current text.
    /// </summary>
    public void Initialize()
    {
      this.TextChanged += new EventHandler(DateTextBox_TextChanged);
      DateTextBox_TextChanged(this, EventArgs.Empty);
    }

    public void SetDate(DateTime date)
    {
      this.Text = date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern, CultureInfo.CurrentCulture);
    }

    #endregion

    #region DateTextBox properties

    /// <summary>
    /// The date of the text; text that is no date gives DateTime.MinValue.
    /// </summary>
    public DateTime Value
    {
      get
      {
        DateTime date;
        TryGetDate(out date);
        return date.Date;
      }
    }

    public bool ValidationError
    {
      get { return _validationError; }
    }

    #endregion

    #region Private DateTextBox methods

    private bool TryGetDate(out DateTime date)
    {
      return DateTime.TryParseExact(this.Text.Trim(), DateTimeFormatInfo.CurrentInfo.ShortDatePattern,
        CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
    }

    private void DateTextBox_TextChanged(object sender, EventArgs e)
    {
      DateTime date;
      _validationError = !TryGetDate(out date);
    }

    #endregion
  }
}
