/*
 * Turns this object every frame to face the nearest transform in a list that other code fills
 * through AddTarget and Remove. Update compares squared distances, so no square root is taken.
 * With an empty list the object keeps its last facing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points at the nearest of its targets.
/// </summary>
public class CheckPointArrow : MonoBehaviour
{
    public static CheckPointArrow Instance;

    private readonly List<Transform> targets = new List<Transform>();

    void Awake()
    {
        Instance = this;
    }

    public void AddTarget(Transform target)
    {
        targets.Add(target);
    }

    public void Remove(Transform target)
    {
        targets.Remove(target);
    }

    void Update()
    {
        Transform nearest = null;
        var position = transform.position;
        foreach (var target in targets)
        {
            // Nearest starts as null, so the first target is taken. On a tie the earlier target
            // stays, because the test is strictly less.
            if (nearest == null || (target.position - position).sqrMagnitude < (nearest.position - position).sqrMagnitude)
            {
                nearest = target;
            }
        }

        if (nearest != null)
        {
            transform.LookAt(nearest);
        }
    }
}
