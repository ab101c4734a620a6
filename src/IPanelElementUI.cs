using UnityEngine;

/// <summary>
/// Base of the UI panels' parts.
/// </summary>
public class IPanelElementUI : MonoBehaviour
{
}
