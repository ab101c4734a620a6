using UnityEngine;

/// <summary>
/// Marks a zone, such as the main checkpoint, that the player drives into.
/// </summary>
public class TriggerZone : MonoBehaviour
{
}
