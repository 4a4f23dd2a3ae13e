/*
 * Converts loosely typed values and builds library version text. Convert.ToInt32 accepts null,
 * strings, booleans, ints and any other object through its string form. LibraryInfoBase reads the
 * version from the full name of the assembly that contains this code, and a subclass supplies the
 * library name that begins ProductInformation.
 */
using System;


namespace Zentevo
{
  // Type conversions class

  public sealed class Convert
  {

    // Constructors /////////////////////////////////////////////////////////

    private Convert()
    {
    }


    // Public static methods ////////////////////////////////////////////////

    public static string[] ToStringArray(System.Collections.ArrayList arrayList)
    {
      // A null list gives an empty array; each element is cast to string, so null elements stay
      // null and non-string elements throw InvalidCastException.
      if (arrayList == null)
        return new string[0];

      string[] values= new string[arrayList.Count];
      for (int i= 0; i < values.Length; i++)
        values[i]= (string) arrayList[i];

      return values;
    }


    public static int ToInt32(object theValue)
    {
      if (theValue == null)
        return 0;

      // The upper-case invariant form is used for every later check, so "true", " True " and
      // "TRUE" all give 1.
      string value= theValue.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture);

      if (theValue.GetType() == typeof(string))
      {
        value= value.Trim();
        if (value.Length == 0)
          return 0;

        if (Zentevo.Text.StringUtility.Equals(value, "TRUE"))
          return 1;

        if (Zentevo.Text.StringUtility.Equals(value, "FALSE"))
          return 0;
      }

      if (theValue.GetType() == typeof(bool))
        return ((bool) theValue ? 1 : 0);

      if (theValue.GetType() == typeof(int))
        return (int) theValue;

      // Anything else is cut at the first comma or period, and only the integer part is parsed,
      // without rounding: "12.7" gives 12, while "1,234.5" splits into three parts and throws.
      string[] numberParts= value.Split(',', '.');
      if (numberParts.Length > 2)
        throw new FormatException("'" + value + "' cannot be converted to Int32");

      return System.Convert.ToInt32(numberParts[0], System.Globalization.CultureInfo.InvariantCulture);
    }

  }


  public class LibraryInfo : Zentevo.LibraryInfoBase
  {
    #region Abstract members

    /// <summary>
    /// Supplies the name at the head of ProductInformation; everything else comes from the base
    /// class.
    /// </summary>
    public override string LibraryName
    {
      get { return "FenvoTo"; }
    }


    #endregion
  }


  public abstract class LibraryInfoBase
  {
    // Constructors /////////////////////////////////////////////////////////

    protected LibraryInfoBase()
    {
      // Field initializers run before this body, so the parsed version replaces the initial value
      // of _version.
      string fullname= System.Reflection.Assembly.GetExecutingAssembly().FullName;
      string[] nameParts= fullname.Split(',');
      // An assembly full name has the form "Name, Version=..., Culture=..., PublicKeyToken=...",
      // so the second comma-separated part, with its prefix removed, is the version number.
      _version= nameParts[1].Replace("Version=", string.Empty).Trim();
    }


    // Private attributes ///////////////////////////////////////////////////

    private readonly string _version= "5.1.*";
    private readonly string _versionMajor= "5";
    private readonly string _versionMinor= "1";
    private readonly string _versionSpecial= "-Beta2";


    // Public properties ////////////////////////////////////////////////////

    public string ProductVersion
    {
      get { return this._version.Trim(); }
    }


    public string ProductInformation
    {
      get
      {
        System.Text.StringBuilder sb= new System.Text.StringBuilder(this.LibraryName);
        sb.Append(" ");
        sb.Append(_version);
        // The major, minor and suffix fields keep their initializer values and are not read from
        // the assembly, unlike _version.
        sb.Append(" (" + this._versionMajor + "." + this._versionMinor + this._versionSpecial + ")");
        sb.Append(" " + "RELEASE Build");
        sb.Append(" - ");
        sb.Append("Copyright (c) 2002-2012 by John Sample (http://www.sample-dev.example) (mailto:info@sample-dev.example)");

        return sb.ToString();
      }
    }


    // Abstract members /////////////////////////////////////////////////////

    public abstract string LibraryName
    {
      get;
    }
  }
}
