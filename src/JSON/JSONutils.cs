/*
 * Converts between JSON text and two in-memory forms: a string-to-string dictionary held by the
 * instance, and ADODB recordsets. The dictionary methods share one field. Pairs added by
 * addDictionaryPair or loaded by JSONtoDictionary are what DictionaryToJSON, the getters and the
 * count see, until resetDictionary or another load replaces the field. The recordset writers walk
 * a caller's recordset from its first row to EOF with Newtonsoft's JsonTextWriter. The readers
 * build a new disconnected recordset with a fixed set of fields and fill it by streaming
 * JsonTextReader tokens, keeping only primitive values. Two generic methods turn JSON into typed
 * .NET objects.
 */
using ADODB;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace LordeVan.Utilities.JSON
{
    /// <summary>
    /// The Guid fixes the class identifier COM clients bind to, and AutoDual gives them a class
    /// interface usable both early- and late-bound, so changing that Guid breaks registered
    /// clients.
    /// </summary>
    [Guid("C4608390-A0C6-4FA7-86F9-CA2813BDE656")]
    [DataContract()]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class JSONutils : IJSONutils, IDisposable
    {
        /// <summary>
        /// Destroy the object
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// Shared state for the dictionary methods. It lives as long as the instance, so one COM
        /// object reused for several payloads keeps earlier pairs unless resetDictionary or
        /// JSONtoDictionary is called first.
        /// </summary>
        Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public void addDictionaryPair(string key, string value)
        {
            // Dictionary.Add throws ArgumentException when the key is already present and
            // ArgumentNullException for a null key, so adding "a" twice fails instead of
            // overwriting.
            dictionary.Add(key, value);
        }

        public void resetDictionary()
        {
            // Swaps in a fresh empty dictionary rather than clearing, so a later DictionaryToJSON
            // returns "{}" and getDictionaryCount returns 0.
            dictionary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Encode a dictionary to JSON
        /// </summary>
        public string DictionaryToJSON()
        {
            // Produces one flat JSON object with every value as a string, for example pairs
            // ("a","1") and ("b",null) give {"a":"1","b":null}.
            return JsonConvert.SerializeObject(dictionary);
        }
       /// <summary>
       /// Decode JSON to a dictionary
       /// </summary>
        public void JSONtoDictionary(string json)
        {
            // Replaces the whole dictionary with the parsed result, so pairs added earlier are
            // discarded rather than merged.
            dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        public string getDictionaryValue(string key)
        {
            // A missing key throws KeyNotFoundException. Check for the key first if it may be
            // absent. A null value comes back as null.
            return dictionary[key];
        }

        public string getDictionaryValueByIndex(int index)
        {
            // Returns the key, not the value, found at that position in the dictionary's
            // enumeration order. Pass that key to getDictionaryValue to read the value. An index
            // below 0 or at or above getDictionaryCount throws ArgumentOutOfRangeException.
            return dictionary.Keys.ElementAt(index);
        }

        public int getDictionaryCount()
        {
            // Same number as the dictionary's own Count, so valid indexes for
            // getDictionaryValueByIndex run from 0 to this value minus one.
            return dictionary.Keys.Count;
        }

        /// <summary>
        /// Flattens a two-column recordset into one JSON object where each row's NAME becomes a key
        /// and its Value becomes a string value. For example rows (A,1) and (B,2) give
        /// {"A":"1","B":"2"}. An empty recordset yields string.Empty.
        /// </summary>
        public string MiscDatatoJSON(ADODB.Recordset rs)
        {
            string json = string.Empty;

            try
            {
                // BOF and EOF are both true only when the recordset has no rows, which is the one
                // case that skips writing and leaves the empty-string result.
                if (!(rs.BOF && rs.EOF))
                {
                    StringBuilder sb = new StringBuilder();

                    using (StringWriter sw = new StringWriter(sb))
                    using (JsonTextWriter writer = new JsonTextWriter(sw))
                    {
                        writer.Formatting = Newtonsoft.Json.Formatting.None;
                        writer.WriteStartObject();
                        // Moves the caller's own cursor, so after the loop the recordset is left
                        // at EOF rather than where the caller had it.
                        rs.MoveFirst();

                        while (!rs.EOF)
                        {
                            string name = rs.Fields["NAME"].Value.ToString();
                            // Both columns are turned into text, so numbers and dates come out as
                            // JSON strings. Rows with the same NAME are written as repeated keys
                            // in the same object.
                            string value = rs.Fields["Value"].Value.ToString();

                            writer.WritePropertyName(name); //Key
                            writer.WriteValue(value); //Value

                            rs.MoveNext();
                        }
                        // The writer and StringWriter are disposed at the end of the using blocks,
                        // and only after that is the builder read, so the closing brace is in the
                        // result.
                        writer.WriteEndObject();
                    }

                    if (sb.Length > 0)
                    {
                        json = sb.ToString();
                    }
                }   
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack intact. No error is swallowed or
                // translated, and COM callers see the failure.
                throw;
            }
            return json;
        }

        /// <summary>
        /// Uses DataContractJsonSerializer, so T must be something that serializer can handle, such
        /// as a data contract or a serializable type.
        /// </summary>
        [Obsolete("User DeserializeJson instead")]
        public T deserializeJSON<T>(string json)
        {
            // The string is encoded as UTF-16 little-endian bytes, which
            // DataContractJsonSerializer detects when reading. A null json throws from GetBytes
            // before any parsing.
            using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));
                return (T)deserializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Reflect a '.NET' object from JSON (string)
        /// </summary>
        public static T DeserializeJson<T>(string json)
        {
            // Delegates to Json.NET with default settings. JSON property names are matched to T's
            // members, and unmatched properties are ignored. The method is static, so it is called
            // on the class rather than an instance.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Builds the reverse of MiscDatatoJSON: a new in-memory recordset with NAME and Value text
        /// columns, one row per property whose value is a non-empty primitive.
        /// </summary>
        public ADODB.Recordset JSONtoMiscData(string json)
        {
            ADODB.Recordset rs = null;

            try
            {
                rs = new ADODB.Recordset();
                // A defined size of -1 leaves the text length unbounded, and adFldMayBeNull allows
                // null column values.
                rs.Fields.Append("NAME", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("Value", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                // Opening with no source or connection creates a disconnected recordset that lives
                // only in memory and holds just the appended fields.
                rs.Open(Missing.Value, Missing.Value, ADODB.CursorTypeEnum.adOpenUnspecified, ADODB.LockTypeEnum.adLockUnspecified, -1);

                // Null or empty input returns the opened recordset with no rows rather than null.
                if (string.IsNullOrEmpty(json) == false)
                {
                    using (StringReader reader = new StringReader(json))
                    {
                        JsonTextReader jreader = new JsonTextReader(reader);
                        string label = string.Empty, value = string.Empty;
                        // Tokens are read in a flat stream with no tracking of depth. Properties
                        // inside nested objects are added as rows too. For example,
                        // {"a":1,"c":{"d":true}} yields rows (a,1) and (d,True).
                        while (jreader.Read())
                        {
                            if (jreader.TokenType == JsonToken.PropertyName)
                            {
                                label = jreader.Value.ToString();

                                // The token after a property name is its value. Objects, arrays
                                // and nulls fail the type test, so that property produces no row,
                                // although properties inside a nested object are still visited.
                                if (jreader.Read())
                                {
                                    if (jreader.TokenType == JsonToken.Integer ||
                                        jreader.TokenType == JsonToken.Float ||
                                        jreader.TokenType == JsonToken.Date ||
                                        jreader.TokenType == JsonToken.Boolean ||
                                        jreader.TokenType == JsonToken.String ||
                                        jreader.TokenType == JsonToken.Bytes)
                                    {
                                        // Values are turned to text with the current culture, so
                                        // booleans become "True" or "False". A float or a string
                                        // Json.NET reads as a date may be formatted differently on
                                        // machines with other regional settings.
                                        value = (jreader.Value != null) ? jreader.Value.ToString() : "";

                                        // A property whose value turns into an empty string, such
                                        // as "", adds no row, and its label is overwritten by the
                                        // next property name.
                                        if (label.Length > 0 && value.Length > 0)
                                        {
                                            rs.AddNew(Missing.Value, Missing.Value);
                                            rs.Fields["NAME"].Value = label;
                                            rs.Fields["Value"].Value = value;
                                            // Update commits each new row before the next AddNew,
                                            // so every accepted property becomes its own row.
                                            rs.Update(Missing.Value, Missing.Value);

                                            label = string.Empty;
                                            value = string.Empty;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return rs;
        }

        /// <summary>
        /// Writes a JSON array with one object per recordset row. Each object has the six named
        /// fields label, eventType, fieldType, value, updatedBy and updatedWhen, in that order.
        /// Unlike MiscDatatoJSON, an empty recordset returns null here, not an empty string.
        /// </summary>
        public string RDItoJSON(ADODB.Recordset rs)
        {
            string json = null;

            try
            {
                if (!(rs.BOF && rs.EOF))
                {
                    StringBuilder sb = new StringBuilder();

                    using (StringWriter sw = new StringWriter(sb))
                    using (JsonTextWriter writer = new JsonTextWriter(sw))
                    {
                        writer.Formatting = Newtonsoft.Json.Formatting.None;
                        writer.WriteStartArray();
                        // Moves the caller's cursor to the first row and leaves it at EOF when
                        // done.
                        rs.MoveFirst();

                        while (!rs.EOF)
                        {
                            writer.WriteStartObject();

                            writer.WritePropertyName("label"); //Key
                            // Field values are passed as objects, so Json.NET picks the JSON type
                            // from the .NET type the field returns. Numbers stay numbers and text
                            // stays strings, instead of everything being turned into text. A
                            // recordset missing any of these six fields fails on the lookup and
                            // the error is rethrown.
                            writer.WriteValue(rs.Fields["label"].Value); //Value

                            writer.WritePropertyName("eventType"); //Key
                            writer.WriteValue(rs.Fields["eventType"].Value); //Value

                            writer.WritePropertyName("fieldType");
                            writer.WriteValue(rs.Fields["fieldType"].Value);

                            writer.WritePropertyName("value");
                            writer.WriteValue(rs.Fields["value"].Value);

                            writer.WritePropertyName("updatedBy");
                            writer.WriteValue(rs.Fields["updatedBy"].Value);

                            writer.WritePropertyName("updatedWhen");
                            writer.WriteValue(rs.Fields["updatedWhen"].Value);

                            writer.WriteEndObject();

                            rs.MoveNext();
                        }

                        writer.WriteEndArray();
                    }

                    if (sb.Length > 0)
                    {
                        json = sb.ToString();
                    }
                }              
            }
            catch (Exception)
            {
                throw;
            }
            return json;
        }

        /// <summary>
        /// Same array shape as RDItoJSON with a seventh property, StopType, written last in each
        /// object. The source recordset must therefore have that field as well.
        /// </summary>
        public string RDItoJSONRouted(ADODB.Recordset rs)
        {
            string json = null;

            try
            {
                if (!(rs.BOF && rs.EOF))
                {
                    StringBuilder sb = new StringBuilder();

                    using (StringWriter sw = new StringWriter(sb))
                    using (JsonTextWriter writer = new JsonTextWriter(sw))
                    {
                        writer.Formatting = Newtonsoft.Json.Formatting.None;
                        writer.WriteStartArray();
                        rs.MoveFirst();

                        while (!rs.EOF)
                        {
                            writer.WriteStartObject();

                            writer.WritePropertyName("label"); //Key
                            writer.WriteValue(rs.Fields["label"].Value); //Value

                            writer.WritePropertyName("eventType"); //Key
                            writer.WriteValue(rs.Fields["eventType"].Value); //Value

                            writer.WritePropertyName("fieldType"); //Key
                            writer.WriteValue(rs.Fields["fieldType"].Value); //Value

                            writer.WritePropertyName("value"); //Key
                            writer.WriteValue(rs.Fields["value"].Value); //Value

                            writer.WritePropertyName("updatedBy"); //Key
                            writer.WriteValue(rs.Fields["updatedBy"].Value); //Value

                            writer.WritePropertyName("updatedWhen");
                            writer.WriteValue(rs.Fields["updatedWhen"].Value);

                            writer.WritePropertyName("StopType"); //Key
                            writer.WriteValue(rs.Fields["StopType"].Value); //Value

                            writer.WriteEndObject();

                            rs.MoveNext();
                        }

                        writer.WriteEndArray();
                    }

                    if (sb.Length > 0)
                    {
                        json = sb.ToString();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return json;
        }

        /// <summary>
        /// Rebuilds recordset rows from an array of objects like the one RDItoJSON writes. Each
        /// StartObject opens a new row and each EndObject commits it. For example,
        /// [{"label":"A","value":5,"extra":"x"}] yields one row with label "A" and value "5". The
        /// unknown "extra" is ignored and the other fields are left null.
        /// </summary>
        public ADODB.Recordset JSONtoRDI(string json)
        {
            ADODB.Recordset rs = null;

            try
            {
                rs = new ADODB.Recordset();
                // All six columns are unbounded nullable text, so numeric and date values from
                // JSON are stored in their string form.
                rs.Fields.Append("label", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("eventType", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("fieldType", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("value", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("updatedBy", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("updatedWhen", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Open(Missing.Value, Missing.Value, ADODB.CursorTypeEnum.adOpenUnspecified, ADODB.LockTypeEnum.adLockUnspecified, -1);

                if (string.IsNullOrEmpty(json) == false)
                {
                    using (StringReader reader = new StringReader(json))
                    {
                        JsonTextReader jreader = new JsonTextReader(reader);
                        string label = string.Empty, value = string.Empty;
                        while (jreader.Read())
                        {
                            if (jreader.TokenType == JsonToken.PropertyName)
                            {
                                label = jreader.Value.ToString();

                                // Json.NET's Read returns false at end of input, and the
                                // short-circuit then skips the type test. A property whose value
                                // is null, an object or an array sets no field.
                                if (jreader.Read() && (jreader.TokenType == JsonToken.Integer ||
                                    jreader.TokenType == JsonToken.Float ||
                                    jreader.TokenType == JsonToken.String ||
                                    jreader.TokenType == JsonToken.Boolean ||
                                    jreader.TokenType == JsonToken.Date ||
                                    jreader.TokenType == JsonToken.Bytes))
                                {
                                    // Values are turned to text with the current culture, so a
                                    // float or a string Json.NET reads as a date can be stored in
                                    // a different format on another machine.
                                    value = (jreader.Value != null) ? jreader.Value.ToString() : "";

                                    if (label.Length > 0 && value.Length > 0)
                                    {
                                        // Only the six column names are accepted, compared
                                        // case-sensitively. Any other property is dropped, but the
                                        // label is still cleared.
                                        if (label.Equals("label") || label.Equals("eventType") || label.Equals("fieldType") || label.Equals("value") || label.Equals("updatedBy") || label.Equals("updatedWhen"))
                                        {
                                            rs.Fields[label].Value = value;
                                        }
                                        label = string.Empty;
                                        value = string.Empty;
                                    }
                                }
                            }
                            else if (jreader.TokenType == JsonToken.StartObject)
                            {
                                // Every object start adds a row, including one at the root or one
                                // nested inside a record, so the shape of the JSON decides how
                                // many rows appear.
                                rs.AddNew(Missing.Value, Missing.Value);
                            }
                            else if (jreader.TokenType == JsonToken.EndObject)
                            {
                                // Commits the row opened by the matching StartObject. Fields with
                                // no accepted property stay null.
                                rs.Update(Missing.Value, Missing.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return rs;
        }

        /// <summary>
        /// Works the same way as JSONtoRDI and reads what RDItoJSONRouted writes, with StopType as
        /// a seventh accepted column.
        /// </summary>
        public ADODB.Recordset JSONtoRDIRouted(string json)
        {
            ADODB.Recordset rs = null;

            try
            {
                rs = new ADODB.Recordset();
                rs.Fields.Append("label", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("eventType", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("fieldType", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("value", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("updatedBy", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("updatedWhen", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("StopType", ADODB.DataTypeEnum.adVarChar, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Open(Missing.Value, Missing.Value, ADODB.CursorTypeEnum.adOpenUnspecified, ADODB.LockTypeEnum.adLockUnspecified, -1);

                if (string.IsNullOrEmpty(json) == false)
                {
                    using (StringReader reader = new StringReader(json))
                    {
                        JsonTextReader jreader = new JsonTextReader(reader);
                        string label = string.Empty, value = string.Empty;
                        while (jreader.Read())
                        {
                            if (jreader.TokenType == JsonToken.PropertyName)
                            {
                                label = jreader.Value.ToString();

                                if (jreader.Read() && (jreader.TokenType == JsonToken.Integer ||
                                    jreader.TokenType == JsonToken.Float ||
                                    jreader.TokenType == JsonToken.String ||
                                    jreader.TokenType == JsonToken.Boolean ||
                                    jreader.TokenType == JsonToken.Date ||
                                    jreader.TokenType == JsonToken.Bytes))
                                {
                                    value = (jreader.Value != null) ? jreader.Value.ToString() : "";

                                    if (label.Length > 0 && value.Length > 0)
                                    {
                                        // StopType is added to the accepted names here. Without
                                        // that check, a StopType property would be discarded like
                                        // any other unknown key.
                                        if (label.Equals("label") || label.Equals("eventType") || label.Equals("fieldType") || label.Equals("value") || label.Equals("updatedBy") || label.Equals("updatedWhen") || label.Equals("StopType"))
                                        {
                                            rs.Fields[label].Value = value;
                                        }
                                        label = string.Empty;
                                        value = string.Empty;
                                    }
                                }
                            }
                            else if (jreader.TokenType == JsonToken.StartObject) //1
                            {
                                rs.AddNew(Missing.Value, Missing.Value);
                            }
                            else if (jreader.TokenType == JsonToken.EndObject) //13
                            {
                                rs.Update(Missing.Value, Missing.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return rs;
        }

        /// <summary>
        /// JSON to QuickBooksAging
        /// </summary>
        public ADODB.Recordset JSONtoQuickBooksAging(string json)
        {
            ADODB.Recordset rs = null;

            try
            {
                rs = new ADODB.Recordset();
                // The aging totals use the currency type and the period uses an integer type,
                // unlike the text-only RDI recordsets. Values parsed from JSON therefore have to
                // be converted by ADO when they are assigned.
                rs.Fields.Append("AgingTotal1", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal2", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal3", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal4", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal5", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal6", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal7", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal8", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingTotal9", ADODB.DataTypeEnum.adCurrency, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Fields.Append("AgingPeriod", ADODB.DataTypeEnum.adInteger, -1, ADODB.FieldAttributeEnum.adFldMayBeNull, System.Reflection.Missing.Value);
                rs.Open(Missing.Value, Missing.Value, ADODB.CursorTypeEnum.adOpenUnspecified, ADODB.LockTypeEnum.adLockUnspecified, -1);

                if (string.IsNullOrEmpty(json) == false)
                {
                    using (StringReader reader = new StringReader(json))
                    {
                        JsonTextReader jreader = new JsonTextReader(reader);
                        string label = string.Empty, value = string.Empty;
                        while (jreader.Read())
                        {
                            if (jreader.TokenType == JsonToken.PropertyName)
                            {
                                label = jreader.Value.ToString();

                                if (jreader.Read() && (jreader.TokenType == JsonToken.Integer ||
                                    jreader.TokenType == JsonToken.Float ||
                                    jreader.TokenType == JsonToken.String ||
                                    jreader.TokenType == JsonToken.Boolean ||
                                    jreader.TokenType == JsonToken.Date ||
                                    jreader.TokenType == JsonToken.Bytes))
                                {
                                    // The value is turned into a string with the current culture
                                    // before it reaches the typed fields. The text handed to ADO
                                    // for conversion therefore depends on regional settings, for
                                    // example a decimal separator of "." or ",".
                                    value = (jreader.Value != null) ? jreader.Value.ToString() : "";

                                    if (label.Length > 0 && value.Length > 0)
                                    {
                                        if (label.Equals("AgingTotal1") || label.Equals("AgingTotal2") || label.Equals("AgingTotal3") || label.Equals("AgingTotal4") || label.Equals("AgingTotal5") || label.Equals("AgingTotal6") || label.Equals("AgingTotal7") || label.Equals("AgingTotal8") || label.Equals("AgingTotal9") || label.Equals("AgingPeriod"))
                                        {
                                            // Assigns text to a currency or integer field and
                                            // relies on ADO to coerce it to that field's type. An
                                            // error from that conversion is rethrown to the
                                            // caller.
                                            rs.Fields[label].Value = value;
                                        }
                                        label = string.Empty;
                                        value = string.Empty;
                                    }
                                }
                            }
                            else if (jreader.TokenType == JsonToken.StartObject) //1
                            {
                                // Each object start opens a row, so an array of three aging
                                // objects gives three rows. The matching EndObject commits each
                                // one with Update.
                                rs.AddNew(Missing.Value, Missing.Value);
                            }
                            else if (jreader.TokenType == JsonToken.EndObject) //13
                            {
                                rs.Update(Missing.Value, Missing.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return rs;
        }
    }
}
