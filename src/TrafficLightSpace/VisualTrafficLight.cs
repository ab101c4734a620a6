/*
 * Caches what a light needs to recolour itself: Init resolves the shader property ID, takes the
 * renderer's material and copies the visibility flag that the controller later compares with
 * Data.isRenderer.
 */
using OptimizeOnDistance;
using UnityEngine;

namespace TrafficLightSpace
{
    public class VisualTrafficLight
    {
        #region Fields

        public byte EnabledRenderer;
        public RenderData Data;
        public Material material;
        public int idProperty;

        #endregion

        public void Init(string shaderPropertyName)
        {
            this.idProperty = Shader.PropertyToID(shaderPropertyName);
            this.material = Data.Renderer.material;
            this.EnabledRenderer = Data.isRenderer;
        }
    }
}
