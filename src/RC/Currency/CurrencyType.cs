namespace RC.Currency
{
    /// <summary>
    /// The name is part of the saved key ("Currency_" + type) and of the config and KTPlay reward
    /// ids, so members must not be renamed.
    /// </summary>
    public enum CurrencyType
    {
        COINS = 0,
        CRYSTALS = 1,
        /// <summary>Xmas event currency.</summary>
        TOKENS = 2,
        /// <summary>Lottery ticket.</summary>
        TICKET = 3,
        /// <summary>Halloween candy.</summary>
        CANDY = 4
    }
}
