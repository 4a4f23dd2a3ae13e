/*
 * Reads and writes text shortcut files whose first line has the form length#target, and reads
 * internet shortcuts that carry a URL= line. GetTarget turns that first line into a target path,
 * or follows a registry entry when the target begins with ':'. CreateShortcut writes the same
 * length#"target" form.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

using Zentevo.WindowsCE.Win32;

namespace Zentevo.WindowsCE.IO
{
	public sealed class Shortcut
	{
		private Shortcut()
		{}
		
		public static string GetTarget( string shortcut )
		{
			using( StreamReader streamReader = new StreamReader( shortcut, Encoding.Default ) )
			{
				string line = streamReader.ReadLine();
				
				// Keeps everything after the first '#'. If there is no '#', IndexOf gives -1 and
				// the whole line is kept. For example, 9#"\a.exe" -x becomes "\a.exe" -x.
				line       = line.Substring( line.IndexOf( '#' ) + 1 );
				
				// workaround: there are extra params being dumped on us...
				int qmark = line.IndexOf( '?' );
				// Since the test is greater than zero, a '?' at the very start is not cut off.
				if( qmark > 0 )
				{
					string[] tmp = line.Split( '?' );
					line = tmp[0];
				}
				
				if( Text.StringUtility.StartsWith( line, ':' ))
				{
					// the target is kept in the registry, not on disk.
					
					Registry registry = new Registry();
					registry.Location = RegistryHiveKey.LocalMachine;
					registry.Mode     = RegistryMode.Read;
					registry.Section  = @"SOFTWARE\Microsoft\Shell\Rai\" + line;
					
					string defaultValue = line;
					// Reads value "1" under that key. If it is missing, the ':' text itself is
					// returned.
					registry.Transfer( "1", ref line, defaultValue );
				}
				else
				{
					int first = line.IndexOf( '"' );
					
					if( first >= 0 )
					{
						int last = line.LastIndexOf( '"' );
						// Takes the text between the first and last quote, so "\a b.exe" -x gives
						// \a b.exe. A single quote gives an empty string.
						line = ( last > first ) ? line.Substring( first + 1, last - first - 1 ) : string.Empty;
					}
					else
					{
						// Unquoted targets keep only the first space-separated word, which drops
						// any arguments.
						string[] tmp = line.Split( ' ' );
						line = tmp[0];
					}
				}
				
				return line;
			}
		}
		
		public static string GetTargetWebAddress( string shortcut )
		{
			using( StreamReader streamReader = new StreamReader( shortcut, Encoding.Default ) )
			{
				string line;
				
				// Scanning stops at the first empty line or at end of file, so a URL= line after a
				// blank line is not found.
				while( !Text.StringUtility.IsNullOrEmpty( line = streamReader.ReadLine() ) )
				{
					if( Text.StringUtility.StartsWith( line, "URL=" ) )
					{
						return line.Substring(4);
					}
				}
			}
			
			return String.Empty;
		}
		
		public static bool CreateShortcut( string name, string shortcutName )
		{
			const string LNK_TEMPLATE = "{0}#\"" + "{1}" + "\"";
			
			// The count is the name's length in characters, so \a.exe is written as 6#"\a.exe".
			string shortLinkContent = string.Format( CultureInfo.InvariantCulture,
			                                         LNK_TEMPLATE, name.Length, name );
			
			StreamWriter streamWriter = null;
			
			try
			{
				// Passing false for append overwrites any existing file at that path.
				streamWriter = new StreamWriter( shortcutName, false, Encoding.Default );
				streamWriter.Write( shortLinkContent );
				streamWriter.Flush();
			}
			catch( IOException )
			{
				return false;
			}
			finally
			{
				if( streamWriter != null )
					streamWriter.Close();
			}
			
			return true;
		}
	}
}
