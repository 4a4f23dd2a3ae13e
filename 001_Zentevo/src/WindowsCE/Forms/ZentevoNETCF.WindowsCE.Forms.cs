/*
 * Small helpers for TextBox and ListView controls. The ListView helpers call Focus on the list
 * view and then take the native handle of whichever window holds focus, so they act on that
 * window. Each then changes one style bit, a window style bit for selection mode or the grid-lines
 * extended style, and writes the other bits back unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE.Forms
{
  public sealed class ControlUtility
  {
    #region Constructors

    private ControlUtility()
    {
    }


    #endregion


    // Used to show/hide/modify PasswordChar of TextBox menstionning when control is about to show

    public static void SetPasswordChar(TextBox textBox, char passwordCharacter)
    {
      // Focus is noted first and restored at the end, because Enabled is switched off and then
      // back to its original value around the change.
      bool focused= textBox.Focused;
      textBox.PasswordChar= passwordCharacter;
      bool enabled = textBox.Enabled;
      textBox.Enabled = !enabled;
      textBox.Enabled = enabled;
      textBox.Refresh();
      if (focused)
        textBox.Focus();
    }


    public static void SetCursorToEnd(TextBoxBase textBox)
    {
      // On empty text only the final call runs; either way the caret ends after the last character
      // with nothing selected.
      if (textBox.Text.Length > 0)
        textBox.Select(textBox.Text.Length - 1, 1);

      textBox.Select(textBox.Text.Length, 0);
    }


    // ListView.Grid = True --> Creates a Grid on Pocket PC for ListView
    // ListView.MultiSelect = True --> Creates Multiple Selection on Pocket PC for ListView

    public static void SetMultipleSelectionModeForListView(System.Windows.Forms.ListView listView, bool multipleSelection)
    {
      listView.Focus();
      System.IntPtr focusHandle= NativeMethods.GetFocus();
      int styles = NativeMethods.GetWindowLong(focusHandle, NativeMethods.SetWindowLongConstants.GWL_STYLE);
      // Only bit 0x00000004 of the window style is changed before the style is written back.
      if (multipleSelection) // Enable multiple selection
        styles &= ~0x00000004;
      else              // Disable multiple selection
        styles |= 0x00000004;
      int result= NativeMethods.SetWindowLong(focusHandle, NativeMethods.SetWindowLongConstants.GWL_STYLE, styles);
      if (result == 0)
      {
        int err = Marshal.GetLastWin32Error();
      }
    }


    public static void SetGridForListView(System.Windows.Forms.ListView listView, bool grid)
    {
      listView.Focus();
      IntPtr hWndFocus= NativeMethods.GetFocus();
      // The extended style is read and written as a whole, so only the GRIDLINES bit changes.
      int style= (int) NativeMethods.SendMessage(hWndFocus, NativeMethods.ListViewMessages.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
      if (grid)
        style |= (int) NativeMethods.ListViewExtendedStyles.GRIDLINES;
      else
        style &= ~ (int) NativeMethods.ListViewExtendedStyles.GRIDLINES;
      NativeMethods.SendMessage(hWndFocus, NativeMethods.ListViewMessages.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, style);
    }
  }
}
