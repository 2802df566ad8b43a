using System.Collections.Generic;
using Newtonsoft.Json;

namespace RC.DataItem
{
    /// <summary>
    /// A board entry with the rover it was driven with: the rows of the construction zone as
    /// CoreData.CarConstructor.GetRoveZoneString sends them (a JSON list of 5 "type:rot|" rows).
    /// </summary>
    public class PositionWithRover : LeaderboardData.NameResult
    {
        [JsonProperty(PropertyName = "rover")]
        public string Rover;

        /// <summary>
        /// Cockpit equipment id of the winner; -1 when the server sends none.
        /// </summary>
        [JsonProperty(PropertyName = "skin")]
        public int Skin = -1;

        /// <summary>
        /// The rover's rows, or null when there is no readable rover.
        /// </summary>
        public List<string> GetRoverParts()
        {
            if (string.IsNullOrEmpty(Rover))
            {
                return null;
            }
            try
            {
                List<string> rows = JsonConvert.DeserializeObject<List<string>>(Rover);
                return rows != null && rows.Count > 0 ? rows : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public int GetSkin()
        {
            return Skin;
        }
    }
}
