// Replacement written for this project: security tokens, password hashes, and the site's strings
// (Res and its constants C).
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

    /// <summary>The site's strings. Each text is the default given in the call, or the constant's own text.</summary>
    public static class Res
    {
        /// <summary>The default text, formatted with the arguments when there are any.</summary>
        public static string _GetString(int id, string key, string defaultText, params object[] args)
        {
            return args == null || args.Length == 0 ? defaultText : string.Format(defaultText, args);
        }

        /// <summary>The text of a constant of C.</summary>
        public static string Get(string text)
        {
            return text;
        }
    }

    /// <summary>The string constants that Res.Get reads: the words of their names.</summary>
    public static class C
    {
        public const string Blank_Select_a_country = "Please select a country";
        public const string System_Global = "Global";
        public const string Label_Login_Failed = "Login Failed";
        public const string Label_Unauthorized_Page_Request = "Unauthorized Page Request";
        public const string Label_You_are_not_authorized_to_view_this_page = "You are not authorized to view this page";
    }
}
