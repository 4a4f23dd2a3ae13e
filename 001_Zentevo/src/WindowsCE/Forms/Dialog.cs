namespace Zentevo.WindowsCE.Forms;

using System;
using System.Windows.Forms;
using Zentevo.Text;
using Zentevo.WindowsCE.Runtime;

/// <summary>
/// Static helper that shows a form modally and afterwards brings the parent back to the front. Only
/// one dialog is tracked at a time, held in a static field.
/// </summary>
public sealed class Dialog
{
    private static Form _topForm;

    private Dialog()
    {
    }
    
    /// <summary>
    /// Shows the dialog without changing its caption.
    /// </summary>
    public static DialogResult Show(Control parent, Form form)
    {
        return (Show(parent, form, null, false));
    }

    /// <summary>
    /// On Pocket PC and Smartphone the dialog goes through the caption and activation handling. Any
    /// other platform gets a plain ShowDialog with none of that handling.
    /// </summary>
    public static DialogResult Show(Control parent, Form form, string captionFormat, bool setCaption)
    {
        if (Core.Platform == PlatformType.PocketPC)
            return (ShowPpcOptimized(parent, form, captionFormat, setCaption));
        else if (Core.Platform == PlatformType.SmartPhone)
            return (ShowSmpOptimized(parent, form, captionFormat, setCaption));
        else
            // fallback, may not work!
            return (form.ShowDialog());
    }

    /// <summary>
    /// Brings a form to the foreground through its native window handle. A null form is ignored.
    /// </summary>
    public static void Activate(Form form)
    {
        if (form == null)
            return;

        // http://social.msdn.microsoft.com/forums/en-US/netfxcompact/thread/28edb51d-697f-43bc-8ffb-ecb555f67410
        form.Capture = true;
        // While the form holds the mouse capture, GetCapture returns the form's own window handle.
        // That is how the handle is found here.
        IntPtr activeWindowHandle = NativeMethods.GetCapture();
        // Capture has to be released before the window is brought forward, or the form would keep
        // taking all mouse input.
        form.Capture = false;
        NativeMethods.SetForegroundWindow(activeWindowHandle);
    }

    /// <summary>
    /// Shows the form modally, lending it the caption of the parent's top-level control, and
    /// restores that caption afterwards. Only one dialog can be tracked at once because _topForm is
    /// static.
    /// </summary>
    private static DialogResult ShowWindowsMobileOptimized(Control parent, Form form, string captionFormat, bool setCaption)
    {
        Control tlc;
        // save the text to restore it later, keep the text null for topmost controls
        string caption;

        // If parent has no top-level control, the caption is empty and no caption is cleared or
        // restored.
        tlc = parent.TopLevelControl;
        caption = tlc != null ? tlc.Text : string.Empty;

        // maybe set text of dialog with the text of parents top level control w/o button control
        if (setCaption)
        {
            // temp. text
            string newCap;
            
            // If captionFormat is given, {0} is replaced with the parent caption. For example
            // "Open - {0}" with caption "Notes" gives "Open - Notes".
            newCap = StringUtility.IsNullOrEmpty(captionFormat) ? caption : string.Format(captionFormat, caption);
            form.Text = newCap;
        }
        
        // temp. clear caption text of top level control
        if (tlc is not null)
            tlc.Text = string.Empty;

        // solve core problems with WM over layering forms
        form.Activated += new EventHandler(Form_Activated);
        form.Closed += new EventHandler(Form_Closed);
        // Form_Activated hands focus back to this form whenever some other form raises Activated.
        _topForm = form;

        DialogResult dlgResult;

        // This call blocks until the dialog is closed. Form_Closed has already set _topForm to
        // null by the time it returns.
        dlgResult = form.ShowDialog();

        // tlc is the parent's form, or null when the parent has none.
        _topForm = tlc as Form;
        // Unsubscribing with a new delegate works because delegates to the same static method
        // compare equal.
        form.Activated -= new EventHandler(Form_Activated);
        form.Closed -= new EventHandler(Form_Closed);

        // restore the cached caption text of the top most control
        if (tlc is not null)
            tlc.Text = caption;

        // activate parent window after all other dialogs are closed; a control that is not a form
        // brings its form forward
        Activate((parent as Form) ?? (tlc as Form));
        return (dlgResult);
    }

    private static DialogResult ShowPpcOptimized(Control parent, Form form, string captionFormat, bool setCaption)
    {
        return (ShowWindowsMobileOptimized(parent, form, captionFormat, setCaption));
    }

    private static DialogResult ShowSmpOptimized(Control parent, Form form, string captionFormat, bool setCaption)
    {
        return (ShowWindowsMobileOptimized(parent, form, captionFormat, setCaption));
    }

    /// <summary>
    /// Fires only for forms that subscribed to this handler, that is, dialogs shown through this
    /// class.
    /// </summary>
    private static void Form_Activated(object sender, EventArgs e)
    {
        // if the windows lost the focus, give it back
        if (_topForm != null && sender != _topForm)
            Activate(_topForm);
    }

    /// <summary>
    /// Clears the tracked form so that later activations are no longer redirected.
    /// </summary>
    private static void Form_Closed(object sender, EventArgs e)
    {
        _topForm = null;
    }
}
