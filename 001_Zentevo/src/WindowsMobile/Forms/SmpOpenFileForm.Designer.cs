using System;
using System.Windows.Forms;

namespace Zentevo.WindowsMobile.Forms 
{
    public partial class SmpOpenFileForm : System.Windows.Forms.Form
    {
        private MainMenu MainMenu;

        private MenuItem OkMenuItem;
        private MenuItem CancelMenuItem;

        private ComboBox FolderComboBox;
        private ComboBox TypeComboBox;
        private ListView FilesListView;
        private ColumnHeader FileNameColumnHeader;

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SmpOpenFileForm));
            this.MainMenu = new MainMenu();
            this.OkMenuItem = new MenuItem();
            this.CancelMenuItem = new MenuItem();
            this.FolderComboBox = new ComboBox();
            this.TypeComboBox = new ComboBox();
            this.FilesListView = new ListView();
            this.FileNameColumnHeader = new ColumnHeader();

            // MainMenu
            this.MainMenu.MenuItems.Add(this.OkMenuItem);
            this.MainMenu.MenuItems.Add(this.CancelMenuItem);

            this.OkMenuItem.Text = resources.GetString("OkMenuItem.Text");
            this.OkMenuItem.Click += new EventHandler(this.OkMenuItem_Click);
            this.CancelMenuItem.Text = resources.GetString("CancelMenuItem.Text");
            this.CancelMenuItem.Click += new EventHandler(this.CancelMenuItem_Click);

            // FolderComboBox
            this.FolderComboBox.Location = new System.Drawing.Point(1, 1);
            this.FolderComboBox.Size = new System.Drawing.Size(174, 21);

            // TypeComboBox
            this.TypeComboBox.Location = new System.Drawing.Point(1, 28);
            this.TypeComboBox.Size = new System.Drawing.Size(174, 21);

            // FilesListView
            this.FilesListView.Columns.Add(this.FileNameColumnHeader);
            this.FilesListView.Location = new System.Drawing.Point(0, 55);
            this.FilesListView.Size = new System.Drawing.Size(176, 128);
            this.FilesListView.View = View.Details;

            this.FileNameColumnHeader.Text = resources.GetString("FileNameColumnHeader.Text");
            this.FileNameColumnHeader.Width = 160;

            // Form
            this.ClientSize = new System.Drawing.Size(634, 441);
            this.Controls.Add(this.FolderComboBox);
            this.Controls.Add(this.TypeComboBox);
            this.Controls.Add(this.FilesListView);
            this.Menu = this.MainMenu;
            this.Text = resources.GetString("$this.Text");
        }
    }
}
