/*
 * Formats byte counts for display and offers small string helpers: null-safe checks, ordinal
 * comparison, truncation with a marker, and backslash escaping that BackslashUndoEscape reverses.
 * The size formatters use the current UI culture, so group and decimal separators follow the
 * device language.
 */
using System;
using System.Globalization;


namespace Zentevo.Text
{
  public sealed class StringSizeInfo
  {
    // Constructors /////////////////////////////////////////////////////////

    private StringSizeInfo()
  {
  }
  

    // Public static methods ////////////////////////////////////////////////
        
    public static string MegabyteTwoDecimalPlaces(long sizeInBytes)
    {
      // The division is done in floating point; e.g. 1572864 bytes gives 1.5, printed as "1.50 MB"
      // in an English culture.
      double megabytes= (double) sizeInBytes/1024/1024;
      return megabytes.ToString("n2", CultureInfo.CurrentUICulture) + " MB";
    }


    public static string Kilobyte(long sizeInBytes)
    {
      if (sizeInBytes == 0)
        return "0 " + "KB";

      // Integer division truncates, so 2047 bytes shows as "1 KB"; anything from 1 to 1023 bytes
      // is raised to "1 KB" below, so a non-empty size never reads as zero.
      long kiloBytes= sizeInBytes/1024;
      if (kiloBytes == 0)
        return "1 " + "KB";

      return kiloBytes.ToString("n0", CultureInfo.CurrentUICulture) + " " + "KB";
    }


    public static string Byte(long sizeInBytes)
    {
      // Zero and one take the singular word; every other value, negatives included, takes the
      // plural.
      string byteWord= ((sizeInBytes == 0 || sizeInBytes == 1) ? "byte" : "bytes");
      return sizeInBytes.ToString("n0", CultureInfo.CurrentUICulture) + " " + byteWord;
    }
  }


  // UTILITY class

  public sealed class StringUtility
  {
    #region Constructors

    private StringUtility()
    {
    }


    #endregion

    #region Public static methods

    public static bool IsNullOrEmpty(string text)
    {
      if (text == null)
        return true;
      else if (text.Length == 0)
        return true;

      return false;
    }


    public static bool Equals(string left, string right)
    {
      // Compares char by char with no culture rules, so "a" and "A" differ; two nulls are equal,
      // while one null against a string is not.
      if (left == null && right == null)
        return true;
      else if (left == null || right == null)
        return false;
      else if (left.Length != right.Length)
        return false;

      for (int i= 0; i < left.Length; i++)
        if (left[i] != right[i])
          return false;

      return true;
    }


    public static bool StartsWith(string text, string startsWithText)
    {
      if (StringUtility.IsNullOrEmpty(text))
        return false;

      // An empty prefix gives false, not true.
      if (StringUtility.IsNullOrEmpty(startsWithText))
        return false;

      if (text.Length < startsWithText.Length)
        return false;

      string newText= text.Substring(0, startsWithText.Length);
      return String.CompareOrdinal(newText, startsWithText) == 0;
    }


    public static bool StartsWith(string text, char startsWithCharacter)
    {
      if (StringUtility.IsNullOrEmpty(text))
        return false;

      return (text[0] == startsWithCharacter);
    }


    public static string Cut(string source, int maxLength, bool displayCut)
    {
      // Cut("abcdef", 4, true) keeps 3 chars and adds "~" to give "abc~", so the marker counts
      // within maxLength; with displayCut false the result is "abcd", and a maxLength of 1 with
      // the marker gives just "~".
      int actualLength= (source.Length > maxLength ? maxLength : source.Length);
      if (actualLength == source.Length)
        return source;
      else if (actualLength == 0)
        return string.Empty;
      else if (displayCut)
        if (actualLength == 1)
          return "~";
        else
          return source.Substring(0, actualLength - 1) + "~";
      else
        return source.Substring(0, actualLength);
    }


    public static string Cut(string source, int maxLength)
    {
      return StringUtility.Cut(source, maxLength, false);
    }

    public static string MaxTextLength(string text, int maxLength)
    {
      if (text.Length <= maxLength)
        return text;

      // ADDITIONAL LENGTH
      switch (maxLength)
      {
        case 3: return "...";
        case 2: return "..";
        case 1: return ".";
        case 0: return string.Empty;
      }

      // Above 3, the dots take three of the allowed characters: MaxTextLength("abcdefgh", 5) gives
      // "ab..."; at 3 or less, only dots are returned.
      text= text.Substring(0, maxLength - 3);
      text += "...";
      return text;
    }

    /// <summary>
    /// Backslashes are doubled first so that the backslashes inserted by the later replacements are
    /// not doubled again; e.g. a tab becomes \t, not \\t.
    /// </summary>
    public static string BackslashEscape(string text)
    {
      text= text.Replace(@"\", @"\\");
      text= text.Replace("\t", @"\t");
      text= text.Replace("\n", @"\n");
      text= text.Replace("\r", @"\r");
      text= text.Replace("\"", @"\" + "\"");

      return text;
    }

    public static string BackslashUndoEscape(string text)
    {
      // Escaped backslashes are set aside first, so an input of \\t stays a backslash and a 't'
      // and is not read as a tab.
      text= text.Replace(@"\\", "\uFFFF");
      text= text.Replace(@"\t", "\t");
      text= text.Replace(@"\n", "\n");
      text= text.Replace(@"\r", "\r");
      text= text.Replace(@"\" + "\"", "\"");
      // The set-aside escaped backslashes come back as single backslashes only after every other
      // sequence has been replaced.
      text= text.Replace("\uFFFF", @"\");

      return text;
    }

    #endregion
  }
}
