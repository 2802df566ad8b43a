using System;

namespace RC.DataItem
{
    /// <summary>
    /// The loot of a special event's levels: its id, the coins it is worth, and what happens when
    /// the player picks one up.
    /// </summary>
    public class DailySpecialLoot
    {
        public DailySpecialLoot(string lootId, int coins)
        {
            LootId = lootId;
            Coins = coins;
        }

        public string LootId { get; private set; }

        public int Coins { get; private set; }

        public Action LootFoundedAction { get; set; } = () => { };
    }
}
