/*
 * Reports the operating system version as a known release name, code name and description, plus
 * static details about the display, the device platform and Compact Framework releases. Each
 * instance holds one Version, taken from the running system or from the constructor arguments, and
 * every instance property calls GetInfo, which builds a table of known releases and returns the
 * first entry matching that version. The static properties query the screen, a device context and
 * SystemParametersInfo directly. Platform turns the platform name into a PlatformType, and
 * PlatformCheck uses it. Two static helpers map Compact Framework version strings to a release
 * name and a release date.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE
{
    /// <summary>
    /// Implements properties to get version information about the operating system
    /// and associated code names.
    /// </summary>
    public class Core
    {
        /// <summary>
        /// Set once by whichever constructor runs. GetInfo compares its Major and Minor with every
        /// table entry, and its Build with those entries that specify a build.
        /// </summary>
        private readonly Version _version;

        /// <summary>
        /// Initializes a new instance of the <see cref="Core"/> class.
        /// </summary>
        public Core()
        {
            // The device's own version may carry a build number, so it can match the
            // build-specific Windows Phone entries in GetInfo.
            _version = Environment.OSVersion.Version;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Core"/> class.
        /// </summary>
        /// <param name="major">The main version number.</param>
        /// <param name="minor">The minor version number.</param>
        public Core(
                    int major,
                    int minor)
        {
            // A two-part Version has Build -1, so it can only match table entries that specify no
            // build. For example, Core(5, 1) matches Windows Mobile 5.0, but Core(7, 0) matches
            // none of the 7.0 entries, because each of them names a build, and it falls back to
            // Unknown.
            _version = new Version(major, minor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Core"/> class.
        /// </summary>
        /// <param name="major">The main version number.</param>
        /// <param name="minor">The minor version number.</param>
        /// <param name="build">The build number.</param>
        public Core(
                    int major,
                    int minor,
                    int build)
        {
            // A build of -1 means no build. Version rejects negative components with
            // ArgumentOutOfRangeException, so -1 must not be passed to the three-part constructor;
            // it produces the same Version as Core(major, minor) instead.
            _version = build == -1 ?
                                new Version(major, minor) :
                                new Version(major, minor, build);
        }

        /// <summary>
        /// Gets the display information.
        /// </summary>
        public static string DisplayInformation
        {
            get
            {
                int width;
                int height;
                // Both sizes come from the primary screen's bounds, in pixels.
                GetScreenResolution(out width, out height);

                string orientation = "?";
                // For example, width 240 and height 320 give "Portrait", 640 by 480 gives
                // "Landscape" and 480 by 480 gives "Square".
                if (width > height)
                {
                    orientation = "Landscape";
                }
                else if (width < height)
                {
                    orientation = "Portrait";
                }
                else if (width == height)
                {
                    orientation = "Square";
                }

                // The result reads like "240x320 (Portrait)".
                return string.Format(CultureInfo.InvariantCulture, "{0}x{1} ({2})", width, height, orientation);
            }
        }

        /// <summary>
        /// Gets the display colors.
        /// </summary>
        public static int DisplayColors
        {
            get
            {
                // Passing IntPtr.Zero asks for the device context of the whole screen. It is
                // released at once after the single query below, so the getter holds no handle
                // between calls.
                IntPtr dc = NativeMethods.GetDeviceContext(IntPtr.Zero);
                int bitsPerPixel = NativeMethods.GetDeviceCaps(dc, NativeMethods.DeviceCaps.BitsPixel);
                NativeMethods.ReleaseDeviceContext(IntPtr.Zero, dc);

                // Colours are 2 raised to the bits per pixel: 16 bits gives 65536, 24 bits gives
                // 16777216. 32 bits hold 24 bits of colour, so they give 16777216 as well.
                return (int)Math.Pow(2.0, Math.Min(bitsPerPixel, 24));
            }
        }

        /// <summary>
        /// Gets the platform type.
        /// </summary>
        public static PlatformType Platform
        {
            get
            {
                // Upper-casing with the invariant culture makes the following comparisons
                // case-insensitive, so "PocketPC" becomes "POCKETPC" and matches.
                string platformName = PlatformName.ToUpper(CultureInfo.InvariantCulture);

                // Only exact whole-name matches count; a name with extra text falls through to
                // Unknown.
                if (platformName == "CEPC PLATFORM")
                {
                    return PlatformType.WindowsCENet;
                }
                else if (platformName == "POCKETPC")
                {
                    return PlatformType.PocketPC;
                }
                else if (platformName == "SMARTPHONE")
                {
                    return PlatformType.SmartPhone;
                }
                else if (platformName == "WINDOWSPHONE")
                {
                    return PlatformType.WindowsPhone;
                }
                else
                {
                    // Also reached when PlatformName could not be read: its "Unknown" becomes
                    // "UNKNOWN", which matches none of the names above.
                    return PlatformType.Unknown;
                }
            }
        }

        /// <summary>
        /// Gets the platform name.
        /// </summary>
        public static string PlatformName
        {
            get
            {
                // 32 bytes hold 16 UTF-16 characters, the terminating null included.
                byte[] buffer = new byte[32];
                // When the native call reports failure, no text is decoded and the literal
                // "Unknown" is returned.
                if (!NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETPLATFORMTYPE, buffer.Length, buffer, 0))
                {
                    return "Unknown";
                }

                // The whole buffer is decoded as UTF-16, so the zero padding after the name
                // becomes null characters.
                string platformName = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                // Keeps only the text before the first null character, which drops the terminator
                // and the padding.
                return platformName.Substring(0, platformName.IndexOf('\0'));
            }
        }

        //--

        /// <summary>
        /// Gets OS information.
        /// </summary>
        public OperatingSystemName OperatingSystem
        {
            get
            {
                // Each of these instance properties calls GetInfo separately, so the table is
                // rebuilt and scanned again on every access.
                return GetInfo().OperatingSystemName;
            }
        }

        /// <summary>
        /// Gets OS information.
        /// </summary>
        public string Name
        {
            get
            {
                return GetInfo().Name;
            }
        }

        /// <summary>
        /// Gets OS information.
        /// </summary>
        public string Codename
        {
            get
            {
                return GetInfo().Codename;
            }
        }

        /// <summary>
        /// Gets OS information.
        /// </summary>
        public string Description
        {
            get
            {
                // Null for entries built without a build number, including the Unknown fallback.
                // Only the Windows Phone entries carry a description.
                return GetInfo().Description;
            }
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Verifies that the platform the application is running are in allowed list.
        /// </summary>
        /// <param name="allowedPlatforms">The allowed platforms list.</param>
        /// <exception cref="InvalidProgramException">The current platform is not in <paramref name="allowedPlatforms"/>.</exception>
        public static void PlatformCheck(PlatformType[] allowedPlatforms)
        {
            // Read once before the loop, so the platform name is queried from the system only once
            // per check.
            PlatformType currentPlatform = Platform;
            // An empty array lets no platform through, so the method always throws.
            foreach (PlatformType platform in allowedPlatforms)
            {
                if (currentPlatform == platform)
                {
                    return;
                }
            }

            // Also thrown when the current platform is Unknown and Unknown is not listed.
            throw new InvalidProgramException("Application was not built for this platform.");
        }

        /// <summary>
        /// Gets the Compact Framework released text from a specified Compact Framework version number.
        /// </summary>
        /// <param name="versionNumber">The version number.</param>
        /// <returns>The Compact Framework released text.</returns>
        public static string GetCompactFrameworkReleaseInformation(string versionNumber)
        {
            // For a null version the switch matches no case, the fallback array holds null as the
            // release text, and this returns string.Empty.
            return GetCompactFrameworkInformation(versionNumber)[0] ?? String.Empty;
        }

        /// <summary>
        /// Gets the Compact Framework release date from a specified version number.
        /// </summary>
        /// <param name="versionNumber">The version number.</param>
        /// <returns>The Compact Framework release date.</returns>
        public static string GetCompactFrameworkReleaseDate(string versionNumber)
        {
            // For an unlisted version the fallback array supplies "Unknown" as the date.
            return GetCompactFrameworkInformation(versionNumber)[1] ?? "Unknown";
        }

        /// <summary>
        /// Gets the screen resolution for the primary display.
        /// </summary>
        /// <param name="width">The screen width for the primary display.</param>
        /// <param name="height">The screen height for the primary display.</param>
        private static void GetScreenResolution(out int width, out int height)
        {
            // Bounds gives the full display size, not only the working area.
            Screen screen = Screen.PrimaryScreen;

            width = screen.Bounds.Width;
            height = screen.Bounds.Height;
        }

        /// <summary>
        /// Gets the Compact Framework information from a specified version number.
        /// </summary>
        /// <param name="versionNumber">The version number.</param>
        /// <returns>
        /// An array holding the release name and the release date for the specified version number.
        /// </returns>
        private static string[] GetCompactFrameworkInformation(string versionNumber)
        {
            // Only exact string matches count, so "2.0.5238" without the trailing ".0" falls
            // through to the fallback below.
            switch (versionNumber)
            {
                case "1.0.2268.0":
                    return new string[] {"1.0 RTM", "Late 2002"};

                case "1.0.3111.0":
                    return new string[] {"1.0 SP1", "Unknown"};

                case "1.0.3316.0":
                    return new string[] {"1.0 SP2", "Unknown"};

                case "1.0.4292.0":
                    return new string[] {"1.0 SP3", "January 2005"};

                case "2.0.5238.0":
                    return new string[] {"2.0 RTM", "October 2005"};

                case "2.0.6129.0":
                    return new string[] {"2.0 SP1", "June 2006"};

                case "2.0.7045.0":
                    return new string[] {"2.0 SP2", "March 2007"};

                case "3.5.7066.0":
                    return new string[] {"3.5 Beta 1", "May 2007"};

                case "3.5.7121.0":
                    return new string[] {"3.5 Beta 2", "Unknown"};

                case "3.5.7283.0":
                    return new string[] {"3.5 RTM", "November 19, 2007"};

                case "3.7.8345.0":
                    return new string[] {"3.7", "2009, Unknown"};

                case "3.7.10179.0":
                    return new string[] {"3.7", "2010"};

                case "3.7.10218.0":
                    return new string[] {"3.7", "2011, Unknown"};

				case "3.7.11140.0":
                    return new string[] {"3.7", "2011"};
            }

            return new string[] {versionNumber, "Unknown"};
        }

        /// <summary>
        /// Gets operating system information based on version number.
        /// </summary>
        /// <returns>A operating system information instance.</returns>
        private Info GetInfo()
        {
            // The table is rebuilt on every call, and the scan below returns the first match, so
            // entry order decides ties. Minor numbers are compared as integers, so 4.2 and 4.20
            // are different versions; both map to the same release through two separate entries.
            Info[] cheatSheets =
            {
                new Info(
                    1,
                    0,
                    OperatingSystemName.MicrosoftWindowsCE10,
                    "Microsoft Windows CE 1.0",
                    "Pegasus, Alder"),
                new Info(
                    2,
                    0,
                    OperatingSystemName.MicrosoftWindowsCE20,
                    "Microsoft Windows CE 2.0",
                    "Mercury, Apollo"),
                new Info(
                    2,
                    1,
                    OperatingSystemName.MicrosoftWindowsCE21,
                    "Microsoft Windows CE 2.1",
                    "Birch, Gryphon"),
                new Info(
                    2,
                    11,
                    OperatingSystemName.MicrosoftWindowsCE211,
                    "Microsoft Windows CE 2.11",
                    "Wyvern, Jupiter, Orion, Hermes, Goldeneye"),
                new Info(
                    2,
                    12,
                    OperatingSystemName.MicrosoftWindowsCE212,
                    "Microsoft Windows CE 2.12",
                    "Unknown"),
                new Info(
                    3,
                    0,
                    OperatingSystemName.MicrosoftPocketPC,
                    "Microsoft Pocket PC",
                    "Cedar, Galileo, Rapier, Merlin, Stinger"),
                new Info(
                    4,
                    0,
                    OperatingSystemName.WindowsCE40OrWindowsCEDotNet,
                    "Windows CE 4.0 / Windows CE .NET",
                    "Talisker"),
                new Info(
                    4,
                    1,
                    OperatingSystemName.WindowsCE41,
                    "Windows CE 4.1",
                    "Jameson"),
                new Info(
                    4,
                    2,
                    OperatingSystemName.WindowsMobile2003OrWindowsCE42,
                    "Windows Mobile 2003 / Windows CE 4.2",
                    "McKendric, Ozone"),
                new Info(
                    4,
                    20,
                    OperatingSystemName.WindowsMobile2003OrWindowsCE42,
                    "Windows Mobile 2003 / Windows CE 4.2",
                    "McKendric, Ozone"),
                new Info(
                    4,
                    21,
                    OperatingSystemName.WindowsMobile2003SE,
                    "Windows Mobile 2003 SE",
                    "Ozone Update"),
                new Info(
                    5,
                    0,
                    OperatingSystemName.WindowsCE50,
                    "Windows CE 5.0",
                    "Macallan"),
                new Info(
                    5,
                    1,
                    OperatingSystemName.MicrosoftWindowsMobile5,
                    "Microsoft Windows Mobile 5.0",
                    "Magneto"),
                new Info(
                    5,
                    2,
                    OperatingSystemName.MicrosoftWindowsMobile6,
                    "Microsoft Windows Mobile 6.0",
                    "Crossbow"),
                new Info(
                    7,
                    0,
                    6414,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "Photon",
                    "July 'Beta'"),
                new Info(
                    7,
                    0,
                    7004,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "Photon",
                    "-"),
                new Info(
                    7,
                    0,
                    7008,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "Pre-NoDo",
                    "Update process improvements"),
                new Info(
                    7,
                    0,
                    7389,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "NoDo",
                    "Copy&Paste; Improvements on Marketplace, Wi-Fi, Outlook, FB, Camera, Audio, ..."),
                new Info(
                    7,
                    0,
                    7390,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "NoDo",
                    "Copy&Paste; Improvements on Marketplace, Wi-Fi, Outlook, FB, Camera, Audio, ..."),
                new Info(
                    7,
                    0,
                    7392,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "NoDo Security Update",
                    "Fix for fraudulent third-party digital certificates"),
                new Info(
                    7,
                    0,
                    7403,
                    OperatingSystemName.WindowsPhone7,
                    "Windows Phone 7",
                    "Pre-Mango",
                    "-"),
                new Info(
                    7,
                    10,
                    7720,
                    OperatingSystemName.WindowsPhone75,
                    "Windows Phone 7.5",
                    "Mango",
                    "Hundreds of new and improved features"),
                new Info(
                    7,
                    10,
                    7740,
                    OperatingSystemName.WindowsPhone75,
                    "Windows Phone 7.5",
                    "Mango",
                    "E-mail and Voicemail fixes"),
                new Info(
                    7,
                    10,
                    8107,
                    OperatingSystemName.WindowsPhone75,
                    "Windows Phone 7.5",
                    "Mango",
                    "On-screen keyboard fix, GMail sync fix, Security fix, Voicemail fix")
            };

            //--

            foreach (Info cheatSheet in cheatSheets)
            {
                // An entry without a build matches any build of its major and minor version. For
                // example, a device reporting 5.2.1234 matches the 5.2 entry "Microsoft Windows
                // Mobile 6.0".
                if (cheatSheet.Build == -1)
                {
                    if (_version.Major == cheatSheet.Major &&
                        _version.Minor == cheatSheet.Minor)
                    {
                        return cheatSheet;
                    }
                }
                else
                {
                    // Build-specific entries need an exact build. For example, 7.10.7740 matches
                    // the Mango entry with the voicemail fixes, while 7.10.7800 matches no entry
                    // and falls through to Unknown.
                    if (_version.Major == cheatSheet.Major &&
                        _version.Minor == cheatSheet.Minor &&
                        _version.Build == cheatSheet.Build)
                    {
                        return cheatSheet;
                    }
                }
            }

            // The fallback keeps the real major and minor numbers but has Build -1 and a null
            // Description. Name and Codename are "Unknown".
            return new Info(
                            _version.Major,
                            _version.Minor,
                            OperatingSystemName.Unknown,
                            "Unknown",
                            "Unknown");
        }

        /// <summary>
        /// Define an operation system information.
        /// </summary>
        private struct Info
        {
            /// <summary>
            /// All fields are readonly and are set only by the full constructor.
            /// </summary>
            public readonly int Major;
            public readonly int Minor;
            /// <summary>
            /// -1 marks an entry that matches regardless of build, as GetInfo checks.
            /// </summary>
            public readonly int Build;
            public readonly OperatingSystemName OperatingSystemName;
            public readonly string Name;
            public readonly string Codename;
            /// <summary>
            /// Null unless the entry was created with the seven-argument constructor.
            /// </summary>
            public readonly string Description;

            /// <summary>
            /// Delegates with build -1 and a null description, producing an entry that matches any
            /// build of major.minor.
            /// </summary>
            public Info(
                        int major,
                        int minor,
                        OperatingSystemName operatingSystemName,
                        string name,
                        string codename)
                : this(major, minor, -1, operatingSystemName, name, codename, null)
            {
            }

            /// <summary>
            /// Copies every argument unchanged. Entries created here are compared by exact build
            /// unless build is -1.
            /// </summary>
            public Info(
                        int major,
                        int minor,
                        int build,
                        OperatingSystemName operatingSystemName,
                        string name,
                        string codename,
                        string description)
            {
                Major = major;
                Minor = minor;
                Build = build;
                OperatingSystemName = operatingSystemName;
                Name = name;
                Codename = codename;
                Description = description;
            }
        }
    }
}
