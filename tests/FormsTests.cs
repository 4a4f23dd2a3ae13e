/*
 * Exercises the form helpers with xUnit facts: a file icon cache, dialog display and captions, an
 * input dialog's validation styles, edit and text-box menus, a background initializer, data-row
 * items in combo boxes, layout and scrolling helpers, and an open-file form. Each fact builds real
 * WinForms controls. Where a modal dialog would block, the fact hands a callback to the Ui helper,
 * which acts on the shown form and returns a list of strings that the fact compares with expected
 * captions. xUnit creates a fresh class instance for each fact, so the Device.Use call in the
 * constructor runs before every fact and each one starts from the same device setup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zentevo.Windows.Forms;
using Zentevo.WindowsCE;
using Zentevo.WindowsCE.Cryptography;
using Zentevo.WindowsCE.Forms;
using Zentevo.WindowsMobile.Forms;
using CeControlUtility = Zentevo.WindowsCE.Forms.ControlUtility;

public class FormsTests
{
    public FormsTests() { Device.Use(); }

    [Fact]
    public void L12_FileIconListCachesOneIconPerKind()
    {
        // Five entries cover every icon kind this fact checks: a folder, two plain files of one
        // extension, a file encrypted with CCrryyppttoo, and a shortcut.
        string folder = Device.NewFolder("icons");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
        File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
        File.WriteAllText(Path.Combine(folder, "c.txt"), new string('c', 100));
        new CCrryyppttoo(Path.Combine(folder, "c.txt")).Encrypt("pw");
        Zentevo.WindowsCE.IO.Shortcut.CreateShortcut(Path.Combine(folder, "sub"), Path.Combine(folder, "sub.lnk"));
        var small = new ImageList();
        var large = new ImageList();
        var icons = new FileIconList(small, large);

        // Indexes are handed out per kind, not per file. The folder gets 0, and a.txt and b.txt
        // share 1. The encrypted c.txt, looked up with the Cryptography indicator, is a separate
        // kind and gets 2, and the shortcut gets 3.
        int dir = icons.IndexOf(new DirectoryInfo(Path.Combine(folder, "sub")), FileIconIndicators.None);
        int a = icons.IndexOf(new FileInfo(Path.Combine(folder, "a.txt")), FileIconIndicators.None);
        int b = icons.IndexOf(new FileInfo(Path.Combine(folder, "b.txt")), FileIconIndicators.None);
        int c = icons.IndexOf(new FileInfo(Path.Combine(folder, "c.txt")), FileIconIndicators.Cryptography);
        int link = icons.IndexOf(new FileInfo(Path.Combine(folder, "sub.lnk")), FileIconIndicators.None);
        Assert.Equal(new[] { 0, 1, 1, 2, 3 }, new[] { dir, a, b, c, link });
        // Four kinds give four cached icons, with one image added to each list per kind. The large
        // list is expected to use 32x32 images.
        Assert.Equal(4, icons.IconCount);
        Assert.Equal(4, small.Images.Count);
        Assert.Equal(4, large.Images.Count);
        Assert.Equal(new Size(32, 32), large.ImageSize);

        // The dump writes one line per cache key. The assertions pin the key shape: the plain and
        // encrypted .txt files are keyed differently ("Ftxt" vs "Etxt"), and the shortcut key
        // contains "dlnk!".
        string dump = Path.Combine(folder, "cache.txt");
        icons.DumpCache(dump);
        string[] lines = File.ReadAllLines(dump);
        Assert.Equal(4, lines.Length);
        Assert.Contains(lines, l => l.EndsWith(": Ftxt = 1"));
        Assert.Contains(lines, l => l.EndsWith(": Etxt = 2"));
        Assert.Contains(lines, l => l.Contains(": dlnk!") && l.EndsWith(" = 3"));

        // A file listed and then deleted: both icon lookups fail and are counted.
        File.WriteAllText(Path.Combine(folder, "gone.dat"), "g");
        // The FileInfo comes from GetFiles, so its attributes are filled in during enumeration and
        // can still be read after the file is gone, as the next assertion shows.
        var gone = new DirectoryInfo(folder).GetFiles("gone.dat")[0];
        Assert.False(gone.Attributes.HasFlag(FileAttributes.Directory));
        File.Delete(gone.FullName);
        Assert.Equal(-1, icons.IndexOf(gone, FileIconIndicators.None));
        Assert.Equal(2, icons.ErrorCount);

        // Recycle empties both the cache and the image lists, so the next lookup starts numbering
        // again at 0.
        icons.Recycle();
        Assert.Equal(0, icons.IconCount);
        Assert.Empty(small.Images);
        Assert.Equal(0, icons.IndexOf(new FileInfo(Path.Combine(folder, "a.txt")), FileIconIndicators.None));
    }

    [Fact]
    public void L13_DialogShowAndActivate()
    {
        using (var parent = new Form { Text = "Notes" })
        using (var dialog = new Form { Text = "Dialog" })
        {
            parent.Show();
            string parentCaption = null;
            // The callback runs while the dialog is modal. It records the parent's caption at that
            // moment and closes the dialog with OK. The "{0}" in the format string is filled with
            // the parent's original caption, "Notes".
            List<string> seen = Ui.Drive(form => { parentCaption = parent.Text; form.DialogResult = DialogResult.OK; },
                () => Assert.Equal(DialogResult.OK, Dialog.Show(parent, dialog, "Open - {0}", true)));
            Assert.Equal(new[] { "Open - Notes: " }, seen);
            // While the dialog is up, the parent's caption is blank. It is restored to "Notes"
            // once Show returns.
            Assert.Equal("", parentCaption);
            Assert.Equal("Notes", parent.Text);

            using (var plain = new Form { Text = "Plain" })
            {
                // Without a format string, the dialog keeps its own caption. Ui.Answer closes it
                // with the given result, which Show passes back.
                seen = Ui.Answer(DialogResult.Cancel, () => Assert.Equal(DialogResult.Cancel, Dialog.Show(parent, plain)));
                Assert.Equal(new[] { "Plain: " }, seen);
            }
            using (var panel = new Panel())
            using (var inPanel = new Form { Text = "In panel" })
            {
                parent.Controls.Add(panel);
                // The owner here is a Panel inside the parent rather than a Form, and Show still
                // returns the chosen result.
                Ui.Answer(DialogResult.OK, () => Assert.Equal(DialogResult.OK, Dialog.Show(panel, inPanel)));
            }
            Dialog.Activate(parent);
            // A null argument must not throw.
            Dialog.Activate(null);
        }
    }

    [Fact]
    public void L13_InputDialogChecksItsStyles()
    {
        var states = new List<bool>();
        // For each text, the callback records whether the first menu item (OK) is enabled, and
        // then clicks the second item to cancel.
        Action<Form> check = form =>
        {
            TextBox box = form.Controls.OfType<TextBox>().Single();
            foreach (string text in new[] { "", "name.txt", @"a\b", "a:b" })
            {
                box.Text = text;
                states.Add(form.Menu.MenuItems[0].Enabled);
            }
            form.Menu.MenuItems[1].PerformClick();
        };
        var mandatory = new InputDialog("Name", "Name:", InputDialogStyles.MandatoryValue);
        // Cancelling leaves TextValue at the initial value passed to ShowDialog.
        Ui.Drive(check, () => Assert.Equal(DialogResult.Cancel, mandatory.ShowDialog("first")));
        Assert.Equal("first", mandatory.TextValue);
        Ui.Drive(check, () => new InputDialog("File", "File:", InputDialogStyles.FileNameCharsOnly).ShowDialog());
        Ui.Drive(check, () => new InputDialog("Path", "Path:", InputDialogStyles.PathNameCharsOnly).ShowDialog());
        // The states come in groups of four, one group per style, in the order "", "name.txt",
        // @"a\b", "a:b". MandatoryValue rejects only the empty text. FileNameCharsOnly accepts
        // empty text but rejects both the backslash and the colon. PathNameCharsOnly accepts the
        // backslash and rejects only the colon.
        Assert.Equal(new[] { false, true, true, true, true, true, false, false, true, true, true, false }, states);

        int mode = -1;
        var numbers = new InputDialog("Count", "Count:", InputDialogStyles.NumbersOnly) { OkayButtonText = "Take" };
        List<string> seen = Ui.Drive(form =>
        {
            // A raw window message is sent to the focused edit box, and the reply is compared with
            // InputMode.Numeric below.
            mode = (int)Device.SendMessage(Device.GetFocus(), 221, 0, 0);
            Assert.Equal("Take", form.Menu.MenuItems[0].Text);
            Ui.Enter("42")(form);
        }, () => Assert.Equal(DialogResult.OK, numbers.ShowDialog()));
        Assert.Equal(new[] { "Count: " }, seen);
        Assert.Equal((int)InputMode.Numeric, mode);
        Assert.Equal("42", numbers.TextValue);
    }

    [Fact]
    public void L13_EditMenuAndTextBoxMenu()
    {
        using (var form = new Form())
        {
            var box = new TextBox { Text = "hello world" };
            var readOnly = new TextBox { Text = "fixed", ReadOnly = true };
            form.Controls.Add(box);
            form.Controls.Add(readOnly);
            form.Show();
            var edit = new EditMenu(form);
            MenuItem[] items = edit.MenuItem.MenuItems.Cast<MenuItem>().ToArray();
            // Separators are real menu items, so Select All sits at index 4.
            Assert.Equal(new[] { "C&ut", "&Copy", "&Paste", "-", "&Select All" }, items.Select(i => i.Text));
            // With the clipboard empty, Paste must come up disabled. Ui.Popup fires the popup that
            // recomputes each item's Enabled state.
            TextClipboard.Clear();
            box.Focus();
            Ui.Popup(edit.MenuItem);
            Assert.Equal(new[] { true, true, false, true }, new[] { items[0].Enabled, items[1].Enabled, items[2].Enabled, items[4].Enabled });
            // Copying "hello" sets the clipboard. Cutting " world" (start 5, length 6) leaves
            // "hello" and puts " world" on the clipboard. Pasting at the caret at 0 then gives "
            // worldhello".
            box.Select(0, 5);
            items[1].PerformClick();
            Assert.Equal("hello", TextClipboard.Get());
            box.Select(5, 6);
            items[0].PerformClick();
            Assert.Equal("hello", box.Text);
            Assert.Equal(" world", TextClipboard.Get());
            box.Select(0, 0);
            items[2].PerformClick();
            Assert.Equal(" worldhello", box.Text);
            items[4].PerformClick();
            Assert.Equal(box.Text, box.SelectedText);
            readOnly.Focus();
            Ui.Popup(edit.MenuItem);
            // For a read-only box, Cut and Paste are disabled even though the clipboard holds
            // text, while Copy and Select All stay enabled.
            Assert.Equal(new[] { false, true, false, true }, new[] { items[0].Enabled, items[1].Enabled, items[2].Enabled, items[4].Enabled });
            // Disposing the edit menu strips its items from the menu item it built.
            edit.Dispose();
            Assert.Empty(edit.MenuItem.MenuItems);

            // The entries appear to be Cut, Copy, Paste, a removal at index 3, a separator at 4
            // and Select All at 5, as the clicks below show.
            ContextMenu context = TextBoxMenu.ContextMenu;
            MenuItem[] entries = context.MenuItems.Cast<MenuItem>().ToArray();
            TextBoxMenu.Init(form);
            box.Text = "abc";
            box.Focus();
            // Trace: cutting "b" from "abc" leaves "ac". Pasting it back at caret 1 restores
            // "abc". Copying "a" fills the clipboard. Entry 3 deletes the selected "a" to give
            // "bc", and entry 5 then selects all of it.
            box.Select(1, 1);
            Ui.Popup(context);
            Assert.True(entries.Where(e => e.Text != "-").All(e => e.Enabled));
            entries[0].PerformClick();
            Assert.Equal("ac", box.Text);
            box.Select(1, 0);
            entries[2].PerformClick();
            Assert.Equal("abc", box.Text);
            box.Select(0, 1);
            entries[1].PerformClick();
            Assert.Equal("a", TextClipboard.Get());
            entries[3].PerformClick();
            Assert.Equal("bc", box.Text);
            entries[5].PerformClick();
            Assert.Equal("bc", box.SelectedText);
            readOnly.Focus();
            Ui.Popup(context);
            Assert.Equal(new[] { false, true, false, false, true }, new[] { entries[0].Enabled, entries[1].Enabled, entries[2].Enabled, entries[3].Enabled, entries[5].Enabled });
            // The combo box is the third control added, so it is Controls[2]. With it focused,
            // Copy is expected to be disabled.
            form.Controls.Add(new ComboBox());
            form.Controls[2].Focus();
            Ui.Popup(context);
            Assert.False(entries[1].Enabled);
        }
    }

    [Fact]
    public void L13_InitializeToolAndItems()
    {
        int runs = 0;
        using (var tool = new InitializeTool(() => runs++))
        {
            DateTime end = DateTime.Now.AddSeconds(3);
            // The loop pumps messages for up to three seconds until the background work reports
            // completion.
            while (DateTime.Now < end && !tool.Completed) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.True(tool.Completed);
            end = DateTime.Now.AddSeconds(1.2);
            // A further 1.2 seconds of pumping checks that the action does not run a second time.
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.Equal(1, runs);
        }

        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("Name", typeof(string));
        table.Rows.Add(7, "Seven");
        table.Rows.Add(9, "Nine");
        // Each row maps to an Item built from its Id and Name columns, and the row order is kept.
        Item[] items = Item.GetItems(table.Select());
        Assert.Equal(new[] { 7, 9 }, items.Select(i => i.Id));
        // Passing false puts an empty entry first, with Id -1 and Name "".
        Item[] optional = Item.GetItems(table.Select(), false);
        Assert.Equal(new[] { -1, 7, 9 }, optional.Select(i => i.Id));
        Assert.Equal("", optional[0].Name);
        Assert.Equal("Nine", new Item(table.Rows[1]).Name);

        var combo = new ComboBox();
        combo.Items.AddRange(optional);
        // Matching uses Id only. Item 9 is found despite its different name, at index 2 because
        // the empty entry sits at index 0.
        Assert.Equal(2, Item.IndexOf(combo, new Item(9, "other name")));
        Assert.Equal(-1, Item.IndexOf(combo, null));
        Assert.False(Item.Contains(combo, new Item(8, "Eight")));
        Assert.True(Item.SelectItem(combo, new Item(7, "")));
        Assert.Equal(1, combo.SelectedIndex);
        Assert.False(Item.SelectItem(combo, new Item(8, "")));
        Assert.True(Item.SelectItem(combo, 9));
        Assert.Equal("Nine", ((Item)combo.SelectedItem).Name);
        // A failed select by id leaves nothing selected, as the null check shows, even though 9
        // was selected just before.
        Assert.False(Item.SelectItem(combo, 8));
        Assert.Null(combo.SelectedItem);
    }

    [Fact]
    public void L14_LayoutHelpers()
    {
        Assert.Equal(DisplayFormFactor.Portrait, FormUtility.Orientation);
        // The reported orientation agrees with the screen's aspect: a screen taller than it is
        // wide counts as portrait.
        Assert.Equal(Screen.PrimaryScreen.Bounds.Width < Screen.PrimaryScreen.Bounds.Height, FormUtility.Orientation == DisplayFormFactor.Portrait);
        using (var form = new Form())
        {
            var first = new TextBox { Location = new Point(4, 10), Size = new Size(100, 20) };
            var second = new Button { Location = new Point(4, 40), Size = new Size(50, 20) };
            var third = new TextBox { Location = new Point(4, 70), Size = new Size(100, 20) };
            form.Controls.AddRange(new Control[] { first, second, third });
            form.Show();
            third.Focus();
            Assert.Same(third, FormUtility.GetFocusedControl(form));

            var helper = new OrientationHelper();
            // The extra arguments give alternate coordinates. The third control is added with none
            // and is stretched at once to the screen width minus 8.
            helper.Add(first, 200, 10, 150, 30);
            helper.Add(second, 300, 40);
            helper.Add(third);
            int screenWidth = Screen.PrimaryScreen.Bounds.Width;
            Assert.Equal(screenWidth - 8, third.Width);
            first.Location = new Point(1, 1);
            // The first call puts the first control back at its recorded bounds. A repeat call,
            // per the assertion after it, leaves the manual move in place.
            helper.ResizeAndMoveControls();
            Assert.Equal(new Rectangle(4, 10, 100, 20), first.Bounds);
            Assert.Equal(new Rectangle(4, 40, 50, 20), second.Bounds);
            first.Location = new Point(1, 1);
            helper.ResizeAndMoveControls();
            Assert.Equal(new Point(1, 1), first.Location);

            // Changing the password character keeps the text box focused, as the assertions check.
            CeControlUtility.SetPasswordChar(third, '*');
            Assert.Equal('*', third.PasswordChar);
            Assert.True(third.Focused);
            third.Text = "secret";
            // Moving the cursor to the end of "secret" puts the caret at 6 with an empty
            // selection.
            CeControlUtility.SetCursorToEnd(third);
            Assert.Equal(6, third.SelectionStart);
            Assert.Equal(0, third.SelectionLength);
        }
    }

    [Fact]
    public void L14_ScrollableFormHelper()
    {
        using (var form = new Form { ClientSize = new Size(176, 180) })
        {
            var panel = new Panel();
            var bar = new VScrollBar { Width = 10 };
            var boxes = new List<TextBox>();
            for (int i = 0; i < 12; i++)
            {
                if (i % 2 == 0) panel.Controls.Add(new Label { Text = "Label " + i });
                else { var box = new TextBox(); boxes.Add(box); panel.Controls.Add(box); }
            }
            form.Controls.Add(panel);
            form.Controls.Add(bar);
            form.Show();
            // The helper lays the panel out at the form width minus the 10-pixel bar and 1 more
            // pixel, and places the bar just right of the panel. It then stacks the 12 children at
            // x 2, y 2 + 22 * i, each 14 pixels narrower than the panel. Here the bar's Maximum
            // works out to 2.
            var helper = new ScrollableFormHelper(form, panel, bar);
            var moves = new List<int>();
            helper.ScrollPositionChanged += delegate { moves.Add(panel.Top); };
            Assert.Equal(form.Width - 10 - 1, panel.Width);
            Assert.Equal(panel.Width + 1, bar.Left);
            Assert.Equal(2, bar.Maximum);
            for (int i = 0; i < 12; i++)
                Assert.Equal(new Rectangle(2, 2 + 22 * i, panel.Width - 4 - 10, 0), new Rectangle(panel.Controls[i].Location, new Size(panel.Controls[i].Width, 0)));

            // Focusing the last box scrolls it into view: the bar goes to 2 and the panel to -88,
            // which is 44 pixels per step.
            boxes[boxes.Count - 1].Focus();
            Assert.Equal(2, bar.Value);
            Assert.Equal(-88, panel.Top);
            boxes[0].Focus();
            Assert.Equal(0, bar.Value);
            Assert.Equal(0, panel.Top);
            // Distinct keeps first-seen order, so scrolling back from -88 to 0 must also pass
            // through -44.
            Assert.Equal(new[] { -88, -44, 0 }, moves.Distinct());
        }
    }

    [Fact]
    public void L16_SmpOpenFileForm()
    {
        // The letters folder holds two .txt files written out of order plus a .doc, so both
        // sorting and filtering can be checked.
        string folder = Device.NewFolder("open");
        Directory.CreateDirectory(Path.Combine(folder, "letters"));
        Directory.CreateDirectory(Path.Combine(folder, "photos"));
        File.WriteAllText(Path.Combine(folder, "letters", "b.txt"), "b");
        File.WriteAllText(Path.Combine(folder, "letters", "a.txt"), "a");
        File.WriteAllText(Path.Combine(folder, "letters", "c.doc"), "c");
        File.WriteAllText(Path.Combine(folder, "photos", "p.jpg"), "p");

        using (var dialog = new SmpOpenFileForm { InitialDirectory = folder, Filter = "Text|*.txt|All|*.*" })
        {
            Assert.Equal("Open", dialog.Text);
            string[] folders = null, types = null, files = null, allFiles = null, photoFiles = null;
            Ui.Drive(form =>
            {
                ComboBox folderBox = Ui.Get<ComboBox>(form, "FolderComboBox"), typeBox = Ui.Get<ComboBox>(form, "TypeComboBox");
                ListView list = Ui.Get<ListView>(form, "FilesListView");
                Func<string[]> names = () => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                folders = folderBox.Items.Cast<string>().ToArray();
                types = typeBox.Items.Cast<string>().ToArray();
                files = names();
                typeBox.SelectedIndex = 1;
                allFiles = names();
                // Changing the folder combo lists that subfolder's files. Switching back to index
                // 0 restores the letters listing before OK is clicked.
                folderBox.SelectedIndex = 1;
                photoFiles = names();
                folderBox.SelectedIndex = 0;
                Ui.Get<MenuItem>(form, "OkMenuItem").PerformClick();
                // Clicking OK with no file selected keeps the dialog open, leaving DialogResult at
                // None.
                Assert.Equal(DialogResult.None, form.DialogResult);
                // Index 1 of the sorted list is b.txt, whose full path becomes FileName.
                list.Items[1].Selected = true;
                Ui.Get<MenuItem>(form, "OkMenuItem").PerformClick();
            }, () => Assert.Equal(DialogResult.OK, dialog.ShowDialog()));
            Assert.Equal(new[] { "letters", "photos" }, folders);
            Assert.Equal(new[] { "Text", "All" }, types);
            Assert.Equal(new[] { "a.txt", "b.txt" }, files);
            Assert.Equal(new[] { "a.txt", "b.txt", "c.doc" }, allFiles);
            Assert.Equal(new[] { "p.jpg" }, photoFiles);
            Assert.Equal(Path.Combine(folder, "letters", "b.txt"), dialog.FileName);
        }

        using (var dialog = new SmpOpenFileForm { InitialDirectory = Path.Combine(folder, "letters") })
        {
            // With no Filter set, a default with "All files" first is used, so c.doc shows up in
            // the listing too.
            Assert.Equal("All files|*.*|Text files|*.txt", dialog.Filter);
            string[] files = null;
            Ui.Drive(form =>
            {
                files = Ui.Get<ListView>(form, "FilesListView").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                Ui.Get<MenuItem>(form, "CancelMenuItem").PerformClick();
            }, () => Assert.Equal(DialogResult.Cancel, dialog.ShowDialog()));
            Assert.Equal(new[] { "a.txt", "b.txt", "c.doc" }, files);
            // Cancelling leaves FileName null.
            Assert.Null(dialog.FileName);
        }
    }
}
