/*
 * Static file helpers: they read the built-in flash store's folder name from the registry, test
 * whether a path lies in that store or in ROM, split names and extensions, and rename, move or
 * copy files and folders. Rename, Move and Copy all funnel into RenameOrMoveOrCopy, which turns an
 * IOException into a false result and can show its message in a message box.
 */
using System;
using System.IO;

using Zentevo.WindowsCE.Runtime;
using Zentevo.WindowsCE.Win32;

namespace Zentevo.WindowsCE.IO
{
	public sealed class File
	{
		private const int FileAttributeInRom = 0x40;
		
		private File()
		{}
		
		public static string DeviceSpecificFileStoreName
		{
			get
			{
				// Stays empty if the registry value is missing, because String.Empty is also
				// passed as the default.
				string folderName = String.Empty;
				
				Registry registry = new Registry();
				registry.Mode     = RegistryMode.Read;
				registry.Location = RegistryHiveKey.LocalMachine;
				registry.Section  = @"Drivers\BuiltIn\FlshDrv";
				
				registry.Transfer( "FolderName", ref folderName, String.Empty );
				
				return folderName;
			}
		}
		
		public static bool Rename( string oldName, string newName, bool showError, string errorCaption)
		{
			return RenameOrMoveOrCopy( false, oldName, newName, showError, errorCaption);
		}
		
		public static bool Move( string oldName, string newName, bool showError, string errorCaption)
		{
			return RenameOrMoveOrCopy( false, oldName, newName, showError, errorCaption);
		}
		
		public static bool Copy( string source, string destination, bool showError, string errorCaption)
		{
			return RenameOrMoveOrCopy( true, source, destination, showError, errorCaption);
		}
		
		public static string GetNameWithoutPath( string pathAndName )
		{
			// For example, "\Storage\a.txt" gives "a.txt". A path ending in a backslash gives an
			// empty string.
			if( pathAndName.IndexOf( '\\' ) < 0 )
			{
				return pathAndName;
			}
			
			string[] tmp = pathAndName.Split( '\\' );
			
			return tmp[tmp.Length - 1];
		}
		
		public static string GetExtension( string fileName )
		{
			// "a.b.txt" gives "txt", "name." gives an empty string, and a name without a dot also
			// gives an empty string.
			int last = fileName.LastIndexOf( '.' );
			
			if( last < 0 )
			{
				return String.Empty;
			}
			
			return fileName.Substring( last+1 );
		}
		
		public static bool DeviceSpecificFileStore( string pathAndName )
		{
			string prefix = "\\" + DeviceSpecificFileStoreName;
			
			// When the store name is empty, the prefix is just a backslash, which every absolute
			// path starts with; returning false here keeps such paths from matching.
			if( prefix == "\\" )
				return false;
			
			return Text.StringUtility.StartsWith(pathAndName, prefix);
		}
		
		public static bool IsReadOnlyMemory( string pathAndName )
		{
			return ((NativeMethods.GetFileAttributes( pathAndName ) & FileAttributeInRom) != 0);
		}
		
		/// <summary>
		/// Only IOException is caught. Copying a folder throws NotSupportedException, which reaches
		/// the caller instead of returning false.
		/// </summary>
		private static bool RenameOrMoveOrCopy( bool copy, string oldName, string newName, bool showError, string errorCaption)
		{
			try
			{
				if( Zentevo.IO.Directory.IsDirectory( oldName ) )
				{
					// "Move" is supported for directories
					DirectoryInfo dirInfo = new DirectoryInfo( oldName );
					
					if( copy )
						throw new NotSupportedException( "Copying folder not supported." );
					
					dirInfo.MoveTo( newName );
				}
				else
				{
					// "Rename" and "Move" are supported for files
					FileInfo fileInfo = new FileInfo( oldName );

					if( copy )
						fileInfo.CopyTo( newName, false ); // existing files are not overwritten
					else
						fileInfo.MoveTo( newName );
				}
			}
			catch ( System.IO.IOException e )
			{
				if( showError )
				{
					System.Windows.Forms.MessageBox.Show( e.Message, errorCaption,
					                                      System.Windows.Forms.MessageBoxButtons.OK,
					                                      System.Windows.Forms.MessageBoxIcon.Error,
					                                      System.Windows.Forms.MessageBoxDefaultButton.Button1);
				}
				
				return false;
			}
			
			return true;
		}
	}
}
