/*
 * Holds tournament timing, seed and the previous winner, mapped from JSON through Newtonsoft
 * property names. It derives a gravity value from the seed and a text label for that gravity's
 * band.
 */
using MiniJSON;
using Newtonsoft.Json;
using RC.DataItem;
using System;

namespace RC.DataItem
{
	public class TournamentData : LeaderboardData
	{
		[JsonProperty (PropertyName = "current_time")]
		public long CurrentTime;

		[JsonProperty (PropertyName = "end_tournament_time")]
		public long EndTournamentTime;

		[JsonProperty (PropertyName = "tournament_seed")]
		public int Seed = -1;

		[JsonProperty (PropertyName = "yesterday_winner")]
		public PositionWithRover YesterdayWinner;

		float gravityCache = float.NaN;
		/// <summary>
		/// A Random seeded with Seed picks a band from 1 to 3, then a value in tenths within it:
		/// band 1 gives 5.5–6.4, band 2 gives 8.5–9.4, otherwise 11.5–12.4. NaN means not yet
		/// computed. The first result is cached, so Seed must be set before the first read.
		/// </summary>
		public float Gravity
		{
			get
			{
				if (float.IsNaN (gravityCache)) 
				{
					Random random = new Random (Seed);
					int randomInt = random.Next (1, 4);
					float gravity = 0;

					switch (randomInt)
					{
						case 1:

							gravity = (random.Next (55, 65)) / 10f;
							break;
						
						case 2:
							
							gravity = (random.Next (85, 95)) / 10f;
							break;

						default:

							gravity = (random.Next (115, 125)) / 10f;
							break;
					}

					gravityCache = gravity;
				}

				return gravityCache;
			}
		}

		public string GravityForce
    {
			get
			{
				if (5.5f <= this.Gravity && this.Gravity < 6.5f)
					return TextPresets.Get (TextPresets.LOW);

				if (8.5f <= this.Gravity && this.Gravity < 9.5f)
					return TextPresets.Get (TextPresets.NORMAL);

				if (11.5f <= this.Gravity && this.Gravity < 12.5f)
					return TextPresets.Get (TextPresets.HIGH);

				return "ERROR";
			}
    }
  }
}
