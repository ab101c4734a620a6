/*
 * Registers each traffic light's runtime data in a shared static list. Awake fills a
 * TrafficLightInfo with an ID, arrays copied from the inspector lists and a render source, then
 * appends it to list. Start initialises the guarded points and visuals and then destroys the
 * component, so the light lives on only as its TrafficLightInfo, driven by
 * TSTrafficLightController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OptimizeOnDistance;
using UnityEngine;

namespace TrafficLightSpace
{
    [Serializable]
    public sealed class TSTrafficLight : MonoBehaviour
    {
        #region Field

        public TSMainManager manager;
        public RenderOnDistance Renderer;
        public TrafficLightInfo info;

        public String ShaderPropertyName = "_TypeColor";

        [SerializeField] public List<TSLight> lights = new List<TSLight>();
        public List<TSPointReference> pointsNormalLight = new List<TSPointReference>();

        private static bool initList;

        #endregion

        public static List<TrafficLightInfo> list = null;

        private void Awake()
        {
            // The GameObject's instance ID doubles as the reservation ID written onto guarded
            // points when the light stops traffic.
            this.info.trafficLightID = this.gameObject.GetInstanceID();

            this.info.View = new VisualTrafficLight();

            this.Renderer = this.GetComponent<RenderOnDistance>();


            if (this.Renderer != null)
            {
                this.info.View.Data = this.Renderer.data;
            }
            else
            {
                this.info.View.Data = new RenderData();
                this.info.View.Data.Renderer = GetComponent<Renderer>();
                this.info.View.Data.isRenderer = 1;
            }

            this.info.lights = lights.ToArray();
            this.info.pointsNormalLight = pointsNormalLight.ToArray();

            this.info.CountLights = this.info.lights.Length;

            this.info.CountPointsNormalLight = this.info.pointsNormalLight.Length;

            this.info.lightToPlay = 0;

            // Starting from NoLights means the first step's colour counts as a change and gets
            // applied, unless that step is itself NoLights.
            this.info.CurLightType = TrafficLightType.NoLights;

            // initList stays set for the rest of the run, so this creates the list once; the null
            // check below recreates it after the controller has taken and cleared it.
            if (!initList)
            {
                list = new List<TrafficLightInfo>();
                initList = true;
            }

            if (list == null)
            {
                list = new List<TrafficLightInfo>();
            }

            list.Add(this.info);
        }

        private void Start()
        {
            for (int i = 0; i < this.info.CountPointsNormalLight; ++i)
            {
                this.info.pointsNormalLight[i].Init(TSMainManager.Instance);
            }

            this.info.View.Init(ShaderPropertyName);

            // Only the component is destroyed; the info object stays reachable through list.
            Destroy(this);
        }	

        #region SetLights

        /// <summary>
        /// Rebuilds info.lights with one extra step; the inspector lights list is left unchanged.
        /// </summary>
        public void AddLight(TrafficLightType type, float time)
        {
            var tmpLightsList = new List<TSLight>(this.info.lights);

            var light = new TSLight();

            light.lightType = type;
            light.lightTime = time;

            tmpLightsList.Add(light);

            this.info.lights = tmpLightsList.ToArray();
            this.info.CountLights = this.info.lights.Length;
        }

        #endregion
    }
}
