/*
 * Rebuilds tween creators from flat float arrays and turns them into DOTween tweens. Each DOEData
 * holds a type tag and a float array. LoadTweenCreators makes an empty creator for that tag
 * through DOETweenCreators.Make, then lets the creator's Translate pull its fields from a
 * DOEDataReader. Translate is written once against DOEDataProcessor, so the same call order drives
 * both the reader and DOEDataWriter, which keeps the stored layout and the read layout in step.
 * CreateTween asks a subclass for the raw tween and then applies either the stored Ease or the
 * custom curve.
 */
using DG.Tweening;
using RC2;
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0108

namespace DOE {
    [Serializable]
    public class DOEListOfTweenCreators {

        /// <summary>
        /// Serialized form of the creators, one entry per tween; creators is rebuilt from it.
        /// </summary>
        [SerializeField] public DOEData[] serializableData = new DOEData[] { };
        /// <summary>
        /// Not serialized, so it is null until LoadTweenCreators runs. After that it has the same
        /// length and order as serializableData.
        /// </summary>
        [NonSerialized] public DOETweenCreator[] creators;

        public virtual string Name { get { return "None"; } }

        /// <summary>
        /// A caller may pass a shared reader, and the loop resets it for each entry, so one
        /// instance serves every pack. An entry whose Data is shorter than what its creator reads
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void LoadTweenCreators(DOEDataReader reader = null) {
            creators = new DOETweenCreator[serializableData.Length];

            if (reader == null) reader = new DOEDataReader();

            for (int i = 0; i < serializableData.Length; i++) {
                DOEData pack = serializableData[i];

                DOETweenCreator creator = DOETweenCreators.Make(pack.Type);

                // Points the reader at this pack's array and rewinds it to index 0, so each
                // creator reads its own floats from the start.
                reader.Reset(pack);
                creator.Translate(reader);

                creators[i] = creator;
            }
        }
    }

    [Serializable]
    public class DOEData {
        [SerializeField] public DOETweenCreatorTypes Type;
        [SerializeField] public bool forSave;
        [SerializeField] public float[] Data;
    }


    /// <summary>
    /// Reads fields back in the order the creator's Translate asks for them; the string names are
    /// ignored, so only position matters.
    /// </summary>
    public class DOEDataReader : DOEDataProcessor {
        private float[] data;
        /// <summary>
        /// Index of the next float to read; each call advances it by the number of floats it
        /// consumes.
        /// </summary>
        private int floatPointer;

        public void Reset(DOEData data) {
            this.data = data.Data;
            Reset();
        }

        public void Reset() {
            floatPointer = 0;
        }

        public void Float(string name, ref float value) {
            value = data[floatPointer++];
        }

        public void RangFloat(string name, ref float value1, ref float value2) {
            value1 = data[floatPointer++];
            value2 = data[floatPointer++];
        }

        public void Vector2(string name, ref Vector2 value) {
            value.x = data[floatPointer++];
            value.y = data[floatPointer++];
        }

        public void Vector3(string name, ref Vector3 value) {
            value.x = data[floatPointer++];
            value.y = data[floatPointer++];
            value.z = data[floatPointer++];
        }

        public void Color(string name, ref Color value) {
            value.r = data[floatPointer++];
            value.g = data[floatPointer++];
            value.b = data[floatPointer++];
            value.a = data[floatPointer++];
        }

        /// <summary>
        /// Layout is one float holding the Ease as an int. For INTERNAL_Custom only, a key count n
        /// follows, then 4n floats (time, value, inTangent, outTangent). Example: a custom curve
        /// with 2 keys takes 1 + 1 + 8 = 10 floats. For any other ease the curve argument is left
        /// as it was.
        /// </summary>
        public void Ears(string name, ref Ease ease, string curveName, ref AnimationCurve curve) {
            ease = (Ease)((int)(data[floatPointer++]));

            if(ease == Ease.INTERNAL_Custom) {
                // A fresh curve replaces the old one, so keys are never appended to earlier ones.
                curve = new AnimationCurve();
                int length = (int) data[floatPointer++];

                for(int i = 0; i < length; i++) {
                    curve.AddKey(new Keyframe(
                        data[floatPointer++],
                        data[floatPointer++],
                        data[floatPointer++],
                        data[floatPointer++]
                        ));
                }
            }
        }
    }

    /// <summary>
    /// Mirror of DOEDataReader that appends each value in call order. Running Translate on a
    /// creator and then calling ToArray yields a Data array the reader consumes in the same order.
    /// </summary>
    public class DOEDataWriter : DOEDataProcessor {
        private List<float> data = new List<float>();

        /// <summary>
        /// Needed between creators, since otherwise the list keeps growing across them.
        /// </summary>
        public void Reset() {
            data.Clear();
        }

        public void Float(string name, ref float value) {
            data.Add(value);
        }

        public void RangFloat(string name, ref float value1, ref float value2) {
            data.Add(value1);
            data.Add(value2);
        }

        public void Vector2(string name, ref Vector2 value) {
            data.Add(value.x);
            data.Add(value.y);
        }

        public void Vector3(string name, ref Vector3 value) {
            data.Add(value.x);
            data.Add(value.y);
            data.Add(value.z);
        }

        public void Color(string name, ref Color value) {
            data.Add(value.r);
            data.Add(value.g);
            data.Add(value.b);
            data.Add(value.a);
        }

        public void Ears(string name, ref Ease ease, string curveName, ref AnimationCurve curve) {
            data.Add((float)((int)ease));

            if (ease == Ease.INTERNAL_Custom) {
                // A null custom curve is replaced by a linear one from 0 to 1 and stored back on
                // the caller through ref, so the key count is never read from a null curve.
                if (curve == null) curve = AnimationCurve.Linear(0, 0, 1, 1);
                int length = curve.length;
                data.Add(length);
                for (int i = 0; i < length; i++) {
                    Keyframe frame = curve[i];
                    data.Add(frame.time);
                    data.Add(frame.value);
                    data.Add(frame.inTangent);
                    data.Add(frame.outTangent);
                }
            }
        }

        public float[] ToArray() {
            return data.ToArray();
        }
    }


    public static class DOETweenCreators {
        /// <summary>
        /// Built on the first access of Translators with one instance per maker, then kept for
        /// later calls.
        /// </summary>
        private static DOEDataTranslator[] translatorsCache = null;
        public static DOEDataTranslator[] Translators {
            get {
                if(translatorsCache == null) {
                    translatorsCache = new DOEDataTranslator[Makers.Length];
                    for(int i = 0; i < Makers.Length; i++) {
                        translatorsCache[i] = Makers[i]();
                    }

                }
                return translatorsCache;
            }
        }

        public delegate DOETweenCreator MakeCreator();

        /// <summary>
        /// The enum's integer value is used directly as an index into Makers, so the enum order
        /// must match the array order.
        /// </summary>
        public static DOETweenCreator Make(DOETweenCreatorTypes type) {
            return Makers[(int)type]();
        }

        public readonly static MakeCreator[] Makers = new MakeCreator[] {
            () => new DOERangMove(),
            () => new DOERangLocalMove(),
            () => new DOERangRotate(),
            () => new DOERangLocalRotate(),
            () => new DOERangScale(),
            () => new DOERangFade(),
            () => new DOEFade(),
            () => new DOEScale()
        };

    }

    [Serializable]
    public abstract class DOETweenCreator : DOEDataTranslator {
        public float Duration;
        public Ease Ease;

        /// <summary>
        /// Starts as an empty delegate, so it can be invoked without a null check.
        /// </summary>
        public Action OnChange = delegate { };

        /// <summary>
        /// Default linear curve from (0,0) to (1,1); used only when Ease is INTERNAL_Custom.
        /// </summary>
        public AnimationCurve Curve = new AnimationCurve(
            new Keyframe(0, 0),
            new Keyframe(1, 1)
        );


        public abstract DOETweenCreatorTypes Type { get; }

        /// <summary>
        /// Base layout for every creator is Duration, then the ease block. Subclasses call this
        /// first and append their own fields, so the base part always sits at the start of Data.
        /// </summary>
        public virtual void Translate(DOEDataProcessor p) {
            p.Float("Duration", ref Duration);
            p.Ears("Ears", ref Ease, "Curve", ref Curve);
        }
        
        protected abstract Tween createTween(MonoBehaviour obj);

        /// <summary>
        /// Subclasses build the tween in createTween, and the ease is applied here for all of them.
        /// </summary>
        public Tween CreateTween(MonoBehaviour obj) {
            Tween tween = createTween(obj);

            if (Ease == Ease.INTERNAL_Custom) {
                tween.SetEase(Curve);
            }
            else {
                tween.SetEase(Ease);
            }
            return tween;
        }
    }

    public abstract class DOERangVector : DOETweenCreator {
        protected Vector3 from;
        protected Vector3 to;

        /// <summary>
        /// Adds From and To after the base fields, so with a non-custom ease the Data array holds 1
        /// + 1 + 3 + 3 = 8 floats.
        /// </summary>
        public override void Translate(DOEDataProcessor p) {
            base.Translate(p);
            p.Vector3("From", ref from);
            p.Vector3("To", ref to);
        }
    }

    [Serializable]
    public class DOERangMove : DOERangVector {
        public override DOETweenCreatorTypes Type {
            get {
                return DOETweenCreatorTypes.RandMove;
            }
        }

        protected override Tween createTween(MonoBehaviour obj) {
            // The target comes from RC2Utill.GetRandomVector3(from, to), evaluated anew on every
            // CreateTween call; the move is in world space.
            return obj.transform.DOMove(RC2Utill.GetRandomVector3(from, to), Duration);
        }
    }

    [Serializable]
    public class DOERangLocalMove : DOERangVector {
        public override DOETweenCreatorTypes Type {
            get {
                return DOETweenCreatorTypes.RandLocalMove;
            }
        }

        protected override Tween createTween(MonoBehaviour obj) {
            // Same as DOERangMove, but DOLocalMove works in the parent's local space.
            return obj.transform.DOLocalMove(RC2Utill.GetRandomVector3(from, to), Duration);
        }
    }
}
