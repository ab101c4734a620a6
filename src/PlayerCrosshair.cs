using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the meshes the player's crosshair can aim at.
/// </summary>
public class PlayerCrosshair : MonoBehaviour
{
    public static PlayerCrosshair Instance;

    public List<SkinnedMeshRenderer> Meshes = new List<SkinnedMeshRenderer>();

    void Awake()
    {
        Instance = this;
    }

    public void AddMeshToList(SkinnedMeshRenderer mesh)
    {
        Meshes.Add(mesh);
    }
}
