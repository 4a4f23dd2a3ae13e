/*
 * Calls native routines on one file name, with an optional mode, and detects files by a four-byte
 * header marker. Encrypt and Decrypt pass the same arguments except for a flag, false and true;
 * for CryptoMode.Normal they use the plain native call, otherwise the extended one with the mode
 * as an integer. Their integer result is returned unchanged, and a wait cursor is shown while the
 * call runs.
 */
using System.IO;
using Zentevo.WindowsCE.Runtime;
using Zentevo.WindowsCE.Forms;


namespace Zentevo.WindowsCE.Cryptography {
  public class CCrryyppttoo {
    private readonly string _fileName;
    private readonly CryptoMode _mode;


    public CCrryyppttoo(string fileName) {
      _fileName= fileName;
      _mode = CryptoMode.Normal;
    }

    public CCrryyppttoo(string fileName, CryptoMode mode) {
      _fileName= fileName;
      _mode= mode;
    }


    /// <summary>
    /// The static and instance IsEncrypted share one helper, so both give false for a missing file
    /// or an I/O error.
    /// </summary>
    public static bool IsEncrypted(string fileName) { return IsEncryptedTryCatch(fileName); }
    public static int DisplayIntegrationVersion() { return NativeMethods.CCrryyppttooDisplayInformation(); }
    public static int DisplayFileInfo(string fileName) { return NativeMethods.CCrryyppttooDisplayFileInformation(fileName); }


    public bool IsEncrypted() { return IsEncryptedTryCatch(_fileName); }

    public int Encrypt(string password) {
      using(new WaitCursor()) {
        if (_mode == CryptoMode.Normal)
          return NativeMethods.CCrryyppttooFile(password, false, _fileName);
        else
          return NativeMethods.CCrryyppttooFileEx(password, false, _fileName, (int) _mode);
      }
    }
    
    public int Decrypt(string password) {
      using(new WaitCursor()) {
        if (_mode == CryptoMode.Normal)
          return NativeMethods.CCrryyppttooFile(password, true, _fileName);
        else
          return NativeMethods.CCrryyppttooFileEx(password, true, _fileName, (int) _mode);
      }
    }

    private static bool IsEncryptedTryCatch(string filename)
    {
     if (!File.Exists(filename)) {
       return false;
    }

     try {
       FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

       bool isEncryptedAnswer = false;
       // Files of 80 bytes or fewer are never treated as marked; FileListSort.Attributes checks
       // the same limit before calling here.
       if (fileStream.Length > 80) {
         BinaryReader fileReader = new BinaryReader(fileStream);

             // BinaryReader reads the first four bytes as a little-endian Int32, which is compared
             // with a fixed marker value.
             isEncryptedAnswer = fileReader.ReadInt32() == 0x48465243;
             fileReader.Close();
       }

       fileStream.Close();
       return isEncryptedAnswer;
     } catch (System.IO.IOException) {
       // Only I/O errors give false here; other exceptions, such as denied access, reach the
       // caller.
       return false;
     }
    }
  }
}
