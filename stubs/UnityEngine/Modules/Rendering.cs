// Stand-in for UnityEngine rendering types (Renderer, MeshRenderer, SpriteRenderer, Material, Shader,
// textures and their enums, TextAnchor). Nothing is drawn: they keep the state the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        // Unity gives a renderer its own copy of the shared material on first use of `material`.
        bool ownsMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
        }

        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material(Shader.Find("Sprites/Default"));
                    ownsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        // Every name is found: the game's custom shaders exist only as names here.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!found.TryGetValue(name, out shader) || shader == null)
            {
                // Unity's Shader.Find returns null for a shader it cannot find. Here a shader with
                // that name is made and cached instead.
                shader = new Shader();
                shader.name = name;
                found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        internal Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            mainTextureOffset = source.mainTextureOffset;
            foreach (KeyValuePair<string, object> pair in source.properties)
            {
                properties[pair.Key] = pair.Value;
            }
        }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }
    }

    public class Texture : Object
    {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;

        protected Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat format;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height)
        {
            this.format = format;
        }

        // No pixels exist headless: reading the frame buffer and uploading have nothing to move.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        readonly int depth;
        readonly RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height)
        {
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Empty here because there are no pixels. Unity marks the texture's contents as undefined.
        /// </summary>
        public void DiscardContents()
        {
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
