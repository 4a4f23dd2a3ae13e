#region Imports

using System;
using System.Runtime.InteropServices;

#endregion


namespace Zentevo.WindowsCE
{
  /// <summary>
  /// Text clipboard class
  /// </summary>
  public sealed class TextClipboard
  {
    private TextClipboard()
    {
    }

		/// <summary>
		/// Standard Win32 clipboard format CF_UNICODETEXT.
		/// </summary>
		private const int UnicodeText = 13;

    /// <summary>
    /// Put (given string) text into clipboard
    /// </summary>
    public static void Put(string text)
    {
      // Does nothing if the clipboard cannot be opened. EmptyClipboard must precede
      // SetClipboardData while the clipboard is open.
      if (Runtime.NativeMethods.OpenClipboard(IntPtr.Zero))
      {
        IntPtr textPointer = Runtime.Memory.StringToGlobalHandleUnicode(text);

        if (textPointer == IntPtr.Zero)
          return;

				Runtime.NativeMethods.EmptyClipboard();
				IntPtr stored = Runtime.NativeMethods.SetClipboardData(UnicodeText, textPointer);
				Runtime.NativeMethods.CloseClipboard();
				// Once stored, the memory belongs to the clipboard; it is freed only when storing failed.
				if (stored == IntPtr.Zero)
					Runtime.NativeMethods.LocalFree(textPointer);
      }
    }

    public static void Clear()
    {
      if (Runtime.NativeMethods.OpenClipboard(IntPtr.Zero))
      {
				Runtime.NativeMethods.EmptyClipboard();
				Runtime.NativeMethods.CloseClipboard();
      }
    }

    /// <summary>
    /// Get text from clipboard
    /// </summary>
    public static string Get()
    {
      // Returns an empty string when the clipboard cannot be opened or holds no Unicode text. The
      // text is copied into a managed string before the clipboard is closed; the clipboard keeps
      // its own memory.
      if (Runtime.NativeMethods.OpenClipboard(IntPtr.Zero) == true)
      {
				IntPtr textPointer = Runtime.NativeMethods.GetClipboardData(UnicodeText);

        if (textPointer == IntPtr.Zero)
        {
          Runtime.NativeMethods.CloseClipboard();
          return string.Empty;
        }

        string clipboardText = Marshal.PtrToStringUni(textPointer);

				Runtime.NativeMethods.CloseClipboard();

        return clipboardText;
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Checks the format without opening the clipboard.
    /// </summary>
    public static bool IsText()
    {
			return Runtime.NativeMethods.IsClipboardFormatAvailable(UnicodeText);
    }
  }
}
