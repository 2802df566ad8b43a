/*
 * Holds a tournament leaderboard read with Newtonsoft.Json: the player's own position and result,
 * the entries just above and below, and the top list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace RC
{
    public class HalloweenTournament
    {
        /// <summary>
        /// Only this entry carries a position number; the neighbours and leaders have just a name
        /// and a result.
        /// </summary>
        [JsonProperty(PropertyName = "position_my")]
        public PositionExt Position_My;

        [JsonProperty(PropertyName = "position_up")]
        public NameResult Position_Up;

        [JsonProperty(PropertyName = "position_down")]
        public NameResult Position_Down;

        /// <summary>
        /// Starts empty, so a response with no top key leaves an empty list rather than null.
        /// </summary>
        [JsonProperty(PropertyName = "top")]
        public List<NameResult> Leaders = new List<NameResult>();


        public class NameResult
        {
            [JsonProperty(PropertyName = "name")]
            public string Name;

            [JsonProperty(PropertyName = "result")]
            public int Result;
        }

        public class PositionExt
        {
            [JsonProperty(PropertyName = "position")]
            public int Position;

            [JsonProperty(PropertyName = "name")]
            public string Name;

            [JsonProperty(PropertyName = "result")]
            public int Result;
        }
    }
}
