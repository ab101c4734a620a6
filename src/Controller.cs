/*
 * Keeps item lists grouped by integer category and steps through the selected list with
 * wrap-around. SetCategory picks a category, or -1 when the key is missing; OnChange then resets
 * the index and either publishes the first item through SetCurrentItemEvent or raises
 * SetEmptyCategoryEvent. ItemsList must be filled before SetCategory has any effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Controller<T> : IController
{
    public event UnityAction DisableControllerAction;
    public event UnityAction<T> SetCurrentItemEvent;
    public event UnityAction SetEmptyCategoryEvent;

    public Dictionary<int, List<T>> ItemsList;
    public Dictionary<int, CategoryData> CategoriesInfo;

    /// <summary>
    /// -1 marks no valid category, so calling Init before any SetCategory leaves Items null.
    /// </summary>
    private int categoryID = -1;

    public T Current;

    public List<T> Items;
    int cur = 0;

    public void Init()
    {
        OnChange();
    }

    private void OnChange()
    {
        cur = 0;

        if (categoryID != -1)
        {
            Items = ItemsList[categoryID];

            if (Items.Count > 0)
            {
                SetCurrent();
            }
            else if (SetEmptyCategoryEvent != null)
            {
                SetEmptyCategoryEvent();
            }
        }
        else
        {
            Items = null;

            if (SetEmptyCategoryEvent != null)
            {
                SetEmptyCategoryEvent();
            }
        }
    }

    public void NextItem()
    {
        cur++;

        // Wraps forward: with 3 items, cur goes from 2 to 3 and then back to 0. This needs a
        // non-empty Items.
        if (cur >= Items.Count)
        {
            cur = 0;
        }

        SetCurrent();
    }

    public void PrevItem()
    {
        cur--;

        if (cur < 0)
        {
            // Wraps backward: from 0, cur becomes Count - 1.
            cur = Items.Count - 1;
        }

        SetCurrent();
    }

    private void SetCurrent()
    {
        Current = Items[cur];

        if (SetCurrentItemEvent != null)
        {
            SetCurrentItemEvent(Current);
        }
    }

    public T GetCurrent() 
    {
        if (Current == null) {
            Current = Items[cur];
        }
        return Current;
    }

    public Dictionary<int, CategoryData> GetCategoriesInfo()
    {
        return CategoriesInfo;
    }

    public int GetItemsCount()
    {
        // -1 separates "no category" from an empty category, which gives 0.
        return Items != null
            ? Items.Count
            : -1;
    }

    public void SetCategory(int newCategoryID = 0)
    {
        if (ItemsList != null)
        {
            categoryID = ItemsList.ContainsKey(newCategoryID)
                ? newCategoryID
                : -1;

            OnChange();
        }
    }

    public void Disable()
    {
        if (DisableControllerAction != null)
        {
            DisableControllerAction();
        }
    }
}
