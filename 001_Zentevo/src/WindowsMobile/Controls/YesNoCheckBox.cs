/*
 * Check box whose caption follows its checked state: SetTrueAndFalseText stores the two captions,
 * and SetTrueOrFalseText shows the matching one before any change.
 */
using System;
using System.Windows.Forms;

namespace Zentevo.WindowsMobile.Controls
{
  /// <summary>
  /// Check box that shows one text while checked and another while not.
  /// </summary>
  public class YesNoCheckBox : CheckBox
  {
    #region YesNoCheckBox fields

    private string _trueText;

    private string _falseText;

    #endregion

    #region Public YesNoCheckBox methods

    public void SetTrueAndFalseText(string trueText, string falseText)
    {
      _trueText = trueText;
      _falseText = falseText;
    }

    public void SetTrueOrFalseText()
    {
      this.Text = this.Checked ? _trueText : _falseText;
    }

    #endregion

    #region Protected YesNoCheckBox methods

    protected override void OnCheckedChanged(EventArgs e)
    {
      // Text changes before the base raises CheckedChanged, so handlers already see the new
      // caption.
      SetTrueOrFalseText();
      base.OnCheckedChanged(e);
    }

    #endregion
  }
}
