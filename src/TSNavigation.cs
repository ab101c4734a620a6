using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lane position of a traffic car and the points it holds reserved, under myID.
/// </summary>
public class TSNavigation : MonoBehaviour
{
    public class TSReservedPoints
    {
        public TSPoints point;
        public TSLaneConnector connector;
    }

    [HideInInspector] public TSLaneInfo[] lanes;
    [HideInInspector] public int myID;
    public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();

    [HideInInspector] public int currentWaypoint;
    [HideInInspector] public int currentLane;
    [HideInInspector] public int currentWaypointOnCar;
    [HideInInspector] public int previousWaypointSteer;
    [HideInInspector] public TSPoints[] waypoints;
    [HideInInspector] public TSPoints[] lastWaypoints;
    [HideInInspector] public float currentMaxSpeed;

    private TSTrafficAI AI;
    // The lane whose totalOcupation holds this car's share, null when none.
    private TSLaneInfo occupiedLane;

    void Awake()
    {
        myID = GetInstanceID();
        AI = GetComponent<TSTrafficAI>();
    }

    /// <summary>
    /// Starts navigation afresh on currentLane, which then carries the car's share of occupation.
    /// </summary>
    public void SetDefault()
    {
        occupiedLane = lanes[currentLane];
    }

    /// <summary>
    /// Frees every queued point this car still holds. With removeOccupation the car's share of its
    /// lane's totalOcupation is given back too.
    /// </summary>
    public void UnreserveAll(bool removeOccupation)
    {
        while (reservedPoints.Count > 0)
        {
            var reserved = reservedPoints.Dequeue();
            if (reserved.point.reservationID == myID)
            {
                reserved.point.reservationID = 0;
            }
        }

        if (removeOccupation && occupiedLane != null)
        {
            var tD = occupiedLane.totalDistance;
            occupiedLane.totalOcupation -= tD != 0 ? (AI.carDepth + 3) / tD : 0;
            occupiedLane = null;
        }
    }
}
