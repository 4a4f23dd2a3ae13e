using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zentevo.WindowsCE.Runtime
{
	public sealed class Memory
	{
		private Memory()
		{}
		
		/// <summary>
		/// Caller owns the handle and must release it with FreeGlobalHandle.
		/// </summary>
		public static IntPtr StringToGlobalHandleUnicode( string text )
		{
			// LocalAlloc/LocalFree are the Win32 names for Global* API functions
			
			if( text == null )
				return IntPtr.Zero;
			
			// Two bytes per UTF-16 char plus a terminator, e.g. "abc" gives 8 bytes; ZeroInit
			// leaves the last two zero.
			int    bufferSize = (text.Length + 1) * 2;
			IntPtr memoryHandle = NativeMethods.LocalAlloc(NativeMethods.LocalAllocFlags.ZeroInit, (uint)bufferSize);
			
			byte[] buffer = Encoding.Unicode.GetBytes( text );
			
			Marshal.Copy(buffer, 0, memoryHandle, buffer.Length);
			
			return memoryHandle;
		}
		
		public static void FreeGlobalHandle( IntPtr memoryHandle )
		{
			// LocalAlloc/LocalFree are the Win32 names for Global* API functions
			
			NativeMethods.LocalFree( memoryHandle );
		}
	}
}
