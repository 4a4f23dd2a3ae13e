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

    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int open(string path, int flags, int mode);
    [DllImport("libc")] static extern int close(int fd);

    /// <summary>Runs the action and returns the "[device]" lines that the stand-ins wrote.</summary>
    public static string Capture(Action action)
    {
        string file = Path.GetTempFileName();
        int saved = dup(2), fd = open(file, 0x1 | 0x200, 0);
        dup2(fd, 2);
        close(fd);
        try { action(); }
        finally { dup2(saved, 2); close(saved); }
        return File.ReadAllText(file);
    }

    /// <summary>close(-1): leaves last error 9 behind, so a later read shows whether a call set its own.</summary>
    [DllImport("libc", EntryPoint = "close", SetLastError = true)] public static extern int FailClose(int fd);

    [DllImport("coredll", CharSet = CharSet.Unicode)] static extern int RegOpenKeyExW(uint key, string subKey, int options, int sam, out int result);
    [DllImport("coredll")] static extern int RegCloseKey(uint key);

    /// <summary>The handle the next registry open gets; it grows while a key is left open.</summary>
    public static int NextRegistryHandle()
    {
        int handle;
        RegOpenKeyExW(0x80000001, "", 0, 0, out handle);
        RegCloseKey((uint)handle);
        return handle;
    }

    [DllImport("coredll")] public static extern IntPtr GetFocus();
    [DllImport("coredll")] public static extern int GetWindowLongW(IntPtr window, int index);
    [DllImport("coredll")] public static extern IntPtr SendMessage(IntPtr window, int message, int wParam, int lParam);
    [DllImport("coredll")] public static extern int SetCursor(int cursor);
}
