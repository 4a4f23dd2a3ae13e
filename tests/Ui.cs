using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Drives a program's forms from a test: answers the modal boxes it opens and reaches its
/// private controls.
/// </summary>
static class Ui
{
    /// <summary>
    /// Runs the action; every modal box that opens meanwhile is answered, and its caption and
    /// text are returned as "caption: text", one per box.
    /// </summary>
    public static List<string> Answer(DialogResult answer, Action action)
    {
        return Drive(form => form.DialogResult = answer, action);
    }

    /// <summary>
    /// Runs the action; every modal form that opens meanwhile is handed to onModal, which must
    /// close it. Returns "caption: text" of each form, text as a message box shows it.
    /// </summary>
    public static List<string> Drive(Action<Form> onModal, Action action)
    {
        var seen = new List<string>();
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
                if (form.Modal && form.Visible && form.DialogResult == DialogResult.None)
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(form.Text + ": " + (text != null ? text.GetValue(form) : ""));
                    onModal(form);
                    return;
                }
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        return seen;
    }

    /// <summary>
    /// Types the text into the input form's box and clicks its first menu item (OK); when that
    /// leaves the form open, clicks the second (Cancel).
    /// </summary>
    public static Action<Form> Enter(string text)
    {
        return form =>
        {
            foreach (Control control in form.Controls)
                if (control is TextBox) control.Text = text;
            form.Menu.MenuItems[0].PerformClick();
            if (form.DialogResult == DialogResult.None)
                form.Menu.MenuItems[1].PerformClick();
        };
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Opens a menu item or context menu as a click does, so its Popup handler runs.</summary>
    public static void Popup(Menu menu)
    {
        menu.GetType().GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
    }
}
