/*
 * Stretches the tk2d mask, sliced sprite and box collider on its object to the camera's screen
 * size in world units, along width, height or both. It can also re-anchor them and the transform
 * to a screen anchor. All the work happens in Start, which LateUpdate calls again. In play mode
 * LateUpdate then disables the component, so the layout is applied once more after the first
 * frame. In edit mode it is reapplied every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ObjectToFullScreen : MonoBehaviour
{
    private enum TypeOfResize
    {
        Width = 1,
        Height = 2,
        WidthAndHeight = 3
    }

    [SerializeField]
    private bool resizeMasks;
    [SerializeField]
    private bool resizeSprites;
    [SerializeField]
    private bool resizeCollider;

    [Header("Anchor")]
    [SerializeField]
    private RCCameraAnchor.Anchor anchor;
    [SerializeField]
    private bool anchorMasks;
    [SerializeField]
    private bool anchorSprites;
    [SerializeField]
    private bool anchorCollider;
    [SerializeField]
    private bool anchoTransform;

    [Header("Resize")]
    [SerializeField]
    private TypeOfResize typeOfResize = TypeOfResize.WidthAndHeight;

    private void Start()
    {
        // Width or Height stretches one axis and keeps the other; WidthAndHeight stretches both.
        bool isFillWidth = typeOfResize == TypeOfResize.Width || typeOfResize == TypeOfResize.WidthAndHeight;
        bool isFillHeight = typeOfResize == TypeOfResize.Height || typeOfResize == TypeOfResize.WidthAndHeight;

        float width = CameraConfig.ScreenWidthPerUnits;
        float height = CameraConfig.ScreenHeightPerUnits;

        tk2dUIMask mask = GetComponent<tk2dUIMask>();
        if (resizeMasks && mask != null)
        {
            Vector3 size = mask.size;
            var newSize = new Vector3(
                isFillWidth ? width : size.x, 
                isFillHeight ? height : size.y, 
                size.z);
            mask.size = newSize;
            mask.Build();

            // Middle leaves the mask's existing tk2d anchor as it is.
            if(anchorMasks && anchor != RCCameraAnchor.Anchor.Middle)
            {
                mask.anchor = RCCameraAnchor.ToTk2dAnnchor(anchor);
            }
        }

        var slicedSprite = GetComponent<tk2dSlicedSprite>();
        if (resizeSprites && slicedSprite != null)
        {
            var dimensions = slicedSprite.dimensions;
            // Sliced sprite dimensions are in pixels, so the unit sizes are multiplied by
            // PixelsPerMeter; the mask and collider take units directly.
            slicedSprite.dimensions = new Vector2(
                isFillWidth ? width*CameraConfig.PixelsPerMeter : dimensions.x,
                isFillHeight ? height * CameraConfig.PixelsPerMeter : dimensions.y);

            if (anchorSprites && anchor != RCCameraAnchor.Anchor.Middle)
            {
                slicedSprite.anchor = RCCameraAnchor.ToTk2dAnnchor(anchor);
            }
        }

        var collider = GetComponent<BoxCollider>();
        if (resizeCollider && collider != null)
        {
            var size = collider.size;
            collider.size = new Vector3(
                isFillWidth ? width : size.x,
                isFillHeight ? height : size.y,
                size.z);

            // Anchoring the collider moves its center rather than its transform.
            if (anchorCollider)
            {
                var center = collider.center;
                RCCameraAnchor.SetVector(ref center, anchor, width, height);
                collider.center = center;
            }
        }

        if (anchoTransform)
        {
            var position = transform.localPosition;
            RCCameraAnchor.SetVector(ref position, anchor, width, height);
            transform.localPosition = position;
        }
    }

    private void LateUpdate()
    {
        Start();
        // Outside play mode the component stays enabled, so under ExecuteInEditMode the layout
        // follows screen size changes in the editor.
        if (Application.isPlaying)
        {
            enabled = false;
        }
    }
}
