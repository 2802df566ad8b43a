using System;
using System.Collections.Generic;
using RC;
using RC.Currency;
using UnityEngine;

/// <summary>
/// Player level and experience. Experience counts up inside the current level; reaching the
/// level's destination moves to the next level and starts again from the rest. The table of
/// destinations and rewards comes from the config (Experience).
/// </summary>
public static class ExperienceManager
{
    public enum REASON_OF_CHANGE
    {
        challenge,
        daily_challenge,
        dev,
        planet,
        tournament
    }

    private const string LEVEL_KEY = "UserLevel";
    private const string EXPERIENCE_KEY = "UserExperience";
    private const string TOTAL_KEY = "UserExperienceTotal";

    public static Action OnExperienceChanged = delegate { };
    public static Action OnLevelChanged = delegate { };

    /// <summary>
    /// Entry i is the experience needed on level i + 1 to reach level i + 2. The default table
    /// serves until the config replaces it.
    /// </summary>
    private static List<int> levelsDestinations = defaultDestinations();

    /// <summary>
    /// Entry i is the reward for reaching level i + 2.
    /// </summary>
    private static List<CurrencyItem> rewardForLevel = new List<CurrencyItem>();

    private static bool loaded;
    private static int level = 1;
    private static int experience;
    private static int totalExperience;

    public static List<int> LevelsDestinations
    {
        set
        {
            if (value != null && value.Count > 0) levelsDestinations = value;
            OnExperienceChanged();
        }
    }

    public static List<CurrencyItem> RewardForLevel
    {
        set { rewardForLevel = value ?? new List<CurrencyItem>(); }
    }

    public static int Level
    {
        get
        {
            ensureLoaded();
            return level;
        }
        set
        {
            ensureLoaded();
            int newLevel = Math.Max(1, value);
            if (newLevel == level) return;
            level = newLevel;
            save();
            OnLevelChanged();
        }
    }

    /// <summary>
    /// Experience gained inside the current level.
    /// </summary>
    public static int Experience
    {
        get
        {
            ensureLoaded();
            return experience;
        }
    }

    /// <summary>
    /// All experience ever gained, for the profile sync.
    /// </summary>
    public static int TotalExperience
    {
        get
        {
            ensureLoaded();
            return totalExperience;
        }
    }

    /// <summary>
    /// Experience needed on the current level to reach the next one; -1 on the top level.
    /// </summary>
    public static int GetLevelsDestination()
    {
        int index = Level - 1;
        return index < levelsDestinations.Count ? levelsDestinations[index] : -1;
    }

    /// <summary>
    /// A new item on each call, so callers may add into it.
    /// </summary>
    public static CurrencyItem GetRewardForLevel(int level)
    {
        int index = level - 2;
        if (index < 0 || index >= rewardForLevel.Count || rewardForLevel[index] == null)
        {
            return new CurrencyItem(0, CurrencyType.COINS);
        }
        return new CurrencyItem(rewardForLevel[index].Money, rewardForLevel[index].CurrencyType);
    }

    public static void AddExperience(ExperienceItem xp, string reason)
    {
        if (xp == null || xp.Value == 0) return;
        ensureLoaded();

        int oldLevel = level;
        totalExperience = Math.Max(0, totalExperience + xp.Value);
        experience = Math.Max(0, experience + xp.Value);
        // Several levels may be passed at once; the rest carries into the new level.
        int destination = GetLevelsDestination();
        while (destination > 0 && experience >= destination)
        {
            experience -= destination;
            level++;
            destination = GetLevelsDestination();
        }
        save();

        if (RC.SDK.Analytics.Instance != null)
        {
            RC.SDK.Analytics.Instance.LogEventXPChange(reason, xp.Value);
        }
        OnExperienceChanged();
        if (level != oldLevel) OnLevelChanged();
    }

    /// <summary>
    /// The one-time grant for progress made before experience existed. It goes the same way as
    /// any other grant, so the levels it reaches are rewarded by the level-up splash as usual.
    /// </summary>
    public static void AddExperienceForOldUsers(ExperienceItem xp, string reason)
    {
        AddExperience(xp, reason);
    }

    /// <summary>
    /// Sets the experience inside the current level (dev menu); the level stays as it is.
    /// </summary>
    public static void SetExperience(ExperienceItem xp)
    {
        ensureLoaded();
        int value = Math.Max(0, xp.Value);
        totalExperience = Math.Max(0, totalExperience + value - experience);
        experience = value;
        save();
        OnExperienceChanged();
    }

    /// <summary>
    /// Reads the saved level and experience. A value that fails its check record is reset.
    /// </summary>
    public static void Load()
    {
        read();
        OnLevelChanged();
        OnExperienceChanged();
    }

    /// <summary>
    /// Writes level and experience as a synced profile gives them.
    /// </summary>
    public static void Apply(int newLevel, int newExperience, int newTotal)
    {
        loaded = true;
        level = Math.Max(1, newLevel);
        experience = Math.Max(0, newExperience);
        totalExperience = Math.Max(experience, newTotal);
        save();
        OnLevelChanged();
        OnExperienceChanged();
    }

    private static void ensureLoaded()
    {
        if (!loaded) read();
    }

    private static void read()
    {
        loaded = true;
        level = Math.Max(1, loadInt(LEVEL_KEY, 1));
        experience = Math.Max(0, loadInt(EXPERIENCE_KEY, 0));
        totalExperience = Math.Max(experience, loadInt(TOTAL_KEY, 0));
    }

    private static int loadInt(string key, int defaultValue)
    {
        int value = PlayerPrefs.GetInt(key, defaultValue);
        return CoreDataProtection.CheckData(key, value.ToString()) ? value : defaultValue;
    }

    private static void save()
    {
        saveInt(LEVEL_KEY, level);
        saveInt(EXPERIENCE_KEY, experience);
        saveInt(TOTAL_KEY, totalExperience);
    }

    private static void saveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        CoreDataProtection.WriteCheckData(key, value.ToString());
    }

    private static List<int> defaultDestinations()
    {
        List<int> list = new List<int>();
        for (int i = 1; i <= 30; i++)
        {
            list.Add(100 * i);
        }
        return list;
    }
}
