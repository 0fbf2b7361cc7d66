/*
 * Encrypts, decrypts and hashes strings under one CryptProvider switch. MD5 and SHA256bit hash the
 * UTF-8 bytes and cannot be reversed. DES, DESPlus (TripleDES) and Rijndael encrypt the UTF-8
 * bytes with the fixed keys and IVs that CreateSymmetric sets, and return Base64. Decrypt reverses
 * this only with the same provider.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 加密方式。
    /// </summary>
    public enum CryptProvider
    {
        DES,
        DESPlus,
        MD5,
        Rijndael,
        SHA256bit
    }

    /// <summary>
    /// 加密与解密。散列(MD5、SHA256)输出大写十六进制；对称加密输出 Base64。
    /// </summary>
    public static class SecurityHelper
    {
        /// <summary>
        /// Both DES strings must stay exactly 8 ASCII characters, the DES key and block size. Any
        /// other length makes setting Key or IV throw.
        /// </summary>
        private const string DES_KEY = "PrnrKey8";
        private const string DES_IV = "PrnrIV08";
        private const string RIJNDAEL_KEY = "PRINENOR.Utils.SecurityHelper.K";
        private const string RIJNDAEL_IV = "PRINENOR.Utils.";

        /// <summary>
        /// 加密。
        /// </summary>
        public static string Encrypt(string source, CryptProvider provider)
        {
            switch (provider)
            {
                case CryptProvider.MD5:
                    return Hash(MD5.Create(), source);
                case CryptProvider.SHA256bit:
                    return Hash(SHA256.Create(), source);
                default:
                    using (SymmetricAlgorithm algorithm = CreateSymmetric(provider))
                    using (ICryptoTransform transform = algorithm.CreateEncryptor())
                    {
                        // Unlike Hash, which treats null as empty, this path throws
                        // ArgumentNullException for a null source.
                        byte[] data = Encoding.UTF8.GetBytes(source);
                        return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
                    }
            }
        }

        /// <summary>
        /// 解密；散列不可解密。
        /// </summary>
        public static string Decrypt(string source, CryptProvider provider)
        {
            if (provider == CryptProvider.MD5 || provider == CryptProvider.SHA256bit)
                throw new NotSupportedException("A hash can't be decrypted.");
            using (SymmetricAlgorithm algorithm = CreateSymmetric(provider))
            using (ICryptoTransform transform = algorithm.CreateDecryptor())
            {
                // Text that is not valid Base64 throws FormatException here.
                byte[] data = Convert.FromBase64String(source);
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static SymmetricAlgorithm CreateSymmetric(CryptProvider provider)
        {
            SymmetricAlgorithm algorithm;
            if (provider == CryptProvider.Rijndael)
            {
                algorithm = Rijndael.Create();
                // Both values are padded with spaces or cut to length: 32 ASCII bytes make a
                // 256-bit key, and 16 bytes match the 128-bit block.
                algorithm.Key = Encoding.ASCII.GetBytes(RIJNDAEL_KEY.PadRight(32).Substring(0, 32));
                algorithm.IV = Encoding.ASCII.GetBytes(RIJNDAEL_IV.PadRight(16).Substring(0, 16));
            }
            else if (provider == CryptProvider.DESPlus)
            {
                algorithm = TripleDES.Create();
                // TripleDES needs 24 key bytes: three 8-character strings joined give exactly 24,
                // and the IV is one 8-byte block.
                algorithm.Key = Encoding.ASCII.GetBytes((DES_KEY + DES_IV + DES_KEY).Substring(0, 24));
                algorithm.IV = Encoding.ASCII.GetBytes(DES_IV);
            }
            else
            {
                // DES, and any CryptProvider value not matched above, lands here.
                algorithm = DES.Create();
                algorithm.Key = Encoding.ASCII.GetBytes(DES_KEY);
                algorithm.IV = Encoding.ASCII.GetBytes(DES_IV);
            }
            return algorithm;
        }

        private static string Hash(HashAlgorithm algorithm, string source)
        {
            using (algorithm)
            {
                byte[] hash = algorithm.ComputeHash(Encoding.UTF8.GetBytes(source ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                // Two uppercase hex digits per byte: MD5 gives 32 characters and SHA-256 gives 64.
                foreach (byte b in hash) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// 去掉字符串中可用于SQL注入的字符（单引号、分号、注释符）。
        /// </summary>
        public static string FiltrateSqlInjectionCharacters(string source)
        {
            // Null and empty strings are returned unchanged. Removals run in the order written,
            // and all other characters pass through.
            if (string.IsNullOrEmpty(source)) return source;
            return source.Replace("'", "").Replace(";", "").Replace("--", "").Replace("/*", "").Replace("*/", "");
        }
    }
}
