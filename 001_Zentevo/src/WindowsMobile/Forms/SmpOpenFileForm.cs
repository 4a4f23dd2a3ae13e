/*
 * Modal open-file dialog that lists the files in one folder under a chosen start directory,
 * filtered by a chosen pattern. OnLoad fills the folder combo, then the type combo, then the file
 * list, because the list reads both combo selections; later selection changes in either combo
 * refill the list. OK combines the current folder with the single selected file name into FileName
 * and closes with DialogResult.OK. Arrow keys in the list move focus between the list and the two
 * combos.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Zentevo.WindowsCE.IO;

namespace Zentevo.WindowsMobile.Forms 
{
    public partial class SmpOpenFileForm : System.Windows.Forms.Form 
    {
        // initial values
        private string _initialDirectory = SpecialFolder.GetPath(SpecialFolderType.Personal);
        /// <summary>
        /// Holds "description|pattern" pairs joined by '|', such as "Text|*.txt|All|*.*".
        /// </summary>
        private string _filterText;
        /// <summary>
        /// One-based: value 1 selects the first description, because FillTypeComboBox subtracts
        /// one.
        /// </summary>
        private int _filterIndex = 1;
        // results
        private string _fileName;
        // other
        private int _firstItemClickCount;
        /// <summary>
        /// Count repeated Up presses on the first item and Down presses on the last item; two in a
        /// row move focus away.
        /// </summary>
        private int _lastItemClickCount;

        public SmpOpenFileForm()
        {
            //
            // Windows Form Designer support
            //
            InitializeComponent();

            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SmpOpenFileForm));
            // The resource default is set after the field initializers, so a caller must set
            // Filter after construction to replace it.
            _filterText = resources.GetString("FilterText");

            this.FolderComboBox.Width = this.Width;
            this.TypeComboBox.Width = this.Width;
            this.FilesListView.Width = this.Width;
            // Simplifies to Height minus Top, stretching the list to the form's bottom edge; with
            // Top 55 and Height 300 the list becomes 245 high.
            this.FilesListView.Height = this.FilesListView.Height + (this.Height - this.FilesListView.Height - this.FilesListView.Top);
        }

        #region Public Properties

        // initial values
        public string InitialDirectory
        {
            get { return _initialDirectory; }
            set { _initialDirectory = value; }
        }
        public string Filter
        {
            get { return _filterText; }
            set { _filterText = value; }
        }
        public int FilterIndex
        {
            get { return _filterIndex; }
            set { _filterIndex = value; }
        }

        // results
        public string FileName
        {
            get { return _fileName; }
        }

        #endregion

        protected override void OnLoad(EventArgs e) 
        {
        	base.OnLoad (e);
        	
            FillDirectoriesComboBox();
            FillTypeComboBox();
            FillFilesListView();

            // Handlers are attached after the initial fill so setting the first selections does
            // not refill the list again.
            this.FolderComboBox.SelectedValueChanged += new EventHandler(this.FolderComboBox_SelectedValueChanged);
            this.TypeComboBox.SelectedValueChanged += new EventHandler(this.TypeComboBox_SelectedValueChanged);
            this.FilesListView.KeyUp += new KeyEventHandler(this.FilesListView_KeyUp);

            this.FilesListView.Focus();
        }

        #region ComboBox and ListView

        private void FillDirectoriesComboBox() 
        {
            // A missing start directory falls back to the root separator.
            if (!System.IO.Directory.Exists(_initialDirectory))
                _initialDirectory = System.IO.Path.DirectorySeparatorChar.ToString();
                
            string[] fileEntries = System.IO.Directory.GetDirectories(_initialDirectory);
            System.Array.Sort(fileEntries);
            foreach (string fileName in fileEntries) {
                // Keeps only the subfolder name: for "\My Documents\Work" under "\My Documents",
                // the substring "\Work" loses its separator and becomes "Work".
                string directory = fileName.Substring (_initialDirectory.Length).Replace (System.IO.Path.DirectorySeparatorChar.ToString (), string.Empty);
                this.FolderComboBox.Items.Add(directory);
            }   
            // With no subfolders nothing is selected, and GetCurrentDirectory then uses the start
            // directory itself.
            if (this.FolderComboBox.Items.Count > 0)
                this.FolderComboBox.SelectedIndex = 0;
        }

        private void FillTypeComboBox()
        {
            string[] items = _filterText.Split ('|');
            // An odd part count means a description without a pattern, so the filter is rejected.
            if (items.Length % 2 != 0)
                throw new ArgumentException ("Invalid Filter: " + _filterText);
            for (int i = 0; i < items.Length; i += 2)
                this.TypeComboBox.Items.Add(items[i]);
            this.TypeComboBox.SelectedIndex = _filterIndex - 1;
        }

        private void FillFilesListView()
        {
            this.FilesListView.Items.Clear();
            // Entries are full paths sorted by path, but only the bare file names are shown.
            string[] fileEntries = System.IO.Directory.GetFiles (GetCurrentDirectory (), GetCurrentFilter ());
            System.Array.Sort (fileEntries);
            foreach (string fileName in fileEntries) {
                FileInfo fileInfo = new FileInfo (fileName);
                this.FilesListView.Items.Add (new ListViewItem (fileInfo.Name));
            }
        }

        private string GetCurrentDirectory()
        {
            if (this.FolderComboBox.SelectedItem == null)
                return _initialDirectory;
            else
                return Path.Combine (_initialDirectory, this.FolderComboBox.SelectedItem.ToString ());
        }

        private string GetCurrentFilter()
        {
            // Patterns sit at odd positions: selection 1 in "Text|*.txt|All|*.*" gives index 3,
            // "*.*".
            return _filterText.Split ('|')[2 * this.TypeComboBox.SelectedIndex + 1];
        }

        private string GetCurrentFile()
        {
            // Yields null unless exactly one item is selected.
            int selectedIndex = (this.FilesListView.SelectedIndices.Count == 1) ? this.FilesListView.SelectedIndices[0] : -1;
            return (selectedIndex != -1) ? this.FilesListView.Items[selectedIndex].Text : null;
        }

        #endregion

        #region EventHandler

        private void FolderComboBox_SelectedValueChanged (object sender, EventArgs e) {
            FillFilesListView ();
        }

        private void TypeComboBox_SelectedValueChanged (object sender, EventArgs e) {
            FillFilesListView ();
        }

        private void OkMenuItem_Click(object sender, EventArgs e) {
            string file = GetCurrentFile ();
            if (file != null) {
                // Without a selected file, OK does nothing and the dialog stays open.
                _fileName = Path.Combine (GetCurrentDirectory (), file);
                this.DialogResult = DialogResult.OK;
            }
        }

        private void CancelMenuItem_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        private void FilesListView_KeyUp (object sender, KeyEventArgs e) {
            // An empty list hands focus straight back to the folder combo.
            if (this.FilesListView.FocusedItem == null) 
                this.FolderComboBox.Focus ();
            else if (e.KeyCode == Keys.Left)
                this.FolderComboBox.Focus ();
            else if (e.KeyCode == Keys.Right)
                this.TypeComboBox.Focus ();
            else if (e.KeyCode == Keys.Up && (this.FilesListView.FocusedItem.Index == 0)) {
            	// The first Up on the top item only counts; the second moves focus to the type
            	// combo and resets the count.
            	this._firstItemClickCount++;
            	if (this._firstItemClickCount == 2) {
            		this._firstItemClickCount = 0;
					this.TypeComboBox.Focus ();
                }
            }
            else if (e.KeyCode == Keys.Down && this.FilesListView.FocusedItem.Index == this.FilesListView.Items.Count - 1) {
            	// Mirrors the Up case: a second Down on the last item wraps focus to the folder
            	// combo.
            	this._lastItemClickCount++;
            	if (this._lastItemClickCount == 2) {
            		this._lastItemClickCount = 0;
	                this.FolderComboBox.Focus ();
                }
        	}
            else {
                // Any other key starts the count for the first and last item again.
                this._firstItemClickCount = 0;
                this._lastItemClickCount = 0;
            }
        }

        #endregion
    }
}
