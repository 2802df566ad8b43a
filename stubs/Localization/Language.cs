// Stand-in for the M2H Localization package (global Language, LanguageCode): no translations are
// shipped, so every key reads back as itself; the current language is English.
using System;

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

    public static LanguageCode CurrentLanguage()
    {
        return LanguageCode.EN;
    }

    // Registers a callback to run after a language switch (none happens off-device).
    public static void OnSwitchLanguage(Action callback)
    {
        switchCallbacks += callback;
    }
}

namespace I2.Loc
{
    // `using I2.Loc;` is all the code has of I2 Localization; this keeps the namespace present.
    internal static class NamespaceMarker
    {
    }
}
