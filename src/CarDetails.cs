using UnityEngine;

public class CarDetails : MonoBehaviour
{
    public Renderer Body;
    public Color[] Colors;

    /// <summary>
    /// Paints the body one of Colors.
    /// </summary>
    public void ChangeRandomColor()
    {
        Body.material.color = Colors[Random.Range(0, Colors.Length)];
    }
}
