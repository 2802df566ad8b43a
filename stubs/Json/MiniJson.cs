// Stand-in for MiniJSON (namespace MiniJSON, class Json): parses and writes through Newtonsoft.Json
// but keeps MiniJSON's plain object model: Dictionary<string,object>, List<object>, long, double,
// bool, string and null. Values that are not strings, numbers, bools, lists or dictionaries
// (enums included) are written as their ToString().
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        // Returns null for null or malformed input, as MiniJSON does.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    return ToPlain(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            var text = new StringWriter();
            using (var writer = new JsonTextWriter(text))
            {
                writer.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
                ToToken(obj).WriteTo(writer);
            }
            return text.ToString();
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in (JObject)token)
                    {
                        dict[property.Key] = ToPlain(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    // An integer too big for long comes back as a double here, where MiniJSON
                    // gives 0.
                    return value is BigInteger big ? (object)(double)big : Convert.ToInt64(value);
                case JTokenType.Float:
                    // A number with an exponent but no point, such as 1e5, is a double here, where
                    // MiniJSON gives 0.
                    return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }

        private static JToken ToToken(object value)
        {
            if (value == null)
            {
                return JValue.CreateNull();
            }
            if (value is string || value is bool)
            {
                return new JValue(value);
            }
            if (value is IDictionary dict)
            {
                var obj = new JObject();
                foreach (DictionaryEntry entry in dict)
                {
                    obj[entry.Key.ToString()] = ToToken(entry.Value);
                }
                return obj;
            }
            if (value is IList list)
            {
                var array = new JArray();
                foreach (object item in list)
                {
                    array.Add(ToToken(item));
                }
                return array;
            }
            if (value is char || value is Enum)
            {
                return new JValue(value.ToString());
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    // A whole double such as 1.0 is written as 1.0, not MiniJSON's 1, so it reads
                    // back as a double.
                    return new JValue(value);
                default:
                    return new JValue(value.ToString());
            }
        }
    }
}
