// A small device program on the Zentevo library: a file explorer list whose menu calls its
// actions, with the library's Edit menu for the folder box and an input dialog for "Go to".
using System;
using System.Windows.Forms;
using Zentevo.WindowsCE.Forms;
using Zentevo.WindowsCE.Win32;

class ExplorerExample : Form
{
    readonly ExplorerListView _list;
    readonly TextBox _folder = new TextBox { Left = 0, Top = 0, Width = 240 };

    ExplorerExample(string start)
    {
        var status = new StatusBar();
        Controls.Add(_folder);
        Controls.Add(status);
        _list = new ExplorerListView(this, 0, 24, 240, 250, status, null, "Explorer");
        _list.InitControlIcons();
        _list.InitControlFromRegistry(new Registry("Zentevo", "ExplorerExample"));
        // The list fills only while it is visible, so the start folder is opened once the form is.
        Load += (s, e) => _list.CurrentDirectory = start;
        _list.ItemActivate += (s, e) => _list.DoItemAction(_list.CurrentListViewItem, true);

        var actions = new MenuItem("Menu");
        Add(actions, "Up", () => _list.DoChangeDirectoryUp());
        Add(actions, "Go to...", GoTo);
        Add(actions, "Refresh", () => _list.DoRefreshAll());
        Add(actions, "Copy", () => _list.DoCopyToClipboard(true));
        Add(actions, "Cut", () => _list.DoCopyToClipboard(false));
        Add(actions, "Paste", () => _list.DoPasteFileOrDirectory());
        Add(actions, "Paste shortcut", () => _list.DoPasteShortcut());
        Add(actions, "Rename", () => _list.DoRenameAction());
        Add(actions, "New folder", () => _list.DoNewDirectoryAction());
        Add(actions, "Delete", () => _list.DoDeleteAction());
        Menu = new MainMenu();
        Menu.MenuItems.Add(new MenuItem("Done", (s, e) => Close()));
        Menu.MenuItems.Add(actions);
        Menu.MenuItems.Add(new EditMenu(this).MenuItem);
        // Set once the menu is in, which takes its height from the client area.
        ClientSize = new System.Drawing.Size(240, 300);
    }

    static void Add(MenuItem menu, string text, Action action)
    {
        menu.MenuItems.Add(new MenuItem(text, (s, e) =>
        {
            // The library hands some failures to its caller, e.g. copying a folder.
            try { action(); }
            catch (Exception ex) { MessageBox.Show(ex.Message, text); }
        }));
    }

    void GoTo()
    {
        var dialog = new InputDialog("Go to", "Folder:", InputDialogStyles.MandatoryValue | InputDialogStyles.PathNameCharsOnly);
        if (dialog.ShowDialog(_list.CurrentDirectory) == DialogResult.OK)
            _list.CurrentDirectory = _folder.Text = dialog.TextValue;
    }

    [STAThread]
    static void Main(string[] args)
    {
        Application.Run(new ExplorerExample(args.Length > 0 ? args[0] : @"\"));
    }
}
