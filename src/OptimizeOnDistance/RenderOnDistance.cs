using UnityEngine;

namespace OptimizeOnDistance
{
    /// <summary>
    /// The renderer an object shows itself with; isRenderer is 1 while it is drawn.
    /// </summary>
    [System.Serializable]
    public class RenderData
    {
        public Renderer Renderer;
        public byte isRenderer;
    }

    public class RenderOnDistance : MonoBehaviour
    {
        public RenderData data;
    }
}
