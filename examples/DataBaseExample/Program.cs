/*
 * Walks one account through the data web service in a fixed order: log in with job 0001, read the
 * session number with job 0002, count and page GOODS rows, print the server time, then send a
 * CLXYY request. The paged query 0511 needs the session number from 0002, so the login must come
 * before it.
 */
using System;
using System.Data;
using Config;
using Newtonsoft.Json.Linq;

namespace DataBaseExample
{
    /// <summary>
    /// Logs in to the data web service and runs its jobs
    /// </summary>
    class Program
    {
        /// <summary>
        /// Entry point
        /// </summary>
        /// <param name="args">Account and password (default admin admin123)</param>
        static void Main(string[] args)
        {
            // The account and password come from the first two arguments, and a built-in default
            // is used for each one that is missing.
            string account = args.Length > 0 ? args[0] : "admin", password = args.Length > 1 ? args[1] : "admin123";
            DataBase db = new DataBase();
            Console.WriteLine("IP address: " + db.GetIpAddress());
            Console.WriteLine("Login: " + db.GetJson_0001("1", account, password));
            string snum = db.GetJson_0002(account);
            Console.WriteLine("Session number: " + snum);
            Console.WriteLine("Rows of GOODS with PRICE > 10: " + db.GetJson_0501("GOODS", "PRICE > 10", account));
            // This asks for page 1 with 3 rows per page, ordered by PRICE descending, and passes
            // snum to tie the request to the login above.
            string page = db.GetJson_0511("GOODS", "ID,NAME,PRICE,RKRQ", "PRICE > 10", "PRICE DESC", 1, 3, account, snum);
            Console.WriteLine("Page 1 of 3 rows: " + page);
            // The reply holds its rows under root, so that array is turned into a DataTable and
            // each row is printed with its values joined by bars.
            foreach (DataRow dr in db.GetJsonToDataTableList(JObject.Parse(page)["root"].ToString()).Rows)
                Console.WriteLine("  " + string.Join(" | ", dr.ItemArray));
            Console.WriteLine("Server time: " + db.GetServerTime().ToString("yyyy-MM-dd HH:mm:ss"));
            // The condition object is encoded with Common.GetEncoding before it is embedded as the
            // CXTJ string value, so its inner quotes stay inside that value.
            string info = "{\"TableName\":\"GOODS\",\"ZDMC\":\"ID,NAME\",\"PXZD\":\"ID\",\"DQYS\":\"1\",\"MYHS\":\"2\",\"CXTJ\":\"" + Common.GetEncoding("{\"where\":\"\",\"prams\":[]}") + "\"}";
            Console.WriteLine("CLXYY 0511: " + db.Move_GetDate_CLXYY("0511", info, account));
        }
    }
}
