/*
 * Declares the native functions and constants that the Windows CE wrappers call. The coredll
 * entries cover files, shell, memory, processes, the registry, windows, cursors, GDI and the
 * clipboard; sms.dll and phone.dll cover telephony; cidll.dll and zentevo4cf.dll supply helper
 * exports. The using aliases at the top only rename integer and pointer types, so a Boolean return
 * is an Int32 and every handle alias is an IntPtr. Phone fills a MakeCallInfo for PhoneMakeCall,
 * Sms opens, sends on and closes an SMS handle, Registry drives the Reg* calls with raw handle
 * values, and HResult passes result codes to ZentevoDisplayLastError.
 */
namespace Zentevo.WindowsCE.Runtime
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;
	using ImportFromFileName = System.String;
	using LocalHandle = System.IntPtr;
	using ProcessHandle = System.IntPtr;
	using ThreadHandle = System.IntPtr;
	using GlobalHandle = System.IntPtr;
	using WindowHandle = System.IntPtr;
	using HInstanceHandle = System.IntPtr;
	using LParam = System.Int32;
	using MessageCode = System.Int32;
	using CommandCode = System.Int32;
	using RetCode = System.Int32;
	using Boolean = System.Int32;
	using WParam = System.Int32;
	using IconHandle = System.IntPtr;
	using AllocSize = System.UInt32;
	using LPArgument = System.IntPtr;

	//
	// Helper to use static unmanaged methods.
	//
	internal class NativeMethods
	{
		#region Fields

		private const int MethodBuffered = 0;
		private const int FileAnyAccess = 0;
		private const int FileDeviceHal = 257;

		/// <summary>
		/// SystemParametersInfo action that writes the platform name as a Unicode string.
		/// </summary>
		internal const int SPI_GETPLATFORMTYPE = 257;

		#endregion Fields

		#region Enums

		//
		// See: windows/notification.h
		//
		internal enum CallFlags
		{
			/*
			* Invokes the dialer with blank fields, no number is dialed automatically 
			*  unless a CalledParty or DestinationAddress is specified, in which case 
			*  that number will be displayed or dialed automatically. 
			*/
			Default = 1,

			/* 
			* Displays a "You are about to make a call" dialog before dialing.
			*/
			PromptBeforeCalling = 0x00000002
		}

		/// <summary>
		/// Index for GetDeviceCaps; BitsPixel asks for the number of color bits per pixel of the
		/// device context.
		/// </summary>
		internal enum DeviceCaps
		{
			BitsPixel = 12
		}

		//
		// See: coredll/wingdi.h
		// 
		internal enum DrawIconFlags
		{
			/// <summary>
			/// Flags for DrawIconEx; Normal is Mask | Image, 1 | 2 = 3, so the mask and the image
			/// are both drawn.
			/// </summary>
			Mask				= 0x00000001,
			Image				= 0x00000002,
			Normal				= 0x00000003
		}

		/// <summary>
		/// Control code given to KernelIoControl; the native side writes its answer into the
		/// bufferOutput array and reports the byte count through bytesReturned.
		/// </summary>
		internal enum KernelIoControlCode
		{
			HalGetDeviceId		= 0x01010054
		}

		/// <summary>
		/// Flags for LocalAlloc; Fixed is zero, so passing Fixed alone adds no bits.
		/// </summary>
		[Flags]
		internal enum LocalAllocFlags : uint
		{
			Fixed			= 0x0000,
			ZeroInit		= 0x0040,
			Pointer			= 0x0040,
		}

		//
		// See: coredll/wingdi.h
		// 
		internal enum PaletteUsage : uint
		{
			/// <summary>
			/// Tells CreateDibSection whether the bitmap color table holds RGB values or indexes
			/// into the selected palette.
			/// </summary>
			RgbColors			= 0x00000000,
			PaletteColors		= 0x00000001
		}

		internal enum RegistryValueType
		{
			/// <summary>
			/// Value type reported by RegQueryValueEx and passed to RegSetValueEx;
			/// Registry.GetValue decodes only StringZero, StringZeroExpandable and DoubleWord and
			/// throws NotSupportedException for any other type, while Unknown is only the starting
			/// value before a query.
			/// </summary>
			Unknown                   = 0,
			StringZero                = 1,
			StringZeroExpandable      = 2,
			DoubleWord                = 4
		}

		// https://msdn2.microsoft.com/en-us/library/bb207122.aspx
		[Flags]
		internal enum ShellGetFileInfoFlags : uint
		{
			/// <summary>
			/// SHGFI_ICON - Retrieves the handle to the icon that represents the file.
			/// </summary>
			Icon				= 0x100,
			/// <summary>
			/// SHGFI_LARGEICON - Retrieves the large icon (32 x 32 pixels).
			/// </summary>
			LargeIcon			= 0x0,
			/// <summary>
			/// SHGFI_SMALLICON - Retrieves the small icon (16 x 16 pixels).
			/// </summary>
			SmallIcon			= 0x1
		}

		internal enum SmsDataEncoding
		{
			/// <summary>
			/// Encoding choice for SmsSendMessage; Sms.SimpleSend uses Optimal.
			/// </summary>
			Optimal				= 0,
			Gsm					= 1,
			Ucs2				= 2
		}

		internal enum SmsMode
		{
			/// <summary>
			/// Open mode for SmsOpen; Sms.SimpleSend opens with Send.
			/// </summary>
			Receive     		= 1,
			Send		   		= 2
		}

		/// <summary>
		/// List-view messages passed to SendMessage as an int message code.
		/// </summary>
		internal sealed class ListViewMessages
		{
			/// <summary>
			/// GET returns the current extended style bits as the SendMessage result; SET takes the
			/// mask of bits to change in wParam and their new values in lParam.
			/// </summary>
			internal const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
			internal const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
		}

		//
		// See: commctrl.h
		//
		[Flags]
		internal enum ListViewExtendedStyles
		{
			/// <summary>
			/// Extended list-view style bit that draws grid lines between rows and columns.
			/// </summary>
			GRIDLINES			= 0x00000001
		}

		/// <summary>
		/// Window value indexes passed to GetWindowLong and SetWindowLong.
		/// </summary>
		internal sealed class SetWindowLongConstants
		{
			/// <summary>
			/// With GetWindowLong and SetWindowLong this index reads or replaces the whole style
			/// word, so a change is made by reading the style, changing its bits and writing it
			/// back.
			/// </summary>
			internal const int GWL_STYLE = -16;
		}

		internal enum StockObject
		{
			/// <summary>
			/// Index for GetStockObject; stock objects belong to the system and are not released
			/// with DeleteObject.
			/// </summary>
			WhiteBrush			= 0,
			DefaultPalette		= 15
		}

		internal enum Win32Error
		{
			/// <summary>
			/// Error codes to compare with Marshal.GetLastWin32Error after a call declared with
			/// SetLastError = true.
			/// </summary>
			NotSupported            = 50,
			InsufficientBuffer      = 122
		}

		#endregion Enums

		#region Structures

		//
		// See: coredll/wingdi.h
		// 
		[StructLayout(LayoutKind.Sequential)]
		internal class BitmapInfoHeader
		{
			/// <summary>
			/// Declared as a class, so it is passed to CreateDibSection as a pointer. Size must
			/// hold the byte size of the structure, 40 for these ten four-byte fields.
			/// PlanesAndBitCount packs two 16-bit fields, planes in the low word and bits per pixel
			/// in the high word, so 1 plane at 24 bits is 1 | (24 &lt;&lt; 16).
			/// </summary>
			public uint Size;
			public int Width;
			public int Height;
			public uint PlanesAndBitCount;
			public uint Compression;
			public uint ImageSize;
			public int HorizontalPixelsPerMeter;
			public int VerticalPixelsPerMeter;
			public uint ColorIndexesActuallyUsed;
			public uint ImportantColorIndexes;
		}

		//
		// See: windows/notification.h
		//
		[StructLayout(LayoutKind.Sequential)]
		internal struct MakeCallInfo
		{
			/// <summary>
			/// Size must be the structure size in bytes; Phone sets 24, four bytes each for Size
			/// and Flags plus four 4-byte pointers in a 32-bit process. Each pointer field is
			/// either zero or points to unmanaged Unicode text.
			/// </summary>
			public Int32 Size;
			public CallFlags Flags;
			public IntPtr DestinationAddress;
			public IntPtr ApplicationName;
			public IntPtr CalledParty;
			public IntPtr Comment;
		}

		//
		// See: coredll/winbase.h
		//
		[StructLayout(LayoutKind.Sequential)]
		internal struct ProcessInfo
		{
			/// <summary>
			/// Filled by CreateProcess; both handles must be released with CloseHandle, or the
			/// process and thread objects stay referenced.
			/// </summary>
			public IntPtr ProcessHandle;
			public IntPtr ThreadHandle;
			public int ProcessId;
			public int ThreadId;
		}

		#endregion Structures

		#region Methods

		/// <summary>
		/// Returns the attribute bits, or -1 when the file does not exist or cannot be queried.
		/// </summary>
		[DllImport("coredll", EntryPoint = "GetFileAttributes", CharSet=CharSet.Unicode)]
		internal static extern int GetFileAttributes(string fileName);

		/// <summary>
		/// With SPI_GETPLATFORMTYPE, size is the byte length of buffer and the platform name is
		/// written into buffer as Unicode text.
		/// </summary>
		[DllImport("coredll", EntryPoint = "SystemParametersInfo")]
		internal static extern bool SystemParametersInfo(int action, int size, byte[] buffer, int mode);

		[DllImport("coredll", EntryPoint = "GetSystemMetrics")]
		internal static extern int GetSystemMetrics(int index);

		/// <summary>
		/// The StringBuilder capacity must be large enough for the path; a nonzero create asks for
		/// the folder to be created, and a nonzero result means success.
		/// </summary>
		[DllImport("coredll", EntryPoint = "SHGetSpecialFolderPath", CharSet=CharSet.Unicode)]
		internal static extern int ShellGetSpecialFolderPath(WindowHandle ownerWindowHandle, StringBuilder path, int folder, int create);

		/// <summary>
		/// shellFileInfo receives the native file info structure and shellFileInfoSize must give
		/// its byte length; when Icon is requested, the returned icon handle has to be released
		/// with DestroyIcon.
		/// </summary>
		[DllImport("coredll", EntryPoint = "SHGetFileInfo", CharSet=CharSet.Unicode)]
		internal static extern uint ShellGetFileInfo(string path, uint fileAttributes, byte[] shellFileInfo, uint shellFileInfoSize, ShellGetFileInfoFlags flags);

		/// <summary>
		/// Returns zero on failure; memory must be released with LocalFree, which returns zero on
		/// success.
		/// </summary>
		[DllImport("coredll.dll")]
		internal static extern LocalHandle LocalAlloc(LocalAllocFlags flags, AllocSize bytes);

		[DllImport("coredll.dll")]
		internal static extern LocalHandle LocalFree(LocalHandle handleToMemory);

		/// <summary>
		/// Returns the Int32 Boolean alias, where nonzero means the sound was started; on failure
		/// the error code is read through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("coredll", EntryPoint = "PlaySound", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern Boolean WcePlaySound(ImportFromFileName fileName, HInstanceHandle hMod, int flags);

		/// <summary>
		/// Same export as WcePlaySound, but the first argument is a byte array, so the flags must
		/// tell PlaySound that it is reading sound data held in memory.
		/// </summary>
		[DllImport("coredll", EntryPoint = "PlaySound", SetLastError = true)]
		internal static extern Boolean WcePlaySoundBytes(byte[] soundData, HInstanceHandle hMod, int flags);


		/// <summary>
		/// pszImageName and pszCmdLine are marshaled as Unicode; on success the handles in
		/// processInformation belong to the caller.
		/// </summary>
		[DllImport("coredll", EntryPoint = "CreateProcess", CharSet=CharSet.Unicode, SetLastError = true)]
		internal static extern bool CreateProcess(string pszImageName, string pszCmdLine, IntPtr psaProcess, IntPtr psaThread, int fInheritHandles, int fdwCreate, IntPtr pvEnvironment, IntPtr pszCurDir, IntPtr psiStartInfo, out ProcessInfo processInformation);

		[DllImport("coredll", EntryPoint = "CloseHandle")]
		internal static extern bool CloseHandle(IntPtr handle);

		/// <summary>
		/// bytesReturned is updated with the number of bytes written to bufferOutput; with
		/// SetLastError the failure reason is available afterwards.
		/// </summary>
		[DllImport("coredll.dll", SetLastError = true)]
		internal static extern bool KernelIoControl(KernelIoControlCode controlCode, IntPtr bufferPointer, int bufferSize, byte[] bufferOutput, int bufferOutputSize, ref int bytesReturned);

		#endregion Methods

		
		[DllImport("cidll.dll", EntryPoint = "CICCrryyppttooDisplayCIInfo")]
		internal static extern int CCrryyppttooDisplayInformation();
		
		[DllImport("cidll.dll", EntryPoint = "CICCrryyppttooDisplayFileInfo", CharSet=CharSet.Unicode)]
		internal static extern int CCrryyppttooDisplayFileInformation(string filename);
		
		[DllImport("cidll.dll", EntryPoint = "CICCrryyppttooFile", CharSet=CharSet.Unicode)]
		internal static extern int CCrryyppttooFile(string password, bool decrypt, string file);

		[DllImport("cidll.dll", EntryPoint = "CICCrryyppttooFileEx", CharSet=CharSet.Unicode)]
		internal static extern int CCrryyppttooFileEx(string password, bool decrypt, string file, int mode);


		/// <summary>
		/// HResult.Display passes its result code, the caption, a combined message box style and
		/// whether to show the code number; the int result is cast to DialogResult.
		/// </summary>
		[DllImport("zentevo4cf.dll", CharSet=CharSet.Unicode)]
		internal static extern int ZentevoDisplayLastError(int hresult, string caption, int type, bool errorCode);

		/// <summary>
		/// owner is a window handle passed as int; the clipboard calls below take it in the same
		/// form.
		/// </summary>
		[DllImport("zentevo4cf.dll", CharSet=CharSet.Unicode)]
		internal static extern int ZentevoCopyStringToClipboard(int owner, string text);

		[DllImport("zentevo4cf.dll")]
		internal static extern int ZentevoIsStringOnClipboard(int owner);

		[DllImport("zentevo4cf.dll")]
		internal static extern int ZentevoGetStringFromClipboard(int owner);

		[DllImport("zentevo4cf.dll", CharSet=CharSet.Unicode)]
		internal static extern int OpenFileItem(string fileName);
		
		[DllImport("zentevo4cf.dll", CharSet=CharSet.Unicode)]
		internal static extern int OpenApplication(string applicationExecutable, string applicationParameter);

		/// <summary>
		/// Returns a window handle as int, the form ZentevoSetForegroundWindow takes.
		/// </summary>
		[DllImport("zentevo4cf.dll", CharSet=CharSet.Unicode)]
		internal static extern int ZentevoFindWindow(string windowName, int mode);

		[DllImport("zentevo4cf.dll")]
		internal static extern int ZentevoSetForegroundWindow(int windowHandle);


		/// <summary>
		/// Each icon loader takes large to choose the icon size and returns an icon handle.
		/// </summary>
		[DllImport("zentevo4cf.dll")]
		internal static extern IconHandle LoadIndicatorIconCCrryyppttoo(bool large);

		[DllImport("zentevo4cf.dll")]
		internal static extern IconHandle LoadIndicatorIconStorageCard(bool large);
		
		[DllImport("zentevo4cf.dll")]
		internal static extern IconHandle LoadIndicatorIconShortcut(bool large);
		
		[DllImport("zentevo4cf.dll")]
		internal static extern IconHandle LoadStandardIconEmpty(bool large);
		
		[DllImport("zentevo4cf.dll")]
		internal static extern IconHandle LoadStandardIconFolder(bool large);
		
		/// <summary>
		/// The export name ends in upper-case RAM, so EntryPoint maps it to the managed name
		/// LoadStandardIconRam.
		/// </summary>
		[DllImport("zentevo4cf.dll", EntryPoint = "LoadStandardIconRAM")]
		internal static extern IconHandle LoadStandardIconRam(bool large);
		
		[DllImport("zentevo4cf.dll")]
		internal static extern IconHandle LoadStandardIconUnknown(bool large);


		// Registry support ...

		[DllImport("coredll", EntryPoint = "RegOpenKeyExW", CharSet=CharSet.Unicode)]
		internal static extern RetCode RegOpenKeyEx(uint key, string subKeyName, int options, int samDesired, ref int result);
		
		/// <summary>
		/// subKeyName is a char array, so the caller supplies the terminating zeros;
		/// Registry.CreateSubKey appends two. securityAttributes is passed as a pointer to an int
		/// the caller sets to zero, and result receives the new key handle.
		/// </summary>
		[DllImport("coredll", EntryPoint = "RegCreateKeyExW", CharSet=CharSet.Unicode)]
		internal static extern RetCode RegCreateKeyEx(uint key, char[] subKeyName, int reserved, string className, int options, int samDesired, ref int securityAttributes, ref int result, ref int disposition);
		
		/// <summary>
		/// Called with a null data array and dataSize 0, the function only writes the required size
		/// into dataSize; Registry.GetValue relies on that to size its buffer before a second call.
		/// </summary>
		[DllImport("coredll", EntryPoint = "RegQueryValueExW", CharSet=CharSet.Unicode)]
		internal static extern RetCode RegQueryValueEx(uint key, string valueName, int reserved, ref RegistryValueType type, byte[] data, ref int dataSize);
		
		/// <summary>
		/// dataSize is the byte count of data; for text that is two bytes per UTF-16 char.
		/// </summary>
		[DllImport("coredll", EntryPoint = "RegSetValueExW", CharSet=CharSet.Unicode)]
		internal static extern RetCode RegSetValueEx(uint key, string valueName, int reserved, RegistryValueType type, byte[] data, int dataSize);
		
		/// <summary>
		/// Returns zero on success; Registry.RegistryKey.Close throws for any other result.
		/// </summary>
		[DllImport("coredll", EntryPoint = "RegCloseKey")]
		internal static extern RetCode RegCloseKey(uint key);

		// ... Registry support.


		[DllImport("coredll", EntryPoint="GetCapture", SetLastError=true)]
		internal static extern WindowHandle GetCapture();

		/// <summary>
		/// Returns the previous value at nIndex, so the caller can restore it.
		/// </summary>
		[DllImport("coredll", EntryPoint="SetWindowLongW")]
		internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
	
		[DllImport("coredll", EntryPoint="GetWindowLongW")]
		internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		/// <summary>
		/// The result is the message-specific return value, such as the style bits for
		/// LVM_GETEXTENDEDLISTVIEWSTYLE.
		/// </summary>
		[DllImport("coredll", EntryPoint="SendMessage", SetLastError=true)]
		internal static extern IntPtr SendMessage (IntPtr hWnd, int msg, int wParam, int lParam);
	
		[DllImport("coredll", EntryPoint="SetForegroundWindow")]
		internal static extern bool SetForegroundWindow(IntPtr hwnd);

		[DllImport("coredll", EntryPoint="GetFocus")]
		internal static extern IntPtr GetFocus();


		/// <summary>
		/// Passing zero as the first argument loads a predefined system cursor; SetCursor returns
		/// the previous cursor so it can be set back.
		/// </summary>
		[DllImport("coredll", EntryPoint="LoadCursor")]
		internal static extern int LoadCursor(int zeroValue, int cursorId);

		[DllImport("coredll", EntryPoint="SetCursor")]
		internal static extern int SetCursor(int cursorHandle);


		[DllImport("coredll", EntryPoint="DestroyIcon")]
		internal static extern bool DestroyIcon(IntPtr handle);
	
		/// <summary>
		/// The first argument is a device context even though its alias is HInstanceHandle; both
		/// aliases are IntPtr.
		/// </summary>
		[DllImport("coredll", EntryPoint="DrawIconEx")]
		internal static extern bool DrawIconEx(HInstanceHandle hdc, int xLeft, int yTop, IconHandle hIcon, int cxWidth, int cyWidth, uint istepIfAniCur, int hbrFlickerFreeDraw, DrawIconFlags drawFlags);

		/// <summary>
		/// ppvBits receives a pointer to the pixel memory owned by the new bitmap, which stays
		/// valid until the bitmap is released with DeleteObject.
		/// </summary>
		[DllImport("coredll", EntryPoint="CreateDIBSection")]
		internal static extern IntPtr CreateDibSection(IntPtr hdc, BitmapInfoHeader pbmi, PaletteUsage paletteUsage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);
	
		/// <summary>
		/// Each int receives one four-byte palette entry, so the array needs at least entryCount
		/// elements; the result is the number of entries copied.
		/// </summary>
		[DllImport("coredll", EntryPoint="GetPaletteEntries")]
		internal static extern uint GetPaletteEntries(IntPtr paletteHandle, uint startIndex, uint entryCount, int[] paletteEntries);
	
		/// <summary>
		/// A context from CreateCompatibleDC is released with DeleteDC, while one from GetDC is
		/// released with ReleaseDC on the same window.
		/// </summary>
		[DllImport("coredll", EntryPoint="CreateCompatibleDC")]
		internal static extern IntPtr CreateCompatibleDeviceContext(IntPtr deviceContextHandle);
		
		[DllImport("coredll", EntryPoint="GetDC")]
		internal static extern IntPtr GetDeviceContext(IntPtr windowHandle);
		
		[DllImport("coredll", EntryPoint="DeleteDC")]
		internal static extern bool DeleteDeviceContext(IntPtr deviceContextHandle);

		[DllImport("coredll", EntryPoint="ReleaseDC")]
		internal static extern bool ReleaseDeviceContext(IntPtr windowHandle, IntPtr deviceContextHandle);

		[DllImport("coredll", EntryPoint="GetStockObject")]
		internal static extern IntPtr GetStockObject(StockObject stockObject);
		
		/// <summary>
		/// Returns the object previously selected, which has to be selected back before the new
		/// object or the context is deleted.
		/// </summary>
		[DllImport("coredll", EntryPoint="SelectObject")]
		internal static extern IntPtr SelectObject(IntPtr deviceContextHandle, IntPtr hGdiObject);

		[DllImport("coredll", EntryPoint="DeleteObject")]
		internal static extern bool DeleteObject(IntPtr hGdiObject);

	
		[DllImport("coredll.dll", SetLastError = true)]
		internal static extern int GetDeviceCaps(IntPtr deviceContextHandle, DeviceCaps deviceCaps);
			
		
		/// <summary>
		/// The opened handle is written to handle; it must be closed with SmsClose.
		/// </summary>
		[DllImport("sms.dll", CharSet=CharSet.Unicode)]
		internal static extern int SmsOpen(string protocol, SmsMode mode, ref int handle, IntPtr availableEvent);
		
		/// <summary>
		/// A null array is passed as a null pointer, which Sms.SimpleSend uses for the service
		/// center address and the validity period.
		/// </summary>
		[DllImport("sms.dll")]
		internal static extern int SmsSendMessage(int handle, byte[] smscAddress, byte[] destinationAddress, byte[] validityPeriod, byte[] data, int dataSize, byte[] providerSpecificData, int providerSpecificDataSize, SmsDataEncoding dataEncoding, int options, out int messageId);
		
		[DllImport("sms.dll")]
		internal static extern int SmsClose(int handle);


		/// <summary>
		/// The structure is passed by reference as a pointer; its Size field must already be set.
		/// </summary>
		[DllImport("phone.dll", SetLastError = true)]
		internal static extern int PhoneMakeCall(ref MakeCallInfo ppmci);


		/// <summary>
		/// OpenClipboard must succeed before EmptyClipboard, GetClipboardData or SetClipboardData,
		/// and CloseClipboard must follow so other windows can use the clipboard.
		/// </summary>
		[DllImport("coredll", EntryPoint="OpenClipboard")]
		internal static extern bool OpenClipboard(WindowHandle hWndNewOwner);

		[DllImport("coredll", EntryPoint="CloseClipboard")]
		internal static extern bool CloseClipboard();

		[DllImport("coredll", EntryPoint="EmptyClipboard")]
		internal static extern bool EmptyClipboard();

		[DllImport("coredll", EntryPoint="IsClipboardFormatAvailable")]
		internal static extern bool IsClipboardFormatAvailable(int uFormat);


		[DllImport("coredll", EntryPoint="GetClipboardData")]
		internal static extern GlobalHandle GetClipboardData(int uFormat);

		/// <summary>
		/// After a successful call the system owns hMem, so the caller must not free it.
		/// </summary>
		[DllImport("coredll", EntryPoint="SetClipboardData")]
		internal static extern GlobalHandle SetClipboardData(int uFormat, GlobalHandle hMem);
	}
}
