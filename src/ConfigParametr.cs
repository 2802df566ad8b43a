/*
 * Wraps one named configuration entry, stored as a dictionary from sub-key to raw string, and
 * converts those strings on demand into strings, ints, prices, floats or int arrays. The
 * constructor sets Type from the entry count. The parameterless getters read the first entry and
 * refuse composite parameters. The sub-key getters index the dictionary, and the overloads that
 * take a default return it when the sub-key is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ConfigParametr
{
    public ConfigParametrType Type;
    public string Key;

    private Dictionary<string, string> values ;

    public ConfigParametr(string key, Dictionary<string, string> values)
    {
        Key = key;
        this.values = values;

        // More than one entry makes the parameter Composite; zero or one entry makes it Single, so
        // an empty dictionary also counts as Single.
        Type = values.Count > 1 ? ConfigParametrType.Composite : ConfigParametrType.Single;
    }

    public List<string> GetAllSubKeys()
    {
        return values.Keys.ToList();
    }

    public bool HasSubKey(string subKey)
    {
        return values.ContainsKey(subKey);
    }

    public string GetStringValue(string subKey)
    {
        return values[subKey];
    }

    public string GetStringValue(string subKey, string defaultValue)
    {
        if (HasSubKey(subKey))
            return GetStringValue(subKey);
        return defaultValue;
    }

    /// <summary>
    /// A plain integer is returned as is, "iAP" gives -10, and "trophy" and "candy" give -1. Any
    /// other text goes to GetIntValue, which throws for non-numeric text, and a missing sub-key
    /// throws KeyNotFoundException.
    /// </summary>
    public int GetPriceValue(string subKey)
    {
        int v;
        if (int.TryParse(values[subKey], out v))
            return v;
        if (values[subKey].Equals("iAP"))
            return -10;
		if (values [subKey].Equals ("trophy"))
			return -1;
		if (values [subKey].Equals ("candy"))
			return -1;
        return GetIntValue(subKey);
    }

    /// <summary>
    /// Only integers, "iAP" and "candy" are recognised here; "trophy", any other text, or a missing
    /// sub-key returns defaultValue.
    /// </summary>
    public int GetPriceValue(string subKey, int defaultValue)
    {
        if (HasSubKey(subKey))
        {
            var textValue = GetStringValue(subKey);
			int v;
            if (int.TryParse(textValue, out v))
                return v;
			if (textValue.Equals("iAP"))
				return -10;
			if (values [subKey].Equals ("candy"))
				return -1;
        }
        return defaultValue;
    }

    public int GetIntValue(string subKey)
    {
        return Convert.ToInt32(values[subKey]);
    }

    /// <summary>
    /// Returns defaultValue both when the sub-key is missing and when its text is not an integer,
    /// so bad text never throws here.
    /// </summary>
    public int GetIntValue(string subKey, int defaultValue)
    {
        if (HasSubKey(subKey))
        {
            var textValue = GetStringValue(subKey);
            int v;
            if (int.TryParse(textValue, out v))
                return v;
        }
        return defaultValue;
    }

    public float GetFloatValue(string subKey)
    {
        return TextFormatter.ConvertStringToFloat(values[subKey]);
    }

    /// <summary>
    /// Only a missing sub-key falls back to defaultValue; text that is present always goes to
    /// TextFormatter.ConvertStringToFloat.
    /// </summary>
    public float GetFloatValue(string subKey, float defaultValue)
    {
        if (HasSubKey(subKey))
            return TextFormatter.ConvertStringToFloat(values[subKey]);

        return defaultValue;
    }

    /// <summary>
    /// Spaces are stripped before splitting on commas, so "1, 2,3" gives [1, 2, 3]. Any empty or
    /// non-integer piece, such as one left by a trailing comma or an empty string, throws with the
    /// offending index.
    /// </summary>
    public int[] GetIntArray(string subKey)
    {
        var text = values[subKey];
        text = text.Replace(" ", string.Empty);
        var arrayText = text.Split(',');
        var result = new int[arrayText.Length];
        for (int i = 0; i < arrayText.Length; i++)
        {
            int v;
            if (!int.TryParse(arrayText[i], out v))
                throw new Exception(string.Format("Value of '{0}' is not in the correct format. arrayText : {1}, index : {2}, textValues : ['{3}']", subKey, text, i, string.Join("', '", arrayText)));
            result[i] = v;
        }
        return result;
    }

    /// <summary>
    /// The single-value getters read the first dictionary entry, so on an empty dictionary First
    /// throws InvalidOperationException.
    /// </summary>
    public int GetIntValue()
    {
        if (Type == ConfigParametrType.Composite)
            throw new Exception("Attempt to get single value of composite parameter");
        return Convert.ToInt32(values.First().Value);
    }

    public float GetFloatValue()
    {
        if (Type == ConfigParametrType.Composite)
            throw new Exception("Attempt to get single value of composite parameter");
        return TextFormatter.ConvertStringToFloat(values.First().Value);
    }

    public string GetStringValue()
    {
        if (Type == ConfigParametrType.Composite)
            throw new Exception("Attempt to get single value of composite parameter");
        return values.First().Value;
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}", Key, ParametrsToString());
    }

    public string ParametrsToString()
    {
        return ConfigParser.DictionaryToString(values);
    }
}
