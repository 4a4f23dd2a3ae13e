/*
 * Starts processes through the native CreateProcess and reports the outcome as a
 * ProcessInformation holding the process and thread IDs and the Win32 error. Process cannot be
 * instantiated; both overloads are static, the short one passing zero or null pointers for every
 * optional argument. Returned handles are closed at once, so callers get IDs only.
 */
#region Imports

using System;
using Zentevo.WindowsCE.Runtime;
using Zentevo.WindowsCE.Win32;

#endregion

namespace Zentevo.WindowsCE
{
	public sealed class Process
	{
		private Process()
		{
		}

    /// <summary>
    /// Creates new process. For further parameters see Win32API
    /// </summary>
    public static ProcessInformation Create(string imageName,
			string commandLine,
			IntPtr process,   
			IntPtr thread,   
			int inheritHandles,     
			int createNew,     
			IntPtr environment,    
			IntPtr currentDirectory,   
			IntPtr startInformation) 
		{
			NativeMethods.ProcessInfo processInfo;

			bool success = NativeMethods.CreateProcess(imageName, commandLine, process, 
				thread, inheritHandles, createNew, environment, currentDirectory, 
				startInformation, out processInfo);

			// Captured before CloseHandle runs so the error reflects CreateProcess; zero on
			// success.
			int win32Error = (success == false) ? HResult.LastError : 0; 

			// Only the IDs are handed on, so the handles that the call opened are closed here.
			if (success)
			{
				NativeMethods.CloseHandle(processInfo.ProcessHandle);
				NativeMethods.CloseHandle(processInfo.ThreadHandle);
			}

			return new ProcessInformation(new HResult(win32Error), processInfo.ProcessId, processInfo.ThreadId);
		}

		public static ProcessInformation Create(string imageName, string commandLine)
		{
			return Create(imageName, commandLine, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
		}
	}

	public class ProcessInformation
	{
		internal ProcessInformation(HResult win32Error, int processId, int threadId)
		{
			_win32Error = win32Error;
			_processId = processId;
			_threadId = threadId;
		}

		public int ProcessId
		{
			get { return _processId; }
		}

		public int ThreadId
		{
			get { return _threadId; }
		}

		public bool IsOk
		{
			// Judged by the IDs alone, not by Win32Error; both must be non-zero.
			get { return ((_processId != 0) && (_threadId != 0)); }
		}

		public HResult Win32Error
		{
			get { return _win32Error; }
		}

		#region ProcessInformation fields

		readonly HResult _win32Error;
		readonly int _processId;
		readonly int _threadId;

		#endregion
	}
}
