/*
 * Captures the level between its top and bottom into a texture once, then shows a moving window of
 * that texture with icons for the rover, the finish and one nearby checkpoint. On enable, the
 * level's top and bottom, read from LevelInitial now or when its map-init event fires, set the
 * capture height. MakeMinimap fits an orthographic camera to that height and to the finish flag's
 * x, then renders it asynchronously through CameraShot onto a quad parented under container. Every
 * frame, updateOffset turns the cabin position into a UV window for the material's
 * _regionOfVisibleMap and places the icons relative to that window.
 */
using System;
using System.Collections.Generic;
using RC;
using RC.Level;
using RC.Trigger;
using RC2;
using UnityEngine;

public class Minimap : MonoBehaviour
{
    private const int SPRITE_ID_MINIMAP_ARROW = 124;
    private const int SPRITE_ID_GUI_POINT_USER = 123;

    [SerializeField]
    private float yOffsetOfMiniObject = 0.05f;

    [SerializeField]
    private float zOffsetOfMiniObject = -0.01f;

    [SerializeField]
    private float zOffsetOfCamera = -43f;

    [SerializeField]
    private int pixelsPerUnit = 50;

    [SerializeField]
    private float widthMinimap = 4f;

    [SerializeField]
    private float heightMinimap = 2f;

    [SerializeField]
    private float heightTexture = 4f;

    [SerializeField]
    private float xOffset = 1f;

    [SerializeField]
    private AnimationCurve yOffsetOfMinimap = AnimationCurve.Linear(0f, 0f, 1f, 0f);

    [SerializeField]
    private Vector2 scaleMinimap = Vector3.one;

    [SerializeField]
    private Vector2 delta = new Vector2(0f, 0.02f);

    [SerializeField]
    private Color color = new Color(0f, 0.75f, 0f, 1f);

    [SerializeField]
    private float contrast = 0.4f;

    [SerializeField]
    private float numberOfLines = 200f;

    [SerializeField]
    private float brightness = 0.6f;

    [SerializeField]
    private Camera unityCameraMinimap;

    [SerializeField]
    private Transform container;

    [SerializeField]
    private tk2dBaseSprite roverIcon;

    [SerializeField]
    private tk2dBaseSprite checkPointIcon;

    [SerializeField]
    private tk2dBaseSprite finishIcon;

    [Header("Material")]
    [SerializeField]
    private MeshRenderer rendererMinimap;

    [Header("Debug Info")]
    [SerializeField]
    private bool needUpdaet;

    private Material materialMinimap;

    private Vector3 cameraPosition = Vector3.zero;

    /// <summary>
    /// Placeholder sizes in world units; updateCamera overwrites them before any capture.
    /// </summary>
    private float widthCamera = 300f;

    private float heightCamera = 50f;

    private float topCamera = 30f;

    private float bottomCamera = -20f;

    /// <summary>
    /// Texture width in minimap units, set by updateCamera. Times pixelsPerUnit it gives the
    /// capture width: 10 units at 50 gives 500 pixels.
    /// </summary>
    private float widthTexture;

    /// <summary>
    /// (x, y) is the lower-left UV corner of the visible window and (z, w) is its UV size.
    /// </summary>
    private Vector4 region = new Vector4(0f, 0f, 1f, 1f);

    /// <summary>
    /// Index into the sorted checkpoint list to test first; a negative value means no candidate is
    /// preselected.
    /// </summary>
    private int currMiniObjIndex = -1;

    private bool isUpdating;

    private List<ObjectInMinimap> allCheckPointsInMinimap = new List<ObjectInMinimap>();

    private ObjectInMinimap finishMiniObj;

    private ObjectInMinimap roverMiniObj;

    private RC.Trigger.FinishFlag flagCache;

    /// <summary>
    /// Caches the FinishFlag singleton, re-reading it on each access while it is still null.
    /// </summary>
    private RC.Trigger.FinishFlag flag
    {
        get
        {
            if (flagCache == null)
            {
                flagCache = RC.Trigger.FinishFlag.Instance;
            }
            return flagCache;
        }
    }

    private void Awake()
    {
        // The rover icon is clamped to the minimap edge instead of hidden. Inside, it uses sprite
        // 123, the value of SPRITE_ID_GUI_POINT_USER; outside, it uses 124, the value of
        // SPRITE_ID_MINIMAP_ARROW.
        roverMiniObj = new ObjectInMinimap
        {
            Icon = roverIcon,
            Positing = ObjectInMinimap.PositingEnum.XY,
            Claming = true,
            IsInside = delegate(ObjectInMinimap t)
            {
                if (t.Icon.spriteId != 123)
                {
                    t.Icon.SetSprite(123);
                }
            },
            IsOutside = delegate(ObjectInMinimap t, float x, float y)
            {
                if (t.Icon.spriteId != 124)
                {
                    t.Icon.SetSprite(124);
                }
                // A vertical overflow wins over a horizontal one: x = 1 with y = -1 gives 180
                // degrees.
                if (y < 0f)
                {
                    t.Icon.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                }
                else if (x < 0f)
                {
                    t.Icon.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else if (x > 0f)
                {
                    t.Icon.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
                }
                else
                {
                    t.Icon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
            }
        };
        // The finish is placed on x only and keeps the default callbacks, so it is hidden while it
        // lies beyond the left or right edge.
        finishMiniObj = new ObjectInMinimap
        {
            Positing = ObjectInMinimap.PositingEnum.X,
            Icon = finishIcon
        };
        // All icons start hidden. OnEnable shows the rover, and the default IsInside callback
        // shows the others.
        checkPointIcon.gameObject.SetActive(value: false);
        finishIcon.gameObject.SetActive(value: false);
        roverIcon.gameObject.SetActive(value: false);
    }

    private void OnEnable()
    {
        // Without a minimap, the quad and material are still set up with no texture, and the
        // component disables itself so Update stops running.
        if (!CoreData.gameMode.NeedMinimap)
        {
            rendererMinimap = updateMesh(null, rendererMinimap);
            roverIcon.gameObject.SetActive(value: false);
            base.enabled = false;
        }
        else
        {
            roverIcon.gameObject.SetActive(value: true);
            if (LevelInitial.WasInit)
            {
                LevelInitial instance = LevelInitial.Instance;
                // The 5-unit margins widen the capture above and below the level's extent.
                topCamera = instance.Config.LevelTopPosition + 5f;
                bottomCamera = instance.Config.LevelBottomPosition - 5f;
                MakeMinimap();
            }
            else
            {
                // The handler removes itself when it runs, so each subscription builds the minimap
                // once.
                LevelInitial.LevelMapWasInit += MakeMinimap;
            }
        }
    }

    private void Update()
    {
        // A rebuild is skipped while a capture is pending; in that case the window keeps tracking
        // the cabin with the current data.
        if (needUpdaet && !isUpdating)
        {
            needUpdaet = false;
            MakeMinimap();
        }
        else
        {
            updateOffset();
        }
    }

    public void MakeMinimap(LevelInitial level)
    {
        LevelInitial.LevelMapWasInit -= MakeMinimap;
        topCamera = level.Config.LevelTopPosition + 5f;
        bottomCamera = level.Config.LevelBottomPosition - 5f;
        MakeMinimap();
    }

    public void MakeMinimap()
    {
        // isUpdating is cleared on the early returns or, after a capture starts, only inside
        // onDone.
        isUpdating = true;
        if (unityCameraMinimap == null || container == null)
        {
            isUpdating = false;
            return;
        }
        if (!updateCamera())
        {
            isUpdating = false;
            return;
        }
        // The camera is detached so cameraPosition is applied in world space. onDone restores the
        // parent.
        Transform parent = unityCameraMinimap.transform.parent;
        unityCameraMinimap.transform.parent = null;
        unityCameraMinimap.gameObject.SetActive(value: true);
        unityCameraMinimap.transform.position = cameraPosition;
        unityCameraMinimap.transform.localScale = Vector3.one;
        // The capture runs asynchronously; the checkpoint list below is filled before the texture
        // arrives.
        CameraShot.MakeShot(new CameraShot.Parameters
        {
            cameras = new Camera[1] { unityCameraMinimap },
            width = (int)(widthTexture * (float)pixelsPerUnit),
            height = (int)(heightTexture * (float)pixelsPerUnit),
            renderTextureFormat = RenderTextureFormat.ARGB32,
            readerDepth = 0,
            textureFormat = TextureFormat.ARGB32,
            onDone = delegate(Texture2D texture)
            {
                // Puts the texture on the quad, puts the quad at the container's origin on its
                // layer, and hides the capture camera again.
                rendererMinimap = updateMesh(texture, rendererMinimap);
                if (!(rendererMinimap == null))
                {
                    Transform transform = rendererMinimap.transform;
                    transform.parent = container;
                    rendererMinimap.gameObject.layer = container.gameObject.layer;
                    transform.localPosition = Vector3.zero;
                    unityCameraMinimap.gameObject.SetActive(value: false);
                    unityCameraMinimap.transform.parent = parent;
                    isUpdating = false;
                    needUpdaet = false;
                }
            }
        });
        // Positions are stored relative to the camera centre, the same frame updateOffset uses for
        // the cabin. All checkpoints share one icon object.
        allCheckPointsInMinimap.Clear();
        CheckPoint[] array = FindObjectsOfType<CheckPoint>();
        foreach (CheckPoint checkPoint in array)
        {
            allCheckPointsInMinimap.Add(new ObjectInMinimap
            {
                Positing = ObjectInMinimap.PositingEnum.X,
                PositionInCamera = checkPoint.transform.position - cameraPosition,
                Icon = checkPointIcon
            });
        }
        finishMiniObj.PositionInCamera = flag.transform.position - cameraPosition;
        // The comparison truncates the x difference to int, so checkpoints less than one unit
        // apart compare equal.
        allCheckPointsInMinimap.Sort((ObjectInMinimap obj1, ObjectInMinimap obj2) => (int)(obj1.PositionInCamera.x - obj2.PositionInCamera.x));
    }

    private bool updateCamera()
    {
        // Without a finish flag there is no right edge, so no capture happens.
        if (flag == null)
        {
            return false;
        }
        // scale is the world-to-minimap scale. Example: top 30 and bottom -20 give a height of 50;
        // with heightMinimap 2, scale is 0.04 minimap units per world unit.
        heightCamera = topCamera - bottomCamera;
        float scale = heightMinimap / heightCamera;
        Vector3 position = flag.transform.position;
        // The captured span runs from -xOffset/scale to the flag's x plus xOffset/scale. With
        // xOffset 1, scale 0.04 and the flag at x 200, that is -25 to 225, width 250.
        float rightEdge = position.x + xOffset / scale;
        float leftEdge = -xOffset / scale;
        widthCamera = rightEdge - leftEdge;
        widthTexture = scale * widthCamera;
        // Initial window size in UV; updateOffset replaces the whole region each frame.
        region.z = widthMinimap / widthTexture;
        region.w = heightMinimap / heightTexture;
        cameraPosition.x = (leftEdge + rightEdge) / 2f;
        cameraPosition.y = (topCamera + bottomCamera) / 2f;
        cameraPosition.z = zOffsetOfCamera;
        RC2Utill.SetOrthoMatrix(unityCameraMinimap, widthCamera, heightCamera);
        return true;
    }

    private void updateOffset()
    {
        // Cabin position in the same camera-centred frame as the stored checkpoint and finish
        // positions.
        Vector3 cabinOffset = CarBlackBox.cabinTransformPosition - cameraPosition;
        // The visible fraction of the texture. With minimap 4 by 2, scale 1 and texture
        // 10 by 4, it is (0.4, 0.5).
        Vector3 visibleFraction = new Vector2(widthMinimap / scaleMinimap.x / widthTexture, heightMinimap / scaleMinimap.y / heightTexture);
        // The world width visible in the minimap; a checkpoint counts as nearby within that
        // distance in x of the cabin.
        float visibleWidth = visibleFraction.x * widthCamera;
        // Vertical position scaled to [-1, 1]; 1 means at or above the top of the capture.
        float y = 2f * Mathf.Clamp(cabinOffset.y / heightCamera, -0.5f, 0.5f);
        // Window centre offset in UV. The xOffset term puts the cabin xOffset minimap units left
        // of centre: 1 / 10 = 0.1 UV, and 4 * 0.1 / 0.4 gives 1 unit. The clamp keeps the window
        // inside the texture: with a fraction of 0.4 the range is [-0.3, 0.3].
        float x = Mathf.Clamp(cabinOffset.x / widthCamera + xOffset / widthTexture, (-0.5f) + visibleFraction.x / 2f, 0.5f - visibleFraction.x / 2f);
        roverMiniObj.PositionInCamera = cabinOffset;
        ObjectInMinimap objectInMinimap = null;
        int count = allCheckPointsInMinimap.Count;
        if (count > 0)
        {
            // Prefers the indexed checkpoint while it is within visibleWidth. Otherwise it takes
            // the lowest-x checkpoint in range; if none is in range, the checkpoint icon is left
            // as it was.
            ObjectInMinimap candidate = null;
            if (currMiniObjIndex >= 0)
            {
                candidate = allCheckPointsInMinimap[currMiniObjIndex];
            }
            if (candidate != null && Mathf.Abs(candidate.PositionInCamera.x - cabinOffset.x) <= visibleWidth)
            {
                objectInMinimap = candidate;
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    candidate = allCheckPointsInMinimap[i];
                    if (Mathf.Abs(candidate.PositionInCamera.x - cabinOffset.x) <= visibleWidth)
                    {
                        objectInMinimap = candidate;
                        break;
                    }
                }
            }
        }
        // The vertical shift is zero under the default flat curve. A curve value of 1 with a
        // visible fraction of 0.5 and height 50 gives 12.5 world units, which moves the window to
        // the texture's top edge.
        updateOffset(new Vector2(widthCamera * x, (1f - visibleFraction.y) / 2f * heightCamera * (float)Math.Sign(y) * yOffsetOfMinimap.Evaluate(Math.Abs(y))), visibleFraction, roverMiniObj, objectInMinimap, finishMiniObj);
    }

    private void updateOffset(Vector2 mapOffset, Vector2 uvMapSize, params ObjectInMinimap[] objectsInMinimap)
    {
        Vector2 center = mapOffset;
        // Converts the world-unit offset to a UV centre in [0, 1].
        center.x = 0.5f + Mathf.Clamp(center.x / widthCamera, -0.5f, 0.5f);
        center.y = 0.5f + Mathf.Clamp(center.y / heightCamera, -0.5f, 0.5f);
        // The region is stored as its lower-left corner plus its size, which is the layout of
        // _regionOfVisibleMap.
        Vector2 corner = center - uvMapSize / 2f;
        region.Set(corner.x, corner.y, uvMapSize.x, uvMapSize.y);
        foreach (ObjectInMinimap objectInMinimap in objectsInMinimap)
        {
            if (objectInMinimap == null || objectInMinimap.Icon == null)
            {
                continue;
            }
            Vector3 size = objectInMinimap.Icon.GetBounds().size;
            int sideX = 0;
            int sideY = 0;
            float iconX = 0f;
            float uvX;
            float limitX;
            if (objectInMinimap.IsPositing(ObjectInMinimap.PositingEnum.X))
            {
                uvX = 0.5f + objectInMinimap.PositionInCamera.x / widthCamera;
                // Maps UV to local minimap units. With uvX 0.7, centre 0.5, window 0.4 and width
                // 4, the result is 2, exactly on the edge, so it still counts as inside.
                iconX = widthMinimap * (uvX - center.x) / uvMapSize.x;
                if (Math.Abs(iconX) > widthMinimap / 2f)
                {
                    sideX = (int)Mathf.Sign(iconX);
                }
                if (objectInMinimap.Claming)
                {
                    // Pulls the icon in by half its size so the whole sprite stays on the minimap.
                    limitX = (widthMinimap - size.x) / 2f;
                    iconX = Mathf.Clamp(iconX, -limitX, limitX);
                }
            }
            float iconY = 0f;
            if (objectInMinimap.IsPositing(ObjectInMinimap.PositingEnum.Y))
            {
                float uvY = 0.5f + objectInMinimap.PositionInCamera.y / heightCamera;
                iconY = heightMinimap * (uvY - center.y) / uvMapSize.y;
                if (Math.Abs(iconY) > heightMinimap / 2f)
                {
                    sideY = (int)Mathf.Sign(iconY);
                }
                if (objectInMinimap.Claming)
                {
                    float limitY = (heightMinimap - size.y) / 2f;
                    iconY = Mathf.Clamp(iconY, -limitY, limitY);
                }
            }
            // An axis the object is not positioned on stays at 0, which is the minimap centre
            // line.
            objectInMinimap.Icon.transform.localPosition = new Vector3(iconX, iconY, zOffsetOfMiniObject);
            // sideX/sideY carry only the side (-1, 0, 1) of the overflow; callbacks see the value
            // before clamping.
            if (sideX == 0 && sideY == 0)
            {
                // The callbacks decide what happens at the border; by default objects are shown
                // inside and hidden outside.
                objectInMinimap.IsInside(objectInMinimap);
            }
            else
            {
                objectInMinimap.IsOutside(objectInMinimap, sideX, sideY);
            }
        }
        // Pushes the new region to the shader each frame.
        updateMaterial();
    }

    private MeshRenderer updateMesh(Texture2D texture, MeshRenderer render)
    {
        // Creates the quad on demand and stores it in rendererMinimap, which updateMaterial needs.
        if (render == null)
        {
            render = new GameObject("renderMinimap").AddComponent<MeshRenderer>();
            rendererMinimap = render;
        }
        render.transform.localScale = new Vector3(widthMinimap, heightMinimap, 1f);
        // A full update re-sends the texel sizes, colour and line count along with any new
        // texture.
        updateMaterial(fullUpdate: true, texture);
        return render;
    }

    private void updateMaterial(bool fullUpdate = false, Texture2D texure = null)
    {
        // The material is built lazily. If the renderer or shader is missing, nothing is set, and
        // it is tried again on the next call.
        if (materialMinimap == null)
        {
            if (rendererMinimap == null)
            {
                return;
            }
            Shader shader = Shader.Find("Custom/Minimap");
            if (shader == null)
            {
                return;
            }
            materialMinimap = new Material(shader);
            rendererMinimap.material = materialMinimap;
            // A fresh material has no parameters yet, so a full update is forced.
            fullUpdate = true;
        }
        if (fullUpdate)
        {
            if (texure != null)
            {
                materialMinimap.SetTexture("_MainTex", (Texture)texure);
            }
            // One pixel's size in UV: 1 / 500 for a 500-pixel-wide capture.
            materialMinimap.SetFloat("_TexelWidth", 1f / (widthTexture * (float)pixelsPerUnit));
            materialMinimap.SetFloat("_TexelHeight", 1f / (heightTexture * (float)pixelsPerUnit));
            materialMinimap.SetColor("_color", color);
            materialMinimap.SetFloat("_numberOfLines", numberOfLines);
        }
        materialMinimap.SetVector("_regionOfVisibleMap", region);
    }

    private class ObjectInMinimap
    {
        /// <summary>
        /// Bit flags: XY is X | Y.
        /// </summary>
        public enum PositingEnum
        {
            X = 1,
            Y,
            XY = 3
        }

        public Vector3 PositionInCamera;

        public tk2dBaseSprite Icon;

        public PositingEnum Positing = PositingEnum.XY;

        public bool Claming;

        /// <summary>
        /// Defaults show the icon inside the minimap and hide it outside, ignoring the side values.
        /// </summary>
        public Action<ObjectInMinimap> IsInside = delegate(ObjectInMinimap t)
        {
            t.Icon.gameObject.SetActive(value: true);
        };

        public Action<ObjectInMinimap, float, float> IsOutside = delegate(ObjectInMinimap t, float xOutside, float yOutside)
        {
            t.Icon.gameObject.SetActive(value: false);
        };

        public bool IsPositing(PositingEnum positing)
        {
            // A bitwise test: an XY object matches both X and Y, because 3 & 2 = 2.
            return (Positing & positing) != 0;
        }
    }
}
