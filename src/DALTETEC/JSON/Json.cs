using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DALTETEC.JSON
{
    /// <summary>
    /// Reads and writes JSON text as plain objects: objects become Dictionary&lt;string, object&gt;,
    /// arrays List&lt;object&gt;, integral numbers long, other numbers double, then string, bool and null.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Parses a JSON text. Returns null when the text is null, empty or not valid JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            Parser parser = new Parser(json);
            try
            {
                object value = parser.ParseValue();
                parser.SkipWhitespace();
                if (!parser.AtEnd)
                {
                    return null;
                }
                return value;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes dictionaries, lists, strings, numbers, bools and null as JSON text.
        /// Any other object is written as the string of its ToString().
        /// </summary>
        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        private static void WriteValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                WriteString(builder, (string)value);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                IDictionary dict = (IDictionary)value;
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    WriteValue(builder, entry.Value);
                }
                builder.Append('}');
            }
            else if (value is IList)
            {
                IList list = (IList)value;
                builder.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                    {
                        builder.Append(',');
                    }
                    WriteValue(builder, list[i]);
                }
                builder.Append(']');
            }
            else if (value is char)
            {
                WriteString(builder, value.ToString());
            }
            else if (value is float)
            {
                WriteReal(builder, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                WriteReal(builder, ((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is decimal)
            {
                builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is sbyte || value is byte || value is short || value is ushort
                     || value is int || value is uint || value is long || value is ulong)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }

        // A whole real number keeps a ".0" so that it reads back as a double, not a long.
        // JSON has no NaN or infinity: those are written as null.
        private static void WriteReal(StringBuilder builder, string number)
        {
            if (number == "NaN" || number.EndsWith("Infinity"))
            {
                builder.Append("null");
                return;
            }
            builder.Append(number);
            if (number.IndexOf('.') < 0 && number.IndexOf('E') < 0)
            {
                builder.Append(".0");
            }
        }

        private static void WriteString(StringBuilder builder, string str)
        {
            builder.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u");
                            builder.Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private class Parser
        {
            private readonly string json;
            private int index;

            public Parser(string json)
            {
                this.json = json;
                this.index = 0;
            }

            public bool AtEnd
            {
                get { return index >= json.Length; }
            }

            public void SkipWhitespace()
            {
                while (index < json.Length && char.IsWhiteSpace(json[index]))
                {
                    index++;
                }
            }

            public object ParseValue()
            {
                SkipWhitespace();
                if (AtEnd)
                {
                    throw new FormatException("Unexpected end of JSON");
                }

                char c = json[index];
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                        return ParseString();
                    case 't':
                        ExpectWord("true");
                        return true;
                    case 'f':
                        ExpectWord("false");
                        return false;
                    case 'n':
                        ExpectWord("null");
                        return null;
                    default:
                        if (c == '-' || (c >= '0' && c <= '9'))
                        {
                            return ParseNumber();
                        }
                        throw new FormatException("Unexpected character '" + c + "' at " + index);
                }
            }

            private Dictionary<string, object> ParseObject()
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                index++; // '{'
                SkipWhitespace();
                if (!AtEnd && json[index] == '}')
                {
                    index++;
                    return dict;
                }

                while (true)
                {
                    SkipWhitespace();
                    if (AtEnd || json[index] != '"')
                    {
                        throw new FormatException("Expected a key at " + index);
                    }
                    string key = ParseString();
                    SkipWhitespace();
                    Expect(':');
                    dict[key] = ParseValue();
                    SkipWhitespace();
                    if (AtEnd)
                    {
                        throw new FormatException("Unterminated object");
                    }
                    if (json[index] == ',')
                    {
                        index++;
                        continue;
                    }
                    Expect('}');
                    return dict;
                }
            }

            private List<object> ParseArray()
            {
                List<object> list = new List<object>();
                index++; // '['
                SkipWhitespace();
                if (!AtEnd && json[index] == ']')
                {
                    index++;
                    return list;
                }

                while (true)
                {
                    list.Add(ParseValue());
                    SkipWhitespace();
                    if (AtEnd)
                    {
                        throw new FormatException("Unterminated array");
                    }
                    if (json[index] == ',')
                    {
                        index++;
                        continue;
                    }
                    Expect(']');
                    return list;
                }
            }

            private string ParseString()
            {
                StringBuilder builder = new StringBuilder();
                index++; // opening quote
                while (true)
                {
                    if (AtEnd)
                    {
                        throw new FormatException("Unterminated string");
                    }
                    char c = json[index++];
                    if (c == '"')
                    {
                        return builder.ToString();
                    }
                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        throw new FormatException("Unterminated string");
                    }
                    char escaped = json[index++];
                    switch (escaped)
                    {
                        case '"': builder.Append('"'); break;
                        case '\\': builder.Append('\\'); break;
                        case '/': builder.Append('/'); break;
                        case 'b': builder.Append('\b'); break;
                        case 'f': builder.Append('\f'); break;
                        case 'n': builder.Append('\n'); break;
                        case 'r': builder.Append('\r'); break;
                        case 't': builder.Append('\t'); break;
                        case 'u':
                            if (index + 4 > json.Length)
                            {
                                throw new FormatException("Bad unicode escape");
                            }
                            builder.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            index += 4;
                            break;
                        default:
                            throw new FormatException("Bad escape '\\" + escaped + "'");
                    }
                }
            }

            private object ParseNumber()
            {
                int start = index;
                bool isFloat = false;
                while (index < json.Length)
                {
                    char c = json[index];
                    if (c == '.' || c == 'e' || c == 'E')
                    {
                        isFloat = true;
                    }
                    else if (!(c == '-' || c == '+' || (c >= '0' && c <= '9')))
                    {
                        break;
                    }
                    index++;
                }

                string number = json.Substring(start, index - start);
                if (!isFloat)
                {
                    long parsedLong;
                    if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedLong))
                    {
                        return parsedLong;
                    }
                }

                double parsedDouble;
                if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedDouble))
                {
                    return parsedDouble;
                }
                throw new FormatException("Bad number '" + number + "'");
            }

            private void ExpectWord(string word)
            {
                if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
                {
                    throw new FormatException("Expected '" + word + "' at " + index);
                }
                index += word.Length;
            }

            private void Expect(char c)
            {
                if (AtEnd || json[index] != c)
                {
                    throw new FormatException("Expected '" + c + "' at " + index);
                }
                index++;
            }
        }
    }
}
