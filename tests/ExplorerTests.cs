/*
 * Exercises ExplorerListView on a temporary folder tree: browsing, opening items, refresh, copy,
 * cut and paste, shortcuts, rename, new folder, delete, display settings, history, icons, status
 * text and registry settings. The constructor builds the tree and a shown form with a status bar
 * and a history combo, then opens the root; xUnit makes a fresh instance per test, so each test
 * starts there. The list gets backslash paths, while System.IO calls on the host use forward
 * slashes. Dialogs are answered through Ui.Answer and Ui.Drive, whose returned box texts the tests
 * compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Directory = System.IO.Directory;
using FileSortingMode = Zentevo.IO.FileSortingMode;
using Zentevo.WindowsCE;
using Zentevo.WindowsCE.Cryptography;
using Zentevo.WindowsCE.Forms;
using Zentevo.WindowsCE.Win32;

public class ExplorerTests : IDisposable
{
    readonly Form _form = new Form { Text = "Explorer" };
    readonly StatusBar _status = new StatusBar();
    readonly ComboBox _history = new ComboBox();
    readonly ExplorerListView _list;
    readonly string _root;

    /// <summary>A tree: docs\ (a.txt, b.txt), empty\, notes.txt, secret.txt (encrypted), docs.lnk.</summary>
    public ExplorerTests()
    {
        Device.Use();
        string local = Device.NewFolder("explorer");
        // The list works with backslash paths; Local and the Replace calls below turn them back
        // for System.IO.
        _root = local.Replace('/', '\\');
        Directory.CreateDirectory(Path.Combine(local, "docs"));
        Directory.CreateDirectory(Path.Combine(local, "empty"));
        File.WriteAllText(Path.Combine(local, "docs", "a.txt"), "aaa");
        File.WriteAllText(Path.Combine(local, "docs", "b.txt"), "bbbbbb");
        File.WriteAllText(Path.Combine(local, "notes.txt"), "notes");
        File.WriteAllText(Path.Combine(local, "secret.txt"), "secret");
        // secret.txt is encrypted with the password "pw", which the open, attribute and icon
        // checks below depend on.
        new CCrryyppttoo(Path.Combine(local, "secret.txt")).Encrypt("pw");
        // The shortcut targets docs by its backslash path, so activating docs.lnk lands in the
        // docs folder.
        Zentevo.WindowsCE.IO.Shortcut.CreateShortcut(_root + @"\docs", Path.Combine(local, "docs.lnk"));
        _form.Controls.Add(_status);
        _form.Controls.Add(_history);
        // Shown before the list is built and its folder set, since the list fills only while it is
        // visible.
        _form.Show();
        _list = new ExplorerListView(_form, 0, 20, 240, 200, _status, _history, "Files");
        _list.InitControlIcons();
        _list.InitControlFromRegistry(new Registry("Zentevo", "ExplorerTests"));
        _list.CurrentDirectory = _root;
    }

    public void Dispose()
    {
        _form.Dispose();
    }

    /// <summary>
    /// Item texts in display order, for checking sort order and contents.
    /// </summary>
    string[] Names()
    {
        return _list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
    }

    /// <summary>
    /// Selects exactly the named items, clearing every other one, and focuses the first name; a
    /// first name not in the list leaves focus unchanged.
    /// </summary>
    void Select(params string[] names)
    {
        foreach (ListViewItem item in _list.Items)
            item.Selected = names.Contains(item.Text);
        ListViewItem first = _list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == names[0]);
        if (first != null) _list.FocusedItem = first;
    }

    [Fact]
    public void L15_BrowseOpenAndRefresh()
    {
        Assert.Equal(_root, _list.CurrentDirectory);
        // Folders come before files, each group by name, and the shortcut counts among the files.
        Assert.Equal(new[] { "docs", "empty", "docs.lnk", "notes.txt", "secret.txt" }, Names());
        // The byte total covers only the root's three files, docs.lnk included, and not the
        // contents of docs.
        long sum = new DirectoryInfo(_root.Replace('\\', '/')).GetFiles().Sum(f => f.Length);
        Assert.Equal("3 File(s)  2 Dir(s)  " + Zentevo.Text.StringSizeInfo.Byte(sum), _status.Text);
        Assert.Equal(_root, _form.Text);
        Assert.False(_list.IsCurrentItemDirectory);
        Assert.True(_list.IsCurrentItemFile);
        Assert.False(_list.IsCurrentItemShortcut);

        _list.DoItemAction("docs", true);
        Assert.Equal(_root + @"\docs", _list.CurrentDirectory);
        Assert.Equal(new[] { "a.txt", "b.txt" }, Names());
        _list.DoChangeDirectoryUp();
        Assert.Equal(_root, _list.CurrentDirectory);

        // Activating a shortcut follows its target, so the list opens docs instead of running the
        // .lnk file.
        _list.DoItemAction("docs.lnk", true);
        Assert.Equal(_root + @"\docs", _list.CurrentDirectory);
        _list.CurrentDirectory = _root;

        // Opening a plain file starts a program; Device.Capture collects the device log written
        // meanwhile, which names iexplore.exe with the backslash path.
        string log = Device.Capture(() => _list.DoItemAction("notes.txt", true));
        Assert.Contains("start iexplore.exe " + _root + @"\notes.txt", log);
        // An encrypted file and a name missing from the folder each raise one error box, answered
        // with OK.
        Assert.Equal(new[] { "Error: File is encrypted." }, Ui.Answer(DialogResult.OK, () => _list.DoItemAction("secret.txt", true)));
        Assert.Equal(new[] { "Error: File not found." }, Ui.Answer(DialogResult.OK, () => _list.DoItemAction("gone.txt", true)));

        // Written behind the list's back, so only a refresh shows it.
        File.WriteAllText(_root.Replace('\\', '/') + "/new.txt", "n");
        _list.DoRefreshAll();
        Assert.Contains("new.txt", Names());
        Select("notes.txt");
        // notes.txt grows from 5 to 12 bytes; DoRefreshSelected updates the selected row, whose
        // size column and status text then show 12.
        File.WriteAllText(_root.Replace('\\', '/') + "/notes.txt", "longer notes");
        _list.DoRefreshSelected();
        Assert.Equal("12", _list.Items.Cast<ListViewItem>().First(i => i.Text == "notes.txt").SubItems[1].Text);
        Assert.StartsWith("notes.txt; 12; ", _status.Text);
    }

    string Local(string name)
    {
        return Path.Combine(_root.Replace('\\', '/'), name);
    }

    [Fact]
    public void L15_CopyCutAndPaste()
    {
        // With single selection, copying puts the focused item's full path on the text clipboard.
        _list.MultipleSelection = false;
        Select("notes.txt");
        _list.DoCopyToClipboard(true);
        Assert.Equal(_root + @"\notes.txt", TextClipboard.Get());
        Assert.True(_list.SomethingOnClipboard);
        // Pasting into the source's own folder makes a "Copy of" name instead of overwriting, and
        // the new row appears at the top.
        _list.DoPasteFileOrDirectory();
        Assert.True(File.Exists(Local("Copy of notes.txt")));
        Assert.Equal("Copy of notes.txt", Names()[0]);

        // Into another folder the same clipboard pastes under the original name.
        _list.DoItemAction("empty", true);
        _list.DoPasteFileOrDirectory();
        Assert.Equal("notes", File.ReadAllText(Local("empty/notes.txt")));
        _list.DoChangeDirectoryUp();

        _list.MultipleSelection = true;
        // With InternalClipboard the paths go to InternalClipboardStore, each followed by CRLF,
        // instead of the text clipboard.
        _list.InternalClipboard = true;
        Select("docs.lnk", "notes.txt");
        _list.DoCopyToClipboard(false);
        Assert.Equal(_root + "\\docs.lnk\r\n" + _root + "\\notes.txt\r\n", _list.InternalClipboardStore);
        // Cut and paste into the same folder fails once per item, two errors here; Yes answers the
        // follow-up boxes so pasting continues.
        List<string> boxes = Ui.Answer(DialogResult.Yes, () => _list.DoPasteFileOrDirectory());
        Assert.Equal(2, boxes.Count(b => b.StartsWith("Error: Source and destination are the same!")));
        _list.DoItemAction("docs", true);
        // Pasting the cut items into docs moves notes.txt out of the root.
        _list.DoPasteFileOrDirectory();
        Assert.True(File.Exists(Local("docs/notes.txt")));
        Assert.False(File.Exists(Local("notes.txt")));

        Select("a.txt");
        _list.DoCopyToClipboard(false);
        // Pasting a.txt back into its own folder shows the error, then the Yes/No/Cancel box,
        // answered with No.
        boxes = Ui.Answer(DialogResult.No, () => _list.DoPasteFileOrDirectory());
        Assert.Equal(new[] { "Error: Source and destination are the same!", "Paste Operation: There was an error with 'a.txt'.\r\nYes = Ignore\r\nNo = Ignore and continue without further warnings\r\nCancel = Stop pasting file(s)" }, boxes);

        _list.CurrentDirectory = _root;
        // Set directly; the last path has no trailing CRLF and is still read.
        _list.InternalClipboardStore = _root + @"\docs\a.txt" + "\r\n" + _root + @"\docs";
        _list.DoPasteShortcut();
        // Names get "Shortcut to " and ".lnk", and the new rows come first in reverse of the
        // store's order.
        Assert.Equal(new[] { "Shortcut to docs.lnk", "Shortcut to a.txt.lnk" }, Names().Take(2).ToArray());
        Assert.Equal(_root + @"\docs", Zentevo.WindowsCE.IO.Shortcut.GetTarget(Local("Shortcut to docs.lnk")));

        _list.DoResetClipboard();
        Assert.False(_list.SomethingOnClipboard);
    }

    [Fact]
    public void L15_RenameNewFolderAndDelete()
    {
        _list.MultipleSelection = false;
        Select("notes.txt");
        // A name with a slash is rejected with a single Rename box, and the file keeps its name.
        List<string> boxes = Ui.Drive(Ui.Enter("bad/name"), () => _list.DoRenameAction());
        Assert.Equal(new[] { "Rename: " }, boxes);
        Assert.True(File.Exists(Local("notes.txt")));
        Ui.Drive(Ui.Enter("renamed.txt"), () => _list.DoRenameAction());
        Assert.True(File.Exists(Local("renamed.txt")));
        Assert.Contains("renamed.txt", Names());

        Ui.Drive(Ui.Enter("made"), () => _list.DoNewDirectoryAction());
        Assert.True(Directory.Exists(Local("made")));
        Assert.Equal("made", Names()[0]);
        // Leaving the dialog through its second menu item creates no folder, so only docs, empty
        // and made remain.
        Ui.Drive(form => form.Menu.MenuItems[1].PerformClick(), () => _list.DoNewDirectoryAction());
        Assert.Equal(3, Directory.GetDirectories(_root.Replace('\\', '/')).Length);

        Select("renamed.txt");
        // One item is confirmed by its full path.
        Assert.Equal(new[] { "Confirm Delete: Really delete " + _root + @"\renamed.txt?" }, Ui.Answer(DialogResult.Yes, () => _list.DoDeleteAction()));
        Assert.False(File.Exists(Local("renamed.txt")));
        Assert.DoesNotContain("renamed.txt", Names());
        Select("docs");
        // Cancel keeps the folder; the following Yes deletes docs and its files.
        Ui.Answer(DialogResult.Cancel, () => _list.DoDeleteAction());
        Assert.True(Directory.Exists(Local("docs")));
        Ui.Answer(DialogResult.Yes, () => _list.DoDeleteAction());
        Assert.False(Directory.Exists(Local("docs")));

        _list.MultipleSelection = true;
        Select("empty", "secret.txt");
        // Several items are confirmed by count, worded "files" even though one is a folder.
        Assert.Equal(new[] { "Confirm Delete: Really delete 2 files?" }, Ui.Answer(DialogResult.Yes, () => _list.DoDeleteAction()));
        Assert.False(Directory.Exists(Local("empty")));
        Assert.Equal(new[] { "made", "docs.lnk" }, Names());
    }

    [Fact]
    public void L15_SettingsHistoryIconsAndStatus()
    {
        Assert.True(_list.StatusBarFullName);
        Assert.Equal(FileSortingMode.ByName, _list.SortMode);
        // Sorted by size, folders still lead and notes.txt is the smallest file.
        _list.SortMode = FileSortingMode.BySize;
        Assert.Equal(new[] { "docs", "empty", "notes.txt" }, Names().Take(3).ToArray());

        // The file .hidden stays out of the list until ShowHiddenFiles is set, and each toggle
        // relists at once.
        Assert.DoesNotContain(".hidden", Names());
        File.WriteAllText(Local(".hidden"), "h");
        _list.ShowHiddenFiles = true;
        Assert.Contains(".hidden", Names());
        _list.ShowHiddenFiles = false;
        Assert.DoesNotContain(".hidden", Names());

        // The attribute column makes four columns and marks secret.txt with "+"; turning it off
        // removes the column and each row's subitem.
        _list.ShowAttributeColumn = true;
        Assert.Equal(4, _list.Columns.Count);
        Assert.Equal("+", _list.Items.Cast<ListViewItem>().First(i => i.Text == "secret.txt").SubItems[1].Text);
        _list.ShowAttributeColumn = false;
        Assert.Equal(3, _list.Columns.Count);
        Assert.Equal(3, _list.Items[0].SubItems.Count);

        // TextPlusDir joins text and folder with a hyphen; Ignore keeps the caption even when the
        // folder changes.
        _list.CaptionMode = ExplorerListViewCaptionMode.TextPlusDir;
        Assert.Equal("Files-" + _root, _form.Text);
        _list.CaptionMode = ExplorerListViewCaptionMode.Text;
        Assert.Equal("Files", _form.Text);
        _list.CaptionMode = ExplorerListViewCaptionMode.Ignore;
        _list.DoItemAction("docs", true);
        Assert.Equal("Files", _form.Text);

        // Each folder visited is appended to the history combo in order.
        Assert.Equal(new[] { _root, _root + @"\docs" }, _history.Items.Cast<string>().ToArray());
        Assert.Equal(2, _list.HistoryCount);
        // With false the last visited entry goes and "\" takes its place; a typed path not in the
        // list changes nothing, and true leaves only "\".
        _list.HistoryRemove(false);
        Assert.Equal(new[] { _root, @"\" }, _history.Items.Cast<string>().ToArray());
        _history.Text = _root + @"\typed";
        _list.HistoryRemove(false);
        Assert.Equal(new[] { _root, @"\" }, _history.Items.Cast<string>().ToArray());
        _list.HistoryRemove(true);
        Assert.Equal(new[] { @"\" }, _history.Items.Cast<string>().ToArray());
        _list.CurrentDirectory = _root;

        // Folders, shortcuts, plain and encrypted files each get their own icon, every folder the
        // same one, and both image lists hold all of IconList's icons.
        int folder = _list.Items.Cast<ListViewItem>().First(i => i.Text == "docs").ImageIndex;
        int link = _list.Items.Cast<ListViewItem>().First(i => i.Text == "docs.lnk").ImageIndex;
        int file = _list.Items.Cast<ListViewItem>().First(i => i.Text == "notes.txt").ImageIndex;
        int secret = _list.Items.Cast<ListViewItem>().First(i => i.Text == "secret.txt").ImageIndex;
        Assert.Equal(4, new[] { folder, link, file, secret }.Distinct().Count());
        Assert.Equal(folder, _list.Items.Cast<ListViewItem>().First(i => i.Text == "empty").ImageIndex);
        Assert.Equal(_list.IconList.IconCount, _list.SmallImageList.Images.Count);
        Assert.Equal(_list.IconList.IconCount, _list.LargeImageList.Images.Count);

        // Several selected items are counted against all five rows, one shows its name, and with
        // StatusBarFullName off the bar reads "Ready".
        Select("docs", "notes.txt");
        Assert.Equal("2 of 5 selected", _status.Text);
        Select("docs");
        Assert.Equal("docs", _status.Text);
        _list.StatusBarFullName = false;
        Assert.Equal("Ready", _status.Text);

        var registry = new Registry("Zentevo", "ExplorerSettings") { Mode = RegistryMode.Write };
        // Enums are stored by their numeric value; the list reads this separate key and is
        // refreshed before the hidden file is checked.
        bool hidden = true; int sort = (int)FileSortingMode.ByLastChange, caption = (int)ExplorerListViewCaptionMode.Text;
        registry.Transfer("ShowHiddenFiles", ref hidden, false);
        registry.Transfer("SortMode", ref sort, 0);
        registry.Transfer("CaptionMode", ref caption, 0);
        registry.Mode = RegistryMode.Read;
        _list.InitControlFromRegistry(registry);
        _list.DoRefreshAll();
        Assert.True(_list.ShowHiddenFiles);
        Assert.Equal(FileSortingMode.ByLastChange, _list.SortMode);
        Assert.Equal(ExplorerListViewCaptionMode.Text, _list.CaptionMode);
        Assert.Contains(".hidden", Names());
    }
}
