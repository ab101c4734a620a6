using UnityEngine;

public enum MovementType
{
    Idle,
    Walk,
    Run
}

/// <summary>
/// How a character moves now.
/// </summary>
public class MoveInfo
{
    public MovementType TypeMove;
}

public class MoveControl
{
    public MoveInfo Info = new MoveInfo();
}

/// <summary>
/// The parts of a character, fetched once. A hit by a car goes to CollisionManager.
/// </summary>
public class CharacterInfo : MonoBehaviour
{
    [HideInInspector] public GameObject GO;
    [HideInInspector] public Healther LifeControl;
    [HideInInspector] public CharacterAnimation Character;
    public MoveControl MoveControl = new MoveControl();

    void Awake()
    {
        GO = gameObject;
        LifeControl = GetComponent<Healther>();
        Character = GetComponent<CharacterAnimation>();
    }

    void OnCollisionEnter(Collision coll)
    {
        CollisionManager.CollisionEnterCharacter(this, coll);
    }
}
