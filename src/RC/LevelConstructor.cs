using System.Collections.Generic;
using RC.Level;
using RC.Trigger;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Lays out a generated level (the tournament track) from its segments. The same seed gives
    /// the same track, so every player of a tournament drives the same one.
    /// </summary>
    public class LevelConstructor : MonoBehaviour
    {
        private static int seedCache;

        /// <summary>
        /// Seed of the next track built.
        /// </summary>
        public static int seed
        {
            set { seedCache = value; }
        }

        [SerializeField] private PartOfLevel[] segments = new PartOfLevel[0];
        [SerializeField] private int countOfSegments = 10;
        [SerializeField] private FinishFlag finishFlag;

        /// <summary>
        /// Runs before the level's Start methods, so the finish flag is in place when it measures
        /// the level.
        /// </summary>
        private void Awake()
        {
            if (segments.Length == 0)
                return;

            var random = new System.Random(seedCache);
            float x = 0f;
            for (int n = 0; n < countOfSegments; n++)
            {
                // Harder segments become possible as the track goes on.
                int stage = 1 + n * 3 / Mathf.Max(1, countOfSegments);
                List<PartOfLevel> fitting = new List<PartOfLevel>();
                foreach (PartOfLevel segment in segments)
                {
                    if (segment != null && (int)segment.levelDifficult <= stage)
                        fitting.Add(segment);
                }
                if (fitting.Count == 0)
                    fitting.AddRange(segments);

                PartOfLevel pref = fitting[random.Next(fitting.Count)];
                if (pref == null)
                    continue;
                PartOfLevel part = Instantiate(pref);
                part.gameObject.SetActive(true);
                part.transform.parent = transform;
                part.transform.localPosition = new Vector3(x, 0f, 0f);
                x += part.Length;
            }

            if (finishFlag != null)
                finishFlag.transform.localPosition = new Vector3(x, finishFlag.transform.localPosition.y, finishFlag.transform.localPosition.z);
        }
    }
}
