/*
 * Stores two layouts for each registered control and switches between them when the screen
 * orientation changes. The portrait layout is taken from the control's position and size at
 * registration; the landscape layout is passed in. ResizeAndMoveControls applies the set that
 * matches FormUtility.Orientation, and SquareScreen uses the landscape set. Nothing happens when
 * the orientation equals the one last applied.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zentevo.WindowsCE.Forms
{
	public class OrientationHelper
	{
		#region Private Struct
		private struct ControlInfo
		{
			public Control Control;
			public int LeftPortrait;
			public int TopPortrait;
			public int WidthPortrait;
			public int HeightPortrait;

			public int LeftLandscape;
			public int TopLandscape;
			public int WidthLandscape;
			public int HeightLandscape;
		}
		#endregion


		#region private variables
		private readonly ArrayList _controlInfos;
		private DisplayFormFactor _lastDisplayFormFactor;
		#endregion


		#region construction/Dispose
		public OrientationHelper()
		{
			_controlInfos = new ArrayList();
			// The cast -1 stands for "no layout applied yet", so the first call applies a layout.
			_lastDisplayFormFactor = (DisplayFormFactor)(-1);
		}
		#endregion


		#region ResizeAndMoveControls
		public void ResizeAndMoveControls()
		{
			var formFactor = FormUtility.Orientation;
			if (_lastDisplayFormFactor == formFactor) return;

			if (formFactor == DisplayFormFactor.Portrait)
			{
				foreach (ControlInfo ci in _controlInfos)
				{
					ci.Control.Location = new Point(ci.LeftPortrait, ci.TopPortrait);
					// A landscape width of -1 comes from the three-argument Add and means "move
					// only". The check reads the landscape field in both branches because that is
					// where -1 is stored.
					if (ci.WidthLandscape != -1) ci.Control.Size = new Size(ci.WidthPortrait, ci.HeightPortrait);
				}
			}
			else
			{
				foreach (ControlInfo ci in _controlInfos)
				{
					ci.Control.Location = new Point(ci.LeftLandscape, ci.TopLandscape);
					if (ci.WidthLandscape != -1) ci.Control.Size = new Size(ci.WidthLandscape, ci.HeightLandscape);
				}
			}

			_lastDisplayFormFactor = formFactor;
		}
		#endregion


		#region Add
		/// <summary>
		/// Must be called while the control is in its portrait layout, because its current bounds
		/// are recorded as the portrait values.
		/// </summary>
		public void Add(Control control, int left, int top, int width, int height)
		{
			ControlInfo ci = new ControlInfo();
			
			ci.Control = control;
			ci.LeftPortrait = control.Location.X;
			ci.TopPortrait = control.Location.Y;
			ci.WidthPortrait = control.Size.Width;
			ci.HeightPortrait = control.Size.Height;

			ci.LeftLandscape = left;
			ci.TopLandscape = top;
			ci.WidthLandscape = width;
			ci.HeightLandscape = height;
			
			_controlInfos.Add(ci);
		}

		public void Add(Control control, int left, int top)
		{
			Add(control, left, top, -1, -1);
		}

		/// <summary>
		/// Stretches the control across the screen, keeping its left offset as an equal margin on
		/// both sides, and resizes it immediately. Example: on a 240x320 portrait screen with left
		/// 8, the portrait width is 224 and the landscape width is 320 - 16 = 304.
		/// </summary>
		public void Add(Control control)
		{
			int left = control.Left;
			int landscapeWidth = (Zentevo.WindowsCE.Forms.FormUtility.Orientation == DisplayFormFactor.Portrait ? Screen.PrimaryScreen.Bounds.Height : Screen.PrimaryScreen.Bounds.Width);
			int portraitWidth = (Zentevo.WindowsCE.Forms.FormUtility.Orientation == DisplayFormFactor.Portrait ? Screen.PrimaryScreen.Bounds.Width : Screen.PrimaryScreen.Bounds.Height);

			control.Width = portraitWidth - 2 * left;
			Add(control, control.Left, control.Top, landscapeWidth - 2 * left, control.Height);
		}
		#endregion
	}
}
