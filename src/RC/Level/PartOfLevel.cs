/*
 * Holds one level segment's id, length, difficulty, and two arrow positions, all zero or None by
 * default.
 */
using UnityEngine;

namespace RC.Level
{
	public class PartOfLevel: MonoBehaviour
	{
		const float MIN_SIZE_OF_LINE = 10;
		const float PART_OF_LENGTH = 10;

		public enum LevelDifficult
		{
			None,
			Easy,
			Medium,
			Hard,
		}

		public int Id;
		public float Length;
		public LevelDifficult levelDifficult;

		public Vector3 RigthArrow = Vector3.zero;
		public Vector3 LeftArrow = Vector3.zero;

	}
}
