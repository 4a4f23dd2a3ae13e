#pragma warning disable 618
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zentevo.WindowsCE;
using Zentevo.WindowsCE.Cryptography;
using Zentevo.WindowsCE.Drawing;
using Zentevo.WindowsCE.Runtime;
using Zentevo.WindowsCE.Telephony;
using Zentevo.WindowsCE.Win32;

public class NativeHelperTests
{
    public NativeHelperTests() { Device.Use(); }

    [Fact]
    public void L6_ObsoleteClipboard()
    {
        TextClipboard.Clear();
        // The older API reports through integers. IsText gives 0 for no text and 1 for text, and
        // Put returns 0 on success.
        Assert.Equal(0, Zentevo.WindowsCE.Clipboard.IsText());
        Assert.Null(Zentevo.WindowsCE.Clipboard.Get());
        Assert.Equal(0, Zentevo.WindowsCE.Clipboard.Put("first line\nsecond"));
        Assert.Equal(1, Zentevo.WindowsCE.Clipboard.IsText());
        Assert.Equal("first line\nsecond", Zentevo.WindowsCE.Clipboard.Get());
        // Text put through the older API reads back through TextClipboard, so both work on the
        // same clipboard.
        Assert.Equal("first line\nsecond", TextClipboard.Get());
    }

    [Fact]
    public void L8_ShellOpensFilesAndApplications()
    {
        string file = Path.Combine(Device.NewFolder("shell"), "notes.txt");
        File.WriteAllText(file, "x");
        try
        {
            // Under the PocketPC profile, files are opened through the shell. A missing file
            // returns 0, and a help topic starts PegHelp with "file#topic".
            Device.Use("PocketPC");
            int opened = 0, missing = 1, started = 0;
            string log = Device.Capture(() =>
            {
                opened = Shell.OpenFileItem(file);
                missing = Shell.OpenFileItem(file + ".missing");
                started = Shell.OpenApplication("tmail.exe", "-service SMS");
                new Zentevo.WindowsCE.Help("app.htm", "app.lnk").OpenTopic("Prices");
            });
            Assert.NotEqual(0, opened);
            Assert.Equal(0, missing);
            Assert.NotEqual(0, started);
            Assert.Contains("[device] open " + file, log);
            Assert.Contains("[device] start tmail.exe -service SMS", log);
            Assert.Contains("[device] start PegHelp.exe app.htm#Prices", log);

            // Under the SmartPhone profile, no "open" request is made. An executable is started
            // directly, a document is started through iexplore.exe, and an empty application name
            // returns 0.
            Device.Use("SmartPhone");
            log = Device.Capture(() =>
            {
                Assert.Equal(1, Shell.OpenFileItem(@"\Windows\calc.EXE"));
                Assert.Equal(1, Shell.OpenFileItem(file));
                Assert.Equal(1, Shell.OpenApplication("tmail.exe", ""));
                Assert.Equal(0, Shell.OpenApplication("", ""));
            });
            Assert.Contains(@"[device] start \Windows\calc.EXE", log);
            Assert.Contains("[device] start iexplore.exe " + file, log);
            Assert.DoesNotContain("[device] open", log);
        }
        finally { Device.Use(); }
    }

    [Fact]
    public void L8_WindowsInstanceAndHResult()
    {
        // A GUID in the title keeps Find from matching any other window.
        string title = "Zentevo window " + Guid.NewGuid().ToString("N");
        using (var form = new Form { Text = title })
        {
            form.Show();
            // Pumping messages once lets the new window appear before it is looked up.
            Application.DoEvents();
            int window = Window.Find(title);
            Assert.NotEqual(0, window);
            Assert.NotEqual(0, Window.SetForeground(window));
            Assert.True(Instance.CheckInstanceRunning(title));
            Assert.False(Instance.CheckInstanceRunning(title + " other"));
            Assert.Equal(0, Window.Find(title + " other"));
            Assert.Equal(0, Window.SetForeground(0));
        }

        Assert.True(new HResult(HResult.Ok).IsOk);
        Assert.True(new HResult(HResult.False).IsFalse);
        Assert.True(new HResult(HResult.Fail).IsFailed);
        // Each predicate matches only its own constant.
        Assert.False(new HResult(-1).IsFailed);
        DialogResult ok = 0, no = 0, retry = 0;
        string log = Device.Capture(() =>
        {
            // The results match each call's default button: OK, then No for Button2, then Retry
            // for Button1. When the first argument is true, the logged message carries the code in
            // hex, here 0x80004005 for Fail.
            ok = new HResult(HResult.Fail).Display(true, "Copy", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            no = new HResult(5).Display(false, "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            retry = new HResult(5).Display(false, "Read", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        });
        Assert.Equal(DialogResult.OK, ok);
        Assert.Equal(DialogResult.No, no);
        Assert.Equal(DialogResult.Retry, retry);
        Assert.Contains("[device] message Copy: 0x80004005", log);
        Assert.Contains("[device] message Delete", log);
    }

    [Fact]
    public void L9_PhoneAndSms()
    {
        int call1 = -1, call2 = -1, sms1 = -1, sms2 = -1;
        string log = Device.Capture(() =>
        {
            // Passing true asks for a prompt before dialling, which the log records as "after
            // prompt". A null caption logs only the number.
            call1 = Phone.SimpleCall("60160", true, "Taxi 60160");
            call2 = Phone.SimpleCall("+43 1 40100", false, null);
            sms1 = Sms.SimpleSend("+431234", "Grüße");
            sms2 = Sms.SimpleSend(AddressType.National, "01234", "Taxi bitte");
        });
        Assert.Equal(0, call1);
        Assert.Equal(0, call2);
        Assert.Equal(0, sms1);
        Assert.Equal(0, sms2);
        Assert.Contains("[device] call 60160 (Taxi 60160) after prompt", log);
        Assert.Contains("[device] call +43 1 40100\n", log);
        Assert.Contains("[device] sms +431234: Grüße", log);
        Assert.Contains("[device] sms 01234: Taxi bitte", log);
        // An empty number or address fails with a nonzero code.
        Assert.NotEqual(0, Phone.SimpleCall("", false, null));
        Assert.NotEqual(0, Sms.SimpleSend("", "nobody"));
    }

    [Fact]
    public void L11_EncryptAndDecryptFiles()
    {
        string folder = Device.NewFolder("crypto");
        string file = Path.Combine(folder, "secret.txt");
        byte[] content = System.Text.Encoding.UTF8.GetBytes("the price list");
        File.WriteAllBytes(file, content);
        var crypto = new CCrryyppttoo(file);
        Assert.False(crypto.IsEncrypted());
        Assert.Equal(0, crypto.Encrypt("pass"));
        Assert.True(crypto.IsEncrypted());
        Assert.True(CCrryyppttoo.IsEncrypted(file));
        // The 14-byte plaintext grows past 80 bytes once encrypted, and "price" no longer appears
        // in the file.
        Assert.True(new FileInfo(file).Length > 80);
        Assert.DoesNotContain("price", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(file)));
        // Encrypting twice fails, and a wrong password fails while leaving the file encrypted.
        // Decrypting a file that is already plain also fails.
        Assert.NotEqual(0, crypto.Encrypt("pass"));
        Assert.NotEqual(0, crypto.Decrypt("wrong"));
        Assert.True(crypto.IsEncrypted());
        Assert.Equal(0, crypto.Decrypt("pass"));
        Assert.Equal(content, File.ReadAllBytes(file));
        Assert.NotEqual(0, crypto.Decrypt("pass"));
        Assert.NotEqual(0, new CCrryyppttoo(file + ".missing").Encrypt("pass"));
        Assert.False(CCrryyppttoo.IsEncrypted(file + ".missing"));

        var old = new DateTime(2012, 12, 1, 10, 0, 0);
        File.SetLastWriteTime(file, old);
        // KeepFileTime restores the last-write time after both encrypting and decrypting. The
        // default mode, used just below, lets the time change.
        var keeping = new CCrryyppttoo(file, CryptoMode.KeepFileTime);
        Assert.Equal(0, keeping.Encrypt("pass"));
        Assert.Equal(old, File.GetLastWriteTime(file));
        Assert.Equal(0, keeping.Decrypt("pass"));
        Assert.Equal(old, File.GetLastWriteTime(file));
        Assert.Equal(0, new CCrryyppttoo(file).Encrypt("pass"));
        Assert.NotEqual(old, File.GetLastWriteTime(file));

        string log = Device.Capture(() =>
        {
            Assert.Equal(0, CCrryyppttoo.DisplayIntegrationVersion());
            Assert.Equal(0, CCrryyppttoo.DisplayFileInfo(file));
            Assert.NotEqual(0, CCrryyppttoo.DisplayFileInfo(file + ".missing"));
        });
        // DisplayFileInfo logs the path followed by its state.
        Assert.Contains(file + ": encrypted", log);
    }

    [Fact]
    public void L12_IconsAndDrawing()
    {
        foreach (IconType type in Enum.GetValues(typeof(IconType)))
            Assert.NotEqual(IntPtr.Zero, Shell.LoadIcon(type, false));
        // A value outside the enum yields a zero handle instead of throwing.
        Assert.Equal(IntPtr.Zero, Shell.LoadIcon((IconType)99, true));
        Assert.NotEqual(Shell.LoadIcon(IconType.Folder, false), Shell.LoadIcon(IconType.Unknown, false));

        foreach (bool large in new[] { false, true })
        {
            int size = large ? 32 : 16;
            // The null overlay list gives the bare icon at 16 or 32 pixels. The second call draws
            // the shortcut indicator over it, so opposite corners of the combined image differ.
            byte[] plain = HICON2Icon.GetIcon(Shell.LoadIcon(IconType.Folder, large), large, null);
            byte[] combined = HICON2Icon.GetIcon(Shell.LoadIcon(IconType.Folder, large), large,
                new[] { Shell.LoadIcon(IconType.ShortcutIndicator, large) });
            using (var icon = new Icon(new MemoryStream(plain)))
            using (var bitmap = icon.ToBitmap())
            {
                Assert.Equal(new Size(size, size), icon.Size);
                Assert.Equal(bitmap.GetPixel(0, 0), bitmap.GetPixel(0, size - 1));
            }
            using (var icon = new Icon(new MemoryStream(combined)))
            using (var bitmap = icon.ToBitmap())
                Assert.NotEqual(bitmap.GetPixel(size - 1, 0), bitmap.GetPixel(0, size - 1));
        }

        using (var bitmap = new Bitmap(110, 10))
        using (var g = Graphics.FromImage(bitmap))
        {
            var rc = new Rectangle(0, 0, 103, 9);
            foreach (int percent in new[] { 0, 50, 100 })
            {
                // Each pass redraws the whole bar. Row 5 is then scanned, and the red pixel count
                // is expected to equal the percentage for this 103-pixel-wide rectangle, so 0, 50
                // and 100.
                SimpleGraphics.DrawProgressBar(g, Pens.Black, Brushes.Red, Brushes.White, rc, percent);
                int red = 0;
                for (int x = 0; x < 110; x++)
                    if (bitmap.GetPixel(x, 5).ToArgb() == Color.Red.ToArgb()) red++;
                Assert.Equal(percent * 100 / 100, red);
            }
        }
    }
}
