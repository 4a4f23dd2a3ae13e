namespace Zentevo.WindowsCE.Win32
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    using Zentevo.Text;


    /// <summary>
    /// Imports settings that are saved in a text file into the registry.
    /// </summary>
    public class RegistryFileImporter
    {
        //------------------------------------------------------------------------------

        private readonly string _fileName;
        /// <summary>
        /// Only RegistryFileType.WindowsCE is accepted; the constructor rejects every other value.
        /// </summary>
        private readonly RegistryFileType _fileType;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryFileImporter"/> class.
        /// </summary>
        /// <param name="fileName">The filename of the file. Hint: Specify the full path to the file to get higher performance.</param>
        /// <param name="fileType">The file format type.</param>
        /// <exception cref="FileNotFoundException">File was not found.</exception>
        /// <exception cref="IOException">The specified file format type is not supported.</exception>
        public RegistryFileImporter(
                                string fileName,
                                RegistryFileType fileType)
        {
            _fileName = fileName;
            _fileType = fileType;

            // The existence check runs at construction so a bad path fails early, before Import is
            // called.
            if (!File.Exists(_fileName))
            {
                throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "File '{0}' not found.", _fileName));
            }

            // Checked after the file check, so a missing file is reported even when the type is
            // also unsupported.
            if (_fileType != RegistryFileType.WindowsCE)
            {
                throw new IOException(string.Format(CultureInfo.InvariantCulture, "Unsupported file type '{0}'.", _fileType));
            }
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// Opens the specified file and imports all its data to the registry.
        /// </summary>
        public void Import()
        {
            // The file is read as UTF-16; a file in another encoding will decode to garbage and
            // most likely fail the line checks below.
            using (StreamReader sr = new StreamReader(_fileName, Encoding.Unicode))
            {
                // Values written before a section header land at whatever location a fresh
                // Registry starts with, since no location has been set yet.
                Registry registry = new Registry();
                registry.Mode = RegistryMode.Write;

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Trimming first lets indented lines and trailing spaces still match the
                    // leading-character tests below.
                    line = line.Trim();

                    if (line.Length == 0)
                    {
                        continue;
                    }

                    // Lines beginning with a semicolon are comments and are skipped.
                    if (line[0] == ';')
                    {
                        continue;
                    }

                    // A bracketed line switches the target key for all following value lines until
                    // the next header.
                    if (StringUtility.StartsWith(line, '['))
                    {
                        SetLocation(registry, line);
                    }
                    else if (StringUtility.StartsWith(line, '"') || StringUtility.StartsWith(line, '@'))
                    {
                        // Quoted names and the @ default-value marker are the only value-line
                        // forms accepted.
                        SetValue(registry, line);
                    }
                    else
                    {
                        // Any other line aborts the whole import; values already written before it
                        // remain in the registry.
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Invalid registry file content: '{0}'", line));
                    }
                }
            }
        }

        //--

        /// <summary>
        /// Sets the registry location given a specified registry location line.
        /// </summary>
        /// <param name="registry">The <see cref="Registry"/> object instance.</param>
        /// <param name="line">The line that specifies the registry location.</param>
        private static void SetLocation(
                                        Registry registry,
                                        string line)
        {
            // Trim removes every leading and trailing bracket, so "[[HKEY_CURRENT_USER\A]]" still
            // yields "HKEY_CURRENT_USER\A".
            line = line.Trim('[', ']');

            // Split always returns at least one element, even for an empty string, so the length
            // check below never fires.
            string[] tokens = line.Split(@"\".ToCharArray());
            if (tokens.Length <= 0)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Invalid registry file content: '{0}'", line));
            }

            // Root names must match exactly and in upper case; abbreviations such as HKCU are
            // rejected.
            string root = tokens[0];
            switch (root)
            {
                case "HKEY_CLASSES_ROOT":
                    registry.Location = RegistryHiveKey.ClassesRoot;
                    break;

                case "HKEY_CURRENT_USER":
                    registry.Location = RegistryHiveKey.CurrentUserRoot;
                    break;

                case "HKEY_LOCAL_MACHINE":
                    registry.Location = RegistryHiveKey.LocalMachine;
                    break;

                default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid registry file content: '{0}'", root));
            }

            // The section is cleared first so a header naming only the root does not keep the
            // previous subkey.
            registry.Section = string.Empty;
            if (tokens.Length > 1)
            {
                // Skip the root plus its backslash: for "HKEY_LOCAL_MACHINE\Software\X", 18 + 1 =
                // 19 characters leave "Software\X".
                int rootLength = root.Length + 1;
                registry.Section = line.Substring(rootLength);
            }
        }

        //--

        /// <summary>
        /// Sets the registry value given a specified line of data.
        /// </summary>
        /// <param name="registry">The <see cref="Registry"/> object instance.</param>
        /// <param name="line">The line that specifies the registry value.</param>
        private static void SetValue(
                                    Registry registry,
                                    string line)
        {
            // IndexOf finds the first '=', so a value name containing '=' is split at the wrong
            // place; a line with no '=' gives -1 and Substring throws.
            int equalsIndex = line.IndexOf('=');

            string name = line.Substring(0, equalsIndex).Trim();
            string value = line.Substring(equalsIndex + 1).Trim();

            // Surrounding quotes are removed after trimming spaces; "@" becomes the empty name,
            // which addresses the key's default value.
            name = name.Trim('"');
            if (name == "@")
            {
                name = string.Empty;
            }

            if (StringUtility.StartsWith(value, "dword:"))
            {
                // The six characters of "dword:" are skipped and the rest parsed as hexadecimal:
                // "dword:0000001f" stores 31.
                int theValue = Convert.ToInt32(value.Substring(6), 16);
                registry.Transfer(name, ref theValue, 0);
            }
            else if (StringUtility.StartsWith(value, "\""))
            {
                // Drops the first and last characters, assuming the value ends with a closing
                // quote.
                string theValue = value.Substring(1, value.Length - 2);

                AdjustString(ref theValue);
                registry.Transfer(name, ref theValue, string.Empty);
            }
            else
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unsupported type of value: '{0}'", value));
            }
        }

        /// <summary>
        /// Adjusts the string.
        /// </summary>
        /// <param name="text">The text.</param>
        private static void AdjustString(ref string text)
        {
            // Backslash pairs are collapsed before escaped quotes are unescaped.
            text = text.Replace("\\\\", "\\");
            text = text.Replace("\\\"", "\"");
        }
    }
}
