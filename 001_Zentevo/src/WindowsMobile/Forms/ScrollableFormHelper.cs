#region Imports

using System.Windows.Forms;

#endregion

namespace Zentevo.WindowsMobile.Forms
{
	// Helper class for adding automatic scrolling to form
	public class ScrollableFormHelper
	{
    #region Event handlers

    /// <summary>
    /// Each scroll step moves the panel up by two control heights, e.g. with 22-pixel controls
    /// value 3 puts the panel top at -132.
    /// </summary>
    void ScrollBar_ValueChanged(object sender, System.EventArgs e)
    {
      // Scroll controls
      _panel.Top = -_scrollbar.Value * (_controlHeight * 2);
      
      // Send event to registered subscribers
      if (this.ScrollPositionChanged != null)
        this.ScrollPositionChanged(sender, new System.EventArgs());
    }

    /// <summary>
    /// A control below the visible area, in panel coordinates, scrolls down one step; one above it
    /// scrolls up one step. Focus on the second or last control jumps straight to the range ends.
    /// </summary>
    void Control_GotFocus(object sender, System.EventArgs e)
    {
      Control control = (Control)sender;

      // Control below bottom of form
      if (control.Top > (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - _panel.Top))
        _scrollbar.Value = _scrollbar.Value + 1;

      // Control above top of form
      if (control.Top < -_panel.Top)
        _scrollbar.Value = _scrollbar.Value - 1;

      // Set focus to next or previous item doesn't work as first 2 and last controls are non-visible
      if (_panel.Controls[1].Focused)
        _scrollbar.Value = 0;

      if (_panel.Controls[_panel.Controls.Count - 1].Focused)
        _scrollbar.Value = _scrollbar.Maximum;
    }

    #endregion

    /// <summary>
    /// The panel's controls must already be added, since Init lays them out and -1 derives the
    /// range from their count, e.g. 20 controls give 20 / 2 - 4 = 6.
    /// </summary>
    public ScrollableFormHelper(Form form, Panel panel, VScrollBar scrollBar, int controlHeight, int nonVisibleControlCount)
    {
      _panel = panel;  // Panel which has just a few `visibles' items at a time, but contents more
      _panel.Left = 0;
      _panel.Width = form.Width - scrollBar.Width - 1;
      _scrollbar = scrollBar;  // Vertical Scrollbar
      _border = 2;
      _controlHeight = controlHeight;  // Heigt of controls in panel after first and last non-visible control

      // Number of `overscrollable' controls; that's the number of controls choosable by scrollbar -1; 
      // if value is -1 we know it equals controls in panel/2 -4 
      _nonVisibleControlCount = (nonVisibleControlCount == -1) ? 
        (_panel.Controls.Count / 2 - 4) : nonVisibleControlCount; 
      // Runs only here, so controls added to the panel later are neither positioned nor hooked for
      // focus.
      Init();
    }

    public ScrollableFormHelper(Form form, Panel panel, VScrollBar scrollBar) : this(form, panel, scrollBar, 22, -1)
    {
    }

    // Notification about changed scrollbar position
    public event System.EventHandler ScrollPositionChanged;

    #region ScrollableFormHelper member fields

    int _border;

    int _controlHeight;

    int _nonVisibleControlCount;

    Panel _panel;

    VScrollBar _scrollbar;

    #endregion

    #region Helper methods

  	/// <summary>
  	/// Clears any subscribers, then stacks controls without overlap at border plus index times
  	/// height, e.g. index 3 with height 22 sits at top 68. Labels get no GotFocus handler.
  	/// </summary>
  	void Init()
  	{
      // Removes possible event subscribers
      this.ScrollPositionChanged = null;

  		// Set Position and dimensions of scrollbar to the right of form
      _scrollbar.Left = _panel.Width + 1;
      _scrollbar.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
      _scrollbar.Value = 0;
      _scrollbar.Minimum = 0;
      _scrollbar.Maximum = _nonVisibleControlCount;
      _scrollbar.SmallChange = 1;
      _scrollbar.LargeChange = 1;
      _scrollbar.ValueChanged += new System.EventHandler(ScrollBar_ValueChanged);

      // Init controls
      int controlPosition = 0;

      foreach (Control control in _panel.Controls)
      {
        control.Left = _border;
        control.Top = _border + (controlPosition * _controlHeight); // No overlap
        control.Height = _controlHeight;
        control.Width = _panel.Width - (2 * _border) - _scrollbar.Width;

				if (control.GetType() != typeof(Label))	// No GotFocus event for labels
					control.GotFocus += new System.EventHandler(this.Control_GotFocus);
  
        // Go to next control
        controlPosition++;
      }
  	}

  	#endregion

}
}
