// Stand-in for DOTween's delegates and enums (DG.Tweening, DG.Tweening.Core).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Serialized as ints (inspector fields, DOE data arrays), so the values are DOTween's own.
    public enum Ease
    {
        Linear = 1,
        OutSine = 3,
        InOutSine = 4,
        InOutQuad = 7,
        InCubic = 8,
        OutCubic = 9,
        InOutCubic = 10,
        InQuart = 11,
        InOutQuart = 13,
        InOutQuint = 16,
        OutExpo = 18,
        InOutExpo = 19,
        InOutCirc = 22,
        InOutElastic = 25,
        InOutBack = 28,
        InOutBounce = 31,
        INTERNAL_Custom = 37
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
