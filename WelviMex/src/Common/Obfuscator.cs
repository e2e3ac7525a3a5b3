using System;
using System.Security.Cryptography;
using System.Text;

namespace WelviMex.Common
{
    /// <summary>
    /// The one-way transform the programs compare their assembly's public key token by.
    /// </summary>
    public static class Obfuscator
    {
        /// <summary>
        /// SHA-256 of the value with its salt, as Base64; nothing is decoded.
        /// </summary>
        public static string Deobfuscate(string value, string salt)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(value + salt)));
            }
        }
    }
}
