using System.Collections.Generic;

namespace RC
{
    public static class ListExtensions
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) and returns it.
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
            return list;
        }
    }
}
