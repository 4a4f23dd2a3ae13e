/*
 * Sends one text message through sms.dll. SimpleSend opens a send handle with the text protocol,
 * packs the destination into an Address buffer and the send options into a
 * TextProviderSpecificData buffer, sends the UTF-16 bytes of the text, then closes the handle.
 * Both nested buffers are plain byte arrays laid out by offset, and implicit conversions let them
 * be passed straight to SmsSendMessage. Failure codes are logged and returned rather than thrown.
 */
namespace Zentevo.WindowsCE.Telephony
{
	using System;
	using Runtime;

	using System.Text;

	/// <summary>
	/// Summary description for Sms.
	/// </summary>
	public sealed class Sms
	{
		#region Constructors

		private Sms()
		{
		}

		#endregion Constructors

		#region Constants

		private const string MessageTypeText = "Microsoft Text SMS Protocol";

		#endregion Constants

		#region Methods

		public static int SimpleSend(string phoneNumber, string messageText)
		{
			// The one-argument form always treats the number as International.
			return SimpleSend(AddressType.International, phoneNumber, messageText);
		}

		public static int SimpleSend(AddressType addressType, string phoneNumber, string messageText)
		{
			int handle = 0;

			int returnValue = NativeMethods.SmsOpen(MessageTypeText, NativeMethods.SmsMode.Send, ref handle, IntPtr.Zero);

			// When the open fails no handle exists, so the code returns at once without calling
			// SmsClose.
			if (returnValue != 0)
			{
				return returnValue;
			}

			Address addressData = new Address(phoneNumber, addressType);

			TextProviderSpecificData providerData = new TextProviderSpecificData();

			providerData.MessageOptions = TextProviderMessageOptions.None; /* Do not request delivery report */
			providerData.MessageClass = ProviderSpecificMessageClass.Class1;
			providerData.ReplaceOption = ProviderSpecificReplaceOption.None;

			int messageId;
			// The text is sent as UTF-16 bytes, so a 10-char message gives a 20-byte buffer and a
			// dataSize of 20.
			byte[] buffer = Encoding.Unicode.GetBytes(messageText);
			// addressData and providerData convert to their byte arrays implicitly; the null
			// arguments leave the service center address and the validity period to the native
			// side.
			returnValue = NativeMethods.SmsSendMessage(handle, null, addressData, null, buffer, buffer.Length, providerData, providerData.Size,NativeMethods.SmsDataEncoding.Optimal, 0, out messageId);
			Logger.WriteLineIf((returnValue != 0), "NativeMethods.SmsSendMessage() returned: {0}", returnValue);

			// The handle is closed whatever the send result was; a send error is returned before a
			// close error.
			int closeValue = NativeMethods.SmsClose(handle);
			Logger.WriteLineIf((closeValue != 0), "NativeMethods.SmsClose() returned: {0}", closeValue);

			return (returnValue != 0) ? returnValue : closeValue;
		}

		#endregion Methods

		#region Enums

		private enum ProviderSpecificMessageClass
		{
			Class1				= 1
		}
		
		private enum ProviderSpecificReplaceOption
		{
			None				= 0
		}
		
		private enum TextProviderMessageOptions
		{
			None				= 0
		}
	
		#endregion Enums

		#region Nested Types

		/// <summary>
		/// Native address record: a four-byte address type at offset 0 followed by the UTF-16
		/// address from offset 4.
		/// </summary>
		private class Address
		{
			#region Constructors

			public Address(string address, AddressType type)
			{
				// The array starts zeroed, so the bytes after the copied address act as its
				// terminator.
				_data = new byte[Length];
				
				AddressPart = address;
				TypePart = type;
			}

			#endregion Constructors

			#region Constants

			/// <summary>
			/// 260 bytes leave 256 for the address after the four-byte type, so an address longer
			/// than 128 chars makes CopyTo throw ArgumentException.
			/// </summary>
			private const int Length = 260;			/* sizeof 2 * MAX_ADDRESS_LENGTH */
			
			#endregion Constants
			
			#region Fields

			private readonly byte[] _data;			/* UNMANAGED */
			
			#endregion Fields
			
			#region Properties

			private AddressType TypePart
			{
				set 
				{ 
					// BitConverter writes the int in machine byte order over bytes 0 to 3.
					BitConverter.GetBytes((int) value).CopyTo(_data, 0);
				}
			}

			private string AddressPart
			{
				set 
				{ 
					Encoding.Unicode.GetBytes(value).CopyTo(_data, 4);
				}
			}

			#endregion Properties
	
			#region Operators

			public static implicit operator byte[](Address sa)
			{
				return sa.ToByteArray();
			}

			#endregion Operators

			#region Methods

			public byte[] ToByteArray()
			{
				return _data;
			}

			#endregion Methods
		}

		/// <summary>
		/// Fixed 164-byte option block; MessageOptions sits at offset 0, MessageClass at 4 and
		/// ReplaceOption at 8, and every other byte stays zero.
		/// </summary>
		private class TextProviderSpecificData
		{
			#region Constructors

			public TextProviderSpecificData()
			{
				_data = new byte[164];
			}

			#endregion Constructors
			
			#region Fields

			private readonly byte[] _data;			/* NATIVE */

			#endregion Fields

			#region Properties

			/// <summary>
			/// Passed to SmsSendMessage as the byte length of the block, so it is always 164.
			/// </summary>
			public int Size
			{
				get
				{
					return _data.Length;
				}
			}

			public TextProviderMessageOptions MessageOptions
			{
				set
				{
					BitConverter.GetBytes((int) value).CopyTo(_data, 0);
				}
			}

			public ProviderSpecificMessageClass MessageClass
			{
				set
				{
					BitConverter.GetBytes((int) value).CopyTo(_data, 4);
				}
			}

			public ProviderSpecificReplaceOption ReplaceOption
			{
				set
				{
					BitConverter.GetBytes((int) value).CopyTo(_data, 8);
				}
			}

			#endregion Properties

			#region Operators

			public static implicit operator byte[](TextProviderSpecificData tpsd)
			{
				return tpsd.ToByteArray();
			}

			#endregion Operators

			#region Methods

			private byte[] ToByteArray()
			{
				return _data;
			}

			#endregion Methods
		}

		#endregion Nested Types
	}
}
