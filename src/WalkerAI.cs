/*
 * Drives a walker's NavMeshAgent. SetTarget only stores a point, Move later unpauses the agent and
 * sends it there, and Stop pauses it in place.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moves a walker with its NavMeshAgent.
/// </summary>
public class WalkerAI : MonoBehaviour
{
    [HideInInspector] public NavMeshAgent Agent;
    [HideInInspector] public MovementType TypeMove;

    private Vector3 target;

    void Awake()
    {
        Agent = GetComponent<NavMeshAgent>();
    }

    public void SetTarget(Vector3 point)
    {
        target = point;
    }

    public void Move()
    {
        Agent.isStopped = false;
        // Without an earlier SetTarget, the target is the default zero vector.
        Agent.SetDestination(target);
    }

    public void Stop()
    {
        Agent.isStopped = true;
    }

    public void LookAtTarget(Transform targetTransform)
    {
        transform.LookAt(targetTransform);
    }
}
