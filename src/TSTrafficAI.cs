using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Driving state of a traffic car, set by TSTrafficSpawner when it places the car.
/// </summary>
public class TSTrafficAI : MonoBehaviour
{
    public class TSBrakeSpeeds
    {
    }

    public float carDepth = 4f;
    public TSLaneInfo.VehicleType myVehicleType = TSLaneInfo.VehicleType.Light;
    public bool forcedRespawn;

    [HideInInspector] public Rigidbody Rigid;
    [HideInInspector] public TSNavigation NavigateToWaypoints;
    [HideInInspector] public List<TSBrakeSpeeds> brakeSpeeds;
    [HideInInspector] public TSLaneConnector currentConnector;
    [HideInInspector] public int lane;
    [HideInInspector] public int previousWaypointCurve;
    [HideInInspector] public TSPoints currenPoint;
    [HideInInspector] public int nextPathIndex;
    [HideInInspector] public float segDistance;

    void Awake()
    {
        Rigid = GetComponent<Rigidbody>();
        NavigateToWaypoints = GetComponent<TSNavigation>();
    }

    /// <summary>
    /// Shows or hides the car.
    /// </summary>
    public void Enable(bool state)
    {
        gameObject.SetActive(state);
    }
}
