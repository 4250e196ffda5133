/*
 * Exercises JSONutils round trips: a string dictionary to and from JSON text, flat text records,
 * the two RDI row shapes and aging rows into ADODB recordsets, and JSON into .NET objects by two
 * deserializers. Each test builds its own JSONutils, so dictionary state never carries between
 * tests, but within a test the dictionary persists until resetDictionary clears it. Several tests
 * convert the same recordset twice to show that a conversion does not depend on where an earlier
 * one left the cursor.
 */
using System;
using System.Runtime.Serialization;
using LordeVan.Utilities.JSON;
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public class JsonTests
    {
        /// <summary>
        /// The property names are lower-case, and the contract path fills them from matching keys.
        /// The static DeserializeJson call fills them from NAME and Count as well, so that path
        /// ignores case.
        /// </summary>
        [DataContract]
        public class Stop
        {
            [DataMember]
            public string name { get; set; }

            [DataMember]
            public int count { get; set; }
        }

        [Fact]
        public void DictionaryGoesToJsonAndBack()
        {
            var json = new JSONutils();
            json.addDictionaryPair("a", "1");
            json.addDictionaryPair("b", "2");
            Assert.Equal("{\"a\":\"1\",\"b\":\"2\"}", json.DictionaryToJSON());
            // Re-adding key a throws instead of replacing its value.
            Assert.Throws<ArgumentException>(() => json.addDictionaryPair("a", "3"));

            // Loading JSON replaces the earlier a and b pairs, so the count is 3, not 5. A JSON
            // null is kept as a null value rather than dropped.
            json.JSONtoDictionary("{\"x\":\"9\",\"y\":\"8\",\"z\":null}");
            Assert.Equal(3, json.getDictionaryCount());
            // getDictionaryValueByIndex returns the key at that position in insertion order, not
            // the value, so index 1 gives y.
            Assert.Equal("y", json.getDictionaryValueByIndex(1));
            Assert.Equal("8", json.getDictionaryValue("y"));
            Assert.Null(json.getDictionaryValue("z"));

            json.resetDictionary();
            // After a reset the dictionary serializes as an empty object, not an empty string.
            Assert.Equal("{}", json.DictionaryToJSON());
        }

        [Fact]
        public void MiscDataRoundTripsAsTextAndSkipsEmptyValues()
        {
            var json = new JSONutils();
            // Nested objects are flattened into one record set: A plus B and C from inner make 3
            // records. skip, whose value is empty, is left out.
            var rs = json.JSONtoMiscData("{\"A\":\"1\",\"skip\":\"\",\"inner\":{\"B\":2,\"C\":true}}");

            Assert.Equal(3, rs.RecordCount);
            // Every value comes back as a string: the number 2 becomes "2" and true becomes
            // "True", the .NET text of a boolean.
            Assert.Equal("{\"A\":\"1\",\"B\":\"2\",\"C\":\"True\"}", json.MiscDatatoJSON(rs));
            // The first conversion left the cursor at EOF.
            Assert.Equal("{\"A\":\"1\",\"B\":\"2\",\"C\":\"True\"}", json.MiscDatatoJSON(rs));
        }

        [Fact]
        public void EmptyRecordsetsGiveEmptyTextOrNull()
        {
            var json = new JSONutils();
            // Null input yields an empty recordset, not null.
            var rs = json.JSONtoMiscData(null);

            Assert.True(rs.BOF && rs.EOF);
            Assert.Equal(string.Empty, json.MiscDatatoJSON(rs));
            // For empty input or an empty recordset, the RDI converters give null, while
            // MiscDatatoJSON gives an empty string.
            Assert.Null(json.RDItoJSON(json.JSONtoRDI("")));
            Assert.Null(json.RDItoJSONRouted(json.JSONtoRDIRouted("")));
        }

        [Fact]
        public void RdiRoundTripsWithMissingFieldsAsNull()
        {
            var json = new JSONutils();
            // The second row repeats label with a capital L and lacks fieldType, updatedBy and
            // updatedWhen.
            string input = "[{\"label\":\"Signed\",\"eventType\":\"POD\",\"fieldType\":\"text\",\"value\":\"J. Smith\",\"updatedBy\":\"driver7\",\"updatedWhen\":\"2026-01-05 10:15\"}," +
                           "{\"label\":\"Temp\",\"Label\":\"ignored\",\"eventType\":\"READ\",\"value\":\"\"}]";

            ADODB.Recordset rs = json.JSONtoRDI(input);
            // The first result is discarded, and only the second conversion of the same recordset
            // is checked.
            json.RDItoJSON(rs);
            string output = json.RDItoJSON(rs);

            // Missing fields and the empty value both come back as JSON null. The capitalised
            // Label does not replace label and is not written out.
            Assert.Equal("[{\"label\":\"Signed\",\"eventType\":\"POD\",\"fieldType\":\"text\",\"value\":\"J. Smith\",\"updatedBy\":\"driver7\",\"updatedWhen\":\"2026-01-05 10:15\"}," +
                         "{\"label\":\"Temp\",\"eventType\":\"READ\",\"fieldType\":null,\"value\":null,\"updatedBy\":null,\"updatedWhen\":null}]", output);
        }

        [Fact]
        public void RoutedRdiRoundTripsWithStopType()
        {
            var json = new JSONutils();
            string input = "[{\"label\":\"Arrived\",\"eventType\":\"ARR\",\"fieldType\":\"time\",\"value\":\"10:15\",\"updatedBy\":\"driver7\",\"updatedWhen\":\"2026-01-05\",\"StopType\":\"P\"}]";

            // The routed form adds StopType to each row, and the output matches the input text
            // exactly, field order included.
            ADODB.Recordset rs = json.JSONtoRDIRouted(input);
            Assert.Equal(input, json.RDItoJSONRouted(rs));
            Assert.Equal(input, json.RDItoJSONRouted(rs));
        }

        [Fact]
        public void QuickBooksAgingKeepsCurrencyToFourPlacesAndRejectsBadNumbers()
        {
            var json = new JSONutils();
            // AgingTotal1 arrives as a string and AgingTotal2 as a number, and both become
            // decimals; AgingPeriod becomes an int.
            var rs = json.JSONtoQuickBooksAging("[{\"AgingTotal1\":\"12.345678\",\"AgingTotal2\":5,\"AgingPeriod\":\"30\"}]");

            rs.MoveFirst();
            // 12.345678 is rounded to four places, giving 12.3457.
            Assert.Equal(12.3457m, (decimal)rs.Fields["AgingTotal1"].Value);
            Assert.Equal(5m, (decimal)rs.Fields["AgingTotal2"].Value);
            Assert.Equal(30, (int)rs.Fields["AgingPeriod"].Value);
            // Aging columns absent from the JSON still exist in the recordset and hold DBNull.
            Assert.IsType<DBNull>(rs.Fields["AgingTotal3"].Value);

            // Non-numeric text throws FormatException instead of becoming DBNull.
            Assert.Throws<FormatException>(() => json.JSONtoQuickBooksAging("[{\"AgingTotal1\":\"twelve\"}]"));
        }

        [Fact]
        public void JsonDeserializesToDotNetObjects()
        {
#pragma warning disable CS0618
            // deserializeJSON is marked obsolete, hence the suppressed CS0618 warning around this
            // call.
            var viaContract = new JSONutils().deserializeJSON<Stop>("{\"name\":\"Depot\",\"count\":3}");
#pragma warning restore CS0618
            var viaNewtonsoft = JSONutils.DeserializeJson<Stop>("{\"NAME\":\"Depot\",\"Count\":3}");

            Assert.Equal(new object[] { "Depot", 3 }, new object[] { viaContract.name, viaContract.count });
            Assert.Equal(new object[] { "Depot", 3 }, new object[] { viaNewtonsoft.name, viaNewtonsoft.count });
        }
    }
}
