// Stand-in for the 2D Toolkit sprites (tk2dBaseSprite and its kinds, sprite collections and
// definitions, sprite-from-texture, static batcher). Nothing is drawn: sprites keep their sprite
// id and name, colour, scale and size, and report bounds from them.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        LowerLeft,
        LowerCenter,
        LowerRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        UpperLeft,
        UpperCenter,
        UpperRight
    }

    [SerializeField] private tk2dSpriteCollectionData collection;
    [SerializeField] private int _spriteId;
    [SerializeField] private string _spriteName; // kept even when the collection does not know it
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;

    private static tk2dSpriteCollectionData emptyCollection;

    // A sprite made without a collection uses a shared empty one, so lookups answer "not found".
    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection != null)
            {
                return collection;
            }
            if (emptyCollection == null)
            {
                emptyCollection = ScriptableObject.CreateInstance<tk2dSpriteCollectionData>();
            }
            return emptyCollection;
        }
    }

    public int spriteId
    {
        get { return _spriteId; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public void SetSprite(int newSpriteId)
    {
        _spriteId = newSpriteId;
        tk2dSpriteDefinition def = Collection.Get(newSpriteId);
        _spriteName = def != null ? def.name : null;
    }

    // An unknown name is kept as the sprite's name with id -1 (the real library would log and ignore it).
    public bool SetSprite(string spriteName)
    {
        int id = Collection.GetSpriteIdByName(spriteName, -1);
        _spriteId = id;
        _spriteName = spriteName;
        return id >= 0;
    }

    internal void SetCollection(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        SetSprite(newSpriteId);
    }

    // Unscaled size in world units; sliced sprites override it with their dimensions.
    protected virtual Vector2 UnscaledSize()
    {
        tk2dSpriteDefinition def = Collection.Get(_spriteId);
        return def != null ? def.size : Vector2.one;
    }

    protected virtual Anchor BoundsAnchor()
    {
        return Anchor.MiddleCenter;
    }

    // Local-space bounds, scale included, placed around the pivot according to the anchor.
    public Bounds GetBounds()
    {
        Vector2 size = UnscaledSize();
        Vector3 scaled = new Vector3(size.x * _scale.x, size.y * _scale.y, 0f);
        return new Bounds(Vector3.Scale(AnchorCenterOffset(BoundsAnchor()), scaled), scaled);
    }

    // Centre of a 1x1 box relative to its pivot for the given anchor.
    internal static Vector3 AnchorCenterOffset(Anchor anchor)
    {
        int a = (int)anchor;
        float x = 0.5f - (a % 3) * 0.5f;
        float y = 0.5f - (a / 3) * 0.5f;
        return new Vector3(x, y, 0f);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50f, 50f);
    [SerializeField] private Anchor _anchor = Anchor.LowerLeft;

    // Size in pixels of the collection.
    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }

    public Anchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    protected override Vector2 UnscaledSize()
    {
        return _dimensions / Collection.pixelsPerMeter;
    }

    protected override Anchor BoundsAnchor()
    {
        return _anchor;
    }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField] private Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

    // Visible part of the sprite in 0..1 of its size; GetBounds still reports the whole sprite.
    public Rect ClipRect
    {
        get { return _clipRect; }
        set { _clipRect = value; }
    }
}

// One sprite of a collection: its name and its size in world units.
[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    public Vector2 size = Vector2.one;
}

public class tk2dSpriteCollectionData : ScriptableObject
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();
    public float pixelsPerMeter = 50f;

    internal tk2dSpriteDefinition Get(int id)
    {
        return id >= 0 && id < spriteDefinitions.Count ? spriteDefinitions[id] : null;
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        for (int i = 0; i < spriteDefinitions.Count; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        return defaultValue;
    }
}

public class tk2dSpriteCollectionSize
{
    public float pixelsPerMeter = 50f;
}

// Builds a one-sprite collection from a texture and shows it with a sprite on the same object.
public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        this.texture = texture;
        this.anchor = anchor;
        tk2dSpriteCollectionData data = ScriptableObject.CreateInstance<tk2dSpriteCollectionData>();
        data.pixelsPerMeter = spriteCollectionSize.pixelsPerMeter;
        tk2dSpriteDefinition def = new tk2dSpriteDefinition();
        if (texture != null)
        {
            def.name = texture.name;
            def.size = new Vector2(texture.width, texture.height) / data.pixelsPerMeter;
        }
        data.spriteDefinitions.Add(def);
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null)
        {
            sprite = gameObject.AddComponent<tk2dSprite>();
        }
        sprite.SetCollection(data, 0);
    }
}

// Merges child sprites into one mesh in the real library; with no drawing, Build has nothing to do.
public class tk2dStaticSpriteBatcher : MonoBehaviour
{
    public void Build()
    {
    }
}
