using DG.Tweening;
using UnityEngine;

namespace DOE {
    /// <summary>
    /// One pass over a creator's fields, in a fixed order: DOEDataReader fills them from the saved
    /// floats, DOEDataWriter appends them. The name is only a label for the field.
    /// </summary>
    public interface DOEDataProcessor {
        void Float(string name, ref float value);
        void RangFloat(string name, ref float value1, ref float value2);
        void Vector3(string name, ref Vector3 value);
        void Ears(string name, ref Ease ease, string curveName, ref AnimationCurve curve);
    }
}
