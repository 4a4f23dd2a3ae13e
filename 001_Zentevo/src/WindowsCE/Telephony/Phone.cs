/*
 * Places a voice call through phone.dll. SimpleCall turns the number and the optional called party
 * into native Unicode handles, fills a MakeCallInfo, calls PhoneMakeCall, releases both handles
 * after the call returns and hands back the native return value unchanged.
 */
namespace Zentevo.WindowsCE.Telephony
{
	using System;
	using Runtime;
	using Filter = System.Int32;
	using Duration = System.UInt32;
	using GlobalHandle = System.IntPtr;

	public sealed class Phone
	{
		#region Constructors

		private Phone()
		{
		}

		#endregion Constructors

		#region Methods

		public static int SimpleCall(string phoneNumber, bool prompt, string calledParty)
		{

			NativeMethods.MakeCallInfo makeCall = new NativeMethods.MakeCallInfo();
			// 24 is the byte size of MakeCallInfo in a 32-bit process: two 4-byte fields plus four
			// 4-byte pointers.
			makeCall.Size = 24;
			makeCall.DestinationAddress = Memory.StringToGlobalHandleUnicode(phoneNumber);
			makeCall.CalledParty = calledParty != null ? Memory.StringToGlobalHandleUnicode(calledParty): IntPtr.Zero;
			// The handles stay allocated until PhoneMakeCall returns, because the native call
			// reads the text through them.
			makeCall.Flags = prompt ? NativeMethods.CallFlags.PromptBeforeCalling : NativeMethods.CallFlags.Default;
			makeCall.ApplicationName = IntPtr.Zero;
			makeCall.Comment = IntPtr.Zero;

			int returnValue = NativeMethods.PhoneMakeCall(ref makeCall);

			if (makeCall.DestinationAddress != IntPtr.Zero)
			{
				Memory.FreeGlobalHandle(makeCall.DestinationAddress);
			}

			if (makeCall.CalledParty != IntPtr.Zero)
			{
				Memory.FreeGlobalHandle(makeCall.CalledParty);
			}

			return returnValue;
		}

		#endregion Methods
	}
}
