/*
 * Holds the localization keys the game passes to Language, plus helpers that turn a key into
 * display text and keep language-dependent time formats current. Get and GetFormat both look text
 * up through Language.Get and, while the shared isChineseJapaneseKoreanLanguages flag is set, put
 * the ChineseJapaneseKoreanLanguages marker character in front of the result or of the format
 * string. Whichever of the two runs first registers onSwitchLanguage with
 * Language.OnSwitchLanguage, guarded by addedEvent so that it happens once. That callback is the
 * only method here that sets the flag and rebuilds the text_formatter_ strings. Several
 * collections are built from the key fields during type initialization, so the order in which
 * static fields are written matters, and photoShareTexts already calls Get at that point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RC.DataItem;

/// <summary>
/// Every member is static, so the field initializers below run once, top to bottom, when the class
/// is first used. The photoShareTexts initializer calls Get, so Language must already be usable
/// whenever this class is first touched.
/// </summary>
public static class TextPresets
{
	#region ==== TextPresets: Out-of-game ====
	/// <summary>
	/// Marker put in front of text by Get and GetFormat, and by onSwitchLanguage for Korean time
	/// formatters only; GetWithoutFont never adds it. While the flag is set, text returned by Get
	/// is one character longer than the looked-up text and starts with this character, which
	/// matters to any code that compares or measures it.
	/// </summary>
	public static readonly char ChineseJapaneseKoreanLanguages = '①';
	/// <summary>
	/// onSwitchLanguage sets this to true for ZH_CN, KO and JA and to false for every other code.
	/// Until that callback first runs it keeps this initial false, so Get adds no marker. It is
	/// public and writable, but any outside assignment lasts only until the next language switch
	/// overwrites it.
	/// </summary>
	public static bool isChineseJapaneseKoreanLanguages = false;
	/// <summary>
	/// Shared one-time guard for Get and GetFormat: the first call of either sets it and registers
	/// onSwitchLanguage, and every later call of both skips registration. GetWithoutFont never
	/// reads it, so code that only calls GetWithoutFont never registers the handler.
	/// </summary>
	private static bool addedEvent;

	/// <summary>
	/// Literal tokens, not lookup keys: no method in this class passes them to Language.Get, so
	/// they reach callers exactly as written here.
	/// </summary>
	public static readonly string NUM = "#n#";
	public static readonly string TEXT = "#txt#";

	/// <summary>
	/// Single-character strings that no method here translates or prefixes with the marker; they
	/// are used exactly as written.
	/// </summary>
	public static readonly string COINS = "‰";
	public static readonly string CRYSTALS = "Œ";
	public static readonly string SPIN = "¾";

	/// <summary>
	/// From here on, each key field's value is what callers hand to Get, GetWithoutFont or
	/// GetFormat, and it is the value, not the field name, that Language.Get receives. Where a
	/// value differs from its field name, the value is what the localization data has to hold.
	/// </summary>
	public static readonly string BEST_FLIGHT_TIME_N_S = "BEST_FLIGHT_TIME_N_S";

	/// <summary>
	/// Using this field makes the compiler warn and point to Progress. The field still works,
	/// because its value is an ordinary key, but it is a different key from the one Progress holds.
	/// </summary>
	[Obsolete("Please use TextPresets.Progress")]
	public static readonly string PROGRESS_N_PERSENT = "PROGRESS_N_PERSENT";
	public static readonly string BEST_MILEAGE_N_M = "BEST_MILEAGE_N_M";
	public static readonly string REFUEL_THE_ROVER = "REFUEL_THE_ROVER";
    public static readonly string FLIGHT_TIME_N_S = "FLIGHT_TIME_N_S";
	public static readonly string LEVEL_COMPLETE = "LEVEL_COMPLETE";
	public static readonly string LVL_N_COMPLETE = "LVL_N_COMPLETE";

	public static readonly string GET_FREE_COINS = "GET_FREE_COINS";
	public static readonly string GET_FREE_CRYSTALS = "GET_FREE_CRYSTALS";

	public static readonly string REWARD = "REWARD";
	public static readonly string FRONTFLIP_N_COINS = "FRONTFLIP_N_COINS";
	public static readonly string BACKFLIP_N_COINS = "BACKFLIP_N_COINS";
	/// <summary>
	/// Not to be confused with COINS above: that field holds a literal symbol, while this one holds
	/// a lookup key. The two names differ only in case, so a slip in case selects the other one.
	/// </summary>
	public static readonly string Coins = "Coins";
	public static readonly string BONUS = "BONUS";
	public static readonly string WATCH_VIDEO = "WATCH_VIDEO";
	public static readonly string UPDATING = "UPDATING";

	public static readonly string NEW_RECORD = "NEW_RECORD";
	public static readonly string MAX_LEVEL = "MAX_LEVEL";
	public static readonly string UPGRADE = "UPGRADE";
	public static readonly string MAX = "MAX";
	public static readonly string DAY_N = "DAY_N";
	public static readonly string CHALLENGE_N = "CHALLENGE_N";
	public static readonly string TIME_LEFT_N = "TIME_LEFT_N";
	public static readonly string TIME_N = "TIME_N";
	public static readonly string REACH_N = "REACH_N";
	public static readonly string COMPLETE_A_COURSE = "COMPLETE_A_COURSE";
	public static readonly string DAY_DDOT_N = "DAY_DDOT_N";
	public static readonly string LOCATION_DDOT_N = "LOCATION_DDOT_N";
	public static readonly string DISTANCE_DDOT_N = "DISTANCE_DDOT_N";
	public static readonly string BEST_AIR_TIME_DDOT_N = "BEST_AIR_TIME_DDOT_N";
    public static readonly string TASK_COMPLETED = "TASK_COMPLETED";

	public static readonly string COMPLETED = "COMPLETED";
	public static readonly string EQUIPPED = "EQUIPPED";
	public static readonly string SOLD_OUT = "SOLD_OUT";
	public static readonly string EQUIP = "EQUIP";
	public static readonly string GET = "GET";
	public static readonly string BUY = "BUY";


	public static readonly string EMPTY_PLANE_LABEL = "EMPTY_PLANE_LABEL";
	public static readonly string EMPTY_ANNOTATION = "EMPTY_ANNOTATION";


	public static readonly string YES = "YES";
	public static readonly string NO = "NO";

	public static readonly string ON = "ON";
	public static readonly string OFF = "OFF";

	public static readonly string OK = "OK";

	public static readonly string QUIT_CONFIRM_MESSAGE = "QUIT_CONFIRM_MESSAGE";

	public static readonly string SYNCING = "SYNCING";
	public static readonly string PLEASE_WAIT = "PLEASE_WAIT";

	//Privacy consent
	public static readonly string POLICY_TEXT = "POLICY_TEXT";
	/// <summary>
	/// The values keep the mixed case of their field names, and that exact string, case included,
	/// is the key sent to Language.Get.
	/// </summary>
	public static readonly string I_hereby_consent = "I_hereby_consent";
	public static readonly string By_checking_off = "By_checking_off";
	public static readonly string I_Accept = "I_Accept";
	public static readonly string Accepted = "Accepted";
	public static readonly string Withdraw_consent = "Withdraw_consent";
	public static readonly string Privacy_Policy = "Privacy_Policy";
	public static readonly string You_have_currently_given = "You_have_currently_given";
	public static readonly string Please_note_that = "Please_note_that";
	public static readonly string Are_you_sure = "Are_you_sure";
	//facebook like
	public static readonly string FACEBOOK_LIKE = "FACEBOOK_LIKE";


    public static readonly string COINS_FACEBOOK_LIKE_DESCRIPTION = "COINS_FACEBOOK_LIKE_DESCRIPTION";
	public static readonly string COINS_WATCH_VIDEO_AD_DESCRIPTION = "COINS_WATCH_VIDEO_AD_DESCRIPTION";
	public static readonly string COINS_PACK_1_DESCRIPTION = "COINS_PACK_1_DESCRIPTION";
	public static readonly string COINS_PACK_2_DESCRIPTION = "COINS_PACK_2_DESCRIPTION";
	public static readonly string COINS_PACK_3_DESCRIPTION = "COINS_PACK_3_DESCRIPTION";
	public static readonly string COINS_PACK_4_DESCRIPTION = "COINS_PACK_4_DESCRIPTION";
	public static readonly string COINS_PACK_5_DESCRIPTION = "COINS_PACK_5_DESCRIPTION";

	public static readonly string CRYSTAL_PACK_DESCRIPTION = "CRYSTAL_PACK_DESCRIPTION";
	public static readonly string CRYSTAL_SACK_DESCRIPTION = "CRYSTAL_SACK_DESCRIPTION";
	public static readonly string CRYSTAL_BAG_DESCRIPTION = "CRYSTAL_BAG_DESCRIPTION";
	public static readonly string CRYSTAL_TRUCK_DESCRIPTION = "CRYSTAL_TRUCK_DESCRIPTION";
	public static readonly string CRYSTAL_MOUNTAIN_DESCRIPTION = "CRYSTAL_MOUNTAIN_DESCRIPTION";
	public static readonly string TOKENS_PACK_10_DESCRIPTION = "TOKENS_PACK_10_DESCRIPTION";

	/// <summary>
	/// The value carries a LOTTERY_ prefix that the field name lacks, so a search of the
	/// localization data for the field name alone will not find this entry.
	/// </summary>
	public static readonly string TICKET_DESCRIPTION = "LOTTERY_TICKET_DESCRIPTION";

    public static readonly string TAPJOY_OFFER_BUTTON_TEXT = "TAPJOY_OFFER_BUTTON_TEXT";
    public static readonly string TAPJOY_OFFER_DESCRIPTION = "TAPJOY_OFFER_DESCRIPTION";
    public static readonly string TAPJOY_INFORMATION_MESSAGE = "TAPJOY_INFORMATION_MESSAGE";

	public static readonly string RESET_MESSAGE = "RESET_MESSAGE";

	/// <summary>
	/// Upper-case field names with mixed-case values; the mixed-case value is the key that is
	/// looked up.
	/// </summary>
	public static readonly string ACHIEVEMENTS = "Achievements";
	public static readonly string LEADERBOARD = "Leaderboard";

    //Tournaments planets
    public static readonly string MINIMAL_PRIZE = "MINIMAL_PRIZE";

	public static readonly string Use_crystals = "Use_crystals";
	public static readonly string Need_N_more_crytals = "Need_N_more_crytals";
    public static readonly string Adfree_with_every_purchase = "Adfree_with_every_purchase";

	public static readonly string You_need_more_N_to_purchase_this = "You_need_more_N_to_purchase_this";

	public static readonly string Complete_a_course_in_N = "Complete_a_course_in_N";

	public static readonly string Supply_boxes_were_detected_while_ago = "Supply_boxes_were_detected_while_ago";

	//Daily challenges
	public static readonly string Daily_rover_challenge_awaiting_you = "Daily_rover_challenge_awaiting_you";
    public static readonly string New_daily_challenge_available = "New_daily_challenge_available";

	public static readonly string You_use_wrong_parts = "You_use_wrong_parts";
	public static readonly string You_must_use_all_the_available_parts_in_your_rover = "You_must_use_all_the_available_parts_in_your_rover";
	public static readonly string You_must_connect_all_parts = "You_must_connect_all_parts";
	public static readonly string Need_attach_energy_module = "Need_attach_energy_module";

    public static readonly string Next_mission_coming_soon = "Next_mission_coming_soon";

	public static readonly string Next_challenge_in = "Next_challenge_in";
	public static readonly string New_lives_in = "New_lives_in";

	public static readonly string Additional_lost_christmas_gifts_appeared = "Additional_lost_christmas_gifts_appeared";

	public static readonly string All_daily_challenge_attempts_restored_Good_luck = "All_daily_challenge_attempts_restored_Good_luck";

	//Free spin popup
	public static readonly string Free_roulette_spin_is_available = "Free_roulette_spin_is_available";

	//In-App
	public static readonly string Network_is_unavailable = "Network_is_unavailable";

	public static readonly string Waiting_for_server = "Waiting_for_server";

	public static readonly string We_appreciate_any_feedback_and_will_keep_updates_coming = "We_appreciate_any_feedback_and_will_keep_updates_coming";

	//Purchasing
	public static readonly string ROULETTE_ONE_MORE_TIME = "ROULETTE_ONE_MORE_TIME";
	public static readonly string Buy_spins = "Buy_spins";

	public static readonly string Thanks_would_you_mind_giving_us_feedback_on_what_you_dont_like_in_the_game = "Thanks_would_you_mind_giving_us_feedback_on_what_you_dont_like_in_the_game";


	public static readonly string Like_the_game = "Like_the_game";
	public static readonly string Please_give_easy_answer = "Please_give_easy_answer";
	public static readonly string Its_great = "Its_great";
	public static readonly string Needs_improvements = "Needs_improvements";

	public static readonly string Review = "Review";
    public static readonly string Do_you_mind_writing_review = "Do_you_mind_writing_review";
	/// <summary>
	/// Store-specific variants of the key above. Nothing in this class picks between them, so the
	/// choice rests with the calling code.
	/// </summary>
	public static readonly string Do_you_mind_writing_review_AppStore = "Do_you_mind_writing_review_AppStore";
	public static readonly string Do_you_mind_writing_review_GooglePlay = "Do_you_mind_writing_review_GooglePlay";
	public static readonly string I_dont_mind = "I_dont_mind";
	public static readonly string I_do = "I_do";

	public static readonly string Feedback = "Feedback";
	public static readonly string Do_you_mind_writing_a_short_feedback = "Do_you_mind_writing_a_short_feedback";
	public static readonly string Congratulations = "Congratulations";

	//Statistics
	public static readonly string Statistics_Game = "Statistics_Game";
	public static readonly string Statistics_Total_gametime = "Statistics_Total_gametime";
    public static readonly string Statistics_Total = "Statistics_Total";
    public static readonly string Statistics_Races_started = "Statistics_Races_started";
    public static readonly string Statistics_Races_completed = "Statistics_Races_completed";
    public static readonly string Statistics_End_of_energy_fails = "Statistics_End_of_energy_fails";
    public static readonly string Statistics_Pilot_Down_fails = "Statistics_Pilot_Down_fails";
    public static readonly string Statistics_Rover_breakdown_fails = "Statistics_Rover_breakdown_fails";
    public static readonly string Statistics_Coins_collected = "Statistics_Coins_collected";
    public static readonly string Statistics_Energy_collected = "Statistics_Energy_collected";
    public static readonly string Statistics_Total_airtime = "Statistics_Total_airtime";
    public static readonly string Statistics_Total_distance = "Statistics_Total_distance";
    public static readonly string Statistics_SkullFrames_delivered = "Statistics_SkullFrames_delivered";
    public static readonly string Statistics_Rover = "Statistics_Rover";
    public static readonly string Statistics_Different_rovers_built = "Statistics_Different_rovers_built";
    public static readonly string Statistics_Parts_bought = "Statistics_Parts_bought";
    public static readonly string Statistics_Upgrades_done = "Statistics_Upgrades_done";
    public static readonly string Statistics_Clothes_obtained = "Statistics_Clothes_obtained";
    public static readonly string Statistics_Cockpits_obtained = "Statistics_Cockpits_obtained";
    public static readonly string Statistics_Daily_challenges = "Statistics_Daily_challenges";
    public static readonly string Statistics_Completed = "Statistics_Completed";
    public static readonly string Statistics_Fails = "Statistics_Fails";
    public static readonly string Statistics_The_hardest_challenge = "Statistics_The_hardest_challenge";

    //Notifications
    public static readonly string  Plane_new_part_Level="Plane_new_part_Level";
    public static readonly string  Plane_new_part_Available="Plane_new_part_Available";

	//Starter pack
	public static readonly string Starter_pack = "Starter_pack";
	public static readonly string Carbon_pack = "Carbon_pack";

	//Coupon 
	public static readonly string You_received = "You_received";
	public static readonly string You_can_share_the_coupon = "You_can_share_the_coupon";
    public static readonly string Spins = "Spins";
    public static readonly string No_thanks = "No_thanks";
	public static readonly string Share = "Share";
	public static readonly string I_got_XXXX_from_RoverCraft_coupon = "I_got_XXXX_from_RoverCraft_coupon";
    public static readonly string Already_used_this_coupon = "Already_used_this_coupon";
	public static readonly string Coupon_expired = "Coupon_expired";

	//Ads
	public static readonly string Ads_will_be_removed = "Ads_will_be_removed";
	/// <summary>
	/// The value's case differs from the field name's (Stop_ADS against Stop_ads), and the value is
	/// the key sent to Language.Get.
	/// </summary>
	public static readonly string Stop_ads = "Stop_ADS";
	public static readonly string Ads_are_completely_removed = "Ads_are_completely_removed";
	public static readonly string Watch_AD = "Watch_AD";
	public static readonly string GET_COINS = "GET_COINS";
	public static readonly string RESTORE_PURCHASES = "RESTORE_PURCHASES";

	//result panel
	public static readonly string TOUCH_TO_CONTINUE = "TOUCH_TO_CONTINUE";
	public static readonly string TOUCH_TO_SEE_RESULTS = "TOUCH_TO_SEE_RESULTS";
    public static readonly string LAST_WINNER = "LAST_WINNER";
    public static readonly string FIRST_PLACE = "FIRST_PLACE";
    public static readonly string Event = "Event";
	public static readonly string GRAVITY = "GRAVITY";

	//planets
	public static readonly string LOW = "GRAVITY_LOW";
    /// <summary>
    /// These values, LOW's included, carry a GRAVITY_ prefix that the field names lack. Callers use
    /// the short field names, while the localization data holds the prefixed values.
    /// </summary>
    public static readonly string NORMAL = "GRAVITY_NORMAL";
    public static readonly string MODERATE = "GRAVITY_MODERATE";
    public static readonly string HIGH = "GRAVITY_HIGH";

    //Part properties
    public static string Durability = "Durability";
	/// <summary>
	/// These seven property keys, Durability above included, are plain static fields without
	/// readonly, so they can be reassigned. The dictionary below copies their values when it is
	/// built, so a later reassignment changes the field but not the dictionary entry.
	/// </summary>
	public static string Mass = "Mass";
    public static string Consumption = "Consumption";
    public static string Capacity = "Capacity";
    public static string Power = "Power";
    public static string Efficiency = "Efficiency";
    public static string Friction = "Friction";
    /// <summary>
    /// Maps each listed PartPropertyInfoType to its key, seven entries in all. The initializer must
    /// stay below the seven fields it reads, because static initializers run in textual order and a
    /// field not yet initialized reads as null. The indexer throws KeyNotFoundException for a type
    /// value not listed here, while TryGetValue returns false.
    /// </summary>
    public static readonly Dictionary<PartPropertyInfo.PartPropertyInfoType, string> PartPropertiesName = new Dictionary<PartPropertyInfo.PartPropertyInfoType, string>
        {
            { PartPropertyInfo.PartPropertyInfoType.Durability, Durability },
            { PartPropertyInfo.PartPropertyInfoType.Mass, Mass },
            { PartPropertyInfo.PartPropertyInfoType.Consumption, Consumption },
            { PartPropertyInfo.PartPropertyInfoType.Capacity, Capacity },
            { PartPropertyInfo.PartPropertyInfoType.Power, Power },
            { PartPropertyInfo.PartPropertyInfoType.Efficiency, Efficiency },
            { PartPropertyInfo.PartPropertyInfoType.Friction, Friction }
        };

    /// <summary>
    /// These four general hints appear, in this order, at the end of the first-session, fuel and
    /// pilot-down hint lists; the daily-challenge list does not include them.
    /// </summary>
    public static readonly string Play_Challenges_to_get_more_coins = "Play_Challenges_to_get_more_coins";
    public static readonly string High_friction_wheels_help_on_high_hills = "High_friction_wheels_help_on_high_hills";
    public static readonly string Longer_rovers_are_more_stable = "Longer_rovers_are_more_stable";
    public static readonly string Changing_center_of_mass = "Changing_center_of_mass";

    /// <summary>
    /// Holds keys, not translated text, so each entry still needs Get before it is shown, unlike
    /// photoShareTexts further down. Like every list here, it must come after the fields it reads,
    /// or it would be filled with nulls.
    /// </summary>
    public static readonly List<string> HintForEndLevel_FirstSession = new List<string> {
        Play_Challenges_to_get_more_coins,
        High_friction_wheels_help_on_high_hills,
        Longer_rovers_are_more_stable,
        Changing_center_of_mass
    };


    public static readonly string Keep_an_eye = "Keep_an_eye";
    public static readonly string Upgrade_batteries = "Upgrade_batteries";
    public static readonly string More_wheels = "More_wheels";
    public static readonly string Do_not_miss_energy = "Do_not_miss_energy";

    /// <summary>
    /// Eight entries: the four fuel keys just above, then the same four general hints as
    /// HintForEndLevel_FirstSession in the same order. They are repeated by value rather than taken
    /// from that list, so editing one list leaves the other unchanged.
    /// </summary>
    public static readonly List<string> HintForEndLevel_Fuel = new List<string> {
        Keep_an_eye,
        Upgrade_batteries,
        More_wheels,
        Do_not_miss_energy,
        Play_Challenges_to_get_more_coins,
        High_friction_wheels_help_on_high_hills,
        Longer_rovers_are_more_stable,
        Changing_center_of_mass
    };

    public static readonly string Do_not_ride = "Do_not_ride";
    public static readonly string Gyroscope_can_help = "Gyroscope_can_help";
    public static readonly string Slow_down = "Slow_down";

    /// <summary>
    /// Seven entries: the three pilot-down keys above, then the four general hints, again repeated
    /// by value.
    /// </summary>
    public static readonly List<string> HintForEndLevel_Pilotdown = new List<string> {
        Do_not_ride,
        Gyroscope_can_help,
        Slow_down,
        Play_Challenges_to_get_more_coins,
        High_friction_wheels_help_on_high_hills,
        Longer_rovers_are_more_stable,
        Changing_center_of_mass
    };

    public static readonly string Better_luck = "Better_luck";
    public static readonly string Just_one_more_try = "Just_one_more_try";
    public static readonly string You_are_doing_great = "You_are_doing_great";
    /// <summary>
    /// Daily_challenge and the key after it sit among the daily-challenge hint keys but are not
    /// entries of the list below, which holds only the first three keys of this group.
    /// </summary>
    public static readonly string Daily_challenge = "Daily_challenge";
    public static readonly string Complete_daily_challenge_and_get_rewards = "Complete_daily_challenge_and_get_rewards";

    /// <summary>
    /// Three entries and none of the general hints, so a random or stored index valid for the other
    /// hint lists (4, 8 and 7 entries) can be out of range here.
    /// </summary>
    public static readonly List<string> HintForEndLevel_DailyChallenge = new List<string> {
        Better_luck,
        Just_one_more_try,
        You_are_doing_great
    };

    /// <summary>
    /// Plain static fields, not readonly. photoShareTexts translates their values once, so
    /// reassigning these fields later leaves that list as it was.
    /// </summary>
    public static string Yeah_Ive_driven = "Yeah_Ive_driven";
	public static string Look_My_rover_reached = "Look_My_rover_reached";
    public static string Rovercraft_My_ride_for = "Rovercraft_My_ride_for";

    /// <summary>
    /// Unlike the hint lists, this stores text that Get has already resolved during type
    /// initialization, in the language current at that moment, and with the marker only if the flag
    /// was already set by then. This code fills it once, so a later language switch leaves its
    /// entries in the earlier language. Calling Get here also sets addedEvent and registers
    /// onSwitchLanguage as part of type initialization.
    /// </summary>
    public static readonly List<string> photoShareTexts = new List<string> {
        Get(Yeah_Ive_driven),
        Get(Look_My_rover_reached),
        Get(Rovercraft_My_ride_for)
    };


	public static readonly string BEST = "BEST";
	public static readonly string TOOLTIP_REPLAY_RECORDING = "TOOLTIP_REPLAY_RECORDING";
	public static readonly string TOOLTIP_MUSIC = "TOOLTIP_MUSIC";
	public static readonly string TOOLTIP_EFFECT = "TOOLTIP_EFFECT";
	public static readonly string TOOLTIP_SYNCHRONIZE = "TOOLTIP_SYNCHRONIZE";
	public static readonly string TOOLTIP_HELP = "TOOLTIP_HELP";
    public static readonly string TOOLTIP_STATISTICS = "TOOLTIP_STATISTICS";
    public static readonly string TOOLTIP_FORUMS = "TOOLTIP_FORUMS";

	//splash pause window
	public static readonly string SPLASH_PAUSE_OUR_GAMES = "SPLASH_PAUSE_OUR_GAMES";


	//events
	public static readonly string EVENT_DOUBLE_COINS_ADS = "EVENT_DOUBLE_COINS_ADS";
	/// <summary>
	/// Nothing here links an EVENT_ key to the NOTIFICATION_ keys below, and the names do not
	/// follow one rule (EVENT_DOUBLE_COINS_ADS against NOTIFICATION_DOUBLE_COINS_FROM_ADS, for
	/// example), so neither set can be derived from the other by renaming.
	/// </summary>
	public static readonly string EVENT_DISCOUNT25_LEVELS = "EVENT_DISCOUNT25_LEVELS";
	public static readonly string EVENT_DOUBLE_SKULLFRAME_BONUS = "EVENT_DOUBLE_SKULLFRAME_BONUS";
	public static readonly string EVENT_DISCOUNT25_WHEELS = "EVENT_DISCOUNT25_WHEELS";
	public static readonly string EVENT_DOUBLE_ROULETTE = "EVENT_DOUBLE_ROULETTE";
	public static readonly string EVENT_DISCOUNT25_CLOTH = "EVENT_DISCOUNT25_CLOTH";
	public static readonly string EVENT_DISCOUNT25_FRAME = "EVENT_DISCOUNT25_FRAME";
	public static readonly string EVENT_DOUBLE_CHALLENGE_BONUS = "EVENT_DOUBLE_CHALLENGE_BONUS";
	public static readonly string EVENT_DISCOUNT25_UTILITY_PARTS = "EVENT_DISCOUNT25_UTILITY_PARTS";
	public static readonly string EVENT_DOUBLE_COINS_ON_LEVEL = "EVENT_DOUBLE_COINS_ON_LEVEL";
	public static readonly string EVENT_DISCOUNT25_COCKPITS = "EVENT_DISCOUNT25_COCKPITS";
	public static readonly string EVENT_DISCOUNT25_PART_UPGRADES = "EVENT_DISCOUNT25_PART_UPGRADES";
	public static readonly string EVENT_DOUBLE_DAILY = "EVENT_DOUBLE_DAILY";
	public static readonly string EVENT_NO_DESCRIPTION = "EVENT_NO_DESCRIPTION";

	//notifications
	public static readonly string NOTIFICATION_DOUBLE_COINS_FROM_ADS = "NOTIFICATION_DOUBLE_COINS_FROM_ADS";
	/// <summary>
	/// Coins, skull bonus, roulette spins, double daily and double coins on level each have
	/// DONT_MISS_ and LAST_DAY_ keys besides the first key of their group. Each DISCOUNT25_ entry
	/// has a single key.
	/// </summary>
	public static readonly string NOTIFICATION_DONT_MISS_COINS = "NOTIFICATION_DONT_MISS_COINS";
	public static readonly string NOTIFICATION_LAST_DAY_COINS = "NOTIFICATION_LAST_DAY_COINS";
	public static readonly string NOTIFICATION_DISCOUNT25_LEVELS = "NOTIFICATION_DISCOUNT25_LEVELS";
	public static readonly string NOTIFICATION_DOUBLE_SKULL_FRAME_BONUS = "NOTIFICATION_DOUBLE_SKULL_FRAME_BONUS";
	public static readonly string NOTIFICATION_DONT_MISS_SKULL_BONUS = "NOTIFICATION_DONT_MISS_SKULL_BONUS";
	public static readonly string NOTIFICATION_LAST_DAY_SKULL_BONUS = "NOTIFICATION_LAST_DAY_SKULL_BONUS";
	public static readonly string NOTIFICATION_DISCOUNT25_WHEELS = "NOTIFICATION_DISCOUNT25_WHEELS";
	public static readonly string NOTIFICATION_FREE_ROULETE_SPINS = "NOTIFICATION_FREE_ROULETE_SPINS";
	public static readonly string NOTIFICATION_DONT_MISS_ROULETTE_SPINS = "NOTIFICATION_DONT_MISS_ROULETTE_SPINS";
	public static readonly string NOTIFICATION_LAST_DAY_ROULETTE_SPINS = "NOTIFICATION_LAST_DAY_ROULETTE_SPINS";
	public static readonly string NOTIFICATION_DISCOUNT25_CLOTH = "NOTIFICATION_DISCOUNT25_CLOTH";
	public static readonly string NOTIFICATION_DISCOUNT25_FRAMES = "NOTIFICATION_DISCOUNT25_FRAMES";
	public static readonly string NOTIFICATION_DOUBLE_DAILY_BONUS = "NOTIFICATION_DOUBLE_DAILY_BONUS";
	public static readonly string NOTIFICATION_DONT_MISS_DOUBLE_DAILY = "NOTIFICATION_DONT_MISS_DOUBLE_DAILY";
	public static readonly string NOTIFICATION_LAST_DAY_DOUBLE_DAILY = "NOTIFICATION_LAST_DAY_DOUBLE_DAILY";
	public static readonly string NOTIFICATION_DISCOUNT25_UTILITY_PARTS = "NOTIFICATION_DISCOUNT25_UTILITY_PARTS";
	public static readonly string NOTIFICATION_DOUBLE_COINS_LEVEL = "NOTIFICATION_DOUBLE_COINS_LEVEL";
	public static readonly string NOTIFICATION_DONT_MISS_DOUBLE_COINS_LEVEL = "NOTIFICATION_DONT_MISS_DOUBLE_COINS_LEVEL";
	public static readonly string NOTIFICATION_LAST_DAY_DOUBLE_COINS_LEVEL = "NOTIFICATION_LAST_DAY_DOUBLE_COINS_LEVEL";
	public static readonly string NOTIFICATION_DISCOUNT25_COCKPITS = "NOTIFICATION_DISCOUNT25_COCKPITS";
	public static readonly string NOTIFICATION_DISCOUNT25_UPGRADE = "NOTIFICATION_DISCOUNT25_UPGRADE";

	/// <summary>
	/// Returns Language.Get's text for key, with the marker put in front while
	/// isChineseJapaneseKoreanLanguages is set. For example, with the flag set, the result is the
	/// marker followed by the looked-up text, one character longer than the text itself. What a
	/// null or unknown key yields depends on Language.Get.
	/// </summary>
	public static string Get(string key)
	{
		// addedEvent is set before the handler is registered, so the second and every later call
		// of Get or GetFormat goes straight to the lookup.
		if(!addedEvent)
		{
			addedEvent = true;
			Language.OnSwitchLanguage(onSwitchLanguage);
		}

		// The flag is read on every call and no text is cached here, so a language switch applies
		// to the very next Get.
		if(isChineseJapaneseKoreanLanguages)
		{
			// Adding a char to a string turns the char into a one-character string and joins the
			// two, so the marker is always exactly one character.
			return ChineseJapaneseKoreanLanguages + Language.Get(key);
		}
		else
		{
			return Language.Get(key);
		}
	}

	/// <summary>
	/// Plain lookup that never adds the marker, whatever the flag holds, and never registers
	/// onSwitchLanguage. Used on its own, it therefore never keeps the flag or the time formatters
	/// current.
	/// </summary>
	public static string GetWithoutFont(string key)
	{
		return Language.Get(key);
	}

	/// <summary>
	/// Looks up every key, then fills the resulting texts into format by position; format itself is
	/// used as given and is not looked up. For example, GetFormat("{0} / {1}", REWARD, BONUS)
	/// yields the REWARD text, then " / ", then the BONUS text, with a single marker at the very
	/// front when the flag is set.
	/// </summary>
	public static string GetFormat(string format, params string[] keys)
	{
		// Same one-time registration as in Get, sharing addedEvent, so calling Get first and
		// GetFormat later, or the other way round, registers the handler only once.
		if(!addedEvent)
		{
			addedEvent = true;
			Language.OnSwitchLanguage(onSwitchLanguage);
		}

		// The marker goes once in front of the format rather than in front of each argument, so
		// the output starts with one marker however many keys there are. string.Format copies that
		// leading character through unchanged.
		if(isChineseJapaneseKoreanLanguages)
		{
			format = ChineseJapaneseKoreanLanguages + format;
		}

		// A fresh array keeps the caller's keys array unchanged while the texts replace keys index
		// by index. A placeholder whose index is keys.Length or higher, including any placeholder
		// when no keys are given, makes string.Format throw FormatException.
		string[] keysArray = new string[keys.Length];
		for(int i = 0; i < keys.Length; i++)
		{
			// Language.Get rather than Get, so no argument carries a marker of its own.
			keysArray[i] = Language.Get(keys[i]);
		}

		// keysArray is string[], which converts to object[] by array covariance and so binds to
		// the params object[] overload as the whole argument array. Each element becomes one
		// argument: {0} is the first key's text, {1} the second's.
		return string.Format(format, keysArray);
	}
	#endregion

	#region ==== TextPresets: IN-GAME ==== 
	/// <summary>
	/// Keys for the unit words that onSwitchLanguage splices into the time formatters. They are
	/// private, so no code outside this class can name them through TextPresets.
	/// </summary>
	private const string TEXT_FORMATTER_D = "TEXT_FORMATTER_D";
	private const string TEXT_FORMATTER_H = "TEXT_FORMATTER_H";
	private const string TEXT_FORMATTER_M = "TEXT_FORMATTER_M";
	private const string TEXT_FORMATTER_S = "TEXT_FORMATTER_S";
	/// <summary>
	/// Composite format strings built by onSwitchLanguage; they stay null until that handler first
	/// runs, and every language switch replaces all six. Their {n:D2} and {n:D1} items accept only
	/// integer arguments, so passing a float or double makes string.Format throw FormatException.
	/// </summary>
	public static string text_formatter_day_hours;
	public static string text_formatter_hour_minutes;
	public static string text_formatter_minut_seconds;
	public static string text_formatter_just_seconds;
	/// <summary>
	/// The two stopwatch formats add a one-digit fraction after a dot.
	/// text_formatter_stopwatcher_minutes takes three arguments; each of the others takes one or
	/// two.
	/// </summary>
	public static string text_formatter_stopwatcher_seconds;
	public static string text_formatter_stopwatcher_minutes;

    /// <summary>
    /// Each of these thirty part name keys has SHORT_DESCR_ and LONG_DESCR_ counterparts with the
    /// same suffix in the two groups that follow. Nothing here ties the groups together, so keeping
    /// them parallel takes an edit in each of the three.
    /// </summary>
    public static readonly string PART_Accumulator = "PART_Accumulator";
    public static readonly string PART_Battery = "PART_Battery";
    public static readonly string PART_Corner = "PART_Corner";
    public static readonly string PART_Exhaust = "PART_Exhaust";
    public static readonly string PART_Frame = "PART_Frame";
    public static readonly string PART_Gyroscope = "PART_Gyroscope";
    public static readonly string PART_Hardy_frame = "PART_Hardy_frame";
    public static readonly string PART_Jet = "PART_Jet";
    public static readonly string PART_Skull_frame = "PART_Skull_frame";
    public static readonly string PART_Tri_frame = "PART_Tri_frame";
    public static readonly string PART_Turbine = "PART_Turbine";
    public static readonly string PART_Sticky_wheel = "PART_Sticky_wheel";
    public static readonly string PART_Roller = "PART_Roller";
    public static readonly string PART_Wheel = "PART_Wheel";
    public static readonly string PART_Sport_wheel = "PART_Sport_wheel";
    public static readonly string PART_Steel_wheel = "PART_Steel_wheel";
    public static readonly string PART_XY_Wheel = "PART_XY_Wheel";
    public static readonly string PART_XY_Battery = "PART_XY_Battery";
    public static readonly string PART_XY_Corner = "PART_XY_Corner";
    public static readonly string PART_XY_Frame = "PART_XY_Frame";
    public static readonly string PART_Ice_ride_wheel = "PART_Ice_ride_wheel";
    public static readonly string PART_Hohoho_frame = "PART_Hohoho_frame";
    public static readonly string PART_Lights_frame = "PART_Lights_frame";
    public static readonly string PART_Red_corner = "PART_Red_corner";
    public static readonly string PART_Carbon_Wheel = "PART_Carbon_Wheel";
    public static readonly string PART_Carbon_Battery = "PART_Carbon_Battery";
    public static readonly string PART_Carbon_Corner = "PART_Carbon_Corner";
    public static readonly string PART_Carbon_Frame = "PART_Carbon_Frame";
    public static readonly string PART_Generator = "PART_Generator";
    public static readonly string PART_Spoiler = "PART_Spoiler";


    public static readonly string SHORT_DESCR_Accumulator = "SHORT_DESCR_Accumulator";
    public static readonly string SHORT_DESCR_Battery = "SHORT_DESCR_Battery";
    public static readonly string SHORT_DESCR_Corner = "SHORT_DESCR_Corner";
    public static readonly string SHORT_DESCR_Exhaust = "SHORT_DESCR_Exhaust";
    public static readonly string SHORT_DESCR_Frame = "SHORT_DESCR_Frame";
    public static readonly string SHORT_DESCR_Gyroscope = "SHORT_DESCR_Gyroscope";
    public static readonly string SHORT_DESCR_Hardy_frame = "SHORT_DESCR_Hardy_frame";
    public static readonly string SHORT_DESCR_Jet = "SHORT_DESCR_Jet";
    public static readonly string SHORT_DESCR_Skull_frame = "SHORT_DESCR_Skull_frame";
    public static readonly string SHORT_DESCR_Tri_frame = "SHORT_DESCR_Tri_frame";
    public static readonly string SHORT_DESCR_Turbine = "SHORT_DESCR_Turbine";
    public static readonly string SHORT_DESCR_Sticky_wheel = "SHORT_DESCR_Sticky_wheel";
    public static readonly string SHORT_DESCR_Roller = "SHORT_DESCR_Roller";
    public static readonly string SHORT_DESCR_Wheel = "SHORT_DESCR_Wheel";
    public static readonly string SHORT_DESCR_Sport_wheel = "SHORT_DESCR_Sport_wheel";
    public static readonly string SHORT_DESCR_Steel_wheel = "SHORT_DESCR_Steel_wheel";
    public static readonly string SHORT_DESCR_XY_Wheel = "SHORT_DESCR_XY_Wheel";
    public static readonly string SHORT_DESCR_XY_Battery = "SHORT_DESCR_XY_Battery";
    public static readonly string SHORT_DESCR_XY_Corner = "SHORT_DESCR_XY_Corner";
    public static readonly string SHORT_DESCR_XY_Frame = "SHORT_DESCR_XY_Frame";
    public static readonly string SHORT_DESCR_Ice_ride_wheel = "SHORT_DESCR_Ice_ride_wheel";
    public static readonly string SHORT_DESCR_Hohoho_frame = "SHORT_DESCR_Hohoho_frame";
    public static readonly string SHORT_DESCR_Lights_frame = "SHORT_DESCR_Lights_frame";
    public static readonly string SHORT_DESCR_Red_corner = "SHORT_DESCR_Red_corner";
    public static readonly string SHORT_DESCR_Carbon_Wheel = "SHORT_DESCR_Carbon_Wheel";
    public static readonly string SHORT_DESCR_Carbon_Battery = "SHORT_DESCR_Carbon_Battery";
    public static readonly string SHORT_DESCR_Carbon_Corner = "SHORT_DESCR_Carbon_Corner";
    public static readonly string SHORT_DESCR_Carbon_Frame = "SHORT_DESCR_Carbon_Frame";
    public static readonly string SHORT_DESCR_Generator = "SHORT_DESCR_Generator";
    public static readonly string SHORT_DESCR_Spoiler = "SHORT_DESCR_Spoiler";


    /// <summary>
    /// Same suffixes, in the same order, as the PART_ and SHORT_DESCR_ groups above.
    /// </summary>
    public static readonly string LONG_DESCR_Accumulator = "LONG_DESCR_Accumulator";
    public static readonly string LONG_DESCR_Battery = "LONG_DESCR_Battery";
    public static readonly string LONG_DESCR_Corner = "LONG_DESCR_Corner";
    public static readonly string LONG_DESCR_Exhaust = "LONG_DESCR_Exhaust";
    public static readonly string LONG_DESCR_Frame = "LONG_DESCR_Frame";
    public static readonly string LONG_DESCR_Gyroscope = "LONG_DESCR_Gyroscope";
    public static readonly string LONG_DESCR_Hardy_frame = "LONG_DESCR_Hardy_frame";
    public static readonly string LONG_DESCR_Jet = "LONG_DESCR_Jet";
    public static readonly string LONG_DESCR_Skull_frame = "LONG_DESCR_Skull_frame";
    public static readonly string LONG_DESCR_Tri_frame = "LONG_DESCR_Tri_frame";
    public static readonly string LONG_DESCR_Turbine = "LONG_DESCR_Turbine";
    public static readonly string LONG_DESCR_Sticky_wheel = "LONG_DESCR_Sticky_wheel";
    public static readonly string LONG_DESCR_Roller = "LONG_DESCR_Roller";
    public static readonly string LONG_DESCR_Wheel = "LONG_DESCR_Wheel";
    public static readonly string LONG_DESCR_Sport_wheel = "LONG_DESCR_Sport_wheel";
    public static readonly string LONG_DESCR_Steel_wheel = "LONG_DESCR_Steel_wheel";
    public static readonly string LONG_DESCR_XY_Wheel = "LONG_DESCR_XY_Wheel";
    public static readonly string LONG_DESCR_XY_Battery = "LONG_DESCR_XY_Battery";
    public static readonly string LONG_DESCR_XY_Corner = "LONG_DESCR_XY_Corner";
    public static readonly string LONG_DESCR_XY_Frame = "LONG_DESCR_XY_Frame";
    public static readonly string LONG_DESCR_Ice_ride_wheel = "LONG_DESCR_Ice_ride_wheel";
    public static readonly string LONG_DESCR_Hohoho_frame = "LONG_DESCR_Hohoho_frame";
    public static readonly string LONG_DESCR_Lights_frame = "LONG_DESCR_Lights_frame";
    public static readonly string LONG_DESCR_Red_corner = "LONG_DESCR_Red_corner";
    public static readonly string LONG_DESCR_Carbon_Wheel = "LONG_DESCR_Carbon_Wheel";
    public static readonly string LONG_DESCR_Carbon_Battery = "LONG_DESCR_Carbon_Battery";
    public static readonly string LONG_DESCR_Carbon_Corner = "LONG_DESCR_Carbon_Corner";
    public static readonly string LONG_DESCR_Carbon_Frame = "LONG_DESCR_Carbon_Frame";
    public static readonly string LONG_DESCR_Generator = "LONG_DESCR_Generator";
    public static readonly string LONG_DESCR_Spoiler = "LONG_DESCR_Spoiler";


    /// <summary>
    /// Seven cockpit name keys but only five description keys: Basic_cockpit and Red_cockpit have
    /// no COCKPIT_DESCR_ field in this class.
    /// </summary>
    public static readonly string COCKPIT_NAME_Basic_cockpit = "COCKPIT_NAME_Basic_cockpit";
    public static readonly string COCKPIT_NAME_Hi_tech_cockpit = "COCKPIT_NAME_Hi_tech_cockpit";
    public static readonly string COCKPIT_NAME_Black_cockpit = "COCKPIT_NAME_Black_cockpit";
    public static readonly string COCKPIT_NAME_Santa_sleigh = "COCKPIT_NAME_Santa_sleigh";
    public static readonly string COCKPIT_NAME_Red_cockpit = "COCKPIT_NAME_Red_cockpit";
    public static readonly string COCKPIT_NAME_XY_cockpit = "COCKPIT_NAME_XY_cockpit";
    public static readonly string COCKPIT_NAME_Carbon_cockpit = "COCKPIT_NAME_Carbon_cockpit";
    public static readonly string COCKPIT_DESCR_Hi_tech_cockpit = "COCKPIT_DESCR_Hi_tech_cockpit";
    public static readonly string COCKPIT_DESCR_Black_cockpit = "COCKPIT_DESCR_Black_cockpit";
    public static readonly string COCKPIT_DESCR_Santa_sleigh = "COCKPIT_DESCR_Santa_sleigh";
    public static readonly string COCKPIT_DESCR_XY_cockpit = "COCKPIT_DESCR_XY_cockpit";
    public static readonly string COCKPIT_DESCR_Carbon_cockpit = "COCKPIT_DESCR_Carbon_cockpit";

    /// <summary>
    /// Helmet keys come first, then torso, then legs. There are 36 helmet keys against 20 torso and
    /// 20 legs keys, so sixteen helmet suffixes, such as Skull, Biker and Robot, have no torso or
    /// legs key. The case of the suffixes is mixed (watery, Deer), and the values keep it.
    /// </summary>
    public static readonly string EQUIPMENT_NAME_Cosmonaut_helmet = "EQUIPMENT_NAME_Cosmonaut_helmet";
    public static readonly string EQUIPMENT_NAME_Hi_tech_helmet = "EQUIPMENT_NAME_Hi_tech_helmet";
    public static readonly string EQUIPMENT_NAME_Astronaut_helmet = "EQUIPMENT_NAME_Astronaut_helmet";
    public static readonly string EQUIPMENT_NAME_Skull_helmet = "EQUIPMENT_NAME_Skull_helmet";
    public static readonly string EQUIPMENT_NAME_Biker_helmet = "EQUIPMENT_NAME_Biker_helmet";
    public static readonly string EQUIPMENT_NAME_Robot_helmet = "EQUIPMENT_NAME_Robot_helmet";
    public static readonly string EQUIPMENT_NAME_Pumpkin_helmet = "EQUIPMENT_NAME_Pumpkin_helmet";
    public static readonly string EQUIPMENT_NAME_Horned_helmet = "EQUIPMENT_NAME_Horned_helmet";
    public static readonly string EQUIPMENT_NAME_Santa_helmet = "EQUIPMENT_NAME_Santa_helmet";
    public static readonly string EQUIPMENT_NAME_Carbon_helmet = "EQUIPMENT_NAME_Carbon_helmet";
    public static readonly string EQUIPMENT_NAME_XY_helmet = "EQUIPMENT_NAME_XY_helmet";
    public static readonly string EQUIPMENT_NAME_SWAT_helmet = "EQUIPMENT_NAME_SWAT_helmet";
    public static readonly string EQUIPMENT_NAME_Airforce_helmet = "EQUIPMENT_NAME_Airforce_helmet";
    public static readonly string EQUIPMENT_NAME_Chilly_helmet = "EQUIPMENT_NAME_Chilly_helmet";
    public static readonly string EQUIPMENT_NAME_Cyber_helmet = "EQUIPMENT_NAME_Cyber_helmet";
    public static readonly string EQUIPMENT_NAME_PROT_helmet = "EQUIPMENT_NAME_PROT_helmet";
    public static readonly string EQUIPMENT_NAME_Shark_helmet = "EQUIPMENT_NAME_Shark_helmet";
    public static readonly string EQUIPMENT_NAME_Diver_helmet = "EQUIPMENT_NAME_Diver_helmet";
    public static readonly string EQUIPMENT_NAME_Dead_Ahead_helmet = "EQUIPMENT_NAME_Dead_Ahead_helmet";
    public static readonly string EQUIPMENT_NAME_UFO_helmet = "EQUIPMENT_NAME_UFO_helmet";
    public static readonly string EQUIPMENT_NAME_Monk_helmet = "EQUIPMENT_NAME_Monk_helmet";
    public static readonly string EQUIPMENT_NAME_Assassin_helmet = "EQUIPMENT_NAME_Assassin_helmet";
    public static readonly string EQUIPMENT_NAME_watery_helmet = "EQUIPMENT_NAME_watery_helmet";
    public static readonly string EQUIPMENT_NAME_franky_helmet = "EQUIPMENT_NAME_franky_helmet";
    public static readonly string EQUIPMENT_NAME_skelly_helmet = "EQUIPMENT_NAME_skelly_helmet";
    public static readonly string EQUIPMENT_NAME_witch_helmet = "EQUIPMENT_NAME_witch_helmet";
    public static readonly string EQUIPMENT_NAME_death_helmet = "EQUIPMENT_NAME_death_helmet";
    public static readonly string EQUIPMENT_NAME_devil_helmet = "EQUIPMENT_NAME_devil_helmet";
    public static readonly string EQUIPMENT_NAME_ghost_helmet = "EQUIPMENT_NAME_ghost_helmet";
    public static readonly string EQUIPMENT_NAME_mummy_helmet = "EQUIPMENT_NAME_mummy_helmet";
    public static readonly string EQUIPMENT_NAME_werwolf_helmet = "EQUIPMENT_NAME_werwolf_helmet";
    public static readonly string EQUIPMENT_NAME_zombie_helmet = "EQUIPMENT_NAME_zombie_helmet";
    public static readonly string EQUIPMENT_NAME_Deer_helmet = "EQUIPMENT_NAME_Deer_helmet";
    public static readonly string EQUIPMENT_NAME_Elf_helmet = "EQUIPMENT_NAME_Elf_helmet";
    public static readonly string EQUIPMENT_NAME_Krampus_helmet = "EQUIPMENT_NAME_Krampus_helmet";
    public static readonly string EQUIPMENT_NAME_Snowman_helmet = "EQUIPMENT_NAME_Snowman_helmet";
    /// <summary>
    /// The torso keys share their 20 suffixes, in the same order, with the legs keys that follow.
    /// </summary>
    public static readonly string EQUIPMENT_NAME_Hi_tech_torso = "EQUIPMENT_NAME_Hi_tech_torso";
    public static readonly string EQUIPMENT_NAME_Astronaut_torso = "EQUIPMENT_NAME_Astronaut_torso";
    public static readonly string EQUIPMENT_NAME_Cosmonaut_torso = "EQUIPMENT_NAME_Cosmonaut_torso";
    public static readonly string EQUIPMENT_NAME_Santa_torso = "EQUIPMENT_NAME_Santa_torso";
    public static readonly string EQUIPMENT_NAME_Carbon_torso = "EQUIPMENT_NAME_Carbon_torso";
    public static readonly string EQUIPMENT_NAME_XY_torso = "EQUIPMENT_NAME_XY_torso";
    public static readonly string EQUIPMENT_NAME_watery_torso = "EQUIPMENT_NAME_watery_torso";
    public static readonly string EQUIPMENT_NAME_franky_torso = "EQUIPMENT_NAME_franky_torso";
    public static readonly string EQUIPMENT_NAME_skelly_torso = "EQUIPMENT_NAME_skelly_torso";
    public static readonly string EQUIPMENT_NAME_witch_torso = "EQUIPMENT_NAME_witch_torso";
    public static readonly string EQUIPMENT_NAME_death_torso = "EQUIPMENT_NAME_death_torso";
    public static readonly string EQUIPMENT_NAME_devil_torso = "EQUIPMENT_NAME_devil_torso";
    public static readonly string EQUIPMENT_NAME_ghost_torso = "EQUIPMENT_NAME_ghost_torso";
    public static readonly string EQUIPMENT_NAME_mummy_torso = "EQUIPMENT_NAME_mummy_torso";
    public static readonly string EQUIPMENT_NAME_werwolf_torso = "EQUIPMENT_NAME_werwolf_torso";
    public static readonly string EQUIPMENT_NAME_zombie_torso = "EQUIPMENT_NAME_zombie_torso";
    public static readonly string EQUIPMENT_NAME_Deer_torso = "EQUIPMENT_NAME_Deer_torso";
    public static readonly string EQUIPMENT_NAME_Elf_torso = "EQUIPMENT_NAME_Elf_torso";
    public static readonly string EQUIPMENT_NAME_Krampus_torso = "EQUIPMENT_NAME_Krampus_torso";
    public static readonly string EQUIPMENT_NAME_Snowman_torso = "EQUIPMENT_NAME_Snowman_torso";
    public static readonly string EQUIPMENT_NAME_Hi_tech_legs = "EQUIPMENT_NAME_Hi_tech_legs";
    public static readonly string EQUIPMENT_NAME_Astronaut_legs = "EQUIPMENT_NAME_Astronaut_legs";
    public static readonly string EQUIPMENT_NAME_Cosmonaut_legs = "EQUIPMENT_NAME_Cosmonaut_legs";
    public static readonly string EQUIPMENT_NAME_Santa_legs = "EQUIPMENT_NAME_Santa_legs";
    public static readonly string EQUIPMENT_NAME_Carbon_legs = "EQUIPMENT_NAME_Carbon_legs";
    public static readonly string EQUIPMENT_NAME_XY_legs = "EQUIPMENT_NAME_XY_legs";
    public static readonly string EQUIPMENT_NAME_watery_legs = "EQUIPMENT_NAME_watery_legs";
    public static readonly string EQUIPMENT_NAME_franky_legs = "EQUIPMENT_NAME_franky_legs";
    public static readonly string EQUIPMENT_NAME_skelly_legs = "EQUIPMENT_NAME_skelly_legs";
    public static readonly string EQUIPMENT_NAME_witch_legs = "EQUIPMENT_NAME_witch_legs";
    public static readonly string EQUIPMENT_NAME_death_legs = "EQUIPMENT_NAME_death_legs";
    public static readonly string EQUIPMENT_NAME_devil_legs = "EQUIPMENT_NAME_devil_legs";
    public static readonly string EQUIPMENT_NAME_ghost_legs = "EQUIPMENT_NAME_ghost_legs";
    public static readonly string EQUIPMENT_NAME_mummy_legs = "EQUIPMENT_NAME_mummy_legs";
    public static readonly string EQUIPMENT_NAME_werwolf_legs = "EQUIPMENT_NAME_werwolf_legs";
    public static readonly string EQUIPMENT_NAME_zombie_legs = "EQUIPMENT_NAME_zombie_legs";
    public static readonly string EQUIPMENT_NAME_Deer_legs = "EQUIPMENT_NAME_Deer_legs";
    public static readonly string EQUIPMENT_NAME_Elf_legs = "EQUIPMENT_NAME_Elf_legs";
    public static readonly string EQUIPMENT_NAME_Krampus_legs = "EQUIPMENT_NAME_Krampus_legs";
    public static readonly string EQUIPMENT_NAME_Snowman_legs = "EQUIPMENT_NAME_Snowman_legs";

    public static readonly string CHECKPOINT_LABEL = "CHECKPOINT_LABEL";
    public static readonly string CHECKPOINT_DESCRIPTION = "CHECKPOINT_DESCRIPTION";

    public static readonly string GARAGE_SLOT_SAVE_HEADER = "GARAGE_SLOT_SAVE_HEADER";
    public static readonly string GARAGE_SLOT_SAVE_MESSAGE = "GARAGE_SLOT_SAVE_MESSAGE";

    /// <summary>
    /// The load message key ends in Message while the save one ends in MESSAGE. Each value matches
    /// its field, so the two spellings are distinct keys in the localization data.
    /// </summary>
    public static readonly string GARAGE_SLOT_LOAD_HEADER = "GARAGE_SLOT_LOAD_HEADER";
    public static readonly string GARAGE_SLOT_LOAD_Message = "GARAGE_SLOT_LOAD_Message";

	/// <summary>
	/// The value is just "Description_of_", shorter than the field name, and nothing in this class
	/// appends to it, so that string alone is what Language.Get receives when the field is passed
	/// as is.
	/// </summary>
	public static readonly string Description_of_challenge = "Description_of_";
	public static readonly string Tournaments = "Tournaments";
	public static readonly string Challenges = "Challenges";
	public static readonly string Unlocked_on_rank = "Unlocked_on_rank";
	public static readonly string Unlocked_on = "Unlocked_on";
	public static readonly string ContentUnlocked = "ContentUnlocked";
	public static readonly string CompleteThePreviousTier = "CompleteThePreviousTier";
	public static readonly string Each_completed_level_gives = "Each_completed_level_gives";
	public static readonly string ReachLevelToUnlockTier = "ReachLevelToUnlockTier";
	/// <summary>
	/// The value's wording differs from the field name's, and the value is the key that reaches
	/// Language.Get.
	/// </summary>
	public static readonly string Get_it_by_completing_ingame_tasks = "Get_it_by_competing_game_tasks";
	/// <summary>
	/// This is the field that the Obsolete attribute on PROGRESS_N_PERSENT points to. The two
	/// fields hold different keys, so moving a caller from one to the other changes which localized
	/// text it gets.
	/// </summary>
	public static readonly string Progress = "Progress";
	public static readonly string Blocked = "Blocked";
	public static readonly string Claim = "Claim";
	public static readonly string FREE = "FREE";
	public static readonly string Done = "Done";
	public static readonly string Tier = "Tier";

	//Planets differents types
	public static readonly string Moons = "Moons";
	public static readonly string Comets = "Comets";
	public static readonly string Asteroids = "Asteroids";
	public static readonly string Open = "Open";
    public static readonly string Play = "Play";
    public static readonly string EndIn = "EndIn";
    public static readonly string StartIn = "StartIn";
    public static readonly string LOCKED = "LOCKED";

    //Splash best result
    public static readonly string SPLASH_TOURNAMENT_BEST_RESULT = "SPLASH_TOURNAMENT_BEST_RESULT";
    public static readonly string SPLASH_TOURNAMENT_YOUR_RESULT = "SPLASH_TOURNAMENT_YOUR_RESULT";
    public static readonly string SPLASH_TOURNAMENT_LANDSCAPE_CHANGE = "SPLASH_TOURNAMENT_LANDSCAPE_CHANGE";
    public static readonly string SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE = "SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE";
    public static readonly string SPLASH_TOURNAMENT_UNAVAILABLE = "SPLASH_TOURNAMENT_UNAVAILABLE";


    /// <summary>
    /// The values drop the SPLASH_LEADERBOARD_ prefix of the field names; the short values are the
    /// keys.
    /// </summary>
    public static readonly string SPLASH_LEADERBOARD_you_are_not_in_top = "You_are_not_in_top";
    public static readonly string SPLASH_LEADERBOARD_get_betterr_result = "Get_better_result";


    /// <summary>
    /// Both values end in _gplay, unlike their field names, and the tournament and leaderboard
    /// variants are separate keys.
    /// </summary>
    public static readonly string SPLASH_TOURNAMENT_need_login = "need_login_gplay";
    public static readonly string SPLASH_LEADERBOARD_need_login = "planet_leaderboard_need_login_gplay";

    public static readonly string HALLOWEEN2016_COLLECT_MORE_CANDIES = "HALLOWEEN2016_COLLECT_MORE_CANDIES";
    public static readonly string HALLOWEEN2016_BEAT_THE_LEVEL = "HALLOWEEN2016_BEAT_THE_LEVEL";
    public static readonly string HALLOWEEN2016_YOU_NOW_HAVE_A_HALLOWEEN_ROVER = "HALLOWEEN2016_YOU_NOW_HAVE_A_HALLOWEEN_ROVER";
    public static readonly string HALLOWEEN2016_COLLECT_CANDY_AND_GET_NEW_PARTS = "HALLOWEEN2016_COLLECT_CANDY_AND_GET_NEW_PARTS";
    /// <summary>
    /// The value ends with an exclamation mark, which no field name can contain, so the key text is
    /// GOOD_JOB! including the mark.
    /// </summary>
    public static readonly string GOOD_JOB = "GOOD_JOB!";
    public static readonly string HALLOWEEN2016_YOU_TOOK_SOME_PLACE = "HALLOWEEN2016_YOU_TOOK_SOME_PLACE";
    public static readonly string HALLOWEEN2016_HALLOWEEN_HAS_ENDED = "HALLOWEEN2016_HALLOWEEN_HAS_ENDED";

    public static readonly string XMAS2016_YOUVE_COLLECTED_ALL_PARTS = "XMAS2016_YOUVE_COLLECTED_ALL_PARTS";
    public static readonly string XMAS2016_COLLECT_TOKENS_AND_GET_NEW_ITEMS = "XMAS2016_COLLECT_TOKENS_AND_GET_NEW_ITEMS";
    public static readonly string XMAS2016_COME_EVERYDAY_FOR_FREE_TOKENS = "XMAS2016_COME_EVERYDAY_FOR_FREE_TOKENS";
    public static readonly string XMAS2016_DONT_FORGET_TO_OPEN_YOUR_CHRISTMAS_BOX = "XMAS2016_DONT_FORGET_TO_OPEN_YOUR_CHRISTMAS_BOX";

    public static readonly string XMAS2016_GET_YOUR_FREE_TOKENS = "XMAS2016_GET_YOUR_FREE_TOKENS";
    public static readonly string WATCH_VIDEO_TO_GET = "WATCH_VIDEO_TO_GET";
    public static readonly string COMPLETE_TO_GET = "COMPLETE_TO_GET";
    public static readonly string XMAS2016_SANTA_FLEW_AWAY = "XMAS2016_SANTA_FLEW_AWAY";
    public static readonly string XMAS2016_COLLECTION = "XMAS2016_COLLECTION";

    public static readonly string WillChangeIn = "WillChangeIn";
    /// <summary>
    /// These four fields give descriptive names to the numbered values XMAS_INFO1 to XMAS_INFO4.
    /// The numbers are part of the keys, so reordering these fields changes nothing, but editing a
    /// value changes which text is found.
    /// </summary>
    public static readonly string Christmas_Gifts = "XMAS_INFO1";
    public static readonly string Collect_christmas_gifts = "XMAS_INFO2";
    public static readonly string Santa_flew_away = "XMAS_INFO3";
    public static readonly string Christmas_event_started = "XMAS_INFO4";

	#endregion

	public static readonly string Items_added_to_the_constructor = "Items_added_to_the_constructor";

    public static readonly string GET_IT_NOW = "GET_IT_NOW";

	/// <summary>
	/// Handler registered with Language.OnSwitchLanguage by the first Get or GetFormat. It reads
	/// the current language once and refreshes all language-dependent state in this class: the flag
	/// and the six time formatters. It reads the unit words through Language.Get directly, so none
	/// of them carries a marker of its own.
	/// </summary>
	private static void onSwitchLanguage()
	{
		// Read once into lc so that the flag and the Korean branch below test the same value.
		LanguageCode lc = Language.CurrentLanguage();

		// Only these three codes set the flag. Every other code clears it, so switching away from
		// one of them removes the marker from every later Get and GetFormat result.
		isChineseJapaneseKoreanLanguages =  
			lc == LanguageCode.ZH_CN || 
			lc == LanguageCode.KO ||
			lc == LanguageCode.JA;

		// Each formatter pairs zero-padded numbers with localized unit words. For arguments 3 and
		// 7 this one yields 03, the TEXT_FORMATTER_D text, a space, 07 and the TEXT_FORMATTER_H
		// text. D2 pads to at least two digits and never cuts digits, so 125 stays 125 and -5
		// becomes -05.
		text_formatter_day_hours = "{0:D2}" + Language.Get(TEXT_FORMATTER_D) + " {1:D2}" + Language.Get(TEXT_FORMATTER_H);
		text_formatter_hour_minutes = "{0:D2}" + Language.Get(TEXT_FORMATTER_H) + " {1:D2}" + Language.Get(TEXT_FORMATTER_M);
		text_formatter_minut_seconds = "{0:D2}" + Language.Get(TEXT_FORMATTER_M) + " {1:D2}" + Language.Get(TEXT_FORMATTER_S);
		// One argument only: 9 gives 09 followed by the TEXT_FORMATTER_S text.
		text_formatter_just_seconds = "{0:D2}" + Language.Get(TEXT_FORMATTER_S);
		// {1:D1} prints the second argument with at least one digit, so 12 and 4 give 12.4
		// followed by the seconds word. A second argument of 10 or more prints all its digits, as
		// in 12.10, so the fraction shows as one place only when the caller passes a single digit.
		text_formatter_stopwatcher_seconds = "{0:D2}.{1:D1}" + Language.Get(TEXT_FORMATTER_S);
		// Three arguments: 1, 5 and 3 give 01, the minutes word, a space, 05.3 and the seconds
		// word.
		text_formatter_stopwatcher_minutes = "{0:D2}" + Language.Get(TEXT_FORMATTER_M) + " {1:D2}.{2:D1}" + Language.Get(TEXT_FORMATTER_S);

		// Only Korean gets the marker in the formatters, although the flag above is also true for
		// ZH_CN and JA; the Chinese and Japanese formatter strings stay without it.
		if(lc == LanguageCode.KO)
		{
			// The marker goes in front of the format string itself, and string.Format copies it
			// through unchanged, so every formatted Korean time starts with it.
			text_formatter_day_hours = ChineseJapaneseKoreanLanguages + text_formatter_day_hours;
			text_formatter_hour_minutes = ChineseJapaneseKoreanLanguages + text_formatter_hour_minutes;
			text_formatter_minut_seconds = ChineseJapaneseKoreanLanguages + text_formatter_minut_seconds;
			text_formatter_just_seconds = ChineseJapaneseKoreanLanguages + text_formatter_just_seconds;
			text_formatter_stopwatcher_seconds = ChineseJapaneseKoreanLanguages + text_formatter_stopwatcher_seconds;
			text_formatter_stopwatcher_minutes = ChineseJapaneseKoreanLanguages + text_formatter_stopwatcher_minutes;
		}
	}
}
