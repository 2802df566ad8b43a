using System;

namespace RC.DataItem
{
    /// <summary>
    /// One property of a part (config element of "properties"): its value at level 1 and the
    /// gain per upgrade level.
    /// </summary>
    [Serializable]
    public class PartPropertyInfo
    {
        public enum PartPropertyInfoType
        {
            Durability,
            Mass,
            Consumption,
            Capacity,
            Power,
            Efficiency,
            Friction
        }

        public PartPropertyInfoType PartType;
        public float StartValue;
        public float UpgradeValue;

        /// <summary>
        /// StartValue at level 1 (and below), plus UpgradeValue for each level above it.
        /// </summary>
        public float GetValueWithLevel(int level)
        {
            return StartValue + Math.Max(level - 1, 0) * UpgradeValue;
        }
    }
}
