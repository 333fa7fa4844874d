/*
 * String encoders: an MD5 hex digest of the UTF-8 bytes, which User uses for password hashes, and
 * Base64 of either the UTF-8 or the GB2312 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MELMEMEX.Common
{
    public static class Encrypt
    {
        /// <summary>
        /// MD5 的小写十六进制串 (UTF-8)
        /// </summary>
        public static string Md5(string str)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(str)))
                {
                    // Gives 32 lowercase characters; User uppercases the result before using it.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static string Base64Encode(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// 按 GB2312 编码后 Base64
        /// </summary>
        public static string Base64EncodeToGb(string str)
        {
            // For Chinese text the GB2312 and UTF-8 bytes differ, so this and Base64Encode give
            // different strings for the same input.
            return Convert.ToBase64String(Encoding.GetEncoding("GB2312").GetBytes(str));
        }
    }
}
