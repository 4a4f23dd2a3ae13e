/*
 * Reads or writes application settings in the Windows CE registry. Every public Transfer overload
 * routes through the private Transfer, which builds a key path from Location, the manufacturer and
 * application names and Section, opens the key in Read mode or creates it in Write mode, moves one
 * value and closes the key. The same call therefore loads a setting in Read mode and saves it in
 * Write mode, so Mode, Location and Section must be set before calling. RegistryKey holds the raw
 * root and key handle values and does the native calls.
 */
namespace Zentevo.WindowsCE.Win32
{
	using System;
	using System.Drawing;
	using Zentevo.Text;
	using System.Globalization;

	using System.Text;
	using Runtime;

	/// <summary>
	/// Summary description for Registry.
	/// </summary>
	public class Registry
	{
		#region Constructors

		public Registry(string manufacturer, string applicationName)
		{
			_manufacturer = manufacturer;
			_applicationName = applicationName;
		}

		public Registry()
		{
			// With empty names the Software locations resolve to the path Software\\\\ with two
			// empty segments.
			_manufacturer = string.Empty;
			_applicationName = string.Empty;
		}

		#endregion Constructors

		#region Fields

		private readonly string _manufacturer;
		private readonly string _applicationName;

		private string _section;
		private RegistryMode _mode = RegistryMode.Read;
		/// <summary>
		/// Settings go under Software of the current user unless Location is changed.
		/// </summary>
		private RegistryHiveKey _location = RegistryHiveKey.CurrentUserSoftware;

		#endregion Fields

		#region Properties

		public RegistryMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				_mode = value;
			}
		}

		public string Section
		{
			get
			{
				return _section;
			}
			set
			{
				_section = value;
			}
		}

		public RegistryHiveKey Location
		{
			get
			{
				return _location;
			}
			set
			{
				_location = value;
			}
		}

		#endregion Properties

		#region Methods

		public static void ImportFromFile(string fileName)
		{
			// Builds an importer for the WindowsCE file format and imports at once.
			RegistryFileImporter rfi = new RegistryFileImporter(fileName, RegistryFileType.WindowsCE);

			rfi.Import();
		}

		public void Transfer(string name, ref string theValue, string defaultValue)
		{
			// In Read mode theValue receives the stored string or defaultValue; in Write mode
			// theValue is written and returned unchanged.
			object value = theValue;
			object defValue = defaultValue;
			Transfer(name, ref value, defValue, typeof(string));
			theValue = (string) value;
		}

		public void Transfer(string name, ref int theValue, int defaultValue)
		{
			object value = theValue;
			object defValue = defaultValue;
			Transfer(name, ref value, defValue, typeof(int));
			theValue = Convert.ToInt32(value);
		}

		public void Transfer(string name, ref bool theValue, bool defaultValue)
		{
			object value = theValue;
			object defValue = defaultValue;
			// Booleans are transferred as ints, so Write mode stores 1 or 0 as a DWORD and Read
			// mode turns any nonzero stored number into true.
			Transfer(name, ref value, defValue, typeof(int));
			theValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public void Transfer(string name, ref Color theValue, Color defaultValue)
		{
			int red = theValue.R;
			int green = theValue.G;
			int blue = theValue.B;
			// Each channel is stored as its own int value, so a name of Back gives Back.R, Back.G
			// and Back.B.
			Transfer(name + ".R", ref red, defaultValue.R);
			Transfer(name + ".G", ref green, defaultValue.G);
			Transfer(name + ".B", ref blue, defaultValue.B);
			if (this.Mode == RegistryMode.Read)
			{
				// Only red, green and blue are stored, so the rebuilt color is always fully
				// opaque.
				theValue = Color.FromArgb(red, green, blue);
			}
		}

		public void Transfer(string name, ref string[] theValues, string[] defaultValues)
		{
			if (this.Mode == RegistryMode.Read)
			{
				// Defaults are joined with semicolons, so {"a", "b"} becomes "a;b".
				string strDefaultValue = string.Empty;
				foreach (string str in defaultValues)
				{
					if (strDefaultValue.Length == 0)
						strDefaultValue = str;
					else
						strDefaultValue = strDefaultValue + ";" + str;
				}
				string storedValue = string.Empty;
				Transfer(name, ref storedValue, strDefaultValue);
				// Splitting on ';' means an element that contains a semicolon comes back as
				// several elements, and an empty stored string gives an array holding one empty
				// string.
				theValues = storedValue.Split(new char[] { ';' });
			}
			else
			{
				string strValueToWrite = string.Empty;

				foreach (string str in theValues)
				{
					if (strValueToWrite.Length == 0)
						strValueToWrite = str;
					else
						strValueToWrite = strValueToWrite + ";" + str;
				}

				// Write mode passes an empty default, which the private Transfer ignores when
				// writing.
				Transfer(name, ref strValueToWrite, string.Empty);
			}
		}

		#endregion Methods

		/// <summary>
		/// Reads name into theValue or writes theValue to name, depending on Mode. In Read mode a
		/// missing key or value yields defaultValue; in Write mode type selects a DWORD when it is
		/// int.
		/// </summary>
		private void Transfer(string name, ref object theValue, object defaultValue, Type type)
		{
			RegistryKey key;
			string subDirectory = string.Empty;

			if (_location == RegistryHiveKey.CurrentUserSoftware)
			{
				// Example: manufacturer Acme and application Notes give Software\\Acme\\Notes
				// under the current user.
				subDirectory = @"Software\" + _manufacturer + @"\" + _applicationName;
				key = RegistryRootKey.CurrentUser;
			}
			else if (_location == RegistryHiveKey.LocalMachineSoftware)
			{
				subDirectory = @"Software\" + _manufacturer + @"\" + _applicationName;
				key = RegistryRootKey.LocalMachine;
			}
			else if (_location == RegistryHiveKey.CurrentUserRoot)
			{
				key = RegistryRootKey.CurrentUser;
			}
			else if (_location == RegistryHiveKey.LocalMachine)
			{
				key = RegistryRootKey.LocalMachine;
			}
			else
			{
				key = RegistryRootKey.ClassesRoot;
			}
			// For the root locations subDirectory is empty here, so a section of Ui produces the
			// path \\Ui with a leading backslash.
			if (!StringUtility.IsNullOrEmpty(_section))
			{
				subDirectory = subDirectory + (@"\" + _section);
			}
			if (_mode == RegistryMode.Write)
			{
				key = key.CreateSubKey(subDirectory);
			}
			else
			{
				key = key.OpenSubKey(subDirectory, false);
				if (key == null)
				{
					theValue = defaultValue;
					return;
				}
			}
			try
			{
				if (_mode == RegistryMode.Read)
				{
					theValue = key.GetValue(name, defaultValue);
				}
				else if (type == typeof(int))
				{
					// Convert.ToInt32 lets a bool written by the bool overload be stored as 1 or
					// 0.
					key.SetValue(name, Convert.ToInt32(theValue));
				}
				else
				{
					key.SetValue(name, theValue);
				}
			}
			finally
			{
				// Closing releases the native handle that was opened or created above, also when
				// the value could not be read or written.
				key.Close();
			}
		}

		#region Nested Types

		/// <summary>
		/// Each property wraps a fixed predefined root handle value in a new RegistryKey with no
		/// subkey handle opened yet.
		/// </summary>
		private sealed class RegistryRootKey
		{
			private RegistryRootKey()				{}

			public static RegistryKey CurrentUser
			{
				get
				{
					return new RegistryKey(2147483649U);
				}
			}
			
			public static RegistryKey LocalMachine
			{
				get
				{
					return new RegistryKey(2147483650U);
				}
			}

			public static RegistryKey ClassesRoot
			{
				get
				{
					return new RegistryKey(2147483648U);
				}
			}
		}

		/// <summary>
		/// _hrootkey is the predefined root handle and _hkey the last key handle opened through it;
		/// subkeys are always opened relative to the root, not to _hkey.
		/// </summary>
		private class RegistryKey
		{
			#region Constructors

			public RegistryKey(uint hrootkey)
			{
				_hrootkey = hrootkey;
			}

			public RegistryKey(uint hrootkey, int hkey)
			{
				_hrootkey = hrootkey;
				_hkey = hkey;
			}

			#endregion Constructors

			#region Constants

			private const string NullString = "(null)";

			#endregion Constants

			#region Fields

			private readonly uint _hrootkey;
			private int _hkey;

			#endregion Fields

			#region Methods

			public RegistryKey CreateSubKey(string subkey)
			{
				int disp = 0;
				int subkeyLength = subkey.Length;
				// Two extra slots hold the two terminating zero chars the native call reads after
				// the path.
				char[] subKeyWithNulls = new char[subkeyLength + 2];
				int securityAttributes = 0;
			
				int i;
				for (i=0; i < subkeyLength; i++)
					subKeyWithNulls[i] = subkey[i];

				subKeyWithNulls[subkeyLength] = '\0';
				subKeyWithNulls[subkeyLength + 1] = '\0';

				int r = NativeMethods.RegCreateKeyEx(_hrootkey, subKeyWithNulls, 0, string.Empty, 0, 0, ref securityAttributes, ref _hkey, ref disp);  
				// On success the created handle is closed and the key is opened again; the returned
				// object holds the handle from that open.
				if (r == 0)
					NativeMethods.RegCloseKey((uint) _hkey);
				// The result is null when the create fails.
				return (r == 0) ? OpenSubKey(subkey, true) : null;
			}

			public RegistryKey OpenSubKey(string subkey, bool writeable)
			{
				// On success the handle written to _hkey is copied into a new RegistryKey, which
				// the caller must Close.
				int r = NativeMethods.RegOpenKeyEx(_hrootkey, subkey, 0, 0,  ref _hkey);
				if (r == 0) 
					return new RegistryKey(_hrootkey, _hkey);
				else
					return null;
			}

			public object GetValue(string name, object defaultValue)
			{
				/* See: http://msdn.microsoft.com/en-us/library/ms724884.aspx,
				 * especially for documentation on whether or not "RegQueryValueEx" will return 
				 * type "REG_EXPAND_SZ", as well as "REG_SZ".  It does!  Therefore we must do 
				 * an expansion.
				 */
			
				NativeMethods.RegistryValueType lpType = NativeMethods.RegistryValueType.Unknown;
				int cbData = 0;
				byte[] lpData = null;

				// With a null buffer and cbData 0 the call only reports the size needed; an error
				// or a zero size returns defaultValue without a second call.
				int r = NativeMethods.RegQueryValueEx((uint) _hkey, name, 0, ref lpType, lpData, ref cbData);
				if (r != 0 || cbData == 0)
				{
					return defaultValue;
				}
				else
				{
					lpData = new byte[cbData];
					r = NativeMethods.RegQueryValueEx((uint) _hkey, name, 0, ref lpType, lpData, ref cbData);
					if (lpType == NativeMethods.RegistryValueType.DoubleWord)
					{
						int byte0 = lpData[0];
						int byte1 = lpData[1];
						int byte2 = lpData[2];
						int byte3 = lpData[3];
						// Bytes are assembled low byte first, so stored bytes 2A 00 00 00 give 42
						// and 01 01 00 00 give 257.
						int number = byte0 | (byte1 << 8) | ((byte2 | (byte3 << 8)) << 16);
						return (r == 0) ? number : defaultValue;
						}
					else if ((lpType == NativeMethods.RegistryValueType.StringZero) || (lpType == NativeMethods.RegistryValueType.StringZeroExpandable))
					{
						string text = string.Empty;
						// Each pair of bytes is one UTF-16 char, low byte first; zero chars such as the
						// terminator are skipped.
						for(int count=0; count+1<cbData; count+=2)
						{
							if ((lpData[count] | lpData[count+1]) ==  0)
							{
								continue;
							}
							else
							{
								// Example: bytes 48 00 69 00 00 00 give 'H', 'i' and a skipped
								// zero char, so the text is Hi.
								char character = Convert.ToChar(lpData[count] | (lpData[count+1] << 8));
								text = text + character;
							}
						}
						if (text ==  null)
						{
							text =  NullString;
						}
						return (r == 0) ? text : defaultValue;
					}

					// Any value type other than string or DWORD ends in NotSupportedException.
					throw new NotSupportedException("RegistryKey: Unsupported type: " + lpType);
				}
			}

			public void SetValue(string name, object theValue)
			{
				int r;
				byte[] writePointer;

				if (theValue != null && theValue.GetType() == typeof(int))
				{
					// BitConverter writes the four bytes in machine order, which GetValue reads
					// back low byte first.
					writePointer = BitConverter.GetBytes((Int32) theValue);
					r = NativeMethods.RegSetValueEx((uint) _hkey, name, 0, NativeMethods.RegistryValueType.DoubleWord, writePointer, writePointer.GetLength(0));
				}
				else
				{
					if (theValue == null)
						theValue = NullString;
					// A value that is neither int nor string makes this cast throw
					// InvalidCastException; a null value is stored as the text (null).
					writePointer = Encoding.Unicode.GetBytes((string) theValue);
					// Only the UTF-16 bytes of the text are written, with no terminating zero char
					// counted in the size.
					r = NativeMethods.RegSetValueEx((uint) _hkey, name, 0, NativeMethods.RegistryValueType.StringZero, writePointer, writePointer.GetLength(0));
				}

				if (r != 0)
					throw new InvalidOperationException("RegistryKey: SetValue() failed: " + r);
			}

			public void Close()
			{
				// A nonzero result throws, so a failed close inside the finally of Transfer
				// replaces any exception already in flight.
				int r = NativeMethods.RegCloseKey((uint) _hkey);
				if (r != 0)
					throw new InvalidOperationException("RegistryKey: Close() failed: " + r);
			}

			#endregion Methods
		}

		#endregion Nested Types
	}
}
