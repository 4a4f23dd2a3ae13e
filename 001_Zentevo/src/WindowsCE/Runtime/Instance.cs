using Zentevo.WindowsCE.Win32;

namespace Zentevo.WindowsCE.Runtime
{
	public sealed class Instance
	{
		private Instance()
		{}
		
		/// <summary>
		/// Detection is by window name, so the name must match the main window title of the running
		/// copy.
		/// </summary>
		public static bool CheckInstanceRunning( string name )
		{
			int hWnd = Window.Find( name );
			if( hWnd != 0 )
			{
				// we've found the other instance - now set the focus to it
				// and quit
				int success = Window.SetForeground( hWnd );
				// Logging is disabled, so the result of SetForeground is never acted on.
				Logger.WriteLine( "Window.SetForeground({0}) returned {1}", hWnd, success );

				return true;
			}

			return false;
		}
	}
}
