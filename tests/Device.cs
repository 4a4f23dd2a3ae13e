using System;
using System.IO;
using System.Runtime.InteropServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives the test run a device state folder of its own and reads back device values that the
/// library sets.
/// </summary>
static class Device
{
    public static readonly string StateDir;

    static Device()
    {
        StateDir = NewFolder("device");
        Environment.SetEnvironmentVariable("ZENTEVO_DEVICE_DIR", StateDir);
    }

    /// <summary>Selects the device platform (null: the stand-in's default, SmartPhone).</summary>
    public static void Use(string platform = null)
    {
        Environment.SetEnvironmentVariable("ZENTEVO_PLATFORM", platform);
    }

    public static string NewFolder(string name)
    {
        string folder = Path.Combine(Path.GetTempPath(), "zentevo-" + name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [DllImport("coredll")] public static extern IntPtr GetFocus();
    [DllImport("coredll")] public static extern int GetWindowLongW(IntPtr window, int index);
    [DllImport("coredll")] public static extern IntPtr SendMessage(IntPtr window, int message, int wParam, int lParam);
    [DllImport("coredll")] public static extern int SetCursor(int cursor);
}
