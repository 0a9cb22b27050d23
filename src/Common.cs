using System;
using System.Collections;
using System.Configuration;
using System.Text;
using System.Web;

namespace Config
{
    /// <summary>
    /// Common helpers: URL encoding, settings, Hashtable to Json pairs, GUID and MD5
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// URL encoding in UTF-8
        /// </summary>
        /// <param name="strjson">The string that requires encoding</param>
        /// <returns>Encoding string result</returns>
        public static string GetEncoding(string strjson)
        {
            return HttpUtility.UrlEncode(strjson, Encoding.UTF8);
        }
        /// <summary>
        /// URL decoding in UTF-8
        /// </summary>
        /// <param name="strjson">The string that requires decoding</param>
        /// <returns>Decode the string results</returns>
        public static string GetUnEncoding(string strjson)
        {
            return HttpUtility.UrlDecode(strjson, Encoding.UTF8);
        }
        /// <summary>
        /// Read a setting of the appSettings section
        /// </summary>
        /// <param name="key">Setting key</param>
        /// <returns>Setting value</returns>
        public static string GetConfigInt(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
        /// <summary>
        /// Base address of the data web service
        /// </summary>
        /// <returns>The URL setting, which ends in "/"</returns>
        public static string GetURL()
        {
            return GetConfigInt("URL");
        }
        /// <summary>
        /// Hashtable to Json pairs with URL encoded values, without braces
        /// </summary>
        /// <param name="ht">Keys and values</param>
        /// <returns>"key":"encoded value" pairs joined by commas</returns>
        public static string GetHashtableToJson(Hashtable ht)
        {
            return GetPairs(ht, true);
        }
        /// <summary>
        /// Hashtable to Json pairs with plain values, without braces
        /// </summary>
        /// <param name="ht">Keys and values</param>
        /// <returns>"key":"value" pairs joined by commas</returns>
        public static string GetHashtableToString(Hashtable ht)
        {
            return GetPairs(ht, false);
        }
        /// <summary>
        /// Hashtable to Json pairs
        /// </summary>
        /// <param name="ht">Keys and values</param>
        /// <param name="isEncod">Whether the values are URL encoded</param>
        /// <returns>"key":"value" pairs joined by commas</returns>
        static string GetPairs(Hashtable ht, bool isEncod)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DictionaryEntry de in ht)
            {
                string zhi = Convert.ToString(de.Value);
                sb.Append(sb.Length > 0 ? "," : "").Append("\"" + de.Key + "\":\"" + (isEncod ? GetEncoding(zhi) : zhi) + "\"");
            }
            return sb.ToString();
        }
        /// <summary>
        /// New GUID
        /// </summary>
        /// <returns>GUID string</returns>
        public static string GetGuid()
        {
            return Guid.NewGuid().ToString();
        }
        /// <summary>
        /// MD5 digest in lower-case hex
        /// </summary>
        /// <param name="str">Text to digest</param>
        /// <param name="code">32 for the whole digest, 16 for its middle 16 characters</param>
        /// <returns>Hex digest</returns>
        public static string MD5(string str, int code)
        {
            string hex = Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(str)));
            return code == 16 ? hex.Substring(8, 16) : hex;
        }
    }
}
