/*
 * Turns a ListView into a browser for one directory: setting CurrentDirectory stores the path,
 * adds it to an optional history combo, sets the parent's caption according to CaptionMode and
 * refills the rows. FillListView shows a busy state and hides the list while FillListViewPrivate
 * enumerates, sorts and filters the entries, builds one row per entry with optional attribute text
 * and icon, and adds up file and directory totals. SetStatusBarSummaryText reads those totals and
 * the selection to fill an optional status bar. Selection helpers turn the single selected row
 * into a full path and classify it as directory, file or .LNK shortcut. InitControlFromRegistry
 * moves the display options to or from a registry object, and rows get images only when an icon
 * list exists.
 */
namespace Zentevo.WindowsCE.Forms;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Zentevo.IO;
using Zentevo.Text;
using Zentevo.WindowsCE.Cryptography;
using Zentevo.WindowsCE.IO;

public abstract class ExplorerListViewBase : ListView
{
    #region "Private members"

    /// <summary>
    /// Both the status bar and the combo are optional; every use checks for null, so the short
    /// constructor gives a list without status text or history.
    /// </summary>
    private readonly StatusBar
    _statusBar;
    private readonly ComboBox
    _comboBox;
    private string
    _currentDirectory;
    private readonly string
    _captionTextPlaceholder = string.Empty;
    /// <summary>
    /// The first flag is true only while the CurrentDirectory setter updates the combo, caption and
    /// rows, and CurrentlyInDirectorySetAccessor exposes it.
    /// </summary>
    private bool
    _currentlyInDirectorySetAccessor,
    _statusBarFullName,
    _dumpIconCache,
    _showHiddenFiles,
    _internalClipboard;
    private string
    _internalClipboardStore = string.Empty;
    private bool
    _recycleIcons = true,
    _multipleSelection = true,
    _quickwindowsDir = true,
    _useIcons = true;
    private DirectorySummary
    _directorySummary;
    private FileSortingMode
    _sortmode = FileSortingMode.ByName;
    private ExplorerListViewCaptionMode
    _captionMode = ExplorerListViewCaptionMode.Ignore;
    private ColumnHeader
    _columnName,
    _columnAttr,
    _columnSize,
    _columnModified;
    private FileIconList
    _iconList;

    /// <summary>
    /// Totals for the entries listed by the last fill after hidden and system filtering; each fill
    /// that reaches the listing resets them, and the status bar summary reads them.
    /// </summary>
    private struct DirectorySummary
    {
        public long
        FileSizeSum;
        public int
        FileCount;
        public int
        DirectoryCount;
    }

    #endregion
    #region "Constructors"

    protected ExplorerListViewBase(Control parent, int left, int top, int width, int height)
    {
        // The control stays hidden while it is parented and laid out, and it is shown before the
        // first directory is set, because FillListView does nothing while the control is
        // invisible.
        this.Visible = false;
        this.Parent = parent;
        
        InitControl(left, top, width, height);
        
        this.Visible = true;

        this.CurrentDirectory = @"\";
    }

    protected ExplorerListViewBase(Control parent, int left, int top, int width, int height, StatusBar statusBar, ComboBox comboBox, string captionTextPlaceholder) : this(parent, left, top, width, height)
    {
        // The chained constructor has already filled the root before these are stored, so that
        // first fill neither adds the root to the history combo nor updates the status bar.
        _statusBar = statusBar;
        _comboBox = comboBox;
        _captionTextPlaceholder = captionTextPlaceholder;
    }

    #endregion
    #region "Public members"

    public
    bool
    CurrentlyInDirectorySetAccessor
    {
        get
        {
            return (_currentlyInDirectorySetAccessor);
        }
    }

    public
    string
    CurrentDirectory
    {
        get
        {
            return (_currentDirectory);
        }
        set
        {
            // Combo and caption are updated before the refill, and the flag is cleared after it.
            // Assigning the same path again still refills, which ShowAttributeColumn uses to
            // rebuild the rows.
            _currentlyInDirectorySetAccessor = true;
            _currentDirectory = value;
            AdjustCombo();
            SetCaptionText();
            this.FillListView();
            _currentlyInDirectorySetAccessor = false;
        }
    }
    
    public
    bool
    ShowHiddenFiles
    {
        get
        {
            return (_showHiddenFiles);
        }
        set
        {
            _showHiddenFiles = value;
            SetCaptionText();
            this.FillListView();
        }
    }

    public
    bool
    ShowAttributeColumn
    {
        get
        {
            return (this.Columns.Contains(_columnAttr));
        }
        set
        {
            // Removing the column refills the list, so the rows lose their attribute subitem.
            if (!value && this.ShowAttributeColumn)
            {
                this.Columns.Remove(_columnAttr);
                this.FillListView();
            }
            else if (value && !this.ShowAttributeColumn)
            {
                string
                name;
                
                name = _columnAttr.Text;
                // A new header takes the old header's text instead of the removed header being
                // reinserted. It goes in at index 1 so it follows the Name column, and the refill
                // below gives every row four subitems again.
                _columnAttr = new ColumnHeader();
                _columnAttr.Text = name;
                this.Columns.Insert(1, _columnAttr);
                // Self-assignment goes through the setter, so besides refilling, it also re-adds
                // the path to the combo and rewrites the caption.
                this.CurrentDirectory = this.CurrentDirectory;
            }
        }
    }

    public
    FileSortingMode
    SortMode
    {
        get
        {
            return (_sortmode);
        }
        set
        {
            _sortmode = value;
            // Changing the sort mode refills at once; the registry loader writes the field
            // directly so that no fill starts there.
            this.FillListView();
        }
    }

    public
    ExplorerListViewCaptionMode
    CaptionMode
    {
        get
        {
            return (_captionMode);
        }
        set
        {
            _captionMode = value;
            SetCaptionText();
        }
    }

    /// <summary>
    /// Internaler Speicher f?r Kopiervorg?nger z.B. in der Versteckt-Liste
    /// </summary>
    public
    bool
    InternalClipboard
    {
        get
        {
            return (_internalClipboard);
        }
        set
        {
            _internalClipboard = value;
        }
    }

    public
    bool
    SomethingOnClipboard
    {
        get
        {
            // With the internal clipboard on, only the stored string counts; otherwise the system
            // text clipboard is read. In both cases a null or empty string means nothing is
            // available.
            if (_internalClipboard)
                return (!StringUtility.IsNullOrEmpty(_internalClipboardStore));
            else
                return (!StringUtility.IsNullOrEmpty(TextClipboard.Get()));
        }
    }

    public
    string
    InternalClipboardStore
    {
        get
        {
            return (_internalClipboardStore);
        }
        set
        {
            _internalClipboardStore = value;
        }
    }

    public
    bool
    StatusBarFullName
    {
        get
        {
            return (_statusBarFullName);
        }
        set
        {
            _statusBarFullName = value;
            // Turning the full-name display off resets the status bar to Ready; turning it on
            // shows nothing until the next selection change or fill.
            if (!_statusBarFullName && _statusBar != null)
                _statusBar.Text = "Ready";
        }
    }

    public
    int
    HistoryCount
    {
        get
        {
            return (_comboBox != null ? _comboBox.Items.Count : 0);
        }
    }

    public
    bool
    QuickWindowsDirectory
    {
        get
        {
            return (_quickwindowsDir);
        }
        set
        {
            _quickwindowsDir = value;
        }
    }

    public
    bool
    UseIcons
    {
        get
        {
            return (_useIcons);
        }
        set
        {
            _useIcons = value;
        }
    }

    public
    FileIconList
    IconList
    {
        get
        {
            return (_iconList);
        }
        set
        {
            _iconList = value;
        }
    }
    
    public
    bool
    RecycleIcons
    {
        get
        {
            return (_recycleIcons);
        }
        set
        {
            _recycleIcons = value;
        }
    }
    
    public
    string
    CurrentListViewItem
    {
        get
        {
            try
            {
                int
                count;
                
                count = this.SelectedIndices.Count;
                // Exactly one selected row is required, so zero or several give an empty string;
                // the name is then taken from FocusedItem rather than from the selected row.
                if (count != 1)
                    return (string.Empty);
                else
                    return (this.FocusedItem != null ? this.FocusedItem.Text : string.Empty);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Hack, so kann sporadisch auftretenden exceptions vorgebeugt werden
                return (string.Empty);
            }
        }
    }

    public
    string
    CurrentItem
    {
        get
        {
            // Example: directory \Temp and selected row notes.txt produce \Temp\notes.txt before
            // Directory.AdjustPath; in the root the concatenation gives a doubled leading
            // backslash before that call.
            if (StringUtility.IsNullOrEmpty(this.CurrentListViewItem))
                return (string.Empty);
            else
                return (Zentevo.IO.Directory.AdjustPath(this.CurrentDirectory + "\\" + this.CurrentListViewItem));
        }
    }

    public
    int
    CurrentSelectedItemIndex
    {
        get
        {
            string
            itemText;
            
            itemText = this.CurrentListViewItem;
            // The first row whose text equals the selected name wins; -1 comes back when no row
            // matches.
            for (int i = 0; i < this.Items.Count; i++)
                if (this.Items[i].Text == itemText)
                    return (i);
            return (-1);
        }
    }

    public
    bool
    IsCurrentItemDirectory
    {
        get
        {
            DirectoryInfo
            d;

            // Without a single selected item there is no path, and no directory.
            if (StringUtility.IsNullOrEmpty(this.CurrentItem))
                return (false);
            // Existence is checked on disk at call time, so a selected folder deleted since the
            // last fill no longer counts as a directory.
            d = new DirectoryInfo(this.CurrentItem);
            return (d.Exists);
        }
    }

    public
    bool
    IsCurrentItemFile
    {
        get
        {
            // This is a plain negation, so no selection, several selected rows, or a path that no
            // longer exists all report true here.
            return (!this.IsCurrentItemDirectory);
        }
    }

    public
    bool
    IsCurrentItemShortcut
    {
        get
        {
            if (this.IsCurrentItemDirectory || StringUtility.IsNullOrEmpty(this.CurrentItem))
                return (false);
            else
            {
                FileInfo
                f;

                f = new FileInfo(this.CurrentItem);
                // Upper-casing with the invariant culture makes the test case-insensitive, so both
                // a.lnk and B.LNK count as shortcuts.
                return (f.Extension.ToUpper(CultureInfo.InvariantCulture) == ".LNK");
            }
        }
    }

    public
    bool
    MultipleSelection
    {
        get
        {
            return (_multipleSelection);
        }
        set
        {
            // The list view's selection mode is switched before the field records the new value.
            ControlUtility.SetMultipleSelectionModeForListView(this, value);
            _multipleSelection = value;
        }
    }

    #endregion
    #region "StatusCache (Registry) handling methods"

    /// <summary>
    /// Initializes the control with control related and default values.
    /// Default, if no corresponding registry value is not existing.
    /// </summary>
    /// <param name="registry">Registry to use.</param>
    public void InitControlFromRegistry(Zentevo.WindowsCE.Win32.Registry registry)
    {
        // The control stays hidden for the whole transfer, so the setters below that call
        // FillListView return early; showing it again at the end does not refill either, so the
        // rows reflect the new options only after the next directory, hidden-files or sort change.
        this.Visible = false;
        if (registry.Mode == Zentevo.WindowsCE.Win32.RegistryMode.Read)
            // no dump of the cache, this is a debug feature
            registry.Transfer("DumpIconCache", ref _dumpIconCache, false);
        bool
        boolValue;

        // Every setting follows one pattern: the current value goes in by reference with a
        // fallback as the third argument, and whatever Transfer leaves in the variable is assigned
        // back through the property, so setter side effects such as caption updates run.
        boolValue = this.FullRowSelect;
        registry.Transfer("FullRowSelect", ref boolValue, true);
        this.FullRowSelect = boolValue;
        boolValue = this.ShowHiddenFiles;
        registry.Transfer("ShowHiddenFiles", ref boolValue, false);
        this.ShowHiddenFiles = boolValue;
        boolValue = this.ShowAttributeColumn;
        registry.Transfer("ShowAttrColumn", ref boolValue, false);
        this.ShowAttributeColumn = boolValue;
        Int32
        intValue;
        intValue = (int)this.CaptionMode;
        registry.Transfer("CaptionMode", ref intValue, (int)ExplorerListViewCaptionMode.Directory);
        this.CaptionMode = (ExplorerListViewCaptionMode)intValue;
        boolValue = this.InternalClipboard;
        registry.Transfer("InternalClipboard", ref boolValue, false);
        this.InternalClipboard = boolValue;
        boolValue = this.StatusBarFullName;
        registry.Transfer("StatusBarFullName", ref boolValue, true);
        this.StatusBarFullName = boolValue;
        boolValue = this.MultipleSelection;
        registry.Transfer("MultipleSelection", ref boolValue, true);
        this.MultipleSelection = boolValue;
        boolValue = this.QuickWindowsDirectory;
        registry.Transfer("QuickWindowsDir", ref boolValue, true);
        this.QuickWindowsDirectory = boolValue;
        intValue = (int)_sortmode;
        registry.Transfer("SortMode", ref intValue, (int)FileSortingMode.ByName);
        // Assigned to the field rather than the property, so no refill is requested for the sort
        // mode.
        _sortmode = (FileSortingMode)intValue;
        intValue = (int)this.View;
        registry.Transfer("ViewMode", ref intValue, (int)View.Details);
        this.View = (View)intValue;
        boolValue = this.UseIcons;
        registry.Transfer("UseIcons", ref boolValue, true);
        this.UseIcons = boolValue;
        Int32
        listWidth;
        Int32
        columnWidth;
        listWidth = this.Width;
        columnWidth = _columnName.Width;
        // Fallback widths are percentages of the list width: a 240-pixel list gives Name 96 and
        // Size and Modified 72 each, while the attribute column falls back to 15.
        registry.Transfer("Name.Width", ref columnWidth, listWidth * 40 / 100);
        _columnName.Width = columnWidth;
        columnWidth = _columnAttr.Width;
        registry.Transfer("Name.Attr", ref columnWidth, 15);
        _columnAttr.Width = columnWidth;
        columnWidth = _columnSize.Width;
        registry.Transfer("Size.Width", ref columnWidth, listWidth * 30 / 100);
        _columnSize.Width = columnWidth;
        columnWidth = _columnModified.Width;
        registry.Transfer("Modified.Width", ref columnWidth, listWidth * 30 / 100);
        _columnModified.Width = columnWidth;
        this.Visible = true;
    }

    #endregion
    #region "Control operation methods"

    public
    void DoRecycleIcons()
    {
        // The icon cache is recycled only when both an icon list exists and RecycleIcons is on.
        if (_iconList != null && _recycleIcons)
            _iconList.Recycle();
    }

    public void InitControlIcons()
    {
        if (!_useIcons)
            return;
        // New small and large image lists are attached, and FileIconList is built over them so its
        // indexes refer to these lists; with UseIcons off nothing changes and any earlier icon
        // list stays.
        this.SmallImageList = new ImageList();
        this.LargeImageList = new ImageList();
        _iconList = new FileIconList(this.SmallImageList, this.LargeImageList);
    }

    public
    void InsertItem(string name, bool fullQualified)
    {
        ListViewItem
        item;
        string
        itemText;
        // A fully qualified name is cut down to the file name. The row goes to the top with only
        // that text, no size, date or icon, and the directory totals are not changed.
        itemText = fullQualified ? Zentevo.WindowsCE.IO.File.GetNameWithoutPath(name) : name;
        item = new ListViewItem(itemText);
        this.Items.Insert(0, item);
    }

    /// <summary>
    /// Sets the column names of the ListView.
    /// </summary>
    /// <param name="name">New name for the 'Name' column.</param>
    /// <param name="attribute">New name for the 'Attribute' column.</param>
    /// <param name="size">New name for the 'Size' column.</param>
    /// <param name="modified">New name for the 'Modified' column.</param>
    public
    void SetColumnNames(string name, string attribute, string size, string modified)
    {
        // Only header texts change; widths and order stay. The attribute text also survives hiding
        // and showing that column, because the setter copies it into the new header.
        _columnName.Text = name;
        _columnAttr.Text = attribute;
        _columnSize.Text = size;
        _columnModified.Text = modified;
    }

    /// <summary>
    /// Removes from the ComboBox entry(ies).
    /// </summary>
    /// <param name="all">If true, removes all entries, else only the current on the textbox.</param>
    public
    void HistoryRemove(bool all)
    {
        if (_comboBox == null)
            return;
        // Both branches navigate to the root, and AdjustCombo adds the root back to the list if it
        // is missing. When the combo already shows the root, nothing is removed and the directory
        // stays as it is.
        if (all)
        {
            _comboBox.Items.Clear();
            this.CurrentDirectory = @"\";
        }
        else if (_comboBox.Text != @"\")
        {
            // A combo text that is not in the list, such as a typed path, removes nothing.
            _comboBox.Items.Remove(_comboBox.Text);
            this.CurrentDirectory = @"\";
        }
    }

    #endregion
    #region "Protected members"

    /// <summary>
    /// Shows an MessageBox with a warning icon.
    /// </summary>
    /// <param name="message">The text to show in the MessageBox.</param>
    protected static
    void ExclamationMessage(string message)
    {
        MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
    }

    /// <summary>
    /// Fills the ListView with all items in the current directory taking care of sort mode and respecting the option to display hidden files.
    /// </summary>
    protected
    void FillListView()
    {
        // speedup by don't paint the list
        string
        statusText;

        // Returns at once while the control is hidden, so setters called while the constructor or
        // InitControlFromRegistry keep it hidden do not enumerate the directory.
        if (!this.Visible)
            return;
        statusText = string.Empty;
        try
        {
            WaitCursor.Show();
            if (_statusBar != null)
            {
                // The old status text is saved, replaced by the path plus an ellipsis, and painted
                // immediately with Refresh, since the fill runs on the same thread.
                statusText = _statusBar.Text;
                // indicate some action by using a placeholder
                _statusBar.Text = _currentDirectory + "...";
                _statusBar.Refresh();
            }
            this.Visible = false;
            FillListViewPrivate(_currentDirectory);
        }
        finally
        {
            // The finally block runs even when the fill throws: the cursor is reset, the list is
            // shown, the saved text comes back, and in full-name mode it is then overwritten by
            // the selection summary.
            WaitCursor.Hide();
            this.Visible = true;
            if (_statusBar != null)
                _statusBar.Text = statusText;
            SetStatusBarSummaryText();
        }
    }

    /// <summary>
    /// Event handler for selecting a new item in the list view, internally resets statusbar text.
    /// </summary>
    /// <param name="e">Passed.</param>
    protected
    override
    void OnSelectedIndexChanged(EventArgs e)
    {
        // The summary is rebuilt on every selection change.
        SetStatusBarSummaryText();
    }

    /// <summary>
    /// Sets the statusbar summary of current selection.
    /// </summary>
    protected
    void SetStatusBarSummaryText()
    {
        string
        fqn;
        if (!_statusBarFullName || _statusBar == null)
            return;
        // One selected file shows name, byte count and time of last write, such as notes.txt;
        // 1,234; 10:15 AM. A selected directory shows only its name, and a path that exists as
        // neither shows a question mark.
        fqn = this.CurrentItem;
        if (!StringUtility.IsNullOrEmpty(fqn))
            if (System.IO.File.Exists(fqn))
            {
                FileInfo
                fi;
                fi = new FileInfo(fqn);
                _statusBar.Text = this.CurrentListViewItem + "; " + fi.Length.ToString("n0", CultureInfo.CurrentUICulture) + "; " + fi.LastWriteTime.ToShortTimeString();
            }
            else if (System.IO.Directory.Exists(fqn))
                _statusBar.Text = this.CurrentListViewItem;
            else
                _statusBar.Text = "?";
        else
        {
            // With several rows selected, the count is set against files plus directories from the
            // last fill, so 3 selected of 12 listed entries reads 3 of 12 selected; with none, the
            // totals and the summed size are shown.
            if (this.SelectedIndices.Count > 1)
                _statusBar.Text = string.Format(CultureInfo.CurrentUICulture, "{0} of {1} selected", this.SelectedIndices.Count, _directorySummary.FileCount + _directorySummary.DirectoryCount);
            else
                _statusBar.Text = string.Format(CultureInfo.CurrentUICulture, "{0} File(s)  {1} Dir(s)  {2}", _directorySummary.FileCount, _directorySummary.DirectoryCount, StringSizeInfo.Byte(_directorySummary.FileSizeSum));
        }
    }

    /// <summary>
    /// Sets arbitary status bar text.
    /// </summary>
    /// <param name="text">Text to use.</param>
    protected
    void SetStatusBarText(string text)
    {
        if (_statusBar != null)
        {
            _statusBar.Text = text;
            // Refresh paints the text at once instead of waiting for the next paint message.
            _statusBar.Refresh();
        }
    }

    #endregion
    #region "Private members"

    private void InitControl(int left, int top, int width, int height)
    {
        _columnName = new ColumnHeader();
        _columnAttr = new ColumnHeader();
        _columnSize = new ColumnHeader();
        _columnModified = new ColumnHeader();
        // Header texts are set before the columns are added; the attribute column gets no width
        // here and keeps the default of a new header.
        this.SetColumnNames("Name", "Attr", "Size", "Modified");
        this.Columns.Add(_columnName);
        this.Columns.Add(_columnAttr);
        this.Columns.Add(_columnSize);
        this.Columns.Add(_columnModified);
        this.Location = new Point(left, top);
        this.Size = new Size(width, height);
        this.View = View.Details;
        this.BringToFront();

        int
        listWidth;
        listWidth = this.Width;
        // Name, Size and Modified share the full width; integer division rounds down, so a
        // 241-pixel list still gets 96, 72 and 72.
        _columnName.Width = listWidth * 40 / 100;
        _columnSize.Width = listWidth * 30 / 100;
        _columnModified.Width = listWidth * 30 / 100;
        this.FullRowSelect = true;
    }

    private
    void FillListViewPrivate(string directory)
    {
        try
        {
            // A null or empty path falls back to the root.
            if (StringUtility.IsNullOrEmpty(directory))
                directory = @"\";
            DirectoryInfo
            di;
    
            di = new DirectoryInfo(directory);
            // A missing directory shows a message and leaves the list empty; the totals are reset
            // only further down, so the status bar summary still shows the previous directory's
            // counts.
            if (!di.Exists)
            {
                ExclamationMessage("Directory " + directory + " does not exist!");
                this.Items.Clear();
                return;
            }
            if (directory == @"\")
            	// \Window always has to be the first directory to collect icons
                this.DoRecycleIcons();
            bool
            showAttrColumn,
            isWindowsDir,
            isFileEncryption,
            isQuickDir;
            showAttrColumn = this.Columns.Contains(_columnAttr);
            // Only the exact path \Windows, in any letter case, matches; it is skipped for the
            // encryption check and, with QuickWindowsDirectory on, shows no system entries.
            isWindowsDir = directory.ToUpper(CultureInfo.InvariantCulture) == @"\WINDOWS";
            isFileEncryption = !isWindowsDir;
            isQuickDir = isWindowsDir && _quickwindowsDir;
            _directorySummary = new DirectorySummary();
            this.Items.Clear();
            // This check comes after the rows are cleared and the totals reset, so choosing
            // attribute sorting leaves \Windows with an empty list and zero totals.
            if (isWindowsDir && _sortmode == FileSortingMode.ByAttributes)
            {
                ExclamationMessage(@"Sorting by attributes is not supported for the \Windows directory!");
                return;
            }

            FileSystemInfo[] allDirAndFiles = di.GetFileSystemInfos();

            // All entries are sorted before the hidden and system filters run, so the rows keep
            // the sorted order of the entries that remain.
            FileListSort.Sort(allDirAndFiles, _sortmode);
            foreach (var dirOrFile in allDirAndFiles)
            {
                if (!_showHiddenFiles && (dirOrFile.Attributes & FileAttributes.Hidden) != 0)
                    continue;
                if (isQuickDir && (dirOrFile.Attributes & FileAttributes.System) != 0)
                    continue;

                var modificationTime = dirOrFile.LastWriteTime.ToShortDateString() + " " + dirOrFile.LastWriteTime.ToShortTimeString();
                string displayedSize = string.Empty;
                long rawSize = 0L;
                // Directories fail the cast, so they keep an empty size and a raw size of 0 and
                // are counted as directories below.
                var fileInfo = dirOrFile as FileInfo;
                FileIconIndicators iconInfo = FileIconIndicators.None;
                if (fileInfo != null)
                {
                    rawSize = fileInfo.Length;
                    displayedSize = rawSize.ToString("n0", CultureInfo.CurrentUICulture);
                }
                     
                // Only entries larger than 80 bytes outside \Windows are passed to
                // CCrryyppttoo.IsEncrypted, and a directory never is because its raw size stays 0.
                var isEncrypted = isFileEncryption && rawSize > 80L && CCrryyppttoo.IsEncrypted(dirOrFile.FullName);
                if (isEncrypted) iconInfo |= FileIconIndicators.Cryptography;

                ListViewItem listItem;
                if (showAttrColumn)
                {
                    // if column attr is showned, add a representation of the file attributes to the information
                    string       
                    attributeColumn;
                    attributeColumn = string.Empty;
                    // Flags appear in the fixed order r, h, a, s and then +, so a hidden, archived
                    // and encrypted file shows ha+.
                    attributeColumn += ((dirOrFile.Attributes & FileAttributes.ReadOnly) != 0) ? "r" : string.Empty;
                    attributeColumn += ((dirOrFile.Attributes & FileAttributes.Hidden) != 0) ? "h" : string.Empty;
                    attributeColumn += ((dirOrFile.Attributes & FileAttributes.Archive) != 0) ? "a" : string.Empty;
                    attributeColumn += ((dirOrFile.Attributes & FileAttributes.System) != 0) ? "s" : string.Empty;
                    attributeColumn += isEncrypted ? "+" : string.Empty;
                    listItem = new ListViewItem(new string[] { dirOrFile.Name, attributeColumn, displayedSize, modificationTime });
                }
                else
                    listItem = new ListViewItem(new string[] { dirOrFile.Name, displayedSize, modificationTime });
                if (_iconList != null)
                    listItem.ImageIndex = _iconList.IndexOf(dirOrFile, iconInfo);
                this.Items.Add(listItem);

                // update sum
                if (fileInfo == null)
                    _directorySummary.DirectoryCount++;
                else
                {
                    _directorySummary.FileSizeSum += rawSize;
                    _directorySummary.FileCount++;
                }
            }
        }
        catch (IOException ex)
        {
            // Only IO and null-reference errors are caught and shown; rows added before the
            // failure stay, and the totals cover only those rows.
            ExclamationMessage(ex.Message);
        }
        catch (NullReferenceException ex)
        {
            // fetching information not possible
            ExclamationMessage(ex.Message);
        }
        // Reached after the loop or a caught exception, but not after the early returns for a
        // missing directory or attribute sorting in \Windows.
        if (_dumpIconCache && _iconList != null)
            _iconList.DumpCache(@"\FileIconList.txt");
    }

    /// <summary>
    /// Adds the current directory to the directory combo, if it does not already exist. Sets the current foreground text.
    /// </summary>
    private
    void AdjustCombo()
    {
        if (_comboBox == null)
            return;
        // Items.Contains compares the exact string, so paths that differ only in letter case or a
        // trailing backslash become separate history entries.
        if (!_comboBox.Items.Contains(_currentDirectory))
            _comboBox.Items.Add(_currentDirectory);
        _comboBox.Text = _currentDirectory;
    }

    private
    void SetCaptionText()
    {
        // Writes the parent's Text: Directory shows the path, and TextPlusDir joins placeholder
        // and path with a hyphen, so placeholder Files and directory \Temp give Files-\Temp. Text
        // shows only the placeholder, and Ignore leaves the caption unchanged.
        if (this.CaptionMode == ExplorerListViewCaptionMode.Directory)
            this.Parent.Text = this.CurrentDirectory;
        else if (this.CaptionMode == ExplorerListViewCaptionMode.TextPlusDir)
            this.Parent.Text = _captionTextPlaceholder + "-" + this.CurrentDirectory;
        else if (this.CaptionMode == ExplorerListViewCaptionMode.Text)
            this.Parent.Text = _captionTextPlaceholder;
        else if (this.CaptionMode == ExplorerListViewCaptionMode.Ignore)
        {
            // ignore
        }
    }

    #endregion
}
