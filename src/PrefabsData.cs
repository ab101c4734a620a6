using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs the scene holds, found by name.
/// </summary>
public class PrefabsData : MonoBehaviour
{
    private static PrefabsData instance;

    public List<GameObject> Prefabs = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public static GameObject Get(string name)
    {
        return instance.Prefabs.Find(prefab => prefab.name == name);
    }
}
