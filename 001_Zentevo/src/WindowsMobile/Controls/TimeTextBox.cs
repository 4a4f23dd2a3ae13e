using System;
using System.Globalization;
using System.Windows.Forms;

namespace Zentevo.WindowsMobile.Controls
{
  /// <summary>
  /// Text box for a time of day in the current culture's short time pattern.
  /// </summary>
  public class TimeTextBox : TextBox
  {
    #region TimeTextBox fields

    private bool _validationError;

    #endregion

    #region Public TimeTextBox methods

    /// <summary>
    /// Keeps ValidationError in step with every edit, starting with the current text.
    /// </summary>
    public void Initialize()
    {
      this.TextChanged += new EventHandler(TimeTextBox_TextChanged);
      TimeTextBox_TextChanged(this, EventArgs.Empty);
    }

    public void SetTime(DateTime time)
    {
      this.Text = time.ToString(DateTimeFormatInfo.CurrentInfo.ShortTimePattern, CultureInfo.CurrentCulture);
    }

    #endregion

    #region TimeTextBox properties

    /// <summary>
    /// Today at the hour and minute of the text; text that is no time gives DateTime.MinValue.
    /// </summary>
    public DateTime Value
    {
      get
      {
        DateTime time;
        TryGetTime(out time);
        return time;
      }
    }

    public bool ValidationError
    {
      get { return _validationError; }
    }

    #endregion

    #region Private TimeTextBox methods

    private bool TryGetTime(out DateTime time)
    {
      return DateTime.TryParseExact(this.Text.Trim(), DateTimeFormatInfo.CurrentInfo.ShortTimePattern,
        CultureInfo.CurrentCulture, DateTimeStyles.None, out time);
    }

    private void TimeTextBox_TextChanged(object sender, EventArgs e)
    {
      DateTime time;
      _validationError = !TryGetTime(out time);
    }

    #endregion
  }
}
