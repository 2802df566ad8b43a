namespace DOE {
    /// <summary>
    /// Kind of a tween creator; the value indexes DOETweenCreators.Makers, so the order must match.
    /// </summary>
    public enum DOETweenCreatorTypes {
        RandMove = 0,
        RandLocalMove,
        RandRotate,
        RandLocalRotate,
        RandScale,
        RandFade,
        Fade,
        Scale
    }
}
