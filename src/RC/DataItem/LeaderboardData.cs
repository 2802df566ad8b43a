using System.Collections.Generic;
using Newtonsoft.Json;

namespace RC.DataItem
{
    /// <summary>
    /// A leaderboard as the board server sends it: the top results and, when the player has a
    /// result, the player's place with the neighbours one place better (down) and worse (up).
    /// </summary>
    public class LeaderboardData
    {
        /// <summary>
        /// Stays an empty list when the JSON has no "top" key.
        /// </summary>
        [JsonProperty(PropertyName = "top")]
        public List<NameResult> Leaders = new List<NameResult>();

        [JsonProperty(PropertyName = "position_my")]
        public PositionExt Position_My;

        [JsonProperty(PropertyName = "position_up")]
        public NameResult Position_Up;

        [JsonProperty(PropertyName = "position_down")]
        public NameResult Position_Down;

        public class NameResult
        {
            [JsonProperty(PropertyName = "name")]
            public string Name;

            /// <summary>
            /// The distance in metres.
            /// </summary>
            [JsonProperty(PropertyName = "result")]
            public int Result;

            /// <summary>
            /// Seconds to the finish; negative for a distance-only result.
            /// </summary>
            [JsonProperty(PropertyName = "time")]
            public double ResultTime = -1;

            [JsonIgnore]
            public int ResultMileage
            {
                get { return Result; }
            }
        }

        /// <summary>
        /// The player's own entry, with its 1-based place.
        /// </summary>
        public class PositionExt : NameResult
        {
            [JsonProperty(PropertyName = "position")]
            public int Position;
        }
    }
}
