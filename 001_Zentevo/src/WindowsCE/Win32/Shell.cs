using System;
using System.Diagnostics;
using System.Globalization;

using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE.Win32
{
    /// <summary>
    /// Implements methods to open files and applications and to load shell icons.
    /// </summary>
    public sealed class Shell
    {
        /// <summary>
        /// Private constructor: the class only exposes static members.
        /// </summary>
        private Shell()
        {
        }

        /// <summary>
        /// Starts the default application for a specified file for the specified operating system
        /// command.
        /// </summary>
        /// <param name="fileName">The name of the file to execute.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        public static int OpenFileItem(string fileName)
        {
            // On every platform except SmartPhone the native helper opens the file by association.
            if (Core.Platform != PlatformType.SmartPhone)
            {
                return NativeMethods.OpenFileItem(fileName);
            }
            else
            {             
                // On SmartPhone, executables are launched directly and everything else is handed
                // to iexplore.exe as its argument.
                if (fileName.ToUpper(CultureInfo.InvariantCulture).EndsWith(".EXE"))
                {
                    return OpenApplication(fileName, string.Empty);
                }
                else
                {
                    // Converts the process result to the nonzero/zero convention of the native
                    // path.
                    return Process.Create("iexplore.exe", fileName).IsOk ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// Starts the specified application.
        /// </summary>
        /// <param name="executable">The application to start.</param>
        /// <param name="parameter">The application parameter to pass to the application.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        public static int OpenApplication(
                                        string executable,
                                        string parameter)
        {
            // Same platform split as OpenFileItem: native launch everywhere except SmartPhone.
            if (Core.Platform != PlatformType.SmartPhone)
            {
                return NativeMethods.OpenApplication(executable, parameter);
            }
            else
            { 
                return Process.Create(executable, parameter).IsOk ? 1 : 0;
            }
        }

        /// <summary>
        /// Retrieves the handle of an icon for a specified icon type.
        /// </summary>
        /// <param name="iconType">The icon type to retrieve the handle for.</param>
        /// <param name="large">A value indicating whether the icon returned is the large or small size.</param>
        /// <returns>The icon handle.</returns>
        public static IntPtr LoadIcon(
                                IconType iconType,
                                bool large)
        {
			// Each icon type maps to its own native loader; an unlisted type returns IntPtr.Zero
			// instead of throwing.
			if (iconType == IconType.CryptoIndicator)
			{
				return NativeMethods.LoadIndicatorIconCCrryyppttoo(large);
			}
            else if (iconType == IconType.StorageCardIndicator)
            {
                return NativeMethods.LoadIndicatorIconStorageCard(large);
            }
            else if (iconType == IconType.ShortcutIndicator)
            {
                return NativeMethods.LoadIndicatorIconShortcut(large);
            }
            else if (iconType == IconType.Empty)
            {
                return NativeMethods.LoadStandardIconEmpty(large);
            }
            else if (iconType == IconType.Folder)
            {
                return NativeMethods.LoadStandardIconFolder(large);
            }
            else if (iconType == IconType.Ram)
            {
                return NativeMethods.LoadStandardIconRam(large);
            }
            else if (iconType == IconType.Unknown)
            {
                return NativeMethods.LoadStandardIconUnknown(large);
            }
            else
            {
                return IntPtr.Zero;
            }
        }
    }
}
