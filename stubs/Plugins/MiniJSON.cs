// Stand-in for the MiniJSON library: Json.Deserialize/Serialize handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers a
        /// boxed int (long only past the int range), reals double. Invalid JSON gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                JsonTextReader reader = new JsonTextReader(new StringReader(json));
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                // Text after the value makes the document invalid.
                if (reader.Read())
                {
                    return null;
                }
                return ToPlain(token);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dico = new Dictionary<string, object>();
                    foreach (JProperty prop in ((JObject)token).Properties())
                    {
                        dico[prop.Name] = ToPlain(prop.Value);
                    }
                    return dico;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    if (value is long)
                    {
                        long l = (long)value;
                        if (l >= int.MinValue && l <= int.MaxValue)
                        {
                            // MiniJSON gives every integer as a boxed long, so code that casts a
                            // parsed number to long throws an InvalidCastException here for values
                            // in the int range.
                            return (int)l;
                        }
                        return l;
                    }
                    // Past the long range the parser gives a BigInteger: kept as a double.
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                case JTokenType.String:
                    return (string)((JValue)token).Value;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            return Serialize(obj, false);
        }

        /// <summary>
        /// Writes dictionaries, lists, strings, bools and numbers (invariant culture); anything
        /// else is written as the string of its ToString().
        /// </summary>
        public static string Serialize(object obj, bool pretty)
        {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            JsonTextWriter writer = new JsonTextWriter(text);
            writer.Formatting = pretty ? Formatting.Indented : Formatting.None;
            WriteValue(writer, obj);
            writer.Flush();
            return text.ToString();
        }

        private static void WriteValue(JsonTextWriter writer, object obj)
        {
            if (obj == null)
            {
                writer.WriteNull();
            }
            else if (obj is string)
            {
                writer.WriteValue((string)obj);
            }
            else if (obj is bool)
            {
                writer.WriteValue((bool)obj);
            }
            else if (obj is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (obj is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)obj)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (obj is char)
            {
                writer.WriteValue(obj.ToString());
            }
            else if (obj is float)
            {
                writer.WriteRawValue(((float)obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (obj is double || obj is decimal)
            {
                writer.WriteRawValue(Convert.ToDouble(obj, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (obj is int || obj is uint || obj is long || obj is sbyte || obj is byte || obj is short || obj is ushort || obj is ulong)
            {
                writer.WriteRawValue(Convert.ToString(obj, CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteValue(obj.ToString());
            }
        }
    }
}
