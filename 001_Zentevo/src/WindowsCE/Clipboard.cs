using System;
using System.Text;

using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE
{
    /// <summary>
    /// Implements methods related to the windows clipboard.
    /// </summary>
    [Obsolete("Use Zentevo.WindowsCE.TextClipboard instead")]
    public class Clipboard
    {
        /// <summary>
        /// Stores a text in the clipboard.
        /// </summary>
        /// <param name="text">The text which will be stored in the clipboard.</param>
        /// <returns>The result code of the native clipboard call.</returns>
        public static int Put(string text)
        {
            // The first argument is always 0 in every call in this class.
            return NativeMethods.ZentevoCopyStringToClipboard(0, text);
        }

        /// <summary>
        /// Returns whether the clipboard has text in it.
        /// </summary>
        /// <returns>The result code of the native clipboard call that tells whether the clipboard has text in it.</returns>
        public static int IsText()
        {
            return NativeMethods.ZentevoIsStringOnClipboard(0);
        }

        /// <summary>
        ///  Reads a text from the clipboard.
        /// </summary>
        /// <returns>The text in the clipboard, string.Empty if the clipboard text is empty, or null if a text could no be read.</returns>
        public static string Get()
        {
            // A nonzero return means the native side failed to export the text, so null is
            // returned before the file is touched.
            if (NativeMethods.ZentevoGetStringFromClipboard(0) != 0)
            {
                return null;
            }

            // The native call writes the clipboard text to this fixed file, which is read back and
            // then deleted.
            string clipboardFile = @"\Windows\Zentevo4cf.clp";

            System.IO.StreamReader sr = new System.IO.StreamReader(clipboardFile, Encoding.Default);
            // The whole file is read, so multi-line clipboard text is returned complete.
            string text = sr.ReadToEnd();
            sr.Close();

            // Deleted after reading so a later call cannot pick up stale text.
            System.IO.File.Delete(clipboardFile);

            // An empty text is normalised to string.Empty.
            return Zentevo.Text.StringUtility.IsNullOrEmpty(text) ? string.Empty : text;
        }
    }
}
