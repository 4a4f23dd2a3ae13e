namespace Zentevo.WindowsCE.Runtime
{
	/// <summary>
	/// Simple logger class; logging is disabled.
	/// </summary>
	sealed class Logger
	{
		private Logger()
		{
		}
		
		/// <summary>
		/// Both methods are empty, so calls cost only argument evaluation and boxing.
		/// </summary>
		public static void WriteLine( string format, params object[] parameters )
		{
		}
		
		public static void WriteLineIf( bool condition, string format, params object[] parameters )
		{
		}
	}
}
