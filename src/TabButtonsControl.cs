/*
 * Lets only one tab panel stay open: each button's ButtonPressed event runs CheckPanels, which
 * closes every other button's panel and shows Back unless the first tab was pressed. OnEnable
 * reopens the first tab, but only after Awake has counted the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonsControl : IPanelElementUI
{
    [Header("Buttons")]
    public TabButton[] TabButtons;// Different buttons of Tabs
    private TabButton tmpBtn;
    public Image Back;

    int count;

	// Use this for initialization
	void Awake ()
    {
        SubscribeButtons();
	}

    private void OnEnable()
    {
        // Zero before Awake or with no tabs, which keeps TabButtons[0] from being read.
        if (count == 0)
            return;
        TabButtons[0].OnClick();
        Back.enabled = false;
    }


    private void SubscribeButtons()
    {
        count = TabButtons.Length;
        for (int i = 0; i < count; i++)
        {
            TabButtons[i].ButtonPressed += CheckPanels;
        }
    }

    public void OnClickButtonReload()
    {
        GameController.Instance.RESTART();
    }
    

    private void CheckPanels(TabButton sender)
    {
        for (int i = 0; i < count; i++)
        {
            tmpBtn = TabButtons[i];
            if (sender != tmpBtn)
                tmpBtn.ClosePanel();
            else
            {
                Back.enabled = !(i == 0);
            }
        }
    }
}
