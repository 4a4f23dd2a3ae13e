using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE.Win32
{
    /// <summary>
    /// Implements methods related to handling windows.
    /// </summary>
    public sealed class Window
    {
        /// <summary>
        /// Private constructor: the class only exposes static members.
        /// </summary>
        private Window()
        {
        }

        /// <summary>
        /// Locates a window with the given window name.
        /// </summary>
        /// <param name="windowName">
        /// The name of the window of interest.
        /// </param>
        /// <returns>
        /// The window handle if successful. 
        /// </returns>
        public static int Find(string windowName)
        {
            // Handles are passed as int, so callers must not assume pointer width beyond 32 bits.
            return NativeMethods.ZentevoFindWindow(windowName, 0);
        }

        /// <summary>
        /// Sets the foreground window.
        /// If the window specified with the given window handle is currently minimized, 
        /// it brings it back to its normal size.
        /// </summary>
        /// <param name="windowHandle">
        /// The handle of the window that is going to be brought to the foreground.
        /// </param>
        /// <returns>
        /// Nonzero if successful, otherwise zero.
        /// </returns>
        public static int SetForeground(int windowHandle)
        {
            // Zero means the window was not brought forward; callers usually pass the result of
            // Find, which may itself be 0 when no window matched.
            return NativeMethods.ZentevoSetForegroundWindow(windowHandle);
        }
    }
}
