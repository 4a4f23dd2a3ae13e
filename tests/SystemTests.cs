/*
 * Tests the Windows CE helper library: file and shortcut helpers, special and storage folders, the
 * text clipboard, platform and device-id detection, process start, help, sound, the wait cursor,
 * and list-view and form layout helpers. A test prepares state first, through registry values
 * written by WriteLocalMachine, files in a folder from Device.NewFolder, an environment variable
 * or the static DeviceId.DeviceIdFileName. It then checks the library's results or the "[device]"
 * log lines that Device.Capture returns. Tests that switch the platform with Device.Use(name)
 * switch it back in a finally block, because other tests expect the default platform.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zentevo.WindowsCE;
using Zentevo.WindowsCE.IO;
using Zentevo.WindowsCE.Media;
using Zentevo.WindowsCE.Win32;
using CeFile = Zentevo.WindowsCE.IO.File;
using Shortcut = Zentevo.WindowsCE.IO.Shortcut;
using Help = Zentevo.WindowsCE.Help;

public class SystemTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the parameterless Device.Use() runs before
    /// every test; the finally blocks use the same call to restore the default platform, which
    /// L7_CoreAndDeviceId expects to be SmartPhone.
    /// </summary>
    public SystemTests() { Device.Use(); }

    /// <summary>
    /// Writes one string value into the local-machine hive through the library's Registry class in
    /// Write mode, so a test can create the registry entries that the code under test reads back.
    /// </summary>
    static void WriteLocalMachine(string section, string name, string value)
    {
        var registry = new Registry { Location = RegistryHiveKey.LocalMachine, Section = section, Mode = RegistryMode.Write };
        registry.Transfer(name, ref value, "");
    }

    [Fact]
    public void L4_FilesAndShortcuts()
    {
        string folder = Device.NewFolder("files");
        string a = Path.Combine(folder, "a.txt"), b = Path.Combine(folder, "b.txt"), c = Path.Combine(folder, "c.txt");
        System.IO.File.WriteAllText(a, "content");
        // With overwrite false, the first Copy succeeds because b.txt is absent, and the second
        // fails because b.txt now exists; the outcome comes back as a boolean, not an exception.
        Assert.True(CeFile.Copy(a, b, false, "Error"));
        Assert.False(CeFile.Copy(a, b, false, "Error"));
        // Rename moves b.txt to c.txt and Move then moves c.txt to d.txt, so c.txt no longer
        // exists and the second Move returns false.
        Assert.True(CeFile.Rename(b, c, false, "Error"));
        Assert.True(CeFile.Move(c, Path.Combine(folder, "d.txt"), false, "Error"));
        Assert.False(CeFile.Move(c, b, false, "Error"));
        // Directory.GetFiles gives no order guarantee, so the names are sorted before comparing;
        // only a.txt and d.txt remain after the copy, rename and move steps.
        string[] names = Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName);
        Array.Sort(names);
        Assert.Equal(new[] { "a.txt", "d.txt" }, names);
        // GetNameWithoutPath keeps every dot after the last backslash, GetExtension takes only the
        // text after the last dot, and a name with no dot gives an empty extension rather than
        // null.
        Assert.Equal("a.b.wav", CeFile.GetNameWithoutPath(@"\My Documents\a.b.wav"));
        Assert.Equal("wav", CeFile.GetExtension("a.b.wav"));
        Assert.Equal("", CeFile.GetExtension("noext"));
        Assert.False(CeFile.IsReadOnlyMemory(a));

        // The order matters: \Flash is not a device-specific store until the FlshDrv FolderName
        // value names "Flash"; after that, paths under \Flash count and paths under other roots do
        // not.
        Assert.False(CeFile.DeviceSpecificFileStore(@"\Flash\x"));
        WriteLocalMachine(@"Drivers\BuiltIn\FlshDrv", "FolderName", "Flash");
        Assert.Equal("Flash", StorageFolder.FlashDriveFolder());
        Assert.True(CeFile.DeviceSpecificFileStore(@"\Flash\x"));
        Assert.False(CeFile.DeviceSpecificFileStore(@"\Other\x"));

        string link = Path.Combine(folder, "prog.lnk");
        // The round trip shows that a target path containing a space is stored and read back
        // whole.
        Assert.True(Shortcut.CreateShortcut(@"\Program Files\my app.exe", link));
        Assert.Equal(@"\Program Files\my app.exe", Shortcut.GetTarget(link));
        // In hand-written shortcut text, GetTarget returns the part after '#' only up to the first
        // space, so "-x?param" is dropped.
        System.IO.File.WriteAllText(link, @"22#\Windows\calc.exe -x?param");
        Assert.Equal(@"\Windows\calc.exe", Shortcut.GetTarget(link));
        // A target starting with ':' is resolved through value "1" of the matching key under
        // Shell\Rai; the ":NONE" case below shows that, without such a key, the name comes back
        // unchanged.
        System.IO.File.WriteAllText(link, "5#:MSCALC");
        WriteLocalMachine(@"SOFTWARE\Microsoft\Shell\Rai\:MSCALC", "1", @"\Windows\calc.exe");
        Assert.Equal(@"\Windows\calc.exe", Shortcut.GetTarget(link));
        System.IO.File.WriteAllText(link, "5#:NONE");
        Assert.Equal(":NONE", Shortcut.GetTarget(link));
        string url = Path.Combine(folder, "site.url");
        System.IO.File.WriteAllText(url, "[InternetShortcut]\nURL=http://example.org/\n");
        Assert.Equal("http://example.org/", Shortcut.GetTargetWebAddress(url));
        // A blank line between the [InternetShortcut] header and the URL line makes
        // GetTargetWebAddress return an empty string instead of the address.
        System.IO.File.WriteAllText(url, "[InternetShortcut]\n\nURL=http://example.org/\n");
        Assert.Equal("", Shortcut.GetTargetWebAddress(url));
        // CreateShortcut reports failure with false when the link's parent folder does not exist.
        Assert.False(Shortcut.CreateShortcut("x", Path.Combine(folder, "no such folder", "x.lnk")));
    }

    [Fact]
    public void L5_SpecialAndStorageFolders()
    {
        Assert.Equal(@"\My Documents", SpecialFolder.GetPath(SpecialFolderType.Personal));
        Assert.Equal(@"\Windows", SpecialFolder.GetPath(SpecialFolderType.Windows));
        Assert.Equal(@"\Program Files", SpecialFolder.GetPath(SpecialFolderType.ProgramFiles));
        // The value 0x30 is not one of the named types used above, and GetPath returns the root
        // "\" for it.
        Assert.Equal(@"\", SpecialFolder.GetPath((SpecialFolderType)0x30));
        // CompactFlashFolder returns the Folder value written under the ATADisk key; no storage
        // cards are reported in this setup.
        WriteLocalMachine(@"Drivers\PCMCIA\ATADisk", "Folder", "CF Card");
        Assert.Equal("CF Card", StorageFolder.CompactFlashFolder());
        Assert.Empty(StorageFolder.GetStorageCardNames());
    }

    [Fact]
    public void L6_TextClipboard()
    {
        // Non-ASCII text survives the round trip, and the two Get calls show that reading leaves
        // the text on the clipboard.
        TextClipboard.Put("Grüß Gott");
        Assert.True(TextClipboard.IsText());
        Assert.Equal("Grüß Gott", TextClipboard.Get());
        Assert.Equal("Grüß Gott", TextClipboard.Get());
        TextClipboard.Clear();
        Assert.False(TextClipboard.IsText());
        // After Clear, Get returns an empty string, not null.
        Assert.Equal("", TextClipboard.Get());
    }

    [Fact]
    public void L7_CoreAndDeviceId()
    {
        Assert.Equal("SmartPhone", Core.PlatformName);
        Assert.Equal(PlatformType.SmartPhone, Core.Platform);
        // PlatformCheck passes when the list contains the current platform and throws
        // InvalidProgramException when it does not.
        Core.PlatformCheck(new[] { PlatformType.PocketPC, PlatformType.SmartPhone });
        Assert.Throws<InvalidProgramException>(() => Core.PlatformCheck(new[] { PlatformType.PocketPC }));
        // A Core built from explicit version numbers maps them to names: 5.2 gives the Windows
        // Mobile 6.0 name and build 7390 of 7.0 a codename, while the unlisted build 7500 gives
        // OperatingSystemName.Unknown and a null Description.
        Assert.Equal("Microsoft Windows Mobile 6.0", new Core(5, 2).Name);
        Assert.Equal("NoDo", new Core(7, 0, 7390).Codename);
        Assert.Equal(OperatingSystemName.Unknown, new Core(7, 0, 7500).OperatingSystem);
        Assert.Null(new Core(7, 0, 7500).Description);
        Assert.Equal("3.5 RTM", Core.GetCompactFrameworkReleaseInformation("3.5.7283.0"));
        Assert.Equal("November 19, 2007", Core.GetCompactFrameworkReleaseDate("3.5.7283.0"));
        // An unlisted framework version comes back as given from
        // GetCompactFrameworkReleaseInformation, and its date is reported as "Unknown".
        Assert.Equal("9.9", Core.GetCompactFrameworkReleaseInformation("9.9"));
        Assert.Equal("Unknown", Core.GetCompactFrameworkReleaseDate("9.9"));
        Assert.Matches(@"^\d+x\d+ \((Landscape|Portrait|Square)\)$", Core.DisplayInformation);
        // The default gives 65536 colours, and setting the variable to 32 gives 16777216; the
        // variable is cleared again so later tests see the default.
        Assert.Equal(65536, Core.DisplayColors);
        Environment.SetEnvironmentVariable("ZENTEVO_BITS_PER_PIXEL", "32");
        Assert.Equal(16777216, Core.DisplayColors);
        Environment.SetEnvironmentVariable("ZENTEVO_BITS_PER_PIXEL", null);

        // The id file lies in a fresh, empty folder, so no file exists yet and Information is Ok;
        // the preset id has 10 hex bytes and the platform id 6, and GetId joins them with a space
        // into 16 bytes, which a second instance reproduces.
        DeviceId.DeviceIdFileName = Path.Combine(Device.NewFolder("id"), "hfrmdevid.dat");
        var id = new DeviceId();
        Assert.Equal(DeviceIdMode.Ok, id.Information);
        Assert.Matches("^([0-9a-f]{2} ){9}[0-9a-f]{2}$", id.GetPresetId());
        Assert.Matches("^([0-9a-f]{2} ){5}[0-9a-f]{2}$", id.GetPlatformId());
        Assert.Equal(id.GetPresetId() + " " + id.GetPlatformId(), new DeviceId().GetId());
    }

    [Fact]
    public void L7_CorePlatformNamesAndDeviceIdFile()
    {
        try
        {
            // "PocketPC" selects PocketPC, the "CEPC platform" name selects WindowsCENet, and an
            // unmatched name selects Unknown; an overlong name also yields the "Unknown" platform
            // name.
            Device.Use("PocketPC");
            Assert.Equal(PlatformType.PocketPC, Core.Platform);
            Device.Use("CEPC platform");
            Assert.Equal(PlatformType.WindowsCENet, Core.Platform);
            Device.Use("Some device");
            Assert.Equal(PlatformType.Unknown, Core.Platform);
            Device.Use("A platform name too long");
            Assert.Equal("Unknown", Core.PlatformName);
        }
        finally { Device.Use(); }

        string file = Path.Combine(Device.NewFolder("id"), "hfrmdevid.dat");
        // With an existing 16-byte id file, GetId returns each byte of it as two lowercase hex
        // digits separated by spaces, and Information becomes FromFile.
        System.IO.File.WriteAllBytes(file, new byte[] { 76, 0, 1, 2, 240, 3, 4, 5, 6, 7, 0, 0, 8, 239, 9, 10 });
        DeviceId.DeviceIdFileName = file;
        var id = new DeviceId();
        Assert.Equal("4c 00 01 02 f0 03 04 05 06 07 00 00 08 ef 09 0a", id.GetId());
        Assert.Equal(DeviceIdMode.FromFile, id.Information);
        System.IO.File.WriteAllBytes(file, new byte[16]);
        Assert.Throws<InvalidOperationException>(() => new DeviceId().GetId());
    }

    [Fact]
    public void L8_ProcessAndHelp()
    {
        ProcessInformation info = null;
        // info is assigned inside the lambda so the start can be logged by Capture and checked
        // afterwards.
        string log = Device.Capture(() => info = Zentevo.WindowsCE.Process.Create(@"\Windows\calc.exe", "-x"));
        Assert.True(info.IsOk);
        Assert.True(info.Win32Error.IsOk);
        // Two successive starts are expected to get different process ids.
        Assert.NotEqual(info.ProcessId, Zentevo.WindowsCE.Process.Create("calc.exe", "").ProcessId);
        Assert.Contains(@"[device] start \Windows\calc.exe -x", log);
        // After Device.FailClose(-1), a Create with an empty path reports failure: IsOk is false
        // and the Win32 result code is 2.
        Device.FailClose(-1);
        var failed = Zentevo.WindowsCE.Process.Create("", "x");
        Assert.False(failed.IsOk);
        Assert.Equal(2, failed.Win32Error.ResultCode);

        var help = new Help("app.htm", "app.lnk");
        // Open starts iexplore with a file URL under \Windows and the Main_Contents anchor, and
        // OpenTopic uses the topic as the anchor; slashes are turned into backslashes so the
        // checks hold for either separator.
        log = Device.Capture(() => { help.Open(); help.OpenTopic("Prices"); }).Replace('/', '\\');
        Assert.Contains(@"[device] start iexplore.exe file:\\\Windows\app.htm#Main_Contents", log);
        Assert.Contains(@"[device] start iexplore.exe file:\\\Windows\app.htm#Prices", log);
    }

    /// <summary>
    /// Builds an in-memory wave file of the given length: a fixed header followed by 8000 zero
    /// bytes of samples per second, so Wave(2) carries 16000 sample bytes and is logged as 2.00s.
    /// </summary>
    static byte[] Wave(int seconds)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        int data = 8000 * seconds;
        // The length written after the first tag is 36 plus the sample count, the header bytes
        // that follow it plus the samples.
        w.Write(0x46464952); w.Write(36 + data); w.Write(0x45564157);
        w.Write(0x20746d66); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
        w.Write(0x61746164); w.Write(data); w.Write(new byte[data]);
        return ms.ToArray();
    }

    [Fact]
    public void L10_SoundFromFileAndStream()
    {
        string folder = Device.NewFolder("sound");
        string wav = Path.Combine(folder, "ring.wav"), text = Path.Combine(folder, "text.wav");
        System.IO.File.WriteAllBytes(wav, Wave(2));
        System.IO.File.WriteAllText(text, "no sound at all");
        int fromFile = 0, fromStream = 0;
        string log = Device.Capture(() =>
        {
            // Play returns 1 when the sound plays; the log names the file path, or "memory" for a
            // stream, together with the duration.
            fromFile = new Sound(wav).Play();
            fromStream = new Sound(new MemoryStream(Wave(1))).Play();
        });
        Assert.Equal(1, fromFile);
        Assert.Equal(1, fromStream);
        Assert.Contains("[device] play " + wav + " 2.00s", log);
        Assert.Contains("[device] play memory 1.00s", log);
        // A text file, a missing file and a stream of 64 zero bytes each make Play return 0
        // instead of throwing.
        Assert.Equal(0, new Sound(text).Play());
        Assert.Equal(0, new Sound(Path.Combine(folder, "missing.wav")).Play());
        Assert.Equal(0, new Sound(new MemoryStream(new byte[64])).Play());
    }

    [Fact]
    public void L13_WaitCursor()
    {
        const int Wait = 0x30000 | 32514;
        using (new Zentevo.WindowsCE.Forms.WaitCursor())
            Assert.Equal(Wait, Device.SetCursor(Wait));
        Assert.Equal(0, Device.SetCursor(0));
    }

    [Fact]
    public void L14_ListViewModesInputModeAndLayout()
    {
        // Device.GetFocus is used to reach the native window for the style and message checks,
        // which is why the form is shown with both controls before any check runs.
        using (var form = new Form { Menu = new MainMenu() })
        {
            var list = new ListView();
            var box = new TextBox();
            form.Controls.Add(list);
            form.Controls.Add(box);
            form.Show();
            Zentevo.WindowsCE.Forms.ControlUtility.SetMultipleSelectionModeForListView(list, false);
            // Bit 4 of the window long at index -16 is set when multiple selection is turned off
            // and cleared when it is turned on.
            Assert.Equal(4, Device.GetWindowLongW(Device.GetFocus(), -16) & 4);
            Zentevo.WindowsCE.Forms.ControlUtility.SetMultipleSelectionModeForListView(list, true);
            Assert.Equal(0, Device.GetWindowLongW(Device.GetFocus(), -16) & 4);
            Zentevo.WindowsCE.Forms.ControlUtility.SetGridForListView(list, true);
            // Bit 1 of the reply to message 0x1037 follows SetGridForListView: it is set with the
            // grid on and cleared with the grid off.
            Assert.Equal(1, (int)Device.SendMessage(Device.GetFocus(), 0x1037, 0, 0) & 1);
            Zentevo.WindowsCE.Forms.ControlUtility.SetGridForListView(list, false);
            Assert.Equal(0, (int)Device.SendMessage(Device.GetFocus(), 0x1037, 0, 0) & 1);
            Zentevo.WindowsMobile.Forms.ControlUtility.SetInputMode(box, Zentevo.WindowsMobile.Forms.InputMode.Numeric);
            // After SetInputMode with Numeric, message 221 answers 2.
            Assert.Equal(2, (int)Device.SendMessage(Device.GetFocus(), 221, 0, 0));

            try
            {
                // On a CEPC platform with a 240x320 form, the base rectangle starts one menu
                // height down and is 237 wide and 319 - 2 * MenuHeight - 1 high; for a menu height
                // of 26 that is (0, 26, 237, 266).
                Device.Use("CEPC Platform");
                form.Size = new Size(240, 320);
                Rectangle baseRect = Zentevo.WindowsCE.Forms.FormUtility.CalculateBaseRect(form);
                Assert.Equal(new Rectangle(0, SystemInformation.MenuHeight, 237, 319 - 2 * SystemInformation.MenuHeight - 1), baseRect);
                var bar = new VScrollBar();
                // The scroll bar is 13 wide at x = 237 - 13 + 1 = 225, starts at the base
                // rectangle's top and is one pixel taller than the rectangle.
                Zentevo.WindowsCE.Forms.FormUtility.CalculateVerticalScrollBar(baseRect, bar);
                Assert.Equal(new Rectangle(237 - 13 + 1, baseRect.Top, 13, baseRect.Height + 1), bar.Bounds);
                Device.Use("PocketPC");
                // On PocketPC the base rectangle ignores the menu and covers (0, 0, 239, 319).
                Assert.Equal(new Rectangle(0, 0, 239, 319), Zentevo.WindowsCE.Forms.FormUtility.CalculateBaseRect(form));
            }
            finally { Device.Use(); }
        }
    }
}
