using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// The 16 sectors of the roulette wheel: their prizes and weights (config Roulette.sectors)
    /// and the sector picked for the current spin. A picked sector is saved until its prize is
    /// taken, so a spin interrupted by closing the game shows its result again.
    /// </summary>
    public static class Sectors
    {
        private const string PREFS_KEY = "RouletteSector";

        public static float[] SectorProbabilities = { 10, 10, 9, 9, 8, 8, 6, 5, 10, 10, 9, 9, 8, 8, 3, 2 };
        public static int[] SectorValues = { 50, 100, 150, 200, 250, 300, 400, 500, 50, 100, 150, 200, 250, 300, 750, 1000 };

        /// <summary>
        /// Index of the picked sector.
        /// </summary>
        public static int CurrentSector { get; private set; }

        /// <summary>
        /// Prize of the picked sector.
        /// </summary>
        public static int CurrentSectorValue
        {
            get { return SectorValues[CurrentSector]; }
        }

        /// <summary>
        /// Local Z angle that brings the picked sector under the arrow; sector i sits at i
        /// sixteenths of a turn.
        /// </summary>
        public static float CurrentSectorAngle
        {
            get { return CurrentSector * 360f / SectorValues.Length; }
        }

        /// <summary>
        /// True when a picked sector's prize was not taken yet; that sector becomes current.
        /// </summary>
        public static bool TryLoad
        {
            get
            {
                int saved = PlayerPrefs.GetInt(PREFS_KEY, -1);
                if (saved < 0 || saved >= SectorValues.Length)
                {
                    return false;
                }
                CurrentSector = saved;
                return true;
            }
        }

        /// <summary>
        /// Turns the wheel to an unfinished spin's sector. The result screen calls ResultTaken once
        /// it has given the prize.
        /// </summary>
        public static void InitSectors(RouletteResult result, Transform spinningPart)
        {
            if (TryLoad && spinningPart != null)
            {
                spinningPart.localRotation = Quaternion.Euler(0, 0, CurrentSectorAngle);
            }
        }

        /// <summary>
        /// Picks a sector at random by the weights and saves it as unfinished.
        /// </summary>
        public static void FindeNewSector()
        {
            int count = Mathf.Min(SectorProbabilities.Length, SectorValues.Length);
            float total = 0;
            for (int i = 0; i < count; i++)
            {
                total += Mathf.Max(0, SectorProbabilities[i]);
            }
            float point = Random.Range(0f, total);
            CurrentSector = count - 1;
            for (int i = 0; i < count; i++)
            {
                float weight = Mathf.Max(0, SectorProbabilities[i]);
                if (weight > 0 && point < weight)
                {
                    CurrentSector = i;
                    break;
                }
                point -= weight;
            }
            PlayerPrefs.SetInt(PREFS_KEY, CurrentSector);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Called once the current sector's prize is given; the spin is then finished.
        /// </summary>
        public static void ResultTaken()
        {
            PlayerPrefs.DeleteKey(PREFS_KEY);
            PlayerPrefs.Save();
        }
    }
}
