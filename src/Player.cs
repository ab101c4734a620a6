/*
 * Publishes the player's CharacterInfo through a static field when the object wakes.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public static CharacterInfo Info;

    void Awake()
    {
        Info = GetComponent<CharacterInfo>();
    }
}
