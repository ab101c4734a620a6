using System;
using UnityEngine;

/// <summary>
/// A tab: clicking opens its panel and tells ButtonPressed.
/// </summary>
public class TabButton : MonoBehaviour
{
    public GameObject Panel;

    public event Action<TabButton> ButtonPressed;

    public void OnClick()
    {
        Panel.SetActive(true);
        if (ButtonPressed != null)
        {
            ButtonPressed(this);
        }
    }

    public void ClosePanel()
    {
        Panel.SetActive(false);
    }
}
