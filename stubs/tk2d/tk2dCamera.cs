// Stand-in for the 2D Toolkit camera (tk2dCamera) and camera anchor (tk2dCameraAnchor). The camera
// uses the screen size as its target resolution and sets the size of the (orthographic) Unity
// camera beside it so that one world unit is pixelsPerMeter * ZoomFactor screen pixels.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    private static tk2dCamera instance;

    [SerializeField] private float zoomFactor = 1f;
    [SerializeField] private float pixelsPerMeter = 50f;

    public static tk2dCamera Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<tk2dCamera>();
            }
            return instance;
        }
    }

    public Vector2 TargetResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public float ZoomFactor
    {
        get { return zoomFactor; }
        set
        {
            zoomFactor = value;
            UpdateCamera();
        }
    }

    // The visible area in world units, centred on the camera.
    public Rect ScreenExtents
    {
        get
        {
            float unitsPerPixel = 1f / (pixelsPerMeter * zoomFactor);
            float width = Screen.width * unitsPerPixel;
            float height = Screen.height * unitsPerPixel;
            return new Rect(-width / 2f, -height / 2f, width, height);
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        UpdateCamera();
    }

    private void Update()
    {
        UpdateCamera();
    }

    private void UpdateCamera()
    {
        Camera camera = GetComponent<Camera>();
        if (camera != null)
        {
            camera.orthographicSize = Screen.height / (2f * pixelsPerMeter * zoomFactor);
        }
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    [SerializeField] private tk2dBaseSprite.Anchor anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;

    public tk2dBaseSprite.Anchor AnchorPoint
    {
        get { return anchorPoint; }
        set { anchorPoint = value; }
    }
}
