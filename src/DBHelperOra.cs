using System;
using System.Collections;
using System.Text;
using Config;

namespace TORVANO.DBUtility.WSConnection
{
    /// <summary>
    /// Access to the data web service (ClxServer/getdataserver)
    /// </summary>
    public class DBHelperOra
    {
        /// <summary>
        /// Query data
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Json structure about data sets</param>
        /// <param name="SNum">Session number or key</param>
        /// <param name="Yhzh">User Account</param>
        /// <param name="Ip">Client IP Address</param>
        /// <returns>Json answer</returns>
        public static string Move_GetDate(string Code, string Info, string SNum, string Yhzh, string Ip)
        {
            return Move_Post(Code, Info, SNum, Yhzh, Ip, null);
        }
        /// <summary>
        /// Update data
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Json structure about data sets</param>
        /// <param name="SNum">Session number</param>
        /// <param name="Yhzh">User Account</param>
        /// <param name="Ip">Client IP Address</param>
        /// <returns>Json answer</returns>
        public static string Move_Update(string Code, string Info, string SNum, string Yhzh, string Ip)
        {
            return Move_Post(Code, Info, SNum, Yhzh, Ip, null);
        }
        /// <summary>
        /// Query data as bytes
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Json structure about data sets</param>
        /// <param name="SNum">Session number</param>
        /// <param name="Yhzh">User Account</param>
        /// <param name="Ip">Client IP Address</param>
        /// <returns>UTF-8 bytes of the answer</returns>
        public static byte[] Move_GetByte(string Code, string Info, string SNum, string Yhzh, string Ip)
        {
            return Encoding.UTF8.GetBytes(Move_Post(Code, Info, SNum, Yhzh, Ip, null));
        }
        /// <summary>
        /// Update a BLOB field
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Json structure about data sets and BLOB data sets identifiers</param>
        /// <param name="Btnr">BLOB Field Update Content</param>
        /// <param name="SNum">Session number</param>
        /// <param name="Yhzh">User Account</param>
        /// <param name="Ip">Client IP Address</param>
        /// <returns>Json answer</returns>
        public static string Move_UpdateByte(string Code, string Info, byte[] Btnr, string SNum, string Yhzh, string Ip)
        {
            return Move_Post(Code, Info, SNum, Yhzh, Ip, Btnr);
        }
        /// <summary>
        /// Send mail
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Json structure with message sender, recipient addresses, etc.</param>
        /// <param name="SNum">Session number</param>
        /// <param name="Yhzh">User Account</param>
        /// <param name="Ip">Client IP Address</param>
        /// <returns>Json answer</returns>
        public static string Move_Mail(string Code, string Info, string SNum, string Yhzh, string Ip)
        {
            return Move_Post(Code, Info, SNum, Yhzh, Ip, null);
        }
        /// <summary>
        /// Post the envelope to {URL}ClxServer/getdataserver
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Json structure about data sets</param>
        /// <param name="SNum">Session number or key</param>
        /// <param name="Yhzh">User Account</param>
        /// <param name="Ip">Client IP Address</param>
        /// <param name="Btnr">BLOB content, sent in Base64, or null</param>
        /// <returns>Json answer</returns>
        static string Move_Post(string Code, string Info, string SNum, string Yhzh, string Ip, byte[] Btnr)
        {
            Hashtable ht = new Hashtable();
            ht.Add("code", Code);
            ht.Add("info", Info.Replace("\"", "\\\""));
            ht.Add("Yhnm", Yhzh);
            ht.Add("snum", SNum);
            ht.Add("Ipdz", Ip);
            if (Btnr != null)
                ht.Add("btnr", Convert.ToBase64String(Btnr));
            return HttpHelper.HttpPost(Common.GetURL() + "ClxServer/getdataserver", "{" + Common.GetHashtableToString(ht) + "}", "application/json");
        }
    }
}

namespace AutoUpdaterWebServicesDLL.WSConnection
{
    /// <summary>
    /// The same data web service access under its second name
    /// </summary>
    public class DBHelperOra : TORVANO.DBUtility.WSConnection.DBHelperOra
    {
    }
}
