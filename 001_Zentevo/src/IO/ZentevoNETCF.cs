/*
 * Helpers for backslash-separated paths, a recursive file walker, and in-place sorting of file
 * listings. Directory rewrites path strings without touching the disk, except IsDirectory, which
 * checks that a folder exists. DirectoryRunner passes the matching files of one folder to its
 * callback, then builds a runner with the same settings for each subfolder, so callbacks arrive
 * depth-first, with a folder's own files before its subfolders. FileListSort picks one of four
 * comparers by mode; each compares FileInfo entries by its own key and has separate rules when
 * DirectoryInfo entries are involved, and the attribute comparer asks the cryptography code
 * whether a file carries its header marker.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;


namespace Zentevo.IO {
  // Directory class

  public sealed class Directory {
    // Constructors /////////////////////////////////////////////////////////

    private Directory() {
    }


    // Public static methods ////////////////////////////////////////////////

    public static string ChangeTo(string currentDirectory, string changeToDirectory) {
      // Both '\' and '/' split the path, and empty segments are dropped, so "\a//b\" and "/a/b"
      // are treated the same. Trailing separators are trimmed first, so going up drops the last name.
      string[] parts= currentDirectory.TrimEnd('\\', '/').Split('\\', '/');
      string newPath= string.Empty;
      if (changeToDirectory == "..") {
        // change UP
        for (int i= 0; i < parts.Length - 1; i++)
          if (parts[i].Length > 0)
            newPath= newPath + "\\" + parts[i];

        // Going up from a single name or from the root leaves no segments, so the result becomes
        // the root "\"; e.g. "\a" splits into "" and "a", the loop skips the empty first part, and
        // "\" is returned.
        if (newPath.Length == 0)
          newPath= "\\";
      } else {
        // change DOWN
        foreach (string part in parts)
          if (part.Length > 0)
            newPath= newPath + "\\" + part;

        // changeToDirectory is appended as given, without splitting or checking; e.g. "/a/b" with
        // "c" gives "\a\b\c".
        newPath= newPath + "\\" + changeToDirectory;
      }

      // Both branches build the result from "\"-prefixed pieces or the root, so it always starts
      // with a backslash.
      return newPath;
    }


    /// <summary>
    /// Normalizes separators to single backslashes, with one leading and none trailing; e.g.
    /// "a//b/" becomes "\a\b", while an empty or separator-only path becomes an empty string rather
    /// than "\".
    /// </summary>
    public static string AdjustPath(string path) {
      path= path.Replace("/", @"\");
      string[] parts= path.Split('\\');
      System.Text.StringBuilder sb= new System.Text.StringBuilder(path.Length);
      foreach (string part in parts) {
        if (part.Length <= 0) {
          continue;
        }

        sb.Append('\\');
        sb.Append(part);
      }

      return sb.ToString();
    }


    /// <summary>
    /// True only when a folder exists at the path; a path naming a file, or nothing at all, gives
    /// false.
    /// </summary>
    public static bool IsDirectory(string path) {
      DirectoryInfo directory= new DirectoryInfo(path);
      return directory.Exists;
    }

    public static string Combine(string protocol, params string[] names) {
      protocol= protocol.Replace("\\", string.Empty);
      protocol= protocol.Replace(":", string.Empty);
      protocol= protocol.Replace("/", string.Empty);
      string result= protocol + "://";
      string name;
      foreach (string part in names) {
        name= part;
        name= name.Replace("\\", string.Empty);
        name= name.Replace("/", string.Empty);
        result= result + name + "/";
      }

      return result;
    }

  }


  // DirectoryRunner class

  public class DirectoryRunner {
    // Private attributes ///////////////////////////////////////////////////

    private readonly FileNameCallback _fileRunner;
    private readonly string _directory;
    private readonly string _patterns;
    private readonly bool _ignoreHiddenDirectories;
    private readonly bool _ignoreHiddenFiles;


    // Constructors /////////////////////////////////////////////////////////

    public DirectoryRunner(string directory, string patterns, FileNameCallback fileRunner) {
      // This overload leaves both ignore flags false, so hidden folders and hidden files are
      // visited.
      _directory= directory;
      _patterns= patterns;
      _fileRunner= fileRunner;
    }


    public DirectoryRunner(string directory, string patterns, FileNameCallback fileRunner, bool ignoreHiddenDirectories, bool ignoreHiddenFiles)
      : this(directory, patterns, fileRunner) {
      _ignoreHiddenDirectories= ignoreHiddenDirectories;
      _ignoreHiddenFiles= ignoreHiddenFiles;
    }


    // Public methods ///////////////////////////////////////////////////////

    public void RunFiles() {
      // The hidden check applies to the start folder and, through the child runners, to every
      // subfolder; a hidden folder is skipped together with everything beneath it, even contents
      // that are not hidden.
      if (_ignoreHiddenDirectories) {
        DirectoryInfo di= new DirectoryInfo(_directory);
        if ((di.Attributes & FileAttributes.Hidden) != 0)
          return;
      }

      // GetFiles matches the pattern in this folder only, and subfolders are reached by the
      // recursion below; _patterns is passed as one search pattern such as "*.txt".
      string[] fileNames= System.IO.Directory.GetFiles(_directory, _patterns);
      foreach (string filename in fileNames) {
        if (_ignoreHiddenFiles) {
          FileInfo fileInfo= new FileInfo(filename);
          if ((fileInfo.Attributes & FileAttributes.Hidden) != 0) {
            continue;
          }
        }

        // The callback runs synchronously, so an exception from it ends the walk and reaches the
        // caller of the outermost RunFiles.
        _fileRunner(filename);
      }

      string[] directoryNames= System.IO.Directory.GetDirectories(_directory);
      foreach (string directory in directoryNames) {
        // Every subfolder gets a fresh runner with the same pattern, callback and flags, adding
        // one stack frame per level of depth.
        DirectoryRunner runner= new DirectoryRunner(directory, _patterns, _fileRunner, _ignoreHiddenDirectories, _ignoreHiddenFiles);
        runner.RunFiles();
      }
    }
  }


  public sealed class FileListSort {
    // Constructors /////////////////////////////////////////////////////////

    private FileListSort() {
    }


    // Public static methods ////////////////////////////////////////////////

    public static void Sort(FileSystemInfo[] array, FileSortingMode sortMode) {
      // Sorts in place and ascending. NotSorted leaves the order untouched, and any unknown mode
      // throws.
      if (sortMode == FileSortingMode.NotSorted)
        return;

      // Each handled mode maps to a new comparer instance; any other FileSortingMode value reaches
      // the throw below.
      IComparer comparer= null;
      if (sortMode == FileSortingMode.ByName)
        comparer= new NameComparer();
      else if (sortMode == FileSortingMode.BySize)
        comparer= new SizeComparer();
      else if (sortMode == FileSortingMode.ByLastChange)
        comparer= new LastChangeComparer();
      else if (sortMode == FileSortingMode.ByAttributes)
        comparer= new AttributeComparer();
      else
        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid sort mode: {0}", sortMode));

      // Array.Sort is not stable, so entries that compare equal, such as two files of the same
      // size, may end up in any order.
      Array.Sort(array, 0, array.Length, comparer);
    }


    // Private static methods ///////////////////////////////////////////////

    private static long Attributes(FileInfo fi) {
      long filesize= fi.Length;

      // Directory, encrypted?
      long attributes= ((long) fi.Attributes);
      // The marker check runs only for entries that are not directories and are longer than 80
      // bytes, the same size limit IsEncrypted uses; a match ORs 32768 into the real attributes,
      // so such a file sorts after files with the same other attributes.
      if ((filesize > 80) && ((attributes & ((long) FileAttributes.Directory)) == 0) && (Zentevo.WindowsCE.Cryptography.CCrryyppttoo.IsEncrypted(fi.FullName)))
        attributes= (attributes | 32768);

      return attributes;
    }


    // Private sub-classes //////////////////////////////////////////////////

    private class SizeComparer : IComparer {
      #region IComparer Members

      public int Compare(object info1, object info2) {
        FileInfo fi1= info1 as FileInfo;
        FileInfo fi2= info2 as FileInfo;
        // A null or non-file entry counts as size -1, so in a mixed array folders sort before
        // every file, even empty ones.
        long fileSize1= (fi1 == null ? -1 : fi1.Length);
        long fileSize2= (fi2 == null ? -1 : fi2.Length);
        // Folders have no size, so two of them are ordered by name, case-sensitive in the current
        // UI culture; if either entry is neither a FileInfo nor a DirectoryInfo, the pair counts
        // as equal.
        if (fi1 == null && fi2 == null) {
          DirectoryInfo di1= info1 as DirectoryInfo;
          DirectoryInfo di2= info2 as DirectoryInfo;
          if (di1 == null || di2 == null)
            return 0;

          return string.Compare(di1.Name, di2.Name, false, System.Globalization.CultureInfo.CurrentUICulture);
        } else if (fileSize1 > fileSize2)
          return 1;
        else if (fileSize1 < fileSize2)
          return -1;

        return 0;
      }

      #endregion
    }

    private class NameComparer : IComparer {
      #region IComparer Members

      public int Compare(object info1, object info2) {
        FileInfo fi1= info1 as FileInfo;
        FileInfo fi2= info2 as FileInfo;

        if (fi1 == null && fi2 == null) {
          DirectoryInfo di1= info1 as DirectoryInfo;
          DirectoryInfo di2= info2 as DirectoryInfo;
          if (di1 == null || di2 == null)
            return 0;

          return string.Compare(di1.Name, di2.Name, false, System.Globalization.CultureInfo.CurrentUICulture);
        } else {
          // When only one side is a file, the other is compared as an empty name, so folders sort
          // before files in a mixed array.
          string fileName1= (fi1 == null ? string.Empty : fi1.Name);
          string fileName2= (fi2 == null ? string.Empty : fi2.Name);
          return string.Compare(fileName1, fileName2, false, System.Globalization.CultureInfo.CurrentUICulture);
        }
      }

      #endregion
    }

    private class LastChangeComparer : IComparer {
      #region IComparer Members

      public int Compare(object info1, object info2) {
        FileInfo fi1= info1 as FileInfo;
        FileInfo fi2= info2 as FileInfo;

        if (fi1 == null && fi2 == null) {
          DirectoryInfo di1= info1 as DirectoryInfo;
          DirectoryInfo di2= info2 as DirectoryInfo;
          if (di1 == null || di2 == null)
            return 0;
          else if (di1.LastWriteTime > di2.LastWriteTime)
            return 1;
          else if (di1.LastWriteTime < di2.LastWriteTime)
            return -1;
        } else {
          // A folder beside a file gets DateTime.MinValue and sorts first; two folders compare
          // their own LastWriteTime, and equal times fall through to 0.
          DateTime dt1= (fi1 == null ? DateTime.MinValue : fi1.LastWriteTime);
          DateTime dt2= (fi2 == null ? DateTime.MinValue : fi2.LastWriteTime);

          if (dt1 > dt2)
            return 1;
          else if (dt1 < dt2)
            return -1;
        }

        return 0;
      }

      #endregion
    }

    private class AttributeComparer : IComparer {
      #region IComparer Members

      public int Compare(object info1, object info2) {
        FileInfo fi1= info1 as FileInfo;
        FileInfo fi2= info2 as FileInfo;
        if (fi1 == null && fi2 == null) {
          DirectoryInfo di1= info1 as DirectoryInfo;
          DirectoryInfo di2= info2 as DirectoryInfo;
          if (di1 == null || di2 == null)
            return 0;
          // Two folders compare their raw FileAttributes values and never get the extra marker
          // bit.
          if (di1.Attributes > di2.Attributes)
            return 1;
          if (di1.Attributes < di2.Attributes)
            return -1;
        } else {
          // A folder beside a file counts as 0, so it sorts before any file whose attribute value
          // is above zero.
          long attributes1= (fi1 == null ? 0 : Zentevo.IO.FileListSort.Attributes(fi1));
          long attributes2= (fi2 == null ? 0 : Zentevo.IO.FileListSort.Attributes(fi2));

          if (attributes1 > attributes2)
            return 1;
          else if (attributes1 < attributes2)
            return -1;
        }

        return 0;
      }

      #endregion
    }
  }
}
