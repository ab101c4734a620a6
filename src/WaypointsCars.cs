using UnityEngine;

public class WaypointsCars : MonoBehaviour
{
	private Transform[] Waypoints;
	public static WaypointsCars I;
	[HideInInspector]
	public TriggerZone MainCheckPoint;
	private void Awake()
	{
		I = this;
		// Child 0 is the main checkpoint and starts hidden; the later children become waypoints.
		MainCheckPoint = transform.GetChild(0).GetComponent<TriggerZone>();
		MainCheckPoint.gameObject.SetActive(false);
		// One slot fewer than the child count because child 0 is skipped, so a single child gives
		// an empty array.
		Waypoints = new Transform[transform.childCount - 1];
		for (int i = 1; i < transform.childCount; i++)
		{
			Waypoints[i - 1] = transform.GetChild(i);
		}
	}

	public void ActiveMainCheckPoint()
	{
		MainCheckPoint.gameObject.SetActive(true);
		// Showing the checkpoint and adding it to the arrow go together, and
		// InActiveMainCheckPoint undoes both.
		CheckPointArrow.Instance.AddTarget(MainCheckPoint.gameObject.transform);
	}

	public void InActiveMainCheckPoint()
	{
		MainCheckPoint.gameObject.SetActive(false);
		CheckPointArrow.Instance.Remove(MainCheckPoint.gameObject.transform);
	}

	public Transform GetWaypoint()
	{
		if (Waypoints != null && Waypoints.Length > 0)
		{
			// The integer Random.Range leaves out its upper bound, so 4 waypoints give an index
			// from 0 to 3.
			return Waypoints[Random.Range(0, Waypoints.Length)];
		}
		return null;
	}
}
