/*
 * Static layout helpers for forms. They report the screen orientation, compute a form's usable
 * rectangle, and place a vertical scroll bar along its right edge. On WindowsCENet, the menu
 * height and the system scroll bar width are taken into account.
 */
using System.Drawing;
using System.Windows.Forms;
using Zentevo.WindowsCE.Runtime;

namespace Zentevo.WindowsCE.Forms
{
	public sealed class FormUtility
	{
		#region functions
		private const int SM_CXVSCROLL = 2;

		private FormUtility() {}
		#endregion


		#region Orientation
		/// <summary>
		/// Compares the primary screen's sides: 240x320 is Portrait, 320x240 is Landscape, and
		/// equal sides give SquareScreen.
		/// </summary>
		public static DisplayFormFactor Orientation
		{
			get
			{
				var w = Screen.PrimaryScreen.Bounds.Width;
				var h = Screen.PrimaryScreen.Bounds.Height;
			
				if (h == w) return DisplayFormFactor.SquareScreen;
				return (h > w ? DisplayFormFactor.Portrait : DisplayFormFactor.Landscape);
			}
		}
		#endregion


		#region Position calculation for the controls/objects
		public static void CalculateVerticalScrollBar(Rectangle baseRect, VScrollBar verticalScrollBar)
		{
			// On other platforms the scroll bar keeps its current width.
			if (Core.Platform == PlatformType.WindowsCENet) verticalScrollBar.Width = NativeMethods.GetSystemMetrics(SM_CXVSCROLL);
			verticalScrollBar.Left = baseRect.Right - verticalScrollBar.Width + 1;
			verticalScrollBar.Top = baseRect.Top;
			verticalScrollBar.Height = baseRect.Height + 1;
		}


		/// <summary>
		/// Example on WindowsCENet: a 240x320 form with a menu and MenuHeight 26 gives top 26,
		/// width 237 and height 319 - 53 = 266.
		/// </summary>
		public static Rectangle CalculateBaseRect(Form form)
		{
			int top = 0;
			int w = form.Width - 1;
			int h = form.Height - 1;

			if (form.Menu != null && Core.Platform == PlatformType.WindowsCENet)
			{
				top += SystemInformation.MenuHeight;
				w -= 2;
				h -= 2 * SystemInformation.MenuHeight + 1;
			}

			return new Rectangle(0, top, w, h);
		}
		#endregion


		#region Misc
		/// <summary>
		/// Only direct children are checked, so a focused nested control is not found and null is
		/// returned.
		/// </summary>
		public static Control GetFocusedControl(Control form)
		{
			foreach (Control c in form.Controls)
			{
				if (c.Focused) return c;
			}

			return null;
		}
		#endregion
	}
}
