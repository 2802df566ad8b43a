using UnityEngine;

namespace RC.CarElement
{
    /// <summary>
    /// The belt of a track part: its texture scrolls as the track's wheels turn.
    /// </summary>
    public class LineRendererController : MonoBehaviour
    {
        [SerializeField] private Renderer lineRenderer;

        private void Awake()
        {
            if (lineRenderer == null)
                lineRenderer = GetComponent<Renderer>();
        }

        /// <summary>
        /// Moves the texture along the belt by offset (in texture lengths, wrapped to 0..1).
        /// </summary>
        public void OffsetTexture(float offset)
        {
            if (lineRenderer == null)
                return;
            Material material = lineRenderer.material;
            Vector2 current = material.mainTextureOffset;
            material.mainTextureOffset = new Vector2(Mathf.Repeat(current.x + offset, 1f), current.y);
        }
    }
}
