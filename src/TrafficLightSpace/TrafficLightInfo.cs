namespace TrafficLightSpace
{
    /// <summary>
    /// The order is the value the light's shader receives.
    /// </summary>
    public enum TrafficLightType
    {
        Green,
        Yellow,
        Red,
        NoLights
    }

    [System.Serializable]
    public class TSLight
    {
        public TrafficLightType lightType;
        public float lightTime;
    }

    /// <summary>
    /// State of one traffic light, built by TSTrafficLight and run by TSTrafficLightController.
    /// </summary>
    [System.Serializable]
    public class TrafficLightInfo
    {
        public int trafficLightID;
        public VisualTrafficLight View;
        public TSLight[] lights;
        public TSPointReference[] pointsNormalLight;
        public int CountLights;
        public int CountPointsNormalLight;
        public int lightToPlay;
        public TrafficLightType CurLightType;
        public float curTimer;
        public bool yellowLightsStopTraffic;
    }
}
