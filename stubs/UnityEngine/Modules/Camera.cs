// Stand-in for UnityEngine.Camera: an orthographic camera looking along +z with its axes aligned to the
// world, giving the screen <-> world maths that picking and layout use. Render() draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] RenderTexture m_TargetTexture;
        Matrix4x4 customProjection;
        bool hasCustomProjection;

        // The camera tagged MainCamera, else the first one; active and enabled cameras only.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in Engine.Components<Camera>(false))
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                // Unity returns null when no enabled camera is tagged MainCamera. This stub falls
                // back to the first active, enabled camera.
                return first;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // Setting an orthographic matrix (2/width, 2/height on the diagonal) sets the visible extents.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (hasCustomProjection)
                {
                    return customProjection;
                }
                Matrix4x4 m = new Matrix4x4();
                m[0, 0] = 1f / HalfWidth;
                m[1, 1] = 1f / HalfHeight;
                m[2, 2] = -2f / (m_FarClipPlane - m_NearClipPlane);
                m[2, 3] = -(m_FarClipPlane + m_NearClipPlane) / (m_FarClipPlane - m_NearClipPlane);
                m[3, 3] = 1f;
                return m;
            }
            set
            {
                customProjection = value;
                hasCustomProjection = true;
            }
        }

        public void Render()
        {
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(
                eye.x + (position.x / PixelWidth * 2f - 1f) * HalfWidth,
                eye.y + (position.y / PixelHeight * 2f - 1f) * HalfHeight,
                eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(
                ((position.x - eye.x) / HalfWidth + 1f) / 2f,
                ((position.y - eye.y) / HalfHeight + 1f) / 2f,
                position.z - eye.z);
        }

        // Orthographic: the ray starts on the near plane under the point and runs along +z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }

        float PixelWidth
        {
            get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
        }

        float PixelHeight
        {
            get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
        }

        float HalfHeight
        {
            get { return hasCustomProjection ? 1f / customProjection[1, 1] : m_OrthographicSize; }
        }

        float HalfWidth
        {
            get { return hasCustomProjection ? 1f / customProjection[0, 0] : m_OrthographicSize * PixelWidth / PixelHeight; }
        }
    }
}
