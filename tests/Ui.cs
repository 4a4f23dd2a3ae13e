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
        var seen = new List<string>();
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms)
                if (form.Modal && form.Visible && form.DialogResult == DialogResult.None)
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(form.Text + ": " + (text != null ? text.GetValue(form) : ""));
                    form.DialogResult = answer;
                    return;
                }
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        return seen;
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Opens a menu as a click on it does, so its Popup handler runs.</summary>
    public static void Popup(MenuItem menu)
    {
        typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
    }
}
