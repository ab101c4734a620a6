using UnityEngine;

/// <summary>
/// Walks a character from point to point through its WalkerAI.
/// </summary>
public class WalkerController : MonoBehaviour
{
    [HideInInspector] public WalkerAI AI;

    /// <summary>
    /// How far the next point or a retreat lies.
    /// </summary>
    public float WalkRadius = 10f;

    protected virtual void Awake()
    {
        AI = GetComponent<WalkerAI>();
    }

    protected virtual void OnEnable()
    {
        AI.enabled = true;
    }

    protected virtual void OnDisable()
    {
        AI.Stop();
    }

    /// <summary>
    /// Runs to the point WalkRadius away from danger, straight on from it.
    /// </summary>
    public void Retreat(Vector3 from)
    {
        var position = transform.position;
        var away = position - from;
        away.y = 0;
        AI.SetTarget(position + away.normalized * WalkRadius);
        AI.Move();
    }

    /// <summary>
    /// Walks to a random point within WalkRadius.
    /// </summary>
    public void GoNext()
    {
        AI.SetTarget(transform.position + new Vector3(Random.Range(-WalkRadius, WalkRadius), 0, Random.Range(-WalkRadius, WalkRadius)));
        AI.Move();
    }
}
