/*
 * Singleton MonoBehaviour that owns the lane array plus settings for line width, curve resolution,
 * speed multipliers and vehicle type presets. In Awake the first instance registers itself in
 * Instance, while any later one reports the duplicate and removes itself; the registered one then
 * caches the lane count and each lane's point count.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class TSMainManager : MonoBehaviour {

    public static TSMainManager Instance;

    [XmlArray("Lanes"), XmlArrayItem("Lane")]
    [SerializeField]
    public TSLaneInfo[] lanes;
    public int CountLanes;

    public float visualLinesWidth = 5f;

    public float resolution = 4f;
    public float resolutionConnectors = 4f;

    public float laneCurveSpeedMultiplier = 1;
    public float connectorsCurveSpeedMultiplier = 1;

    [System.Serializable]
    public class VehicleTypePresets
    {
        public TSLaneInfo.VehicleType vehicleType;
        public string name;
    }

    public TSLaneInfo.VehicleType defaultVehicleType = TSLaneInfo.VehicleType.Pedestrians;
    [SerializeField]
    public List<VehicleTypePresets> vehicleTypePresets = new List<VehicleTypePresets>();

    public int menuSelection;
    public int laneMenuSelection;
    public int connectionsMenuSelection ;
    public int settingsMenuSelection;

    void Awake () {
        if (Instance == null) Instance = this;
        else {
            EditorDebugError.DublicateScript(this.GetType(), TSMainManager.Instance.gameObject, this.gameObject, false);
            // Destroy(this) removes only this component, not its GameObject, and the return skips
            // the count caching.
            Destroy(this);
            return;
        }
        // Throws if lanes or any lane's points is null; an empty lanes array leaves CountLanes at
        // 0.
        CountLanes = lanes.Length;
        for (int i = 0; i < CountLanes; i++) {
            lanes[i].CountPoints = lanes[i].points.Length;
        }
    }
}
