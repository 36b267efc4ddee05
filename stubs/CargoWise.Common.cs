// Replacement written for this project: name/value pairs that travel in a URL or a form as an
// encrypted, tamper-proof token.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Enterprise.ZArchitecture.Environment;

namespace CargoWise.Common
{
    public class QueryStringException : Exception
    {
        public QueryStringException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Name/value pairs. ToString() gives the token: the pairs encrypted with AES, then signed with
    /// HMAC-SHA256, in Base64. The 64-byte key (32 for AES, 32 for the HMAC), in hex, is the global
    /// registry setting SECUREQUERYSTRINGKEY: schema.sql makes a random one with the database (or else
    /// it is made on first use); both sites share it through the database.
    /// </summary>
    public class SecureQueryString : NameValueCollection
    {
        const int MacLength = 32;

        public SecureQueryString() { }

        /// <summary>Reads a token; a missing, altered or foreign one throws QueryStringException.</summary>
        public SecureQueryString(string token)
        {
            try
            {
                var all = Convert.FromBase64String(token);
                var data = all.Take(all.Length - MacLength).ToArray();
                var key = Key;
                using (var hmac = new HMACSHA256(key.Skip(32).ToArray()))
                {
                    var mac = hmac.ComputeHash(data);
                    if (all.Length < 16 + MacLength || mac.Where((b, i) => b != all[data.Length + i]).Count() != 0)
                        throw new CryptographicException("The token's signature does not match.");
                }
                using (var aes = Aes.Create())
                {
                    aes.Key = key.Take(32).ToArray();
                    aes.IV = data.Take(16).ToArray();
                    var plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
                    Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(plain)));
                }
            }
            catch (Exception e)
            {
                throw new QueryStringException("The query data is not valid.", e);
            }
        }

        public override string ToString()
        {
            var text = string.Join("&", AllKeys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(this[k])));
            var key = Key;
            using (var aes = Aes.Create())
            using (var hmac = new HMACSHA256(key.Skip(32).ToArray()))
            {
                aes.Key = key.Take(32).ToArray();
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(text);
                var data = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
                return Convert.ToBase64String(data.Concat(hmac.ComputeHash(data)).ToArray());
            }
        }

        static byte[] Key
        {
            get
            {
                var setting = new RegistrySetting<string>("SECUREQUERYSTRINGKEY");
                if (string.IsNullOrEmpty(setting.Value))
                {
                    var key = new byte[64];
                    using (var random = RandomNumberGenerator.Create())
                        random.GetBytes(key);
                    setting.SetValue(Guid.Empty, Guid.Empty, Guid.Empty, BitConverter.ToString(key).Replace("-", ""));
                }
                var hex = setting.Value;
                return Enumerable.Range(0, 64).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            }
        }
    }
}
