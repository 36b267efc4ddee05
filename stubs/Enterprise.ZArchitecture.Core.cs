// Replacement written for this project: security tokens and password hashes.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Enterprise.ZArchitecture.Core
{
    public static class Utilities
    {
        /// <summary>
        /// A token for the login name and password (and two further parts): the same parts always
        /// give the same token, and it does not show the password.
        /// </summary>
        public static string GenerateSecurityToken(string loginName, string password, string part3, string part4)
        {
            return Hash(string.Join("\n", loginName, password, part3, part4));
        }

        /// <summary>The hash under which a password is stored.</summary>
        public static string HashPassword(string password)
        {
            return Hash(password ?? "");
        }

        static string Hash(string text)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }
    }
}
