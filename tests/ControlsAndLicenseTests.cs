/*
 * Tests the mobile input controls and the licence check. Each text box is read back through
 * ValidationError and Value after every edit, which works only because Initialize has hooked
 * TextChanged. The licence test stores keys in the registry and expects LicenseCe.Initialize to
 * reject each of them.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Windows.Forms;
using Xunit;
using Zentevo.WindowsCE.Win32;
using Zentevo.WindowsMobile.Controls;
using Zentevo.WindowsMobile.Cryptography;

public class ControlsAndLicenseTests
{
    /// <summary>
    /// xUnit builds an instance per test, so each test starts on the default platform.
    /// </summary>
    public ControlsAndLicenseTests() { Device.Use(); }

    [Fact]
    public void L17_MobileInputControls()
    {
        var date = new DateTextBox();
        date.Initialize();
        date.SetDate(new DateTime(2012, 12, 24, 18, 30, 0));
        Assert.False(date.ValidationError);
        // SetDate writes only the date, and Value also drops the time of day.
        Assert.Equal(new DateTime(2012, 12, 24), date.Value);
        date.Text = "24.13.x";
        Assert.True(date.ValidationError);

        var time = new TimeTextBox();
        time.Initialize();
        time.SetTime(new DateTime(2012, 12, 24, 23, 5, 59));
        Assert.False(time.ValidationError);
        Assert.Equal(23, time.Value.Hour);
        Assert.Equal(5, time.Value.Minute);
        time.Text = "25:99";
        Assert.True(time.ValidationError);

        var number = new DoubleTextBox();
        number.Initialize();
        number.SetEmptyValue("0.00");
        number.Text = (12.5).ToString(CultureInfo.CurrentCulture);
        Assert.False(number.ValidationError);
        Assert.Equal(12.5, number.Value);
        // An empty box parses the empty value "0.00" instead, so it reads as 0 without an error.
        number.Text = "";
        Assert.False(number.ValidationError);
        Assert.Equal(0.0, number.Value);
        number.Text = "twelve";
        Assert.True(number.ValidationError);
        // The new empty value no longer parses, so the next empty text is flagged.
        number.SetEmptyValue("none");
        number.Text = "";
        Assert.True(number.ValidationError);

        var check = new YesNoCheckBox();
        check.SetTrueAndFalseText("Yes", "No");
        check.SetTrueOrFalseText();
        Assert.Equal("No", check.Text);
        check.Checked = true;
        Assert.Equal("Yes", check.Text);
        check.Checked = false;
        Assert.Equal("No", check.Text);
    }

    static void StoreKey(string productCode, string key)
    {
        var registry = new Registry("Zentevo", productCode) { Mode = RegistryMode.Write };
        registry.Transfer("LicenseKey", ref key, "");
    }

    [Fact]
    public void L18_LicenceCheck()
    {
        // No key is stored under this product code, so Initialize returns early.
        LicenseCe.Initialize("TestProductWithoutKey", null);
        Assert.False(LicenseCe.IsLicensed);

        string id = new Zentevo.WindowsCE.DeviceId().GetId();
        // A freshly made key pair signs the right data, but verification uses LicenseCe's own
        // public key and fails.
        using (var otherKey = new RSACryptoServiceProvider(1024))
        {
            byte[] signature = otherKey.SignData(System.Text.Encoding.UTF8.GetBytes("TestProduct " + id), new SHA1CryptoServiceProvider());
            StoreKey("TestProduct", System.Convert.ToBase64String(signature));
        }
        LicenseCe.Initialize("TestProduct", null);
        Assert.False(LicenseCe.IsLicensed);

        // FromBase64String throws here, and the catch leaves the product unlicensed.
        StoreKey("TestProduct", "not base64 at all!");
        LicenseCe.Initialize("TestProduct", null);
        Assert.False(LicenseCe.IsLicensed);
    }
}
