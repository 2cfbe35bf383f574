using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Encrypts with the installation's default key (AES; key and IV derived from the settings' EncryptionKey,
    /// which the server and the web portal share).
    /// </summary>
    public class EncryptionHelper
    {
        private static SymmetricAlgorithm CreateDefaultAlgorithm()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Settings.GetSettings().EncryptionKey ?? "", Encoding.UTF8.GetBytes("TorveNor.EncryptionHelper"), 1000))
            {
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }
            return aes;
        }

        public string DefaultDecryptString(byte[] encrypted)
        {
            using (SymmetricAlgorithm aes = CreateDefaultAlgorithm())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (StreamReader reader = new StreamReader(new CryptoStream(new MemoryStream(encrypted), decryptor, CryptoStreamMode.Read), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
