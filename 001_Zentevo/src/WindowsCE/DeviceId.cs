/*
 * Obtains the device's two-part identifier as space-separated lowercase hex strings, either from
 * the kernel through KernelIoControl with HalGetDeviceId or from a hidden 16-byte file. Every
 * public accessor goes through RefreshId, which returns at once when both parts are non-empty, so
 * a loaded value is kept for the life of the instance. While the static workaround flag is set, an
 * existing file wins; otherwise the kernel is asked first and, on the expected failures, the file
 * is read or created. Information records which path produced the values and whether they were
 * swapped.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Zentevo.Text;
using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE
{
	/// <summary>
	/// Device ID information
	/// </summary>
	public class DeviceId
	{
		/// <summary>
		/// Static, so it applies to every instance, and true by default. When false, RefreshId only
		/// asks the kernel and lets its exceptions reach the caller.
		/// </summary>
		public static bool EnableWorkaround
		{
			get
			{
				return _enableWorkaround;
			}
			set
			{
				_enableWorkaround = value;
			}
		}

		/// <summary>
		/// Unless set explicitly, the path is chosen on each read: \Storage\windows if present,
		/// else \Windows, else the root folder.
		/// </summary>
		public static string DeviceIdFileName
		{
			get
			{
				if (_deviceIdFileName != null)
					return _deviceIdFileName;
				if (Directory.Exists(@"\Storage\windows"))
					return @"\Storage\windows\hfrmdevid.dat";
				if (Directory.Exists(@"\Windows"))
					return @"\Windows\hfrmdevid.dat";
				return @"\hfrmdevid.dat";
			}
			set
			{
				_deviceIdFileName = value;
			}
		}

		public DeviceIdMode Information
		{
			get
			{
				this.RefreshId();

				return _information;
			}
		}

		/// <summary>
		/// The constructor starts both parts empty, so the first access always loads.
		/// </summary>
		private bool HasId
		{
			get
			{
				return (StringUtility.IsNullOrEmpty(_presetId) == false) &&
					(StringUtility.IsNullOrEmpty(_platformId) == false);
			}
		}

		public string GetPresetId()
		{
			this.RefreshId();
			return _presetId;
		}

		public string GetPlatformId()
		{
			this.RefreshId();
			return _platformId;
		}

		public string GetId()
		{
			this.RefreshId();
			return _presetId + " " + _platformId;
		}

		public void DisplayId()
		{
			this.DisplayId(DeviceIdPart.Both);
		}

		public void DisplayPresetId()
		{
			this.DisplayId(DeviceIdPart.Preset);
		}

		public void DisplayPlatformId()
		{
			this.DisplayId(DeviceIdPart.Platform);
		}

		/// <summary>
		/// Only NotSupportedException is shown in an error box; an InvalidOperationException from
		/// loading propagates to the caller.
		/// </summary>
		private void DisplayId(DeviceIdPart part)
		{
			try
			{
				string id;

				if (part == DeviceIdPart.Both)
					id = this.GetId();
				else if (part == DeviceIdPart.Preset)
					id = this.GetPresetId();
				else if (part == DeviceIdPart.Platform)
					id = this.GetPlatformId();
				else
					throw new NotSupportedException("Unknown device ID part");

				MessageBox.Show(id, "Device ID", MessageBoxButtons.OK, MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1);
			}
			catch (NotSupportedException ex)
			{
				MessageBox.Show(ex.Message, "Device ID", MessageBoxButtons.OK, MessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
			}
		}

		private void RefreshId()
		{
			if (this.HasId == true)
				return;

			if (_enableWorkaround == false)
			{
				this.GetDeviceId();
				return;
			}

			// A previously written file takes precedence over the kernel, so the value stays the
			// same once the file exists.
			if (File.Exists(DeviceIdFileName) == true)
			{
				this.GetDeviceIdFromFile();
				return;
			}

			// GetDeviceId throws the first two types itself; DllNotFoundException covers the
			// native library being unavailable. Other exceptions propagate.
			try
			{
				this.GetDeviceId();
			}
			catch (InvalidOperationException)
			{
				this.GetDeviceIdFromFile();
			}
			catch (NotSupportedException)
			{
				this.GetDeviceIdFromFile();
			}
			catch (DllNotFoundException)
			{
				this.GetDeviceIdFromFile();
			}
		}

		private void GetDeviceId()
		{
			byte[] buffer = new byte[100];
			int bufferSize = buffer.Length;

			// set buffer size
			BitConverter.GetBytes(bufferSize).CopyTo(buffer, 0);

			int bytesReturned = 0;
			bool done = false;

			while (done == false)
			{
				bool result = NativeMethods.KernelIoControl(
					NativeMethods.KernelIoControlCode.HalGetDeviceId,
					IntPtr.Zero,
					0, 
					buffer,
					bufferSize,
					ref bytesReturned);
				// Read straight after the call, before another native call can replace the last
				// error.
				NativeMethods.Win32Error error = (NativeMethods.Win32Error)Marshal.GetLastWin32Error();

				if (result == true)
				{
					// Success with no bytes returned counts as failure, which RefreshId turns into
					// the file fallback when the workaround is on.
					if (bytesReturned <= 0)
						throw new InvalidOperationException("NativeMethods.KernelIoControl() failed: " +
							(int)error);

					done = true;
				}
				else
				{
					switch (error)
					{
						case NativeMethods.Win32Error.NotSupported:
							throw new NotSupportedException(
								"IOCTL_HAL_GET_DEVICEID is not supported on this device");

						case NativeMethods.Win32Error.InsufficientBuffer:
							// Takes the size now stored in the first four bytes, allocates a
							// buffer that large, writes the size back in and retries the loop.
							bufferSize = BitConverter.ToInt32(buffer, 0);
							buffer = new byte[bufferSize];
							BitConverter.GetBytes(bufferSize).CopyTo(buffer, 0);
							break;

						default:
							throw new InvalidOperationException("Win32 error: " +
								(int)error);
					}
				}
			}

			// Header fields at byte offsets 4, 8, 12 and 16 give each part's offset and length
			// inside the same buffer; each byte becomes two hex digits plus a space, trimmed at
			// the end.
			int presetIdOffset = BitConverter.ToInt32(buffer, 4);
			int presetIdSize = BitConverter.ToInt32(buffer, 8);
			int platformIdOffset = BitConverter.ToInt32(buffer, 12);
			int platformIdSize = BitConverter.ToInt32(buffer, 16);
			StringBuilder presetIdStringBuilder = new StringBuilder();
			StringBuilder platformIdStringBuilder = new StringBuilder();

			for (int i = presetIdOffset; i < (presetIdOffset + presetIdSize); i++)
			{
				presetIdStringBuilder.Append(buffer[i].ToString("x2", CultureInfo.InvariantCulture));
				presetIdStringBuilder.Append(' ');
			}

			for (int i = platformIdOffset; i < (platformIdOffset + platformIdSize); i++)
			{
				platformIdStringBuilder.Append(buffer[i].ToString("x2", CultureInfo.InvariantCulture));
				platformIdStringBuilder.Append(' ');
			}

			_presetId = presetIdStringBuilder.ToString().TrimEnd(' ');
			_platformId = platformIdStringBuilder.ToString().TrimEnd(' ');

			this.AdjustDeviceIdAndSetInformation();
		}

		private void AdjustDeviceIdAndSetInformation()
		{
			string presetId = _presetId.Replace(" ", string.Empty).Replace("-", string.Empty);
			string platformId = _platformId.Replace(" ", string.Empty).Replace("-", string.Empty);

			// With spaces and dashes removed, a 10-byte preset part gives 20 hex digits and a
			// 6-byte platform part 12. Parts of 6 and 10 bytes give 12 and 20, so they are swapped
			// and marked Exchanged; other lengths are kept but marked Unknown.
			if ((presetId.Length == 20) && (platformId.Length == 12))
			{
				_information = DeviceIdMode.Ok;
			}
			else if ((presetId.Length == 12) && (platformId.Length == 20))
			{
				string tempId = _presetId;
				_presetId = _platformId;
				_platformId = tempId;
				_information = DeviceIdMode.Exchanged;
			}
			else
			{
				_information = DeviceIdMode.Unknown;
			}
		}

		private void GetDeviceIdFromFile()
		{
			// CreateNew guarantees an existing file is never overwritten.
			if (File.Exists(DeviceIdFileName) == false)
			{
				DateTime now = DateTime.Now;
				byte second = (byte)now.Second;
				byte hour = (byte)now.Hour;
				byte day = (byte)now.Day;
				// Marker bytes sit at the positions checked on read; the rest come from the
				// current second, hour and day, each result fitting in a byte (largest 9 * 23 =
				// 207).
				byte[] presetData = new byte[] { 76, 0, second, (byte)(second * 2), 240,
              (byte)(day * 3), (byte)(second * 3), (byte)(second + hour), hour, (byte)(9 * hour) };
				byte[] platformData = new byte[] { 0, 0, (byte)(7 * hour), 239,
				  (byte)(day * 5), (byte)(second * 3) };
				FileStream stream = new FileStream(DeviceIdFileName, FileMode.CreateNew,
					FileAccess.Write, FileShare.None);

				stream.Write(presetData, 0, presetData.Length);
				stream.Write(platformData, 0, platformData.Length);
				stream.Close();
				new FileInfo(DeviceIdFileName).Attributes |= FileAttributes.Hidden;
			}

			bool invalidID = false;
			FileStream deviceIdStream = new FileStream(DeviceIdFileName,
				FileMode.Open, FileAccess.Read, FileShare.None);
			byte[] presetBuffer = new byte[10];
			byte[] platformBuffer = new byte[6];

			// A length other than 16 or a wrong marker byte leaves the ID fields unchanged; the
			// stream is closed before the InvalidOperationException is thrown.
			if (deviceIdStream.Length != 16)
				invalidID = true;
			else
			{
				deviceIdStream.Read(presetBuffer, 0, presetBuffer.Length);
				deviceIdStream.Read(platformBuffer, 0, platformBuffer.Length);

				if ((presetBuffer[0] != 76) ||
					(presetBuffer[1] != 0) ||
					(presetBuffer[4] != 240) ||
					(platformBuffer[0] != 0) ||
					(platformBuffer[1] != 0) ||
					(platformBuffer[3] != 239))
				{
					invalidID = true;
				}
				else
				{
					// Same hex format as the kernel path, but without the length check or swap.
					_presetId = string.Empty;

					foreach (byte nextByte in  presetBuffer)
						_presetId += nextByte.ToString("x2", CultureInfo.InvariantCulture) + " ";

					_presetId = _presetId.Trim(' ');
					_platformId = string.Empty;

					foreach (byte nextByte in  platformBuffer)
						_platformId += nextByte.ToString("x2", CultureInfo.InvariantCulture) + " ";

					_platformId = _platformId.Trim(' ');
				}
			}

			deviceIdStream.Close();
			
			if (invalidID == true)
				throw new InvalidOperationException("Invalid device ID");

			_information = DeviceIdMode.FromFile;
		}

		private string _presetId;

		private string _platformId;

		private DeviceIdMode _information = DeviceIdMode.Unknown;

		private static bool _enableWorkaround = true;

		private static string _deviceIdFileName;

		public DeviceId()
		{
			_presetId = string.Empty;
			_platformId = string.Empty;
		}

		#region DeviceIdPart nested type

		private enum DeviceIdPart
		{
			Both,
			Preset,
			Platform
		}

		#endregion
	}
}
