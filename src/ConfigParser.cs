using System.Collections.Generic;
using System.Text;

public static class ConfigParser
{
    /// <summary>
    /// Readable dump of sub-keys and values, e.g. "{price: 10, level: 2}"; "{}" for none.
    /// </summary>
    public static string DictionaryToString(Dictionary<string, string> values)
    {
        if (values == null)
        {
            return "null";
        }
        StringBuilder text = new StringBuilder("{");
        foreach (KeyValuePair<string, string> pair in values)
        {
            if (text.Length > 1)
            {
                text.Append(", ");
            }
            text.Append(pair.Key).Append(": ").Append(pair.Value);
        }
        return text.Append('}').ToString();
    }
}
