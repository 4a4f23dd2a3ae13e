/*
 * Finds storage locations. The card folder names come from driver registry keys and are empty when
 * absent. The flash folder comes from File.DeviceSpecificFileStoreName, and GetStorageCardNames
 * scans the root directory.
 */
using System;
using System.Collections;
using System.IO;

using Zentevo.WindowsCE.Win32;

namespace Zentevo.WindowsCE.IO
{
	public sealed class StorageFolder
	{
		private const FileAttributes StorageCardFileAttribute = FileAttributes.Directory | FileAttributes.Temporary;
		
		private StorageFolder()
		{}
		
		public static string CompactFlashFolder()
		{
			string folderName = String.Empty;
			
			Registry registry = new Registry();
			registry.Mode     = RegistryMode.Read;
			registry.Location = RegistryHiveKey.LocalMachine;
			registry.Section  = @"Drivers\PCMCIA\ATADisk";
			
			registry.Transfer( "Folder", ref folderName, String.Empty );
			
			return folderName;
		}
		
		public static string SecureDigitalFolder()
		{
			string folderName = String.Empty;
			
			Registry registry = new Registry();
			registry.Mode     = RegistryMode.Read;
			registry.Location = RegistryHiveKey.LocalMachine;
			registry.Section  = @"Drivers\SDMMC";
			
			registry.Transfer( "Folder", ref folderName, String.Empty );
			
			return folderName;
		}
		
		public static string FlashDriveFolder()
		{
			return File.DeviceSpecificFileStoreName;
		}
		
		public static string[] GetStorageCardNames()
		{
			ArrayList listStorageCardNames = new ArrayList();

			DirectoryInfo rootDir = new DirectoryInfo( @"\" );
			foreach( DirectoryInfo d in rootDir.GetDirectories() )
			{
				// Both the Directory and Temporary bits must be set, so an ordinary folder with
				// only Directory is skipped. Names are returned without a leading backslash, and
				// an empty array means no folder matched.
				if( (d.Attributes & StorageFolder.StorageCardFileAttribute) == StorageFolder.StorageCardFileAttribute )
					listStorageCardNames.Add( d.Name );
			}

			return( (string[])listStorageCardNames.ToArray( typeof(string) ) );
		}
	}
}
