#region Imports

using System;
using System.Windows.Forms;
using Zentevo.WindowsCE.Runtime;

#endregion

namespace Zentevo.WindowsMobile.Forms
{
  public sealed class ControlUtility
  {
    private ControlUtility()
    {
    }

    #region SetInputMode

    /// <summary>
    /// Focus must come first, because the message goes to whatever window GetFocus returns. A
    /// control that cannot take focus leaves the message going elsewhere.
    /// </summary>
    public static void SetInputMode(Control control, InputMode mode)
    {
      // Sets the focus to the given control.  Control must be editable
      control.Focus(); 

      // This is the HWND of the focused control
      IntPtr focused = NativeMethods.GetFocus();

      // Send a message to the control to change the input mode
      NativeMethods.SendMessage(focused, 222,
				0, (int)mode);
    }

    #endregion
  }
}
