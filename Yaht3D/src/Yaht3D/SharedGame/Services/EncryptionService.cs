/*
 * Encrypts and decrypts strings with Rijndael, deriving both the key and the IV from the
 * passphrase plus a fixed salt through Rfc2898DeriveBytes, and carries ciphertext as Base64.
 * Because key and IV depend only on the passphrase, Decrypt reverses Encrypt whenever it gets the
 * same passphrase, and identical inputs produce identical output.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Yaht3D.SharedGame.Services
{
    public class EncryptionService : IEncryptionService
    {
        /// <summary>
        /// Every key derivation uses these salt bytes, so changing this string leaves all
        /// previously encrypted text undecryptable.
        /// </summary>
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("REPLACE_WITH_SALT");

        public string Encrypt(string plainText, string passPhrase)
        {
            RijndaelManaged algorithm = GetAlgorithm(passPhrase);
            // The key is derived before this check, so empty input still pays for derivation; null
            // or empty plaintext returns "" rather than a ciphertext, and Decrypt mirrors this.
            if (string.IsNullOrEmpty(plainText)) return "";
            byte[] encryptedText;
            using (var transform = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV))
            {
                encryptedText = InMemoryCrypt(Encoding.UTF8.GetBytes(plainText), transform);
            }
            string value = Convert.ToBase64String(encryptedText);
            return value;
        }

        public string Decrypt(string cipherText, string passPhrase)
        {
            RijndaelManaged algorithm = GetAlgorithm(passPhrase);
            if (string.IsNullOrEmpty(cipherText)) return "";
            byte[] clearText;
            using (var transform = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV))
            {
                clearText = InMemoryCrypt(Convert.FromBase64String(cipherText), transform);
            }
            string value = Encoding.UTF8.GetString(clearText);
            return value;
        }

        private static byte[] InMemoryCrypt(byte[] data, ICryptoTransform transform)
        {
            MemoryStream memory = new MemoryStream();
            // Disposing the CryptoStream flushes the final padded block into memory, so ToArray
            // must come after this using block; MemoryStream.ToArray still works once the stream
            // is closed.
            using (Stream stream = new CryptoStream(memory, transform, CryptoStreamMode.Write))
            {
                stream.Write(data, 0, data.Length);
            }
            return memory.ToArray();
        }

        private static RijndaelManaged GetAlgorithm(string encryptionPassword)
        {
            // Create an encryption key from the encryptionPassword and salt.
            var key = new Rfc2898DeriveBytes(encryptionPassword, salt);
            // Declare that we are going to use the Rijndael algorithm with the key that we've just got.
            RijndaelManaged algorithm = new RijndaelManaged();
            // With RijndaelManaged's default 256-bit key and 128-bit block this gives 32 key bytes
            // and 16 IV bytes.
            int bytesForKey = algorithm.KeySize / 8;
            int bytesForIV = algorithm.BlockSize / 8;
            // GetBytes continues one derived stream, so the key takes bytes 0–31 and the IV bytes
            // 32–47; swapping these two lines would change both and break decryption of existing
            // data.
            algorithm.Key = key.GetBytes(bytesForKey);
            algorithm.IV = key.GetBytes(bytesForIV);
            return algorithm;
        }
    }
}
