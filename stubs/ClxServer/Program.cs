// Stand-in for the data web service (ClxServer/getdataserver) that Config.DataBase calls.
// It answers the codes 0001, 0002, 0003, 0501 and 0511 from the tables in data.json; anything else gets ReCode.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClxServer
{
    /// <summary>
    /// Stand-in data web service on HttpListener
    /// </summary>
    public class Server
    {
        readonly DataSet data;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        /// <summary>
        /// Start the service in the background
        /// </summary>
        /// <param name="prefix">Base address, such as http://127.0.0.1:5080/</param>
        public static void Start(string prefix)
        {
            Server server = new Server(JsonConvert.DeserializeObject<DataSet>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix + "ClxServer/getdataserver/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] answer = Encoding.UTF8.GetBytes(server.Answer(body).ToString(Formatting.None));
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Run the service until the process ends
        /// </summary>
        /// <param name="args">Base address (default http://127.0.0.1:5080/)</param>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            Start(prefix);
            Console.WriteLine("ClxServer stand-in listening on " + prefix + "ClxServer/getdataserver");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Service over the given tables
        /// </summary>
        /// <param name="data">Tables of data.json</param>
        Server(DataSet data)
        {
            this.data = data;
        }

        /// <summary>
        /// Answer one request
        /// </summary>
        /// <param name="body">Envelope: code, info, Yhnm, snum, Ipdz</param>
        /// <returns>{"root":[...]} with URL encoded values</returns>
        JObject Answer(string body)
        {
            try
            {
                JObject req = JObject.Parse(body);
                string code = (string)req["code"], yhnm = (string)req["Yhnm"], snum = (string)req["snum"];
                JToken info = string.IsNullOrEmpty((string)req["info"]) ? new JObject() : JToken.Parse((string)req["info"]);
                switch (code)
                {
                    case "0001":
                        DataRow user = data.Tables["USERS"].AsEnumerable().FirstOrDefault(r => (string)r["YHZH"] == Value(info, "dlzh")
                            && (string)r["YHMM"] == Value(info, "dlmm") && (string)r["DWNM"] == Value(info, "dwnm"));
                        if (user == null)
                            return ReCode("Wrong account, password or unit");
                        sessions[(string)user["YHZH"]] = snum;
                        return Root(new[] { user }, new[] { "YHZH", "DWNM", "YHMC" });
                    case "0002":
                        return Root(new JObject { ["SNum"] = Encode(sessions.GetValueOrDefault(yhnm, "")) });
                    case "0003":
                        return Root(new JObject { ["time"] = Encode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) });
                    case "0501":
                        return Root(new JObject { ["RCOUNT"] = Table(Value(info["root"][0], "TableName")).Select(Value(info["root"][0], "cxtj")).Length.ToString() });
                    case "0511":
                        if (snum != HourKey() && sessions.GetValueOrDefault(yhnm) != snum)
                            return ReCode("Session number refused");
                        DataTable table = Table(Value(info, "TableName"));
                        int page = int.Parse(Value(info, "DQYS")), rows = int.Parse(Value(info, "MYHS"));
                        string[] columns = Value(info, "ZDMC").Split(',').Select(c => c.Trim()).ToArray();
                        string where = (string)JObject.Parse(Value(info, "CXTJ"))["where"];
                        return Root(table.Select(where, Value(info, "PXZD")).Skip((page - 1) * rows).Take(rows), columns);
                    default:
                        return ReCode("Unknown code " + code);
                }
            }
            catch (Exception ex)
            {
                return ReCode(ex.Message);
            }
        }

        /// <summary>
        /// The hourly key: upper-case MD5 hex of this server's time as yyyyMMddHH
        /// </summary>
        /// <returns>Key</returns>
        static string HourKey()
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyyMMddHH"))));
        }

        /// <summary>
        /// Find a table by name
        /// </summary>
        /// <param name="name">Table name</param>
        /// <returns>The table; an unknown name throws</returns>
        DataTable Table(string name)
        {
            return data.Tables[name] ?? throw new ArgumentException("Unknown table " + name);
        }

        /// <summary>
        /// Decoded value of a field of the info
        /// </summary>
        /// <param name="info">Info object</param>
        /// <param name="name">Field name</param>
        /// <returns>Decoded value, empty when missing</returns>
        static string Value(JToken info, string name)
        {
            return HttpUtility.UrlDecode((string)info[name] ?? "", Encoding.UTF8);
        }

        /// <summary>
        /// URL encode a value
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Encoded value</returns>
        static string Encode(string value)
        {
            return HttpUtility.UrlEncode(value, Encoding.UTF8);
        }

        /// <summary>
        /// Rows into {"root":[...]}, dates as yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <param name="rows">Rows</param>
        /// <param name="columns">Columns to answer</param>
        /// <returns>Answer</returns>
        static JObject Root(IEnumerable<DataRow> rows, string[] columns)
        {
            return Root(rows.Select(r => new JObject(columns.Select(c => new JProperty(c, Encode(r[c] is DateTime d
                ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(r[c], System.Globalization.CultureInfo.InvariantCulture)))))).ToArray());
        }

        /// <summary>
        /// Objects into {"root":[...]}
        /// </summary>
        /// <param name="items">Objects</param>
        /// <returns>Answer</returns>
        static JObject Root(params JObject[] items)
        {
            return new JObject { ["root"] = new JArray(items) };
        }

        /// <summary>
        /// Error answer
        /// </summary>
        /// <param name="reason">Reason</param>
        /// <returns>{"root":[{"ReCode":"..."}]}</returns>
        static JObject ReCode(string reason)
        {
            return Root(new JObject { ["ReCode"] = Encode(reason) });
        }
    }
}
