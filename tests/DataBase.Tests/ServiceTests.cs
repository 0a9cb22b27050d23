/*
 * Runs each service job against a test server that the static constructor starts on the URL from
 * App.config, before any test uses the shared DataBase. Jobs reply with JSON whose rows sit under
 * root, and a refusal shows up as a ReCode field. The paged job needs a session number, which is
 * obtained by logging in first.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DataBase.Tests
{
    /// <summary>
    /// Jobs through the data web service, against the stand-in started on the URL of App.config
    /// </summary>
    public class ServiceTests
    {
        readonly Config.DataBase db = new Config.DataBase();

        static ServiceTests()
        {
            // A static constructor runs once per type, so the server is started a single time for
            // all the tests here.
            ClxServer.Server.Start(ConfigurationManager.AppSettings["URL"]);
        }

        [Fact]
        public void GetIpAddress_IsIPv4()
        {
            Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(db.GetIpAddress()).AddressFamily);
        }

        [Fact]
        public void Login_KeepsSessionNumber_WrongPasswordIsRefused()
        {
            JObject user = (JObject)JObject.Parse(db.GetJson_0001("1", "admin", "admin123"))["root"][0];
            Assert.Equal("Administrator", (string)user["YHMC"]);
            // The login reply must not carry the YHMM field.
            Assert.Null(user["YHMM"]);
            // After a login, job 0002 returns the session number as a GUID.
            Assert.True(Guid.TryParse(db.GetJson_0002("admin"), out _));
            Assert.NotNull(JObject.Parse(db.GetJson_0001("1", "admin", "wrong"))["root"][0]["ReCode"]);
        }

        [Fact]
        public void Count_MatchesCondition_UnknownTableGivesZero()
        {
            // The table name matches regardless of case, and an unknown table counts as 0 instead
            // of failing.
            Assert.Equal("4", db.GetJson_0501("goods", "PRICE > 10", "admin"));
            Assert.Equal("0", db.GetJson_0501("NOSUCH", "", "admin"));
        }

        [Fact]
        public void Page_IsOrderedAndPaged_WrongSessionIsRefused()
        {
            db.GetJson_0001("1", "zhangsan", "zs-2026");
            string snum = db.GetJson_0002("zhangsan");
            // This is page 2 with 2 rows per page, ordered by PRICE descending, so it expects the
            // third and fourth rows, which are IDs 5 and 1.
            JArray rows = (JArray)JObject.Parse(db.GetJson_0511("GOODS", "ID,NAME", "PRICE > 10", "PRICE DESC", 2, 2, "zhangsan", snum))["root"];
            Assert.Equal(new[] { "5", "1" }, rows.Select(r => (string)r["ID"]));
            // A session number that does not match the login is answered with ReCode.
            Assert.NotNull(JObject.Parse(db.GetJson_0511("GOODS", "ID", "", "ID", 1, 2, "zhangsan", "wrong"))["root"][0]["ReCode"]);
        }

        [Fact]
        public void ServerTime_IsNow()
        {
            Assert.InRange(db.GetServerTime(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void HourlyKeyQuery_AnswersRows_UnknownCodeAnswersError()
        {
            string info = "{\"TableName\":\"GOODS\",\"ZDMC\":\"NAME\",\"PXZD\":\"ID\",\"DQYS\":\"1\",\"MYHS\":\"2\",\"CXTJ\":\"" + Config.Common.GetEncoding("{\"where\":\"ID > 2\"}") + "\"}";
            // This reply is a bare array rather than one wrapped in root, and the value comes back
            // still encoded.
            Assert.Equal("Cement+%22P.O+42.5%22", (string)JArray.Parse(db.Move_GetDate_CLXYY("0511", info, "nobody"))[0]["NAME"]);
            // The service does not know code 0999, so it answers with an error object.
            Assert.NotNull(JObject.Parse(db.Move_GetDate_CLXYY("0999", "", "nobody"))["ReCode"]);
        }
    }
}
