/*
 * Shows the wait cursor for as long as an instance lives. The constructor loads and sets the
 * cursor, and Dispose or the finalizer resets it once. The static Show and Hide can also be called
 * without an instance.
 */
using System;

using Zentevo.WindowsCE.Runtime;

namespace Zentevo.WindowsCE.Forms
{
	public class WaitCursor : IDisposable
	{
		private const int IDC_WAIT = 32514;
		
		private bool _disposed;
		
		public WaitCursor()
		{
			Show();
		}
		
		~WaitCursor()
		{
			Dispose( false );
		}
		
		public static void Show()
		{
			int hCursor = NativeMethods.LoadCursor( 0, IDC_WAIT );
			
			if( hCursor != 0 )
			{
				NativeMethods.SetCursor( hCursor );
			}
		}
		
		public static void Hide()
		{
			NativeMethods.SetCursor( 0 );
		}
		
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		
		private void Dispose( bool disposing )
		{
			if( _disposed )
			{
				// avoid double-disposing
				return;
			}
			
			if( disposing )
			{
			}
			
			// hide the wait cursor
			Hide();
			
			_disposed = true;
		}
	}
}
