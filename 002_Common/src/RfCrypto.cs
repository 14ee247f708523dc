/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, deriving the key from a passphrase with
 * PBKDF2 and producing Base64 text. The four-argument pair takes salt and IV from the caller,
 * supplying a default only for the IV, and adds a fixed marker in front of the text that Decrypt
 * checks and strips. The two-argument pair uses the class's own salt and IV and adds no marker.
 * Text must be decrypted by the same pair that encrypted it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class RfCrypto
    {
        /// <summary>
        /// Salt for the two-argument overloads; Rfc2898DeriveBytes requires a salt of at least 8
        /// bytes.
        /// </summary>
        private static readonly string SaltKey = "SALT_PLACEHOLDER";
        /// <summary>
        /// IV for the two-argument overloads, and the fallback when iv is null. It must encode to
        /// exactly 16 ASCII bytes, the cipher's block size.
        /// </summary>
        private static readonly string IVKey = "VI_PLACEHOLDER16";

        public static string Encrypt(string plainText, string HashKey, string salt, string iv)
        {
            // The marker is added before encoding so that Decrypt can detect a wrong key or
            // foreign text when the marker is absent.
            plainText = "IxreVex" + plainText;
            if (iv == null) iv = IVKey;
            var plainBytes = Encoding.UTF8.GetBytes(plainText);

            // To perform the encryption, we must first set the password bytes
            // We'll generate a key from our HashKey
            var key = new Rfc2898DeriveBytes(HashKey, Encoding.ASCII.GetBytes(salt)).GetBytes(32);
            // With the 32-byte key derived above, this cipher runs as AES-256. The same passphrase
            // and salt always yield the same key, which decryption relies on.
            var keyCrypto = new RijndaelManaged();
            keyCrypto.Mode = CipherMode.CBC;
            // Zero padding fills the last block with zero bytes. For example, "abc" plus the
            // 7-byte marker is 10 bytes, padded to 16, which gives 24 Base64 characters; input
            // that is already a multiple of 16 bytes gets no padding.
            keyCrypto.Padding = PaddingMode.Zeros;
            var encryptor = keyCrypto.CreateEncryptor(key, Encoding.ASCII.GetBytes(iv));
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(plainBytes, 0, plainBytes.Length);
                    cs.FlushFinalBlock();
                    var encrypted = ms.ToArray();
                    cs.Close();
                    ms.Close();
                    return Convert.ToBase64String(encrypted);
                }
            }
        }

        public static string Encrypt(string plainText, string HashKey)
        {
            var plainBytes = Encoding.UTF8.GetBytes(plainText);

            // To perform the encryption, we must first set the password bytes
            // We'll generate a key from our HashKey
            var key = new Rfc2898DeriveBytes(HashKey, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(32);
            var keyCrypto = new RijndaelManaged();
            keyCrypto.Mode = CipherMode.CBC;
            keyCrypto.Padding = PaddingMode.Zeros;
            var encryptor = keyCrypto.CreateEncryptor(key, Encoding.ASCII.GetBytes(IVKey));
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    cs.Write(plainBytes, 0, plainBytes.Length);
                    cs.FlushFinalBlock();
                    var encrypted = ms.ToArray();
                    cs.Close();
                    ms.Close();
                    return Convert.ToBase64String(encrypted);
                }
            }
        }

        public static string Decrypt(string encryptedText, string hashKey, string salt, string iv)
        {
            if (iv == null) iv = IVKey;

            // We'll generate the key from our hashKey
            var encryptedBytes = Convert.FromBase64String(encryptedText);
            var key = new Rfc2898DeriveBytes(hashKey, Encoding.ASCII.GetBytes(salt)).GetBytes(32);
            var keyCrypto = new RijndaelManaged();
            keyCrypto.Mode = CipherMode.CBC;
            // Decryption uses no padding and removes the zero padding afterwards by trimming
            // trailing NUL characters, so plain text that itself ended in NULs loses them.
            keyCrypto.Padding = PaddingMode.None;
            var decryptor = keyCrypto.CreateDecryptor(key, Encoding.ASCII.GetBytes(iv));

            var decryptMemStream = new MemoryStream(encryptedBytes);
            var decryptCryptStream = new CryptoStream(decryptMemStream, decryptor, CryptoStreamMode.Read);
            var plainText = new byte[encryptedBytes.Length];
            // The output buffer is as long as the cipher text, which bounds the plain text because
            // zero padding only adds bytes.
            var decryptedByteCount = decryptCryptStream.Read(plainText, 0, plainText.Length);
            decryptMemStream.Close();
            decryptCryptStream.Close();

            // return the Decrypted text as a string

            var v = Encoding.UTF8.GetString(plainText, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
            // A missing marker, as from a wrong key or from text made by the two-argument Encrypt,
            // raises a bare Exception.
            if (!v.StartsWith("IxreVex"))
            {
                throw new Exception();
            }

            v = v.Remove(0, "IxreVex".Length);
            return v;
        }

        /// <summary>
        /// Counterpart of the two-argument Encrypt, with the same fixed salt and IV. There is no
        /// marker check, so a wrong key is not detected and yields unreadable text.
        /// </summary>
        public static string Decrypt(string encryptedText, string hashKey)
        {
            // We'll generate the key from our hashKey
            var encryptedBytes = Convert.FromBase64String(encryptedText);
            var key = new Rfc2898DeriveBytes(hashKey, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(32);
            var keyCrypto = new RijndaelManaged();
            keyCrypto.Mode = CipherMode.CBC;
            keyCrypto.Padding = PaddingMode.None;
            var decryptor = keyCrypto.CreateDecryptor(key, Encoding.ASCII.GetBytes(IVKey));

            var decryptMemStream = new MemoryStream(encryptedBytes);
            var decryptCryptStream = new CryptoStream(decryptMemStream, decryptor, CryptoStreamMode.Read);
            var plainText = new byte[encryptedBytes.Length];
            var decryptedByteCount = decryptCryptStream.Read(plainText, 0, plainText.Length);
            decryptMemStream.Close();
            decryptCryptStream.Close();
            // return the Decrypted text as a string
            return Encoding.UTF8.GetString(plainText, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
        }
    }
}
