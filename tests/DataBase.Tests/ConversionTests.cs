/*
 * Checks the Config.DataBase converters in both directions: JSON text to Goods models, lists and
 * DataTables, and models back to JSON. Values travel as encoded strings, with spaces as + and
 * colons as %3a, and the readers decode each one and convert it to its property's type. The
 * writers encode values and skip properties marked update = false. A date that cannot be parsed
 * becomes DateTime.MinValue, and empty input gives null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Config;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DataBase.Tests
{
    /// <summary>
    /// Model of the conversion tests
    /// </summary>
    public class Goods
    {
        public string NAME { get; set; }
        public int ID { get; set; }
        public double PRICE { get; set; }
        public bool YX { get; set; }
        public DateTime RKRQ { get; set; }
        /// <summary>
        /// SL is nullable, which shows that the reader converts into the underlying int.
        /// </summary>
        public int? SL { get; set; }
        /// <summary>
        /// The overload of MobleToJson that takes a table name writes this value as S_JLNM.
        /// </summary>
        public string S_NBBM { get; set; }
        public long QTY { get; set; }
        /// <summary>
        /// Because it is marked update = false, MobleToJson leaves BZ out of its output.
        /// </summary>
        [Property(update = false)]
        public string BZ { get; set; }
    }

    /// <summary>
    /// Conversions between Json, models and DataTables
    /// </summary>
    public class ConversionTests
    {
        readonly Config.DataBase db = new Config.DataBase();

        [Fact]
        public void JsonToModelAndList_ConvertEachPropertyType()
        {
            // Every value arrives as a quoted string, so the reader must parse ID, PRICE, YX,
            // RKRQ, SL and QTY itself. It decodes + and %3a to a space and a colon before it
            // parses the date.
            Goods g = db.GetJsonToModel<Goods>("{\"NAME\":\"Steel+pipe\",\"ID\":\"7\",\"PRICE\":\"12.5\",\"YX\":\"true\",\"RKRQ\":\"2026-01-05+08%3a30%3a00\",\"SL\":\"3\",\"QTY\":\"9\"}");
            Assert.Equal(("Steel pipe", 7, 12.5, true, new DateTime(2026, 1, 5, 8, 30, 0), (int?)3, 9L), (g.NAME, g.ID, g.PRICE, g.YX, g.RKRQ, g.SL, g.QTY));
            // A JSON array gives one model per element, in order.
            List<Goods> lst = db.GetJsonToModelList<Goods>("[{\"ID\":\"1\"},{\"ID\":\"2\"}]");
            Assert.Equal(new[] { 1, 2 }, lst.ConvertAll(x => x.ID));
        }

        [Fact]
        public void JsonToDataTable_DecodesOneRow()
        {
            DataTable dt = db.GetJsonToDataTable("{\"NAME\":\"Copper+wire\",\"ID\":\"2\"}");
            // Both table readers name the resulting DataTable root.
            Assert.Equal(("root", 1, "Copper wire"), (dt.TableName, dt.Rows.Count, dt.Rows[0]["NAME"]));
        }

        [Fact]
        public void JsonToDataTableList_DecodesEachRow()
        {
            DataTable dt = db.GetJsonToDataTableList("[{\"NAME\":\"a\"},{\"NAME\":\"b%20c\"}]");
            // %20 decodes to a space, just as + does.
            Assert.Equal(("root", 2, "b c"), (dt.TableName, dt.Rows.Count, dt.Rows[1]["NAME"]));
        }

        [Fact]
        public void ModelAndListToJson_EncodeValuesAndLeaveOutHiddenProperties()
        {
            Goods g = new Goods { NAME = "a b", ID = 1, BZ = "hidden" };
            string json = db.MobleToJson(g);
            // Keys are written without quotes and every value as an encoded string, so the space
            // becomes + and ID 1 becomes "1".
            Assert.StartsWith("{NAME:\"a+b\",ID:\"1\",", json);
            Assert.DoesNotContain("BZ", json);
            // The list writer joins each model's JSON with commas and adds no brackets.
            Assert.Equal(json + "," + json, db.MobleListToJson(new List<Goods> { g, g }));
        }

        [Fact]
        public void ModelToRootJson_WritesTableTitleDatesAndS_JLNM()
        {
            Goods g = new Goods { RKRQ = new DateTime(2026, 1, 5, 8, 30, 0), S_NBBM = "N1", BZ = "hidden" };
            // This overload wraps the row in a root array and adds S_BMMC with the table name and
            // S_WJBT with the title.
            JObject row = (JObject)JObject.Parse(db.MobleToJson(g, "GOODS", "Stock in"))["root"][0];
            // The date is written as year-month-day hour:minute:second and then encoded.
            Assert.Equal(("GOODS", "Stock+in", "2026-01-05+08%3a30%3a00", "N1"), ((string)row["S_BMMC"], (string)row["S_WJBT"], (string)row["RKRQ"], (string)row["S_JLNM"]));
            Assert.Null(row["S_NBBM"]);
            Assert.Null(row["BZ"]);
        }

        [Fact]
        public void DataTableToModels_ConvertEachRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("NAME");
            dt.Columns.Add("RKRQ");
            dt.Columns.Add("QTY");
            dt.Rows.Add("4", "Glass panel", "2026-04-02 16:45:00", "8");
            // The second row leaves QTY empty and gives a date that cannot be parsed, which
            // becomes DateTime.MinValue instead of making the conversion fail.
            dt.Rows.Add("5", "Timber board", "bad date");
            Goods g = db.GetModelToDataRow<Goods>(dt.Columns, dt.Rows[0]);
            Assert.Equal((4, "Glass panel", new DateTime(2026, 4, 2, 16, 45, 0), 8L), (g.ID, g.NAME, g.RKRQ, g.QTY));
            List<Goods> lst = db.GetModelListToDataTable<Goods>(dt);
            Assert.Equal((2, "Timber board", DateTime.MinValue), (lst.Count, lst[1].NAME, lst[1].RKRQ));
        }

        [Fact]
        public void EmptyJsonGivesDefault_BadDateGivesMinValue()
        {
            Assert.Null(db.GetJsonToModel<Goods>(""));
            Assert.Equal(DateTime.MinValue, db.GetJsonToModel<Goods>("{\"RKRQ\":\"not a date\"}").RKRQ);
        }

        [Fact]
        public void ModelToJsonAndBack_KeepsSpacesQuotesBackslashesAndNonAscii()
        {
            string name = "He said \"hi\" & 100% — 你好";
            // Quotes, the ampersand, the percent sign and non-ASCII characters must all come back
            // unchanged after encoding and decoding.
            Assert.Equal(name, db.GetJsonToModel<Goods>(db.MobleToJson(new Goods { NAME = name })).NAME);
            // With false passed to both the writer and the reader, a trailing backslash also
            // survives the round trip.
            Assert.Equal(name + "\\", db.GetJsonToModel<Goods>(db.MobleToJson(new Goods { NAME = name + "\\" }, false), false).NAME);
        }
    }
}
