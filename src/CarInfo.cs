using UnityEngine;

/// <summary>
/// The parts of a car, fetched once so that other scripts reach them without lookups.
/// </summary>
public class CarInfo : MonoBehaviour
{
    [HideInInspector] public TSTrafficAI AI;
    [HideInInspector] public TSNavigation Navigation;
    [HideInInspector] public Transform TF;
    [HideInInspector] public GameObject GO;
    [HideInInspector] public Rigidbody RB;
    [HideInInspector] public CarController Controller;
    [HideInInspector] public CarDetails Details;
    [HideInInspector] public Healther LifeControl;

    void Awake()
    {
        AI = GetComponent<TSTrafficAI>();
        Navigation = GetComponent<TSNavigation>();
        TF = transform;
        GO = gameObject;
        RB = GetComponent<Rigidbody>();
        Controller = GetComponent<CarController>();
        Details = GetComponent<CarDetails>();
        LifeControl = GetComponent<Healther>();
    }
}
