/*
 * Converts between JSON text, DataTable rows and plain model objects by reflection, and wraps the
 * calls that exchange such JSON with a remote data service. Incoming JSON is parsed with
 * Newtonsoft.Json, each value is optionally decoded through Common, and it is matched to a public
 * property or a DataTable column by name. Outgoing models are walked the same way: values are
 * encoded, escaped and joined into JSON text by string concatenation. The service methods build an
 * info payload, send it through Move_GetDate or DBHelperOra, and pick single values out of the
 * root array of the reply. The fields SNum, info, strJson and Ip are shared by all these calls and
 * are overwritten on each one, so they only ever hold values from the latest request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Policy;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORVANO.DBUtility.WSConnection;

namespace Config
{
    /// <summary>
    /// Data access interface defined with ADO.NET
    /// </summary>
    public class DataBase
    {
        /// <summary>
        /// Per-instance scratch state written by the request methods. GetJson_0002 and the Move_*
        /// helpers reset Ip and SNum before every call, so nothing carries over between requests
        /// except by being overwritten.
        /// </summary>
        string SNum, info, strJson, Ip;
        #region   545 Forms switch encoding and decro encoding
        /// <summary>
        /// URL encoding
        /// </summary>
        /// <param name="strjson">The string that requires encoding</param>
        /// <returns>Encoding string result</returns>
        string GetEncoding(string strjson)
        {
            // Single encoding path for outgoing values; both MobleToJson overloads and the request
            // builders call it so that every payload is encoded the same way.
            return Common.GetEncoding(strjson);
        }
        /// <summary>
        /// URL decoding
        /// </summary>
        /// <param name="strjson">The string that requires decoding</param>
        /// <returns>Decode the string results</returns>
        string GetUnEncoding(string strjson)
        {
            // Single decoding path; GetJsonToModel, GetJson_0002 and GetJson_0501 undo values with
            // it before converting or returning them.
            return Common.GetUnEncoding(strjson);
        }
        #endregion

        #region 545 Forms switch Json objects, Json object sets
        /// <summary>
        /// Json is converted to a monolayer model
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="Json">Json string that requires conversion</param>
        /// <returns>Converted object results</returns>
        public T GetJsonToModel<T>(string Json,bool isEncod = true)
        {
            // A null or empty input returns default(T): null for a class and the zero value for a
            // struct. Malformed non-empty text is not caught, because JToken.Parse throws on it.
            if (string.IsNullOrEmpty(Json))
            {
                return default(T);
            }
            //Convert Straight string to a json format string with a token
            JToken jToken = JToken.Parse(Json);
            if (jToken == null)
            {
                return default(T);
            }
            //get type
            T _Model = Activator.CreateInstance<T>();
            Type type = typeof(T);
            PropertyInfo[] propertys = type.GetProperties();
            foreach (PropertyInfo pro in propertys)
            {
                // The lookup uses the exact property name. The token is expected to be a JSON
                // object; for a string value, ToString gives the raw text without quotes.
                if (jToken[pro.Name] != null)
                {
                    string str = string.Empty;
                    // With isEncod true, every value is decoded before conversion. Callers holding
                    // plain JSON values pass false so the text is used as is.
                    if (isEncod)
                        str = GetUnEncoding(jToken[pro.Name].ToString());
                    else
                        str = jToken[pro.Name].ToString();
                    
                    //Judging property types based on classes
                    switch (pro.PropertyType.Name)
                    {
                        // Switches on the CLR type name, so only exact non-nullable DateTime,
                        // Int32, Double and Boolean reach these cases. An unparsable date is
                        // replaced by DateTime.MinValue instead of keeping the constructor's
                        // value.
                        case "DateTime":
                            try
                            {
                                pro.SetValue(_Model, Convert.ToDateTime(str), null);
                            }
                            catch
                            {
                                pro.SetValue(_Model,DateTime.MinValue, null);
                            }
                            break;
                        // Conversion failures are swallowed. For example, "12a" or an empty string
                        // makes Convert.ToInt32 throw, and the property keeps its constructed
                        // value, 0 by default.
                        case "Int32":
                            try
                            {
                                pro.SetValue(_Model, Convert.ToInt32(str), null);
                            }
                            catch { }
                            break;
                        case "Double":
                            try
                            {
                                pro.SetValue(_Model, Convert.ToDouble(str), null);
                            }
                            catch { }
                            break;
                        // Convert.ToBoolean on a string accepts only "true" or "false", ignoring
                        // case. "1" or "yes" throws and leaves the property unchanged.
                        case "Boolean":
                            try
                            {
                                pro.SetValue(_Model, Convert.ToBoolean(str), null);
                            }
                            catch { }
                            break;
                        // "Nullable`1" is the runtime name of every Nullable<T>. An empty string
                        // is skipped, so the property stays null.
                        case "Nullable`1":
                            //Type Not Null Judge
                            if (!string.IsNullOrEmpty(str))
                            {
                                switch (pro.PropertyType.GetGenericArguments()[0].Name) //Delivery specifies the actual type
                                {
                                    case "DateTime":    //If the time is empty, the time has to be empty.
                                        try
                                        {
                                            // ChangeType targets the underlying type, for example
                                            // DateTime for DateTime?, and SetValue accepts the
                                            // boxed result for the nullable property.
                                            pro.SetValue(_Model, Convert.ChangeType(str, pro.PropertyType.GetGenericArguments()[0]), null);
                                        }
                                        catch
                                        {
                                            pro.SetValue(_Model, DateTime.MinValue, null);
                                        }
                                        break;
                                    default:    //Conversion Type
                                        // Unlike the other branches, this conversion is not
                                        // wrapped in try. For example, "abc" for an int? throws
                                        // FormatException out of GetJsonToModel.
                                        pro.SetValue(_Model, Convert.ChangeType(str, pro.PropertyType.GetGenericArguments()[0]), null);
                                        break;
                                }
                            }
                            break;
                        default:
                            try
                            {
                                // String properties take the text directly. Other types such as
                                // decimal, Guid or enums go through their TypeDescriptor
                                // converter, and any failure leaves the property untouched.
                                pro.SetValue(_Model, pro.PropertyType.IsInstanceOfType(str) ? str : TypeDescriptor.GetConverter(pro.PropertyType).ConvertFromString(str), null);
                            }
                            catch { }
                            break;
                    }
                }
            }
            return _Model;
        }
        /// <summary>
        /// Json is converted to List <Model>
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="strjson">Json string of the list</param>
        /// <returns>Conversion Form List</returns>
        public virtual List<T> GetJsonToModelList<T>(string strjson)
        {
            // Expects a JSON array. Each element is turned back into text and parsed again by
            // GetJsonToModel with decoding on.
            JToken jToken = JToken.Parse(strjson);
            List<T> lst = new List<T>();
            foreach (var item in jToken)
            {
                T t = GetJsonToModel<T>(item.ToString());
                // Null results are dropped, so the list can be shorter than the array.
                if (t != null) lst.Add(t);
            }
            return lst;
        }
        /// <summary>
        /// Json conversion DataTable Single Line
        /// </summary>
        /// <param name="strjson">Json String</param>
        /// <returns>Converted DataTable</returns>
        public DataTable GetJsonToDataTable(string strjson)
        {
            // Expects one JSON object. Every top-level property becomes a string-typed column, and
            // that object is also the table's only row.
            JToken jToken = JToken.Parse(strjson);
            DataTable dt = null;
            if (jToken != null)
            {
                if (dt == null)
                {
                    dt = new DataTable();
                    dt.TableName = "root";
                    //Structures
                    foreach (var itemchild in jToken)
                    {
                        // The cast assumes object members. An array input yields non-property
                        // children, and the cast throws InvalidCastException.
                        JProperty jp = (JProperty)itemchild;
                        System.Data.DataColumn dtcol = new System.Data.DataColumn();
                        dtcol.ColumnName = jp.Name;
                        dt.Columns.Add(dtcol);
                    }
                    dt.AcceptChanges();
                }
                DataRow dr = dt.NewRow();
                foreach (var itemchild in jToken)
                {
                    JProperty jp = (JProperty)itemchild;
                    // Values are always decoded. A nested object or array is stored as its JSON
                    // text, not expanded into further columns.
                    dr[jp.Name] = Common.GetUnEncoding(jp.Value.ToString());
                }
                dt.Rows.Add(dr);
                // AcceptChanges leaves the row in the Unchanged state rather than Added, so later
                // change tracking starts from this data.
                dt.AcceptChanges();
            }
            return dt;
        }
        /// <summary>
        /// Json conversion DataTable List
        /// </summary>
        /// <param name="strjson">Json String</param>
        /// <returns>Converted DataTable</returns>
        public DataTable GetJsonToDataTableList(string strjson)
        {
            // Expects an array of objects. An empty array never creates the table, so the method
            // returns null rather than an empty DataTable.
            JToken jToken = JToken.Parse(strjson);
            DataTable dt = null;
            if (jToken != null)
            {
                foreach (var item in jToken.Children())
                {
                    // The schema comes from the first element only. Columns are never added after
                    // that.
                    if (dt == null)
                    {
                        dt = new DataTable();
                        dt.TableName = "root";
                        //Structures
                        foreach (var itemchild in item.Children())
                        {
                            JProperty jp = (JProperty)itemchild;
                            System.Data.DataColumn dtcol = new System.Data.DataColumn();
                            dtcol.ColumnName = jp.Name;
                            dt.Columns.Add(dtcol);
                        }
                        dt.AcceptChanges();
                    }
                    DataRow dr = dt.NewRow();
                    // A later element with a property the first lacked makes dr[jp.Name] throw.
                    // For [{"A":"1"},{"A":"2","B":"3"}], the second row fails on B. Columns an
                    // element lacks stay DBNull.
                    foreach (var itemchild in item.Children())
                    {
                        JProperty jp = (JProperty)itemchild;
                        dr[jp.Name] = Common.GetUnEncoding(jp.Value.ToString());
                    }
                    dt.Rows.Add(dr);
                    dt.AcceptChanges();
                }
            }
            return dt;
        }
        #endregion

        #region  545 move Model objects and object sets are switched to Json
        /// <summary>
        /// MODEL is converted to Json form
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="t">String that requires conversion</param>
        /// <returns>Convert Json String Results</returns>
        public virtual string MobleToJson<T>(T t, bool IsEncod = true)
        {
            // Uses the runtime type of t, so derived-class properties are included, and a null t
            // throws NullReferenceException.
            PropertyInfo[] propertys = t.GetType().GetProperties();
            if (propertys.Length > 0)
            {
                string strjson = string.Empty;
                foreach (PropertyInfo pro in propertys)
                {
                    string ziduan = pro.Name;
                    string zhi = "";

                    //Gain Custom Features
                    object[] objs = pro.GetCustomAttributes(false);
                    // If several PropertyAttribute instances are present, the last one found
                    // decides.
                    PropertyAttribute MyPro = null;
                    foreach (System.Attribute attr in objs)
                    {
                        if (attr is PropertyAttribute)
                        {
                            MyPro = attr as PropertyAttribute;
                        }
                    }
                    if (MyPro != null)
                    {
                        //Information that does not have to be added
                        if (!MyPro.update)
                        {
                            // Properties marked with update false are left out of the JSON
                            // entirely, not written as empty values.
                            continue;
                        }
                    }
                    // A null value is written as an empty string "", not as JSON null.
                    if (pro.GetValue(t, null) != null)
                    {
                        //Specify whether URL encoding is required.
                        if (IsEncod)
                            zhi = GetEncoding(pro.GetValue(t, null).ToString()).Replace("\"", "\\\"");
                        else
                            zhi = pro.GetValue(t, null).ToString().Replace("\\", "\\\\").Replace("\"", "\\\"");
                    }
                    // Property names are written without quotes. An Id of 5 and a Name of x give
                    // Id:"5",Name:"x", before the trailing comma is cut.
                    strjson += ziduan + ":\"" + zhi + "\",";
                }
                //take out the last comma
                strjson = string.IsNullOrEmpty(strjson) ? "" : "{" + strjson.Substring(0, strjson.Length - 1) + "}";
                return strjson;
            }
            return "";
        }
        /// <summary>
        /// List to Json was formed
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="t">String that requires conversion</param>
        /// <returns>Translate Json form</returns>
        public virtual string MobleListToJson<T>(List<T> t)
        {
            string strjson = string.Empty;
            string Lsjson = string.Empty;
            //trem column type
            foreach (T tmp in t)
            {
                // Always encodes, because it uses the default IsEncod.
                Lsjson = MobleToJson<T>(tmp);
                strjson += string.IsNullOrEmpty(Lsjson) ? "" : Lsjson + ",";
            }
            // Returns the objects joined by commas with no enclosing [ ]. An empty list gives "",
            // and the caller supplies any array brackets.
            strjson = string.IsNullOrEmpty(strjson) ? "" : strjson.Substring(0, strjson.Length - 1);
            return strjson;
        }
        /// <summary>
        /// MODEL is converted to a root Json form with S_BMMC and S_WJBT
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="t">String that requires conversion</param>
        /// <returns>Translate Json form</returns>
        public virtual string MobleToJson<T>(T t, string TableName, string WJBT)
        {
            PropertyInfo[] propertys = t.GetType().GetProperties();
            if (propertys.Length > 0)
            {
                //Establish the data field of the department's data, theme
                string strjson = "{\"root\":[{\"S_BMMC\":\"" + GetEncoding(TableName) + "\",\"S_WJBT\":\"" + GetEncoding(WJBT) + "\"";

                foreach (PropertyInfo pro in propertys)
                {
                    string str = "";
                    string ziduan = "";
                    //Gain Custom Features
                    object[] objs = pro.GetCustomAttributes(false);
                    PropertyAttribute MyPro = null;
                    foreach (System.Attribute attr in objs)
                    {
                        if (attr is PropertyAttribute)
                        {
                            MyPro = attr as PropertyAttribute;
                        }
                    }
                    if (MyPro != null)
                    {
                        //Information that does not have to be added
                        if (!MyPro.update)
                        {
                            continue;
                        }
                    }
                    switch (pro.PropertyType.Name)
                    {
                        // A non-nullable DateTime is never null, so it is always formatted as
                        // yyyy-MM-dd HH:mm:ss. If conversion fails, continue drops the property
                        // from the output.
                        case "DateTime":
                            {
                                try
                                {
                                    str = pro.GetValue(t, null) != null ? Convert.ToDateTime(pro.GetValue(t, null).ToString()).ToString("yyyy-MM-dd HH:mm:ss") : "0001-01-01 00:00:00";
                                }
                                catch { continue; }
                            }
                            break;
                        case "Nullable`1":
                            {
                                switch (pro.PropertyType.GetGenericArguments()[0].Name) //Delivery specifies the actual type
                                {
                                    case "DateTime":
                                        try
                                        {
                                            // A null DateTime? is written as 0001-01-01 00:00:00,
                                            // not as an empty string.
                                            str = pro.GetValue(t, null) != null ? Convert.ToDateTime(pro.GetValue(t, null).ToString()).ToString("yyyy-MM-dd HH:mm:ss") : "0001-01-01 00:00:00";
                                        }
                                        catch { continue; }
                                        break;
                                    default:
                                        // Plain ToString, so numbers and other values come out in
                                        // the current culture's format.
                                        str = pro.GetValue(t, null) != null ? pro.GetValue(t, null).ToString() : "";
                                        break;
                                }
                            }
                            break;
                        default:
                            str = pro.GetValue(t, null) != null ? pro.GetValue(t, null).ToString() : "";
                            break;
                    }
                    //Format dates to specific formats
                    str = GetEncoding(str).Replace("\"", "\\\"");
                    // The output key S_NBBM is renamed to S_JLNM. Replace also changes longer
                    // names that contain it, so S_NBBM2 becomes S_JLNM2.
                    ziduan = pro.Name.Replace("S_NBBM", "S_JLNM");
                    strjson += ",\"" + ziduan + "\":\"" + str + "\"";
                }
                // Closes the single object and the root array. A typical result is
                // {"root":[{"S_BMMC":"…","S_WJBT":"…","Id":"5"}]}.
                strjson += "}]}";
                return strjson;
            }
            return "";
        }
        /// <summary>
        /// From DataRow to Model entity function
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="dcc">DataReame header</param>
        /// <param name="dr">DataRow</param>
        /// <returns>Converted Model Object</returns>
        public virtual T GetModelToDataRow<T>(DataColumnCollection dcc, DataRow dr)
        {
            // A null row gives default(T). A null dcc is not checked and throws at Contains.
            if (dr == null)
            {
                return default(T);
            }
            //get type
            T _Model = Activator.CreateInstance<T>();
            Type type = typeof(T);
            PropertyInfo[] propertys = type.GetProperties();
            foreach (PropertyInfo pro in propertys)
            {
                // DataColumnCollection.Contains ignores case, so a property Name matches a column
                // NAME.
                if (dcc.Contains(pro.Name))
                {
                    // vl can be DBNull.Value for an empty cell. Each case below handles it
                    // differently.
                    object vl = dr[pro.Name];
                    //Judging property types based on classes
                    switch (pro.PropertyType.Name)
                    {
                        case "DateTime":
                            try
                            {
                                // DBNull makes Convert.ToDateTime throw, so an empty date cell
                                // becomes DateTime.MinValue.
                                pro.SetValue(_Model, Convert.ToDateTime(vl), null);
                            }
                            catch
                            {
                                pro.SetValue(_Model, DateTime.MinValue, null);
                            }
                            break;
                        case "Int32":
                            try
                            {
                                // DBNull or non-numeric text throws, and the property keeps its
                                // constructed value.
                                pro.SetValue(_Model, Convert.ToInt32(vl), null);
                            }
                            catch { }
                            break;
                        case "Double":
                            try
                            {
                                pro.SetValue(_Model, Convert.ToDouble(vl), null);
                            }
                            catch { }
                            break;
                        case "Nullable`1":
                            //Type Not Null Judge
                            if (!string.IsNullOrEmpty(vl.ToString()))
                            {
                                switch (pro.PropertyType.GetGenericArguments()[0].Name) //Delivery specifies the actual type
                                {
                                    case "DateTime":    //If the time is empty, the time has to be empty.
                                        try
                                        {
                                            pro.SetValue(_Model, Convert.ChangeType(vl, pro.PropertyType.GetGenericArguments()[0]), null);
                                        }
                                        catch
                                        {
                                            pro.SetValue(_Model, DateTime.MinValue, null);
                                        }
                                        break;
                                    default:    //Conversion Type
                                        // As in GetJsonToModel, this branch has no try, and a
                                        // failed conversion propagates to the caller.
                                        pro.SetValue(_Model, Convert.ChangeType(vl, pro.PropertyType.GetGenericArguments()[0]), null);
                                        break;
                                }
                            }
                            break;
                        default:
                            try
                            {
                                // There is no Boolean case here, so bool properties come here and
                                // are parsed from the cell's text. A string property receives ""
                                // for a DBNull cell.
                                pro.SetValue(_Model, pro.PropertyType.IsInstanceOfType(vl.ToString()) ? vl.ToString() : TypeDescriptor.GetConverter(pro.PropertyType).ConvertFromString(vl.ToString()), null);
                            }
                            catch { }
                            break;
                    }
                }
            }
            return _Model;
        }
        /// <summary>
        /// DataTable In a simple entity collection of data
        /// </summary>
        /// <typeparam name="T">Class Type Instance</typeparam>
        /// <param name="dt">DataTable Instance</param>
        /// <returns>Return a List</returns>
        public virtual List<T> GetModelListToDataTable<T>(DataTable dt)
        {
            List<T> lst = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                // Each row is converted against the table's own column set.
                T t = GetModelToDataRow<T>(dt.Columns, dr);
                if (t != null) lst.Add(t);
            }
            return lst;
        }
        #endregion

        #region 545 move access interface is used directly
        /// <summary>
        /// Gain IP Address
        /// </summary>
        /// <returns>Client IP Address</returns>
        public virtual string GetIpAddress()
        {
            // Resolves the local machine's name through DNS on every call, and each service call
            // below repeats this lookup.
            string hostname = Dns.GetHostName();
            IPHostEntry localhost = Dns.GetHostEntry(hostname);

            string localaddr = string.Empty;

            foreach (var address in localhost.AddressList)
            {
                // Only IPv4 addresses are kept, and the last one in the resolver's order wins. An
                // empty string is returned if there is none.
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    localaddr = address.ToString();
                }
            }
            return localaddr;
        }
        /// <summary>
        /// Access Client Login Interface
        /// </summary>
        /// <param name="dlfl">Login standard</param>
        /// <param name="dlzh">Login Account</param>
        /// <param name="dlmm">Login Password</param>
        /// <returns>Return Json data format</returns>
        public virtual string GetJson_0001(string dlfl, string dlzh, string dlmm)
        {
            // The unit identifier comes from the UnitKey configuration entry and is sent with the
            // login fields. dlfs is fixed to "Client".
            string dwnm = Common.GetConfigInt("UnitKey");
            Hashtable ht = new Hashtable();
            ht.Add("dlfl", dlfl);
            ht.Add("dlzh", dlzh);
            ht.Add("dlmm", dlmm);
            ht.Add("dwnm", dwnm);
            ht.Add("dlfs", "Client");
            // The helper's output is wrapped in braces here, so it supplies only the members.
            info = "{" + Common.GetHashtableToJson(ht) + "}";
            // Code 0001 makes Move_GetDate blank the account and generate a new GUID session
            // number, so the empty arguments passed here are replaced.
            strJson = Move_GetDate("0001", info, "", ""); //Visit 001
            return strJson;
        }
        /// <summary>
        /// Access Client SNum Information Interface
        /// </summary>
        /// <param name="YHZH">Account Account Standard</param>
        /// <returns>Client SNum Information</returns>
        public virtual string GetJson_0002(string YHZH)
        {
            Ip = GetIpAddress();
            // Uses DBHelperOra's five-argument Move_GetDate directly instead of the private HTTP
            // helper, sending the account and the freshly resolved IP.
            strJson = DBHelperOra.Move_GetDate("0002", "", "", YHZH, Ip); //Visit 002
            if (!string.IsNullOrEmpty(strJson))
            {
                JObject root = JObject.Parse(strJson);
                // Reads SNum from the first element of root and decodes it. A reply without root
                // or SNum throws here, while an empty reply gives "".
                return GetUnEncoding(root["root"][0]["SNum"].ToString());
            }
            return "";
        }
        /// <summary>
        /// Get Data logs
        /// </summary>
        /// <param name="TableName">Table Name</param>
        /// <param name="StrWhere">Conditions</param>
        /// <param name="YHZH">Account Account Standard</param>
        /// <returns>Number of returned records</returns>
        public virtual string GetJson_0501(string TableName, string StrWhere, string YHZH)
        {

            // The table name is upper-cased, and the name and condition are each encoded before
            // being placed in the root payload.
            info = "{\"root\":[{\"TableName\":\"" + GetEncoding(TableName.ToUpper()) + "\",\"cxtj\":\"" + GetEncoding(StrWhere) + "\"}]}";

            strJson = Move_GetDate("0501", info, YHZH, "");
            if (!string.IsNullOrEmpty(strJson))
            {
                JObject root = JObject.Parse(strJson);
                // A ReCode in the reply is treated as failure and reported as a count of "0".
                if (root["root"][0]["ReCode"] != null)
                    return "0";
                // The record count is returned as decoded text, not as a number, for example "42".
                return GetUnEncoding(root["root"][0]["RCOUNT"].ToString());
            }
            return "0";
        }

        /// <summary>
        /// Represent the total data obtained
        /// </summary>
        /// <param name="TableName">Table Name</param>
        /// <param name="Columns">Field (Separate the English comma)</param>
        /// <param name="StrWhere">Inquiry Statements</param>
        /// <param name="OrderBy">Order By Field</param>
        /// <param name="PNum">How many pages access</param>
        /// <param name="PRows">How many lines per page</param>
        /// <param name="YHZH">Account Account</param>
        /// <returns>Return Json Structure</returns>
        public virtual string GetJson_0511(string TableName, string Columns, string StrWhere, string OrderBy, int PNum, int PRows, string YHZH, string SNUM)
        {
            Hashtable ht = new Hashtable();
            // The table name is upper-cased. The page number and page size travel as strings.
            ht.Add("TableName", TableName.ToUpper());
            ht.Add("ZDMC", Columns);
            ht.Add("PXZD", OrderBy);
            ht.Add("DQYS", PNum.ToString());
            ht.Add("MYHS", PRows.ToString());
            // CXTJ is itself JSON text: the condition is placed unencoded under where, next to an
            // empty prams list.
            ht.Add("CXTJ", "{\"where\":\"" + StrWhere + "\",\"prams\":[]}");
            info = "{" + Common.GetHashtableToJson(ht) + "}";
            // Returns the raw reply from the service without decoding or error checking.
            strJson = Move_GetDate("0511", info, YHZH, SNUM);
            return strJson;
        }
        #endregion

        #region 545 Move method that defines the general
        /// <summary>
        /// Access generic access data in the database (database execution query DATASET returns Json format)
        /// </summary>
        /// <param name="Code">Move004, 005, 101, 201, 301, 501, 511, 601, 701, 801, 901s</param>
        /// <param name="Info">LJSON structure about data sets</param>
        /// <param name="Yhzh">User Account</param>
        /// <returns>JSON Clouds String</returns>
        private string Move_GetDate(string Code, string Info, string Yhzh, string SNum = "")
        {
            // A login request always gets a blank account and a newly generated session number,
            // whatever the caller passed.
            if (Code == "0001")
            {
                Yhzh = "";
                SNum = Common.GetGuid();
            }
            Hashtable ht = new Hashtable();
            ht.Add("code", Code);
            // Info is embedded as a string inside the outer JSON, so its double quotes are escaped
            // first.
            ht.Add("info", Info.Replace("\"", "\\\""));
            ht.Add("Yhnm", Yhzh);
            ht.Add("snum", SNum); //Generated dynamically again and again
            ht.Add("Ipdz", GetIpAddress());
            Info = "{" + Common.GetHashtableToString(ht) + "}";
            // Posts the envelope as application/json to the getdataserver path under the
            // configured base URL, and returns the reply text unchanged.
            return HttpHelper.HttpPost(Common.GetURL() + "ClxServer/getdataserver", Info, "application/json");
        }
        /// <summary>
        /// Access General Update Interface (UPDATES, UNU, UNITS, UNIT)
        /// </summary>
        /// <param name="Code">Move006, 007, 008, 009, 102, 202, 302, 402, 502, 602, 702, 802, 902s</param>
        /// <param name="Info">LJSON structure about data sets</param>
        /// <param name="Yhzh">User Account</param>
        /// <returns>Execute SQL Entry Entry</returns>
        private string Move_Update(string Code, string Info, string Yhzh)
        {
            Ip = GetIpAddress();
            // Every update first requests a session number for the account through GetJson_0002,
            // which is one extra round trip per call. An empty reply passes an empty SNum on.
            SNum = GetJson_0002(Yhzh);
            return DBHelperOra.Move_Update(Code, Info, SNum, Yhzh, Ip);
        }
        /// <summary>
        /// Access generic access data to the database
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">LJSON structure about data sets</param>
        /// <param name="Yhzh">User Account</param>
        /// <returns>Bytes of the query results</returns>
        private byte[] Move_GetByte(string Code, string Info, string Yhzh)
        {
            Ip = GetIpAddress();
            // Follows the same sequence as Move_Update: refresh Ip, fetch SNum for the account,
            // then delegate.
            SNum = GetJson_0002(Yhzh);
            return DBHelperOra.Move_GetByte(Code, Info, SNum, Yhzh, Ip);
        }
        /// <summary>
        /// Access Generic Update Byte Interface (UPDATE)
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">LJSON structure about data sets and BLOB data sets identifiers</param>
        /// <param name="Btnr">BLOB Field Update Content</param>
        /// <param name="Yhzh">User Account</param>
        /// <returns>Execute SQL Entry Entry</returns>
        private string Move_UpdateByte(string Code, string Info, byte[] Btnr, string Yhzh)
        {
            Ip = GetIpAddress();
            // Sends the session number, account and IP along with the binary content for the BLOB
            // field.
            SNum = GetJson_0002(Yhzh);
            return DBHelperOra.Move_UpdateByte(Code, Info, Btnr, SNum, Yhzh, Ip);
        }
        /// <summary>
        /// Access email send interface (send mail)
        /// </summary>
        /// <param name="Code">Code number</param>
        /// <param name="Info">Specifies LONKEN structure with message sender, recipient addresses, etc.</param>
        /// <param name="Yhzh">User Account</param>
        /// <returns>Execute SQL Entry Entry</returns>
        private string Move_Mail(string Code, string Info, string Yhzh)
        {
            Ip = GetIpAddress();
            // Follows the same session-number sequence as the other Move_* wrappers before
            // delegating to the mail call.
            SNum = GetJson_0002(Yhzh);
            return DBHelperOra.Move_Mail(Code, Info, SNum, Yhzh, Ip);
        }
        /// <summary>
        /// Failed to check returned Json
        /// </summary>
        /// <param name="ResultStr">Returns Results Results Json</param>
        /// <returns>The returned Json</returns>
        private string Move_Check(string ResultStr)
        {
            // A null or empty reply becomes ""; every other path returns ResultStr unchanged.
            if (string.IsNullOrEmpty(ResultStr))
                return "";
            if (ResultStr.Contains("ReCode:"))
            {
                JObject root = JObject.Parse(ResultStr);
                if (root["root"][0]["ReCode"] != null)
                {
                    string result = GetUnEncoding(root["root"][0]["ReCode"].ToString());
                }
            }
            return ResultStr;
        }
        #endregion

        #region Anti-545
        /// <summary>
        /// Get database server time
        /// </summary>
        /// <returns></returns>
        public virtual DateTime GetServerTime()
        {
            Ip = GetIpAddress();
            // Requests code 0003 with no account or session, through the fully qualified
            // DBHelperOra.
            string ResultStr = AutoUpdaterWebServicesDLL.WSConnection.DBHelperOra.Move_GetDate("0003", "", "", "", Ip); //Visit 003
            DateTime dt = DateTime.Now;
            // If the reply is empty, the local clock is returned instead. A reply without time
            // throws, as does a time that fails to parse under the current culture.
            if (!string.IsNullOrEmpty(ResultStr))
            {
                JObject root = JObject.Parse(ResultStr);
                return Convert.ToDateTime(Common.GetUnEncoding(root["root"][0]["time"].ToString()));
            }
            return dt;
        }
        /// <summary>
        /// Anti-slow query
        /// </summary>
        /// <param name="Code">Code Number</param>
        /// <param name="Info">Query conditions</param>
        /// <param name="Yhzh">Account Account Generic</param>
        /// <returns>Query results</returns>
        public string Move_GetDate_CLXYY(string Code, string Info, string Yhzh)
        {

            Ip = GetIpAddress();
            //Pre-unit response to an hour and generate the corresponding Md5 encryption string
            SNum = Common.MD5(GetServerTime().ToString("yyyyMMddHH"), 32).ToUpper();
            // The derived SNum and the refreshed Ip are stored in the shared fields before the
            // request goes out.
            string ResultStr = AutoUpdaterWebServicesDLL.WSConnection.DBHelperOra.Move_GetDate(Code, Info, SNum, Yhzh, Ip); //Visit the CLXCA status code
            return Move_Check_CLXYY(ResultStr);
        }
        /// <summary>
        /// Anti-failure check returned Json
        /// </summary>
        /// <param name="ResultStr">Returns Results Results Json</param>
        /// <returns>Error to return error message if Json is wrong</returns>
        private string Move_Check_CLXYY(string ResultStr)
        {
            if (!string.IsNullOrEmpty(ResultStr))
            {
                // Assumes a root array with at least one element. An empty array makes the [0]
                // lookups throw.
                JObject root = JObject.Parse(ResultStr);
                // On a ReCode, only the first element is returned as JSON text. Otherwise the
                // whole root array is returned, for example [{…},{…}].
                if (root["root"][0]["ReCode"] != null)
                    return root["root"][0].ToString();
                else
                    return root["root"].ToString();
            }
            // A null or empty reply gives "", which callers cannot tell apart from an empty
            // result.
            return "";
        }
        #endregion

    }
}
