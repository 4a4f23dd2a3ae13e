/*
 * Builds a standalone Edit menu item with Cut, Copy, Paste, a separator and Select All for one
 * form. Each command acts on whichever direct child TextBox of that form has focus, and text moves
 * through TextClipboard. The Popup handler enables or disables each command just before the
 * submenu opens, so the Click handlers only check again that a focused box exists. The caller
 * attaches the item returned by MenuItem to its own menu, and Dispose detaches the handlers and
 * empties the submenu.
 */
namespace Zentevo.WindowsCE.Forms;

using System;
using System.Windows.Forms;

public class EditMenu : IDisposable
{
    // parent form of menu
    private readonly Form
    _form;
    // if menu is disposed
    private bool
    _disposed;
    /// <summary>
    /// All six items are created along with the object; the constructor nests the last five under
    /// the Edit item in display order.
    /// </summary>
    private readonly MenuItem
    _menuItemEdit = new MenuItem(),
    _menuItemEditCut = new MenuItem(),
    _menuItemEditCopy = new MenuItem(),
    _menuItemEditPaste = new MenuItem(),
    _menuItemSeparator = new MenuItem(),
    _menuItemEditSelectAll = new MenuItem();

    public EditMenu(Form form)
    {
        _form = form;
        _menuItemEdit.MenuItems.Add(_menuItemEditCut);
        _menuItemEdit.MenuItems.Add(_menuItemEditCopy);
        _menuItemEdit.MenuItems.Add(_menuItemEditPaste);
        _menuItemEdit.MenuItems.Add(_menuItemSeparator);
        _menuItemEdit.MenuItems.Add(_menuItemEditSelectAll);
        // Popup fires every time the submenu opens, so the enabled states are recomputed then
        // instead of following focus changes.
        _menuItemEdit.Popup += new EventHandler(MenuItemEdit_Popup);
        _menuItemEditCut.Click += new EventHandler(MenuItemEditCut_Click);
        _menuItemEditCopy.Click += new EventHandler(MenuItemEditCopy_Click);
        _menuItemEditPaste.Click += new EventHandler(MenuItemEditPaste_Click);
        _menuItemEditSelectAll.Click += new EventHandler(MenuItemEditSelectAll_Click);
        SetStandardEnglishText();
    }

    ~EditMenu()
    {
        // The finalizer passes false, which only sets the disposed flag; handlers are removed only
        // through the public Dispose.
        this.Dispose(false);
    }

    public MenuItem
    MenuItem
    {
        get
        {
            return (_menuItemEdit);
        }
    }
    
    #region "Private Interface"

    private TextBox FocusedTextBox
    {
        get
        {
            // Only the form's direct children are searched, so a focused TextBox inside a panel is
            // not found; the first focused child ends the search, and if it is not a TextBox the
            // result is null.
            foreach (Control child in _form.Controls)
                if (child.Focused)
                    return (child as TextBox);
            return (null);
        }
    }

    #endregion
    #region "IDisposable Interface"

    /// <summary>
    /// Implementation of IDisposable
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (_disposed)
            return;
        if (disposing)
        {
            // managed resources
            _menuItemEdit.Popup -= new EventHandler(MenuItemEdit_Popup);
            _menuItemEditCut.Click -= new EventHandler(MenuItemEditCut_Click);
            _menuItemEditCopy.Click -= new EventHandler(MenuItemEditCopy_Click);
            _menuItemEditPaste.Click -= new EventHandler(MenuItemEditPaste_Click);
            _menuItemEditSelectAll.Click -= new EventHandler(MenuItemEditSelectAll_Click);
            // Clearing detaches the child items; the MenuItem handed out earlier stays attached
            // wherever the caller put it, but with no entries.
            _menuItemEdit.MenuItems.Clear();
        }
        _disposed = true;
    }
    
    #endregion
    #region "Private Interface"

    private void SetStandardEnglishText()
    {
        _menuItemEdit.Text = "&Edit";
        _menuItemEditCut.Text = "C&ut";
        _menuItemEditCopy.Text = "&Copy";
        _menuItemEditPaste.Text = "&Paste";
        _menuItemSeparator.Text = "-";
        _menuItemEditSelectAll.Text = "&Select All";
    }

    private void MenuItemEdit_Popup(object sender, EventArgs e)
    {
        TextBox
        tbox;
        
        tbox = FocusedTextBox;
        // Cut needs text and an enabled, writable box; Copy and Select All need only text, so they
        // stay available in a read-only box.
        _menuItemEditCut.Enabled = (tbox != null && tbox.Text.Length > 0 && tbox.Enabled && !tbox.ReadOnly);
        _menuItemEditCopy.Enabled = (tbox != null && tbox.Text.Length > 0);
        // Paste does not depend on the box's own text, so it is offered in an empty box as long as
        // the clipboard holds text.
        _menuItemEditPaste.Enabled = (tbox != null && TextClipboard.IsText() && tbox.Enabled && !tbox.ReadOnly);
        _menuItemEditSelectAll.Enabled = (tbox != null && tbox.Text.Length > 0);
    }

    private void MenuItemEditCut_Click(object sender, EventArgs e)
    {
        TextBox
        tbox;
        
        tbox = FocusedTextBox;
        if (tbox != null)
        {
            // The selection is copied before it is replaced with an empty string; with nothing
            // selected, an empty string goes to the clipboard.
            TextClipboard.Put(tbox.SelectedText);
            tbox.SelectedText = string.Empty;
            tbox.ScrollToCaret();
        }
    }

    private void MenuItemEditCopy_Click(object sender, EventArgs e)
    {
        TextBox
        tbox;
        
        tbox = FocusedTextBox;
        if (tbox != null)
            TextClipboard.Put(tbox.SelectedText);
    }

    private void MenuItemEditPaste_Click(object sender, EventArgs e)
    {
        TextBox
        tbox;
        
        tbox = FocusedTextBox;
        if (tbox != null)
        {
            // Assigning SelectedText replaces the selection, or inserts at the caret when nothing
            // is selected.
            tbox.SelectedText = TextClipboard.Get();
            tbox.ScrollToCaret();
        }
    }

    private void MenuItemEditSelectAll_Click(object sender, EventArgs e)
    {
        TextBox
        tbox;
        
        tbox = FocusedTextBox;
        if (tbox != null)
        {
            tbox.SelectionStart = 0;
            tbox.SelectionLength = tbox.Text.Length;
        }
    }

    #endregion
}
