using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Directory = System.IO.Directory;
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
        _root = local.Replace('/', '\\');
        Directory.CreateDirectory(Path.Combine(local, "docs"));
        Directory.CreateDirectory(Path.Combine(local, "empty"));
        File.WriteAllText(Path.Combine(local, "docs", "a.txt"), "aaa");
        File.WriteAllText(Path.Combine(local, "docs", "b.txt"), "bbbbbb");
        File.WriteAllText(Path.Combine(local, "notes.txt"), "notes");
        File.WriteAllText(Path.Combine(local, "secret.txt"), "secret");
        new CCrryyppttoo(Path.Combine(local, "secret.txt")).Encrypt("pw");
        Zentevo.WindowsCE.IO.Shortcut.CreateShortcut(_root + @"\docs", Path.Combine(local, "docs.lnk"));
        _form.Controls.Add(_status);
        _form.Controls.Add(_history);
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

    string[] Names()
    {
        return _list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
    }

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
        Assert.Equal(new[] { "docs", "empty", "docs.lnk", "notes.txt", "secret.txt" }, Names());
        long sum = new DirectoryInfo(_root.Replace('\\', '/')).GetFiles().Sum(f => f.Length);
        Assert.Equal("3 File(s)  2 Dir(s)  " + Zentevo.Text.StringSizeInfo.Byte(sum), _status.Text);
        Assert.Equal(_root, _form.Text);

        _list.DoItemAction("docs", true);
        Assert.Equal(_root + @"\docs", _list.CurrentDirectory);
        Assert.Equal(new[] { "a.txt", "b.txt" }, Names());
        _list.DoChangeDirectoryUp();
        Assert.Equal(_root, _list.CurrentDirectory);

        _list.DoItemAction("docs.lnk", true);
        Assert.Equal(_root + @"\docs", _list.CurrentDirectory);
        _list.CurrentDirectory = _root;

        string log = Device.Capture(() => _list.DoItemAction("notes.txt", true));
        Assert.Contains("start iexplore.exe " + _root + @"\notes.txt", log);
        Assert.Equal(new[] { "Error: File is encrypted." }, Ui.Answer(DialogResult.OK, () => _list.DoItemAction("secret.txt", true)));
        Assert.Equal(new[] { "Error: File not found." }, Ui.Answer(DialogResult.OK, () => _list.DoItemAction("gone.txt", true)));

        File.WriteAllText(_root.Replace('\\', '/') + "/new.txt", "n");
        _list.DoRefreshAll();
        Assert.Contains("new.txt", Names());
        Select("notes.txt");
        File.WriteAllText(_root.Replace('\\', '/') + "/notes.txt", "longer notes");
        _list.DoRefreshSelected();
        Assert.Equal("12", _list.Items.Cast<ListViewItem>().First(i => i.Text == "notes.txt").SubItems[1].Text);
        Assert.StartsWith("notes.txt; 12; ", _status.Text);
    }
}
