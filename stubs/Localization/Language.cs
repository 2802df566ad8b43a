// Stand-in for the M2H Localization package (global Language, LanguageCode): no translations are
// shipped, so every key reads back as itself. The chosen language (English until switched) is kept in
// PlayerPrefs, and a switch runs the registered callbacks and sends ChangedLanguage to the scripts.
using System;
using System.Linq;
using UnityEngine;

public enum LanguageCode
{
    EN,
    JA,
    KO,
    ZH_CN
}

public static class Language
{
    private static Action switchCallbacks;

    public static string Get(string key)
    {
        return key;
    }

    private const string PrefsKey = "Language";

    public static LanguageCode CurrentLanguage()
    {
        return (LanguageCode)PlayerPrefs.GetInt(PrefsKey, (int)LanguageCode.EN);
    }

    public static void SwitchLanguage(LanguageCode code)
    {
        PlayerPrefs.SetInt(PrefsKey, (int)code);
        switchCallbacks?.Invoke();
        foreach (GameObject go in Engine.Components<Transform>(false).Select(t => t.gameObject).ToList())
        {
            go.SendMessage("ChangedLanguage", code, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Registers a callback to run after a language switch; it runs at once for the language already
    // chosen, as the package has loaded one by the time scripts ask (the patterns they build are needed now).
    public static void OnSwitchLanguage(Action callback)
    {
        switchCallbacks += callback;
        callback();
    }
}

namespace I2.Loc
{
    // `using I2.Loc;` is all the code has of I2 Localization; this keeps the namespace present.
    internal static class NamespaceMarker
    {
    }
}
