/*
 * Encrypts bytes or text under a 256-bit AES key derived from a password with PBKDF2
 * (Rfc2898DeriveBytes, fixed salt, 10000 iterations). EncryptPassword returns the base64 of the IV
 * followed by the cipher bytes. DecryptPassword splits that text back apart with the same key
 * derivation, so both sides must use the same password.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CentralManagement.CommonLogic
{
    /// <summary>
    /// Password based AES encryption to text: the key comes from the password, the text is the
    /// base64 of a random IV followed by the cipher bytes.
    /// </summary>
    public static class AesHelper
    {
        /// <summary>
        /// Because the salt is fixed, a given password always yields the same key, which decryption
        /// relies on.
        /// </summary>
        private static readonly byte[] mSalt = Encoding.ASCII.GetBytes("RIS.AesHelper.Salt");

        public static string EncryptPassword(string aPlainText, string aPassword)
        {
            // Null text is encrypted as the empty string.
            return EncryptPassword(Encoding.UTF8.GetBytes(aPlainText ?? string.Empty), aPassword);
        }

        public static string EncryptPassword(byte[] aData, string aPassword)
        {
            using (Aes wAes = CreateAes(aPassword))
            {
                wAes.GenerateIV();
                using (MemoryStream wOut = new MemoryStream())
                {
                    wOut.Write(wAes.IV, 0, wAes.IV.Length);
                    // Disposing the CryptoStream before ToArray flushes the last padded block into
                    // wOut.
                    using (CryptoStream wCrypto = new CryptoStream(wOut, wAes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        wCrypto.Write(aData, 0, aData.Length);
                    }
                    return Convert.ToBase64String(wOut.ToArray());
                }
            }
        }

        public static byte[] DecryptPassword(string aCipherText, string aPassword)
        {
            // Surrounding whitespace is trimmed before base64 decoding; null cipher text throws.
            byte[] wAll = Convert.FromBase64String(aCipherText.Trim());
            using (Aes wAes = CreateAes(aPassword))
            {
                // BlockSize is in bits, so this reads the 16-byte IV that EncryptPassword wrote
                // first.
                byte[] wIV = new byte[wAes.BlockSize / 8];
                Array.Copy(wAll, wIV, wIV.Length);
                wAes.IV = wIV;
                using (MemoryStream wIn = new MemoryStream(wAll, wIV.Length, wAll.Length - wIV.Length))
                using (CryptoStream wCrypto = new CryptoStream(wIn, wAes.CreateDecryptor(), CryptoStreamMode.Read))
                using (MemoryStream wOut = new MemoryStream())
                {
                    wCrypto.CopyTo(wOut);
                    return wOut.ToArray();
                }
            }
        }

        private static Aes CreateAes(string aPassword)
        {
            Aes wAes = Aes.Create();
            // A null password is treated as the empty string.
            using (Rfc2898DeriveBytes wDerive = new Rfc2898DeriveBytes(aPassword ?? string.Empty, mSalt, 10000))
            {
                // 32 bytes gives an AES-256 key.
                wAes.Key = wDerive.GetBytes(32);
            }
            return wAes;
        }
    }
}
