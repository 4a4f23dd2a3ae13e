/*
 * Checks the registry wrapper. Typed values round-trip through Transfer, first in write mode and
 * then in read mode, for every hive with and without a section, and missing values or keys yield
 * the supplied default. A configuration subclass persists through typed getters and setters, and
 * .reg files either import or fail with specific exceptions. Open fixes the two names passed to
 * Registry, so facts that use the same hive and section work on the same location.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;
using Zentevo.WindowsCE.Win32;

public class RegistryTests
{
    public RegistryTests() { Device.Use(); }

    static Registry Open(RegistryHiveKey hive, string section, RegistryMode mode)
    {
        return new Registry("Zentevo", "Tests") { Location = hive, Section = section, Mode = mode };
    }

    [Fact]
    public void L3_TransferWritesThenReadsEveryType()
    {
        // The handle counter must read the same after all the transfers, so the loop leaves no net
        // change in registry handles.
        int handle = Device.NextRegistryHandle();
        foreach (RegistryHiveKey hive in Enum.GetValues(typeof(RegistryHiveKey)))
            foreach (string section in new[] { null, "Section " + hive })
            {
                Registry writer = Open(hive, section, RegistryMode.Write);
                string text = "text € " + hive; int number = -42; bool flag = true;
                Color colour = Color.FromArgb(10, 20, 30); string[] list = { "a", "b c" };
                // In write mode, the current value is stored and the default argument is ignored.
                writer.Transfer("Text", ref text, "unused");
                writer.Transfer("Number", ref number, 0);
                writer.Transfer("Flag", ref flag, false);
                writer.Transfer("Colour", ref colour, Color.Black);
                writer.Transfer("List", ref list, new string[0]);

                Registry reader = Open(hive, section, RegistryMode.Read);
                string text2 = null; int number2 = 0; bool flag2 = false;
                Color colour2 = Color.Empty; string[] list2 = null;
                // In read mode, Transfer overwrites each variable with the stored value. Every
                // type in the loop must survive the round trip, including the euro sign, the
                // negative number, the colour's RGB and the list entry containing a space.
                reader.Transfer("Text", ref text2, "default");
                reader.Transfer("Number", ref number2, 0);
                reader.Transfer("Flag", ref flag2, false);
                reader.Transfer("Colour", ref colour2, Color.Black);
                reader.Transfer("List", ref list2, new string[0]);
                Assert.Equal("text € " + hive, text2);
                Assert.Equal(-42, number2);
                Assert.True(flag2);
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), colour2.ToArgb());
                Assert.Equal(new[] { "a", "b c" }, list2);
            }
        Assert.Equal(handle, Device.NextRegistryHandle());
    }

    [Fact]
    public void L3_MissingValuesAndKeysGiveTheDefault()
    {
        Registry reader = Open(RegistryHiveKey.LocalMachineSoftware, "No such section", RegistryMode.Read);
        string text = "x"; int number = 1; bool flag = false; Color colour = Color.Empty; string[] list = null;
        reader.Transfer("Missing", ref text, "default");
        reader.Transfer("Missing", ref number, 7);
        reader.Transfer("Missing", ref flag, true);
        reader.Transfer("Missing", ref colour, Color.FromArgb(1, 2, 3));
        reader.Transfer("Missing", ref list, new[] { "x", "y" });
        Assert.Equal("default", text);
        Assert.Equal(7, number);
        Assert.True(flag);
        Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), colour.ToArgb());
        Assert.Equal(new[] { "x", "y" }, list);

        Registry existing = Open(RegistryHiveKey.CurrentUserSoftware, null, RegistryMode.Write);
        string stored = "kept";
        existing.Transfer("Stored", ref stored, "");
        // The same instance switches from writing to reading by changing Mode.
        existing.Mode = RegistryMode.Read;
        string missing = null;
        existing.Transfer("stored value that is not there", ref missing, "fallback");
        Assert.Equal("fallback", missing);
        // Value names compare without regard to case: "STORED" finds "Stored".
        existing.Transfer("STORED", ref missing, "fallback");
        Assert.Equal("kept", missing);
    }

    class Settings : RegistryConfiguration
    {
        public Settings() : base("Zentevo", "Configuration") { }
        public string Name { get { return GetString("Name"); } set { SetString("Name", value); } }
        /// <summary>
        /// The getters return these defaults, -1 and true, until a value is written.
        /// </summary>
        public int Size { get { return GetInt32("Size", -1); } set { SetInt32("Size", value); } }
        public bool Enabled { get { return GetBoolean("Enabled", true); } set { SetBoolean("Enabled", value); } }
    }

    [Fact]
    public void L3_RegistryConfigurationSubclass()
    {
        var settings = new Settings();
        Assert.Equal(-1, settings.Size);
        Assert.True(settings.Enabled);
        settings.Name = "device";
        settings.Size = 12;
        settings.Enabled = false;
        // A new instance reads what the first one wrote, so the values live in the registry rather
        // than in the object.
        var again = new Settings();
        Assert.Equal("device", again.Name);
        Assert.Equal(12, again.Size);
        Assert.False(again.Enabled);
    }

    [Fact]
    public void L3_ImportFromFile()
    {
        // The file comes from the data folder next to the test binaries.
        Registry.ImportFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "settings.reg"));
        Registry reader = new Registry("Zentevo", "Import");
        string name = null, defaultText = null; int count = 0;
        reader.Transfer("Name", ref name, "");
        // An empty value name reads the key's default value.
        reader.Transfer("", ref defaultText, "");
        reader.Transfer("Count", ref count, 0);
        // The imported string unescapes the backslash and the embedded quotes.
        Assert.Equal("C:\\dir \"quoted\"", name);
        Assert.Equal("default text", defaultText);
        Assert.Equal(31, count);
        Assert.Equal("SD Card", Zentevo.WindowsCE.IO.StorageFolder.SecureDigitalFolder());
    }

    [Fact]
    public void L3_ImporterErrors()
    {
        string folder = Device.NewFolder("reg");
        // A missing file fails at construction with FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => new RegistryFileImporter(Path.Combine(folder, "missing.reg"), RegistryFileType.WindowsCE));
        string file = Path.Combine(folder, "bad.reg");
        File.WriteAllText(file, "[HKEY_CURRENT_USER\\Software\\Bad]\r\n\"Blob\"=hex:01,02\r\n", System.Text.Encoding.Unicode);
        // Reading a Unicode file as RegEdit5 fails at construction with IOException. The same file
        // read as WindowsCE throws NotSupportedException only on Import, because of its hex value.
        Assert.Throws<IOException>(() => new RegistryFileImporter(file, RegistryFileType.RegEdit5));
        Assert.Throws<NotSupportedException>(() => new RegistryFileImporter(file, RegistryFileType.WindowsCE).Import());
        File.WriteAllText(file, "[HKEY_CURRENT_USER\\Software\\Bad]\r\nnot a value line\r\n", System.Text.Encoding.Unicode);
        // A line that is not a value fails with InvalidOperationException on Import.
        Assert.Throws<InvalidOperationException>(() => new RegistryFileImporter(file, RegistryFileType.WindowsCE).Import());
        File.WriteAllText(file, "[HKCU\\Software\\Bad]\r\n", System.Text.Encoding.Unicode);
        // The abbreviated hive name HKCU is rejected with NotSupportedException.
        Assert.Throws<NotSupportedException>(() => new RegistryFileImporter(file, RegistryFileType.WindowsCE).Import());
    }
}
