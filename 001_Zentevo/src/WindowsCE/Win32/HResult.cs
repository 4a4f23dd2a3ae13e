/*
 * Wraps a native result code and compares it to three fixed values. Display combines the message
 * box button, icon and default-button values into one style word and passes it with the code to
 * ZentevoDisplayLastError, which shows the dialog and returns the chosen button. LastError reads
 * the error saved after a native call declared with SetLastError = true.
 */
namespace Zentevo.WindowsCE.Win32
{
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Zentevo.WindowsCE.Runtime;

	/// <summary>
	/// Summary description for HResult.
	/// </summary>
	public class HResult
	{
		#region Constructors

		public HResult(int resultCode)
		{
			_resultCode = resultCode;
		}

		#endregion Constructors

		#region Constants

		public const int Ok = 0;
		public const int False = 1;
		/// <summary>
		/// Fail is the signed value of 0x80004005.
		/// </summary>
		public const int Fail = -2147467259; // 0x80004005

		#endregion Constants

		#region Fields

		private readonly int _resultCode;

		#endregion Fields

		#region Properties

		public static int LastError
		{
			get
			{
				// Only calls declared with SetLastError = true save an error for this property to
				// read.
				return Marshal.GetLastWin32Error();
			}
		}

		public int ResultCode
		{
			get
			{
				return _resultCode;
			}
		}

		public bool IsOk
		{
			get
			{
				return _resultCode == Ok;
			}
		}

		public bool IsFalse
		{
			get
			{
				return _resultCode == False;
			}
		}

		public bool IsFailed
		{
			get
			{
				// True only for exactly Fail; any other negative code gives false here and also
				// fails IsOk.
				return _resultCode == Fail;
			}
		}

		#endregion Properties

		#region Methods

		public DialogResult Display(bool displayResultCodeNumber, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			// The three enums are combined with bitwise OR into one message box style word.
			int style = (int) buttons | (int) icon | (int) defaultButton;

			return (DialogResult) NativeMethods.ZentevoDisplayLastError(_resultCode, caption, style, displayResultCodeNumber);
		}

		#endregion Methods
	}
}
