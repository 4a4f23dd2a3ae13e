/*
 * Provides one shared context menu with Cut, Copy, Paste, Delete and Select All for whichever
 * TextBox has focus inside a parent control. The menu is built once, from a static field
 * initializer. Init must be called with that parent before the menu can act on anything. Each time
 * the menu is about to show, the Popup handler enables or disables items from the focused box's
 * text, its ReadOnly flag and the clipboard. Each click handler looks up the focused TextBox again
 * and returns quietly if there is none, with all clipboard traffic going through TextClipboard.
 */
using System;
using System.Windows.Forms;

namespace Zentevo.WindowsCE.Forms
{
	public sealed class TextBoxMenu
	{
		/// <summary>
		/// The initializer runs while _contextMenu is still null, so CreateContextMenuOnce builds
		/// the menu. The item fields below have no initializers, which keeps the values set during
		/// that call; giving them "= null" initializers would reset them after the menu is built.
		/// </summary>
		private static ContextMenu _contextMenu = CreateContextMenuOnce();
		
		/// <summary>
		/// Stays null until Init runs. Until then every click does nothing and Popup disables every
		/// item.
		/// </summary>
		private static Control _parent;
		
		private static MenuItem _cutMenuItem;
		private static MenuItem _copyMenuItem;
		private static MenuItem _pasteMenuItem;
		private static MenuItem _deleteMenuItem;
		private static MenuItem _selectAllMenuItem;
		
		private TextBoxMenu()
		{}
		
		public static ContextMenu ContextMenu
		{
			get { return _contextMenu; }
		}
		
		public static void Init( Control parent )
		{
			_parent = parent;
		}
		
		/// <summary>
		/// Returns null both when no parent is set and when the focused control is not a TextBox,
		/// for example a button.
		/// </summary>
		private static TextBox GetTextBox()
		{
			if( _parent == null )
			{
				return null;
			}
			
			Control focusedControl = FormUtility.GetFocusedControl( _parent );
			
			if( focusedControl != null )
			{
				TextBox	textBox = focusedControl as TextBox;
				if( textBox != null )
				{
					return textBox;
				}
			}
			
			return null;
		}
		
		private static ContextMenu CreateContextMenuOnce()
		{
			if( _contextMenu != null )
			{
				return _contextMenu;
			}
			
			_contextMenu             = new ContextMenu();
			
			_cutMenuItem             = new MenuItem();
			_cutMenuItem.Text        = "Cut";
			_cutMenuItem.Click      += new EventHandler( CutMenuItem_Click );
			
			_copyMenuItem            = new MenuItem();
			_copyMenuItem.Text       = "Copy";
			_copyMenuItem.Click     += new EventHandler( CopyMenuItem_Click );
			
			_pasteMenuItem           = new MenuItem();
			_pasteMenuItem.Text      = "Paste";
			_pasteMenuItem.Click    += new EventHandler( PasteMenuItem_Click );
			
			_deleteMenuItem          = new MenuItem();
			_deleteMenuItem.Text     = "Delete";
			_deleteMenuItem.Click   += new EventHandler( DeleteMenuItem_Click );
			
			MenuItem menuItem;
			menuItem                 = new MenuItem();
			// A MenuItem whose text is "-" is drawn as a separator between the edit items and
			// Select All.
			menuItem.Text            = "-";
			
			_selectAllMenuItem       = new MenuItem();
			_selectAllMenuItem.Text  = "Select All";
			_selectAllMenuItem.Click+= new EventHandler( SelectAllMenuItem_Click );
			
			_contextMenu.MenuItems.Add( _cutMenuItem );
			_contextMenu.MenuItems.Add( _copyMenuItem );
			_contextMenu.MenuItems.Add( _pasteMenuItem );
			_contextMenu.MenuItems.Add( _deleteMenuItem );
			_contextMenu.MenuItems.Add( menuItem );
			_contextMenu.MenuItems.Add( _selectAllMenuItem );
			
			_contextMenu.Popup += new EventHandler( ContextMenu_Popup );
			
			return _contextMenu;
		}
		
		private static void CutMenuItem_Click( object sender, EventArgs e )
		{
			TextBox textBox = GetTextBox();
			if( textBox == null )
				return;
			
			// Copying must come before clearing the selection, or the cut text would be lost.
			TextClipboard.Put( textBox.SelectedText );
			textBox.SelectedText = String.Empty;
		}
		
		private static void CopyMenuItem_Click( object sender, EventArgs e )
		{
			TextBox textBox = GetTextBox();
			if( textBox == null )
				return;
			
			TextClipboard.Put( textBox.SelectedText );
		}
		
		private static void PasteMenuItem_Click( object sender, EventArgs e )
		{
			TextBox textBox = GetTextBox();
			if( textBox == null )
				return;
			
			// Replaces the current selection, or inserts at the caret when nothing is selected.
			textBox.SelectedText = TextClipboard.Get();
		}
		
		private static void DeleteMenuItem_Click( object sender, EventArgs e )
		{
			TextBox textBox = GetTextBox();
			if( textBox == null )
				return;
			
			textBox.SelectedText = String.Empty;
		}
		
		private static void SelectAllMenuItem_Click( object sender, EventArgs e )
		{
			TextBox textBox = GetTextBox();
			if( textBox == null )
				return;
			
			textBox.SelectionStart  = 0;
			textBox.SelectionLength = textBox.Text.Length;
		}
		
		private static void ContextMenu_Popup( object sender, EventArgs e )
		{
			TextBox textBox = GetTextBox();
			if( textBox == null )
			{
				_cutMenuItem      .Enabled =
				_copyMenuItem     .Enabled =
				_pasteMenuItem    .Enabled =
				_deleteMenuItem   .Enabled =
				_selectAllMenuItem.Enabled = false;
				
				return;
			}
			
			int length = textBox.Text.Length;
			// These rules depend on the total text length, not on the selection. For "abc" in an
			// editable box, Cut, Copy, Delete and Select All are enabled. An empty editable box
			// enables only Paste, and only if the clipboard holds text.
			bool enabled = (length > 0) && !textBox.ReadOnly;
			
			_cutMenuItem.Enabled     = enabled;
			_copyMenuItem.Enabled    = (length > 0);
			_pasteMenuItem.Enabled   = (TextClipboard.IsText()) && !textBox.ReadOnly;
			_deleteMenuItem.Enabled  = enabled;
			_selectAllMenuItem.Enabled = (length > 0);
		}
	}
}
