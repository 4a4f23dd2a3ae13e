using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Zentevo.Text;
using Zentevo.WindowsCE;
using Zentevo.WindowsCE.Win32;

namespace Zentevo.WindowsMobile.Cryptography
{
  /// <summary>
  /// Checks the licence key that the registry holds for a product on this device. A key is an
  /// RSA signature (SHA-1, base64) over "&lt;productCode&gt; &lt;device id&gt;", verified with the
  /// public key below.
  /// </summary>
  public sealed class LicenseCe
  {
    #region LicenseCe constructors

    private LicenseCe()
    {
    }

    #endregion

    #region LicenseCe fields

    private const string PublicKey =
      "<RSAKeyValue><Modulus>sucdz+yCLCRWFdUeFuF/ieLU/ozCnQaoMrefNiRYV9/Jn/Oci35o6rbIsUHA9GepT/SMvRshg5Cj9CRKWuZza7vW43lsc6Pg7SvTOmQb20QKK4CYN+x+N5RKlPH60kvFizTtiQ3kEyZmAjJ25A1R5zvbgXXJ3l7g8h02f8lpQeUgVbB/AVugeRA0Y9AX73wTxAzMgK1nyc/b9Jg7HrroVrMsB+6K/bxI8IV8uWdyH5uRBsg8Sr4DfDj8I/8q3KvKstPqlLo3RUB1UiBE4fXGIFO5brFeAhFPGAd7OZibEwNbpu5ZrvGw3KFpfQSzH6AfC5Tc2p+SnQrVlZK1q4s9Nw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    private static bool _isLicensed;

    #endregion

    #region LicenseCe properties

    public static bool IsLicensed
    {
      get { return _isLicensed; }
    }

    #endregion

    #region Public LicenseCe methods

    /// <summary>
    /// Reads Software\Zentevo\productCode\LicenseKey of the current user and verifies it. No key,
    /// a key that does not verify, or a device id that cannot be read, all mean not licensed.
    /// </summary>
    public static void Initialize(string productCode, Form owner)
    {
      _isLicensed = false;

      string licenseKey = string.Empty;
      Registry registry = new Registry("Zentevo", productCode);
      registry.Mode = RegistryMode.Read;
      registry.Transfer("LicenseKey", ref licenseKey, string.Empty);
      if (StringUtility.IsNullOrEmpty(licenseKey))
        return;

      // A device id that cannot be read, a key that is no base64 or a signature of the wrong
      // size all leave the product unlicensed.
      try
      {
        byte[] data = Encoding.UTF8.GetBytes(productCode + " " + new DeviceId().GetId());
        byte[] signature = System.Convert.FromBase64String(licenseKey.Trim());
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
        {
          rsa.FromXmlString(PublicKey);
          _isLicensed = rsa.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
        }
      }
      catch (Exception)
      {
        _isLicensed = false;
      }
    }

    #endregion
  }
}
