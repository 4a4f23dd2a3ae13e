/*
 * Tests the library's string helpers, size formatting, conversions and library information, then
 * path handling, a recursive file walk and file-list sorting. The two path tests build a temporary
 * directory tree under a GUID-named folder, then delete it at the end.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Xunit;
using Zentevo.IO;
using Zentevo.Text;

public class TextAndPathTests
{
    [Fact]
    public void L1_TextAndConversion()
    {
        // With true, Cut gives 4 characters in all, ending in "~"; MaxTextLength counts its "..."
        // within the limit of 5, so 2 letters remain.
        Assert.Equal("abc~", StringUtility.Cut("abcdef", 4, true));
        Assert.Equal("ab...", StringUtility.MaxTextLength("abcdef", 5));
        Assert.True(StringUtility.StartsWith("Zentevo", "Zen"));
        // An empty prefix is not treated as a match.
        Assert.False(StringUtility.StartsWith("Zentevo", ""));
        Assert.Equal("a\nb", StringUtility.BackslashUndoEscape(StringUtility.BackslashEscape("a\nb")));
        // Escaping and unescaping round-trip both a real newline and a path containing
        // backslash-letter pairs.
        Assert.Equal(@"C:\temp\new", StringUtility.BackslashUndoEscape(StringUtility.BackslashEscape(@"C:\temp\new")));
        // Five bytes are shown as "1 KB", and a single byte uses the singular "byte".
        Assert.Equal("1 KB", StringSizeInfo.Kilobyte(5));
        Assert.Equal("1 byte", StringSizeInfo.Byte(1));
        Assert.Equal(1, Zentevo.Convert.ToInt32("true"));
        Assert.Equal("FenvoTo", new Zentevo.LibraryInfo().LibraryName);
        Assert.StartsWith("5.1.", new Zentevo.LibraryInfo().ProductVersion);
        Assert.Contains("FenvoTo 5.1.", new Zentevo.LibraryInfo().ProductInformation);
    }

    [Fact]
    public void L1_ConvertToInt32Branches()
    {
        // ToInt32 reads "true" in any case as 1, a blank or null value as 0, truncates "12.7" to
        // 12 and converts a bool to 1.
        Assert.Equal(1, Zentevo.Convert.ToInt32("TRUE"));
        Assert.Equal(0, Zentevo.Convert.ToInt32(" "));
        Assert.Equal(0, Zentevo.Convert.ToInt32(null));
        Assert.Equal(12, Zentevo.Convert.ToInt32("12.7"));
        Assert.Equal(7, Zentevo.Convert.ToInt32(7));
        Assert.Equal(1, Zentevo.Convert.ToInt32(true));
        // The comma-decimal form "1.234,5" is rejected with FormatException.
        Assert.Throws<FormatException>(() => Zentevo.Convert.ToInt32("1.234,5"));
        Assert.Empty(Zentevo.Convert.ToStringArray(null));
    }

    [Fact]
    public void L2_PathsWalksAndSorting()
    {
        // ChangeTo appends a name, and ".." drops the last segment, with or without a trailing
        // backslash.
        Assert.Equal(@"\a\b\c", Zentevo.IO.Directory.ChangeTo(@"\a\b", "c"));
        Assert.Equal(@"\a", Zentevo.IO.Directory.ChangeTo(@"\a\b", ".."));
        Assert.Equal(@"\a", Zentevo.IO.Directory.ChangeTo(@"\a\b\", ".."));
        // AdjustPath turns slashes into backslashes, collapses the doubled separator, adds a
        // leading backslash and drops the trailing one.
        Assert.Equal(@"\a\b", Zentevo.IO.Directory.AdjustPath("a//b/"));
        // For a URL, Combine joins the parts with forward slashes and ends with a slash.
        Assert.Equal("http://host/x/", Zentevo.IO.Directory.Combine("http:", "host", "/x"));

        string root = Path.Combine(Path.GetTempPath(), "l2-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(Path.Combine(root, "sub"));
        File.WriteAllText(Path.Combine(root, "b.txt"), "bb");
        File.WriteAllText(Path.Combine(root, "sub", "a.txt"), "a");
        File.WriteAllText(Path.Combine(root, "sub", "c.dat"), "c");
        var found = new List<string>();
        // The walk visits files matching the pattern, listing the root's b.txt before sub's a.txt
        // and skipping c.dat.
        new DirectoryRunner(root, "*.txt", found.Add).RunFiles();
        Assert.Equal(new[] { "b.txt", "a.txt" }, found.ConvertAll(Path.GetFileName));
        Assert.True(Zentevo.IO.Directory.IsDirectory(root));

        FileSystemInfo[] items = new DirectoryInfo(root).GetFileSystemInfos();
        // Sorting by name puts the folder "sub" before the file b.txt.
        FileListSort.Sort(items, FileSortingMode.ByName);
        Assert.Equal(new[] { "sub", "b.txt" }, Array.ConvertAll(items, i => i.Name));
        System.IO.Directory.Delete(root, true);
    }

    [Fact]
    public void L2_DirectoryAndSortBranches()
    {
        // ".." at the root or one level below it gives the root.
        Assert.Equal(@"\", Zentevo.IO.Directory.ChangeTo(@"\", ".."));
        Assert.Equal(@"\", Zentevo.IO.Directory.ChangeTo(@"\a", ".."));

        string root = Path.Combine(Path.GetTempPath(), "l2s-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(Path.Combine(root, "z"));
        File.WriteAllText(Path.Combine(root, "big"), new string('x', 50));
        File.WriteAllText(Path.Combine(root, "a"), "x");
        FileSystemInfo[] items = new DirectoryInfo(root).GetFileSystemInfos();
        // Sorting by size puts the folder first, then the 1-byte file before the 50-byte one.
        FileListSort.Sort(items, FileSortingMode.BySize);
        Assert.Equal(new[] { "z", "a", "big" }, Array.ConvertAll(items, i => i.Name));
        FileSystemInfo[] unsorted = (FileSystemInfo[])items.Clone();
        // NotSorted leaves the order unchanged, and an undefined mode throws ArgumentException.
        FileListSort.Sort(unsorted, FileSortingMode.NotSorted);
        Assert.Equal(items, unsorted);
        Assert.Throws<ArgumentException>(() => FileListSort.Sort(items, (FileSortingMode)99));
        System.IO.Directory.Delete(root, true);
    }
}
