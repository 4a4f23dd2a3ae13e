/*
 * Builds shell icons into a pair of 16x16 and 32x32 image lists and caches their indexes under a
 * key built from the item's kind. Items that share a key then share one image. IndexOf derives the
 * key through GetFileInformation and GenerateHashKey and returns a cached index when it finds one.
 * Otherwise it adds the folder or file icon, with shortcut and encryption overlays composed by
 * HICON2Icon, to both lists. Both lists grow together, so index n means the same icon in each, and
 * _iconcount is the next free index. Recycle resets the lists, the cache and the counters. The
 * overlay handles live until the finalizer runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Zentevo.Text;
using Zentevo.WindowsCE.Drawing;
using Zentevo.WindowsCE.IO;
using Zentevo.WindowsCE.Runtime;
using Zentevo.WindowsCE.Win32;
using Shortcut = Zentevo.WindowsCE.IO.Shortcut;

namespace Zentevo.WindowsCE.Forms
{
	#region FileIconList
	public class FileIconList
	{
		#region Private With Initializer
		/// <summary>
		/// Maps key strings to boxed int image indexes.
		/// </summary>
		private readonly Hashtable _hashTable = new Hashtable();
		private readonly ImageList _imageList16x16;
		private readonly ImageList _imageList32x32;
		private string _lasterrortext = string.Empty;
		/// <summary>
		/// Reused output buffer for every ShellGetFileInfo call. AddFileIcon reads the icon handle
		/// from its first four bytes.
		/// </summary>
		private readonly byte[] _shellGetFileInfoBuffer = new byte[692];

		/// <summary>
		/// Filled by LoadIndicators. The handles stay IntPtr.Zero if loading throws
		/// MissingMethodException.
		/// </summary>
		private IntPtr _shortcutIndicator16x16 = IntPtr.Zero;
		private IntPtr _shortcutIndicator32x32 = IntPtr.Zero;
		private IntPtr _ccrryyppttooIndicator16x16 = IntPtr.Zero;
		private IntPtr _ccrryyppttooIndicator32x32 = IntPtr.Zero;
		#endregion


		#region Private Instanced
		/// <summary>
		/// Counts failed shell lookups, one per icon size, and accumulates until Recycle.
		/// </summary>
		private int _errorcount;
		/// <summary>
		/// The number of images in each list, which is also the index the next added icon receives.
		/// </summary>
		private int _iconcount;
		#endregion


		#region Construction
		public FileIconList(ImageList smallImageList, ImageList largeImageList)
		{
			_imageList16x16 = smallImageList;
			_imageList32x32 = largeImageList;

			Initialize();
		}
		#endregion


		#region Destruction
		/// <summary>
		/// Only the overlay handles are released here. The image lists belong to the caller.
		/// </summary>
		~FileIconList()
		{
			DestroyIndicators();
		}
		#endregion


		#region Public Properties
		public string LastErrorText
		{
			get { return _lasterrortext; }
		}

		public int ErrorCount
		{
			get { return _errorcount; }
		}

		public int IconCount
		{
			get { return _iconcount; }
		}
		#endregion


		#region IndexOf
		/// <summary>
		/// GetFileInformation may swap fileSystemInfo for a shortcut's target and add the Shortcut
		/// flag, so the folder-or-file choice follows the target. Returns -1 when no icon could be
		/// added. Failures are not cached, so the same item is retried on the next call.
		/// </summary>
		public int IndexOf(FileSystemInfo fileSystemInfo, FileIconIndicators indicators)
		{
			string fileInformation = GetFileInformation(ref fileSystemInfo, ref indicators);
			string hashKey = GenerateHashKey(fileInformation, fileSystemInfo, indicators);
			if (_hashTable.ContainsKey(hashKey)) return (int)_hashTable[hashKey];

			bool added;
			if ((fileSystemInfo.Attributes & FileAttributes.Directory) != 0)
				added = AddFolderIcon(indicators);
			else
				added = AddFileIcon(fileSystemInfo.FullName, indicators);

			if (added)
			{
				// The new icon's index is the count before the increment, which is the position of
				// the images just appended.
				int icon = _iconcount;

				_hashTable.Add(hashKey, icon);
				_iconcount++;
				return icon;
			}

			return -1;
		}
		#endregion


		#region GenerateHashKey
		/// <summary>
		/// The first character of fileInformation is always '.', because the extension is either
		/// "." or starts with one. It is replaced by a letter that encodes folder or file, shortcut
		/// or not, and encrypted or not. Example: a plain ".txt" file gives "Ftxt", and a shortcut
		/// to the folder "\Docs" gives "dlnk!\Docs".
		/// </summary>
		private static string GenerateHashKey(string fileInformation, FileSystemInfo fileSystemInfo, FileIconIndicators indicators)
		{
			StringBuilder sb = new StringBuilder(fileInformation);
			char typeLetter;

			if ((fileSystemInfo.Attributes & FileAttributes.Directory) != 0)
			{
				if ((indicators & FileIconIndicators.Shortcut) != 0)
					typeLetter = ((indicators & FileIconIndicators.Cryptography) != 0 ? 'c' : 'd');
				else
					typeLetter = ((indicators & FileIconIndicators.Cryptography) != 0 ? 'C' : 'D');
			}
			else
			{
				if ((indicators & FileIconIndicators.Shortcut) != 0)
					typeLetter = ((indicators & FileIconIndicators.Cryptography) != 0 ? 'e' : 'f');
				else
					typeLetter = ((indicators & FileIconIndicators.Cryptography) != 0 ? 'E' : 'F');
			}

			sb[0] = typeLetter;
			return sb.ToString();
		}
		#endregion


		#region Recycle
		/// <summary>
		/// All earlier indexes become invalid, because both lists and the cache restart from zero.
		/// </summary>
		public void Recycle()
		{
			_lasterrortext = string.Empty;
			_errorcount = 0;
			_iconcount = 0;
			Initialize();
		}
		#endregion


		#region DumpCache
		/// <summary>
		/// Each line is written as "000: key = index". The file is overwritten, and the order
		/// follows the Hashtable's enumeration, not insertion.
		/// </summary>
		public void DumpCache(string fileName)
		{
			using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.Default))
			{
				IDictionaryEnumerator e = _hashTable.GetEnumerator();
				int n = 0;

				while (e.MoveNext())
				{
					DictionaryEntry de = (DictionaryEntry)e.Current;
					sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} = {2}", n.ToString("d3", CultureInfo.InvariantCulture), de.Key, de.Value));
					n++;
				}
			}
		}
		#endregion


		#region Helpers (FileInformation)
		/// <summary>
		/// Lower-cases the extension and uses "." when there is none. For a shortcut, the target
		/// path is appended so that shortcuts to different targets get separate entries.
		/// fileSystemInfo is replaced when the target exists as a directory or a file. An .exe is
		/// keyed by its full path, so each executable gets its own entry.
		/// </summary>
		private static string GetFileInformation(ref FileSystemInfo fileSystemInfo, ref FileIconIndicators indicators)
		{
			string extension = fileSystemInfo.Extension.ToLower(CultureInfo.CurrentUICulture);

			if (StringUtility.IsNullOrEmpty(extension)) extension = ".";

			if (extension == ".lnk")
			{
				string shortcutTarget = Shortcut.GetTarget(fileSystemInfo.FullName);

				DirectoryInfo directoryInfo = new DirectoryInfo(shortcutTarget);
				if (directoryInfo.Exists) fileSystemInfo = directoryInfo;
				else
				{
					FileInfo fileInfo = new FileInfo(shortcutTarget);
					if (fileInfo.Exists) fileSystemInfo = fileInfo;
				}

				indicators |= FileIconIndicators.Shortcut;
				extension = extension + "!" + shortcutTarget;
			}

			if (extension == ".exe") extension = extension + "!" + fileSystemInfo.FullName;

			return extension;
		}
		#endregion


		#region Helpers (DestroyIconHandles)
		/// <summary>
		/// Zeroing the references after DestroyIcon makes repeated calls harmless.
		/// </summary>
		private static void DestroyIconHandles(ref IntPtr iconHandle16x16, ref IntPtr iconHandle32x32)
		{
			if (iconHandle16x16 != IntPtr.Zero)
			{
				NativeMethods.DestroyIcon(iconHandle16x16);
				iconHandle16x16 = IntPtr.Zero;
			}

			if (iconHandle32x32 != IntPtr.Zero)
			{
				NativeMethods.DestroyIcon(iconHandle32x32);
				iconHandle32x32 = IntPtr.Zero;
			}
		}
		#endregion


		#region Helpers (Initialize)
		/// <summary>
		/// Only the large list's ImageSize is set here; the small list keeps the size it already
		/// has. The cache is cleared together with the lists so that cached indexes never point
		/// past their images.
		/// </summary>
		private void Initialize()
		{
			_imageList16x16.Images.Clear();
			_imageList32x32.Images.Clear();

			_imageList32x32.ImageSize = new Size(32, 32);

			LoadIndicators();
			_hashTable.Clear();
		}
		#endregion


		#region Helpers (Indicators)
		private void DestroyIndicators()
		{
			DestroyIconHandles(ref _shortcutIndicator16x16, ref _shortcutIndicator32x32);
			DestroyIconHandles(ref _ccrryyppttooIndicator16x16, ref _ccrryyppttooIndicator32x32);
		}

		private void LoadIndicators()
		{
			// The old handles are released first, so Recycle does not leak them.
			DestroyIndicators();

			try
			{
				_shortcutIndicator16x16 = Shell.LoadIcon(IconType.ShortcutIndicator, false);
				_shortcutIndicator32x32 = Shell.LoadIcon(IconType.ShortcutIndicator, true);

				_ccrryyppttooIndicator16x16 = Shell.LoadIcon(IconType.CryptoIndicator, false);
				_ccrryyppttooIndicator32x32 = Shell.LoadIcon(IconType.CryptoIndicator, true);
			}
			catch (MissingMethodException)
			{
			}
		}

		/// <summary>
		/// Both arrays are built in the same order, shortcut first and then encryption, and always
		/// have the same length. Zero handles are included if loading the indicators failed.
		/// </summary>
		private void GetIndicatorIconHandles(FileIconIndicators indicators, out IntPtr[] handles16x16, out IntPtr[] handles32x32)
		{
			ArrayList smallHandles = new ArrayList();
			ArrayList largeHandles = new ArrayList();

			if ((indicators & FileIconIndicators.Shortcut) != 0)
			{
				smallHandles.Add(_shortcutIndicator16x16);
				largeHandles.Add(_shortcutIndicator32x32);
			}

			if ((indicators & FileIconIndicators.Cryptography) != 0)
			{
				smallHandles.Add(_ccrryyppttooIndicator16x16);
				largeHandles.Add(_ccrryyppttooIndicator32x32);
			}

			handles16x16 = new IntPtr[smallHandles.Count];
			handles32x32 = new IntPtr[largeHandles.Count];

			for (int i = 0; i < handles16x16.Length; i++)
			{
				handles16x16[i] = (IntPtr)smallHandles[i];
				handles32x32[i] = (IntPtr)largeHandles[i];
			}
		}
		#endregion


		#region Helpers (AddFolderIcon)
		/// <summary>
		/// Both sizes are built before either is added, so on MissingMethodException neither list
		/// changes and the lists stay in step. Each shell handle is destroyed once its bytes have
		/// been copied into an Icon.
		/// </summary>
		private bool AddFolderIcon(FileIconIndicators indicators)
		{
			try
			{
				IntPtr[] handles16x16;
				IntPtr[] handles32x32;
				GetIndicatorIconHandles(indicators, out handles16x16, out handles32x32);

				IntPtr iconHandle16 = Shell.LoadIcon(IconType.Folder, false);
				Icon folderIcon16 = new Icon(new MemoryStream(HICON2Icon.GetIcon(iconHandle16, false, handles16x16)));
				NativeMethods.DestroyIcon(iconHandle16);

				IntPtr iconHandle32 = Shell.LoadIcon(IconType.Folder, true);
				Icon folderIcon32 = new Icon(new MemoryStream(HICON2Icon.GetIcon(iconHandle32, true, handles32x32)));
				NativeMethods.DestroyIcon(iconHandle32);

				_imageList16x16.Images.Add(folderIcon16);
				_imageList32x32.Images.Add(folderIcon32);
			}
			catch (MissingMethodException)
			{
				return false;
			}

			return true;
		}
		#endregion


		#region Helpers (AddFileIcon)
		/// <summary>
		/// Asks the shell twice, first for the small icon and then for the large one. error ends up
		/// 0, 1 or 2, and only 0 counts as success.
		/// </summary>
		private bool AddFileIcon(string filename, FileIconIndicators indicators)
		{
			IntPtr[] handles16x16;
			IntPtr[] handles32x32;
			GetIndicatorIconHandles(indicators, out handles16x16, out handles32x32);

			int error = 0;
			uint result = NativeMethods.ShellGetFileInfo(
				filename,
				0,
				_shellGetFileInfoBuffer,
				(uint)_shellGetFileInfoBuffer.Length,
				NativeMethods.ShellGetFileInfoFlags.Icon | NativeMethods.ShellGetFileInfoFlags.SmallIcon
				);

			// One size failing still lets the other size be added; that image is taken out again
			// below, so both lists keep one image per index.
			if (result == 0)
			{
				error++;
			}
			else
			{
				// The handle is read as a 32-bit integer from the start of the buffer.
				IntPtr iconHandle = new IntPtr(BitConverter.ToInt32(_shellGetFileInfoBuffer, 0));
				Icon fileIcon = new Icon(new MemoryStream(HICON2Icon.GetIcon(iconHandle, false, handles16x16)));
				NativeMethods.DestroyIcon(iconHandle);
				_imageList16x16.Images.Add(fileIcon);
			}

			result = NativeMethods.ShellGetFileInfo(
				filename,
				0,
				_shellGetFileInfoBuffer,
				(uint)_shellGetFileInfoBuffer.Length,
				NativeMethods.ShellGetFileInfoFlags.Icon
				);

			if (result == 0)
			{
				error++;
			}
			else
			{
				IntPtr iconHandle = new IntPtr(BitConverter.ToInt32(_shellGetFileInfoBuffer, 0));
				Icon fileIcon = new Icon(new MemoryStream(HICON2Icon.GetIcon(iconHandle, true, handles32x32)));
				NativeMethods.DestroyIcon(iconHandle);
				_imageList32x32.Images.Add(fileIcon);
			}

			if (error == 1)
			{
				if (_imageList16x16.Images.Count > _iconcount) _imageList16x16.Images.RemoveAt(_iconcount);
				if (_imageList32x32.Images.Count > _iconcount) _imageList32x32.Images.RemoveAt(_iconcount);
			}

			_errorcount += error;
			return (error == 0);
		}
		#endregion
	}
	#endregion
}
