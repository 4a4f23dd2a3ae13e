/*
 * Adds file-manager commands to the base list view: opening and entering items, going up a
 * directory, refreshing, deleting, cut/copy and paste, pasting shortcuts, renaming and creating
 * directories. Most commands branch on MultipleSelection into a single-selection (Ss) or
 * multi-selection (Ms) helper. The clipboard is either InternalClipboardStore or the system text
 * clipboard, chosen by InternalClipboard. It holds one full path, or one path per CRLF-ended line.
 * _cutOperation carries the cut-or-copy choice from DoCopyToClipboard to the paste helpers, which
 * move instead of copy while it is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Zentevo.IO;
using Zentevo.Text;
using Zentevo.WindowsCE.IO;
using Zentevo.WindowsCE.Win32;
using Directory = Zentevo.IO.Directory;
using File = Zentevo.WindowsCE.IO.File;
using Shortcut = Zentevo.WindowsCE.IO.Shortcut;

namespace Zentevo.WindowsCE.Forms
{
	public class ExplorerListView : ExplorerListViewBase
	{
		#region Private Fields
		/// <summary>
		/// Set by DoCopyToClipboard(false) and read on every paste. It stays set across pastes
		/// until EndCutOperation clears it after at least one item was pasted.
		/// </summary>
		private bool _cutOperation;
		#endregion


		#region Construction
		public ExplorerListView(Control parent, int left, int top, int width, int height) : base(parent, left, top, width, height)
		{
		}

		public ExplorerListView(Control parent, int left, int top, int width, int height, StatusBar statusBar, ComboBox comboBox, string captionTextPlaceholder) : base(parent, left, top, width, height, statusBar, comboBox, captionTextPlaceholder)
		{
		}
		#endregion


		#region ItemAction
		/// <summary>
		/// When itemFullPath is true, item is a name relative to CurrentDirectory; otherwise it is
		/// used as the path as given. Directories are entered. Other files must pass CanExecuteItem
		/// and are opened through the shell. A .lnk file is resolved to its target: a directory
		/// target becomes the new CurrentDirectory, and any other target is opened.
		/// </summary>
		public void DoItemAction(string item, bool itemFullPath)
		{
			if (StringUtility.IsNullOrEmpty(item)) return;

			try
			{
				// Example: CurrentDirectory "\Temp" with item "a.txt" gives "\Temp\a.txt", which
				// is then passed through Directory.AdjustPath.
				string fullName = (itemFullPath ? Directory.AdjustPath(CurrentDirectory + @"\" + item) : item);
				DirectoryInfo directoryInfo = new DirectoryInfo(fullName);
				if (directoryInfo.Exists) CurrentDirectory = Directory.ChangeTo(CurrentDirectory, item);
				else
				{
					// CanExecuteItem has already shown its own message, so the method just
					// returns.
					if (CanExecuteItem(fullName) == false) return;

					FileInfo fileInfo = new FileInfo(fullName);
					// The extension is upper-cased with the invariant culture, so ".lnk" and
					// ".LNK" both take the shortcut branch.
					if (fileInfo.Extension.ToUpper(CultureInfo.InvariantCulture) != ".LNK") Shell.OpenFileItem(fullName);
					else
					{
						string shortcutTarget = Shortcut.GetTarget(fullName);
						// Shell.OpenFileItem returning 0 is treated as failure for shortcut
						// targets only. The plain-file branch above ignores its result.
						if (Directory.IsDirectory(shortcutTarget)) CurrentDirectory = shortcutTarget;
						else if (Shell.OpenFileItem(shortcutTarget) == 0) ExclamationMessage("Execution error.");
					}
				}
			}
			catch (IOException ex)
			{
				ExclamationMessage(ex.Message);
			}
		}
		#endregion


		#region DoChangeDirectoryUp
		/// <summary>
		/// The root "\" has no parent, so the directory stays unchanged there.
		/// </summary>
		public void DoChangeDirectoryUp()
		{
			// do not call from constructor, since the object is not
			// fully initialized!
			if (CurrentDirectory != @"\") CurrentDirectory = Directory.ChangeTo(CurrentDirectory, "..");
		}
		#endregion


		#region DoRefreshAll
		public void DoRefreshAll()
		{
			// Assigns CurrentDirectory to itself. Any reload comes entirely from what the base
			// class setter does on assignment.
			CurrentDirectory = CurrentDirectory;
		}
		#endregion


		#region DoRefreshSelected
		/// <summary>
		/// Re-reads each selected file from disk and rewrites its optional attribute column, its
		/// icon, its size and its date. Directories are skipped because FileInfo.Exists is false
		/// for them. Rows with only one sub-item are skipped as well.
		/// </summary>
		public void DoRefreshSelected()
		{
			int count = base.SelectedIndices.Count;
			string itemName = string.Empty;
			// The root maps to an empty prefix, so names join as "\name" rather than "\\name".
			string currentDir = (CurrentDirectory == @"\" ? string.Empty : CurrentDirectory);

			try
			{
				// loop through the selected items
				for (int i = 0; i < count; i++)
				{
					// sub points at the next column to fill; column 0 is the name. With the
					// attribute column, attributes go to 1, size to 2 and date to 3. Without it,
					// size goes to 1 and date to 2.
					int sub = 1;
					ListViewItem item = base.Items[SelectedIndices[i]];
					itemName = currentDir + @"\" + item.Text;
					FileInfo fileInfo = new FileInfo(itemName);
					FileIconIndicators indicators = FileIconIndicators.None;

					if (!fileInfo.Exists || item.SubItems.Count == 1)
					{
						continue;
					}

					// Files of 80 bytes or fewer are not passed to the encryption check and count
					// as not encrypted.
					bool ccrryyppttoo = ((fileInfo.Length > 80) ? Cryptography.CCrryyppttoo.IsEncrypted(itemName) : false);

					if (ShowAttributeColumn)
					{
						// the attribute column contains attributes for 'readonly', 'hidden', 'archiv', 'system' and 'encrypted'
						string attributes = string.Empty;
						// Example: a read-only, archived, encrypted file shows "ra+".
						attributes += ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0 ? "r" : string.Empty);
						attributes += ((fileInfo.Attributes & FileAttributes.Hidden) != 0 ? "h" : string.Empty);
						attributes += ((fileInfo.Attributes & FileAttributes.Archive) != 0 ? "a" : string.Empty);
						attributes += ((fileInfo.Attributes & FileAttributes.System) != 0 ? "s" : string.Empty);
						attributes += (ccrryyppttoo ? "+" : string.Empty);
						item.SubItems[sub++].Text = attributes;
					}

					if (ccrryyppttoo) indicators |= FileIconIndicators.Cryptography;
					// With no IconList the existing image index is kept.
					if (IconList != null) item.ImageIndex = IconList.IndexOf(fileInfo, indicators);
					// "n0" adds group separators and no decimals, for example 1234567 becomes
					// "1,234,567" under an en-US UI culture.
					item.SubItems[sub++].Text = fileInfo.Length.ToString("n0", CultureInfo.CurrentUICulture);
					item.SubItems[sub].Text = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToShortTimeString();
				}
			}
			catch (IOException ex)
			{
				// The first IOException ends the loop, so rows after the failing one keep their
				// old values. The status summary below is still refreshed.
				ExclamationMessage(itemName + ": " + ex.Message);
			}

			// refresh summary
			SetStatusBarSummaryText();
		}
		#endregion


		#region DoResetClipboard
		/// <summary>
		/// Both stores are cleared whichever one InternalClipboard currently selects.
		/// </summary>
		public void DoResetClipboard()
		{
			this.InternalClipboardStore = string.Empty;
			TextClipboard.Put(string.Empty);
		}
		#endregion


		#region DoDeleteAction
		public void DoDeleteAction()
		{
			if (this.MultipleSelection) DoDeleteActionMs();
			else DoDeleteActionSs();
		}
		#endregion


		#region DoCopyToClipboard
		/// <summary>
		/// copy == false marks a cut, so the next paste moves the items.
		/// </summary>
		public void DoCopyToClipboard(bool copy)
		{
			_cutOperation = !copy;

			if (this.MultipleSelection) DoCopyToClipboardMs();
			else DoCopyToClipboardSs();
		}
		#endregion


		#region DoPasteShortcut
		/// <summary>
		/// Splitting on both CR and LF leaves empty strings between CRLF pairs; those are skipped.
		/// Each path gets "Shortcut to &lt;name&gt;.lnk" in the current directory, for example
		/// "\Docs\a.txt" gives "Shortcut to a.txt.lnk". A row is added only when creation succeeds.
		/// _cutOperation is neither read nor cleared here.
		/// </summary>
		public void DoPasteShortcut()
		{
			string clipboardContent = (this.InternalClipboard ? InternalClipboardStore : TextClipboard.Get());

			if (StringUtility.IsNullOrEmpty(clipboardContent)) return;

			string[] clipboardLines = clipboardContent.Split('\r', '\n');
			foreach (string clipboardLine in clipboardLines)
			{
				if (!StringUtility.IsNullOrEmpty(clipboardLine))
				{
					string shortcutPathName = "Shortcut to " + File.GetNameWithoutPath(clipboardLine) + ".lnk";
					if (Shortcut.CreateShortcut(clipboardLine, Directory.AdjustPath(CurrentDirectory + @"\" + shortcutPathName))) InsertItem(shortcutPathName, false);
				}
			}
		}
		#endregion


		#region DoPasteFileOrDirectory
		public void DoPasteFileOrDirectory()
		{
			WaitCursor.Show();

			if (MultipleSelection) DoPasteFileOrDirectoryMs();
			else DoPasteFileOrDirectorySs();

			WaitCursor.Hide();
			// The helpers leave per-item progress text in the status bar, so it is cleared at the
			// end.
			SetStatusBarText(string.Empty);
		}
		#endregion


		#region DoRenameAction
		public void DoRenameAction()
		{
			// The dialog is prefilled with CurrentListViewItem, while the rename source is
			// CurrentItem. The target is the typed name inside CurrentDirectory.
			string oldName = this.CurrentListViewItem;

			if (StringUtility.IsNullOrEmpty(oldName)) return;

			InputDialog inputDialog = new InputDialog("Rename", "New name:", InputDialogStyles.MandatoryValue | InputDialogStyles.CenterDialog | InputDialogStyles.FileNameCharsOnly);

			if (inputDialog.ShowDialog(oldName) == DialogResult.OK)
			{
				// Only when the rename succeeds is the row text changed and the row refreshed from
				// disk.
				if (File.Rename(CurrentItem, Directory.AdjustPath(CurrentDirectory + @"\" + inputDialog.TextValue), true, "Rename failed"))
				{
					int index = this.CurrentSelectedItemIndex;
					base.Items[index].Text = inputDialog.TextValue;

					// refresh summary (maybe statistics changed?)
					SetStatusBarSummaryText();

					// refresh item in list view ...
					DoRefreshSelected();
				}
			}
		}
		#endregion


		#region DoNewDirectoryAction
		/// <summary>
		/// The typed name is created under CurrentDirectory. A row is inserted only if
		/// CreateSubdirectory did not throw an IOException.
		/// </summary>
		public void DoNewDirectoryAction()
		{
			InputDialog inputDialog = new InputDialog("Create directory", "Name:", InputDialogStyles.MandatoryValue | InputDialogStyles.CenterDialog | InputDialogStyles.FileNameCharsOnly);

			if (inputDialog.ShowDialog() == DialogResult.OK)
			{
				DirectoryInfo newDirectoryInfo = new DirectoryInfo(CurrentDirectory);

				try
				{
					newDirectoryInfo.CreateSubdirectory(inputDialog.TextValue);
					InsertItem(inputDialog.TextValue, false);
				}
				catch (IOException ex)
				{
					ExclamationMessage(ex.Message);
				}
			}
		}
		#endregion


		#region Helpers
		/// <summary>
		/// Rejects missing files and files that the encryption check reports as encrypted, showing
		/// a different message for each. Unlike DoRefreshSelected, this check applies no size
		/// threshold.
		/// </summary>
		static bool CanExecuteItem(string item)
		{
			if (!System.IO.File.Exists(item))
			{
				ExclamationMessage("File not found.");
				return false;
			}

			if (Cryptography.CCrryyppttoo.IsEncrypted(item))
			{
				ExclamationMessage("File is encrypted.");
				return false;
			}

			return true;
		}
		#endregion


		#region Helpers (DoPasteFileOrDirectory)
		/// <summary>
		/// The target is CurrentDirectory plus the source's file name. The "same place" test
		/// upper-cases both paths, so it ignores case. A cut onto itself is refused. A copy onto
		/// itself is renamed, for example copying "\Temp\a.txt" while in "\Temp" gives "\Temp\Copy
		/// of a.txt". Returns false when Move or Copy fails; showerr is passed on to them.
		/// </summary>
		private bool DoPasteFileOrDirectory(string name, bool showerr)
		{
			string newName = CurrentDirectory + @"\" + Zentevo.WindowsCE.IO.File.GetNameWithoutPath(name);
			newName = Zentevo.IO.Directory.AdjustPath(newName);

			bool isSameName = (newName.ToUpper(CultureInfo.CurrentUICulture) == name.ToUpper(CultureInfo.CurrentUICulture));

			if (_cutOperation)
			{
				if (isSameName)
				{
					// This message appears even when showerr is false.
					ExclamationMessage("Source and destination are the same!");
					return false;
				}

				if (Zentevo.WindowsCE.IO.File.Move(name, newName, showerr, "Cut/Paste Error"))
				{
					// Here InsertItem gets the full target path with true, whereas other callers
					// pass a bare name with false.
					InsertItem(newName, true);
				}
				else
				{
					return false;
				}
			}
			else
			{
				if (isSameName)
				{
					newName = Directory.AdjustPath(CurrentDirectory + @"\Copy of " + Zentevo.WindowsCE.IO.File.GetNameWithoutPath(newName));
				}

				if (Zentevo.WindowsCE.IO.File.Copy(name, newName, showerr, "Copy/Paste Error"))
					InsertItem(newName, true);
				else
					return false;
			}

			return true;
		}
		#endregion


		#region DoPasteFileOrDirectory Helpers
		/// <summary>
		/// The whole clipboard text is used as a single source path, without splitting into lines.
		/// </summary>
		private void DoPasteFileOrDirectorySs()
		{
			string clipboardContent = (this.InternalClipboard ? InternalClipboardStore : TextClipboard.Get());

			if (StringUtility.IsNullOrEmpty(clipboardContent)) return;

			SetStatusBarText("Paste '" + Zentevo.WindowsCE.IO.File.GetNameWithoutPath(clipboardContent) + "'...");
			// A cut ends only after a successful paste. A failed move keeps the clipboard so the
			// paste can be retried.
			if (DoPasteFileOrDirectory(clipboardContent, true)) EndCutOperation();
		}
		#endregion


		#region DoPasteFileOrDirectory Helpers
		/// <summary>
		/// CRLF is normalized to LF and trailing line ends are trimmed, so a list ending in "\r\n"
		/// yields no empty last entry. Example: "\A\x\r\n\A\y\r\n" gives two items, shown as "Paste
		/// (1/2) 'x'..." and then "Paste (2/2) 'y'...".
		/// </summary>
		private void DoPasteFileOrDirectoryMs()
		{
			string clipboardContent = (this.InternalClipboard ? InternalClipboardStore : TextClipboard.Get());

			if (StringUtility.IsNullOrEmpty(clipboardContent)) return;

			clipboardContent = clipboardContent.Replace("\r\n", "\n");
			string[] fileOrDirectoryNames = clipboardContent.TrimEnd('\n').Split('\n');
			bool showerr = true;
			bool pasted = false;
			int count = 0;

			foreach (string fileOrDirectoryName in fileOrDirectoryNames)
			{
				string messageText = string.Format(CultureInfo.CurrentUICulture, "Paste ({0}/{1}) '" + Zentevo.WindowsCE.IO.File.GetNameWithoutPath(fileOrDirectoryName) + "'...", ++count, fileOrDirectoryNames.Length);
				SetStatusBarText(messageText);

				// After a failure, Yes keeps prompting on later failures, No silences later error
				// dialogs while continuing, and Cancel stops the loop. Items already pasted stay
				// where they are.
				if (DoPasteFileOrDirectory(fileOrDirectoryName, showerr)) pasted = true;
				else
				{
					if (showerr)
					{
						DialogResult dr = MessageBox.Show("There was an error with '" + Zentevo.WindowsCE.IO.File.GetNameWithoutPath(fileOrDirectoryName) + "'.\r\nYes = Ignore\r\nNo = Ignore and continue without further warnings\r\nCancel = Stop pasting file(s)", "Paste Operation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
						if (dr == DialogResult.Cancel) break;
						if (dr == DialogResult.No) showerr = false;
					}
				}
			}

			// One success is enough: a partly completed cut still clears the clipboard and returns
			// to copy mode.
			if (pasted) EndCutOperation();
		}

		/// <summary>
		/// Once cut items have been moved, the clipboard is cleared and the next paste copies again.
		/// </summary>
		private void EndCutOperation()
		{
			// A copy leaves the clipboard intact, so the same content can be pasted again.
			if (!_cutOperation) return;
			DoResetClipboard();
			_cutOperation = false;
		}
		#endregion


		#region DoDeleteAction Helpers
		/// <summary>
		/// After confirmation, a file is deleted directly. A directory gets a second prompt: Yes
		/// deletes recursively, No attempts a non-recursive delete, and Cancel aborts. A
		/// non-recursive delete of a non-empty directory throws an IOException, which is shown
		/// below. On success only the selected row is removed; the list is not reloaded.
		/// </summary>
		private void DoDeleteActionSs()
		{
			if (StringUtility.IsNullOrEmpty(CurrentItem)) return;
			DialogResult dr = MessageBox.Show("Really delete " + CurrentItem + "?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

			if (dr == DialogResult.Yes)
			{
				try
				{
					if (!Directory.IsDirectory(CurrentItem)) System.IO.File.Delete(CurrentItem);
					else
					{
						DirectoryInfo directoryInfo = new DirectoryInfo(CurrentItem);
						DialogResult drr = MessageBox.Show("Delete subdirectories and files?", "Delete Directory", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
						if (drr == DialogResult.Cancel) return;
						directoryInfo.Delete(drr == DialogResult.Yes);
					}

					var index = this.CurrentSelectedItemIndex;
					base.Items.RemoveAt(index);
					SetStatusBarText(string.Empty);
					this.Refresh();
				}
				catch (IOException ex)
				{
					ExclamationMessage(ex.Message);
				}
			}
		}

		/// <summary>
		/// With no selection nothing happens, and a single selection uses the single-item path with
		/// its own prompts. Otherwise one confirmation covers all items, and directories are
		/// deleted recursively without a further prompt. The first IOException stops the loop.
		/// FillListView then reloads the list either way, so partial deletions show up.
		/// </summary>
		private void DoDeleteActionMs()
		{
			int count = base.SelectedIndices.Count;
			if (count == 0) return;
			else if (count == 1) DoDeleteActionSs();
			else
			{
				DialogResult dr = MessageBox.Show("Really delete " + count + " files?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (dr == DialogResult.No) return;

				string itemName = string.Empty;
				string currentDir = (this.CurrentDirectory == @"\" ? string.Empty : this.CurrentDirectory);

				try
				{
					// loop through the selected items
					for (int i = 0; i < count; i++)
					{
						itemName = currentDir + @"\" + base.Items[SelectedIndices[i]].Text;

						if (!Directory.IsDirectory(itemName))
						{
							System.IO.File.Delete(itemName);
						}
						else
						{
							DirectoryInfo directoryInfo = new DirectoryInfo(itemName);
							directoryInfo.Delete(true);
						}
					}
				}
				catch (IOException ex)
				{
					ExclamationMessage(itemName + ": " + ex.Message);
				}

				FillListView();
			}
		}
		#endregion


		#region DoCopyToClipboard Helpers
		/// <summary>
		/// The single path is stored without a line ending.
		/// </summary>
		private void DoCopyToClipboardSs()
		{
			if (this.InternalClipboard)
				InternalClipboardStore = CurrentItem;
			else
				TextClipboard.Put(CurrentItem);
		}
		#endregion


		#region DoCopyToClipboard Helpers
		/// <summary>
		/// Every selected row becomes one full path followed by CRLF, including the last one.
		/// Example: in "\Temp" with a.txt and b.txt selected, the content is
		/// "\Temp\a.txt\r\n\Temp\b.txt\r\n". At the root the paths come out as "\a.txt".
		/// </summary>
		private void DoCopyToClipboardMs()
		{
			string clipboardContent = string.Empty;

			// get number of items in table
			int count = base.SelectedIndices.Count;
			string currentDir = (CurrentDirectory == @"\" ? string.Empty : CurrentDirectory);

			// loop through the selected items
			for (int i = 0; i < count; i++)
			{
				clipboardContent += currentDir + @"\" + base.Items[SelectedIndices[i]].Text;
				clipboardContent += "\r\n";
			}

			if (this.InternalClipboard)
				InternalClipboardStore = clipboardContent;
			else
				TextClipboard.Put(clipboardContent);
		}
		#endregion
	}
}
