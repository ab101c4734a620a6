using UnityEngine;

/// <summary>
/// One point of a lane or connector. reservationID 0 means free; otherwise it holds the id of the
/// car or traffic light that reserved it.
/// </summary>
[System.Serializable]
public class TSPoints
{
    public Vector3 point;
    public float distanceToNextPoint;
    public int reservationID;
    public TSNavigation carwhoReserved;
}
