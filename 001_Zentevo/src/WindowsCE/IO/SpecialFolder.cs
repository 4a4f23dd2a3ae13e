/*
 * Asks the shell for a special folder path in a 255-character buffer. When the call reports
 * failure, it falls back to \Windows for the Windows folder and to the root for every other folder
 * type.
 */
using System;
using System.Text;

using Zentevo.WindowsCE.Runtime;

namespace Zentevo.WindowsCE.IO
{
	public sealed class SpecialFolder
	{
		private SpecialFolder()
		{}
		
		public static string GetPath( SpecialFolderType folderType )
		{
			StringBuilder buffer = new StringBuilder( 255 );
			
			if( !System.Convert.ToBoolean( NativeMethods.ShellGetSpecialFolderPath( IntPtr.Zero, buffer, (int)folderType, 0 ) ) )
				return ( folderType == SpecialFolderType.Windows ? @"\Windows" : @"\" );
			
			return buffer.ToString();
		}
	}
}
