/*
 * Exercises UI parts one at a time, mostly on an empty scene from Engine.Clear: tab buttons and
 * panels, a task row, the car enter button, a generic item browser, a unique bonus, and waypoints
 * with a checkpoint arrow. Components are wired by hand, and activation or direct calls drive
 * them. The tests check the visible state that follows, such as which panels, images and sprites
 * show and where the arrow faces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    [Fact]
    public void TabsOpenOnePanelAtATimeAndReloadDropsTheScene()
    {
        Engine.Clear();
        var root = ExampleScene.Make("Tabs", Vector3.zero);
        var tabs = Enumerable.Range(0, 3).Select(i => new GameObject("Tab").AddComponent<TabButton>()).ToArray();
        foreach (var tab in tabs) tab.Panel = new GameObject("Panel");
        var control = root.AddComponent<TabButtonsControl>();
        control.TabButtons = tabs;
        control.Back = root.AddComponent<Image>();
        root.SetActive(true);
        // On activation only the first tab's panel is open and Back is hidden. Back shows while
        // any other tab is open.
        Assert.Equal(new[] { true, false, false }, tabs.Select(t => t.Panel.activeSelf));
        Assert.False(control.Back.enabled);

        tabs[2].OnClick();
        Assert.Equal(new[] { false, false, true }, tabs.Select(t => t.Panel.activeSelf));
        Assert.True(control.Back.enabled);
        tabs[0].OnClick();
        Assert.False(control.Back.enabled);

        // With a GameController present, reloading removes the tab root.
        new GameObject("Game").AddComponent<GameController>();
        control.OnClickButtonReload();
        Assert.True(root == null);
    }

    [Fact]
    public void ATaskRowShowsItsModelAndMovesEvenBeforeAwake()
    {
        Engine.Clear();
        var go = ExampleScene.Make("Task", Vector3.zero);
        var view = go.AddComponent<TasksView>();
        var rect = go.AddComponent<RectTransform>();
        view.DescriptionText = go.AddComponent<Text>();
        view.CompleteImage = new GameObject("Done").AddComponent<Image>();
        // The float overload replaces only x, so (3,4) followed by 7 gives (7,4).
        view.SetPosition(new Vector2(3, 4));
        view.SetPosition(7f);
        Assert.Equal(new Vector2(7, 4), rect.anchoredPosition);

        // A complete task shows the done image and grey text. An incomplete one hides the image
        // and uses black text.
        view.SetModel(new TasksModel { Description = "Reach the port", isComplete = true });
        Assert.Equal("Reach the port", view.DescriptionText.text);
        Assert.True(view.CompleteImage.gameObject.activeSelf);
        Assert.Equal(Color.gray, view.DescriptionText.color);
        view.SetModel(new TasksModel { isComplete = false });
        Assert.False(view.CompleteImage.gameObject.activeSelf);
        Assert.Equal(Color.black, view.DescriptionText.color);
    }

    [Fact]
    public void TheEnterCarButtonShowsOutOrInAndHides()
    {
        Engine.Clear();
        var go = new GameObject("Enter");
        var image = go.AddComponent<Image>();
        var button = go.AddComponent<CarEnterButton>();
        button.InCar = new Sprite();
        button.OutCar = new Sprite();
        button.SetSprite(true);
        Assert.Same(button.OutCar, image.sprite);
        button.SetSprite(false);
        Assert.Same(button.InCar, image.sprite);
        button.Active(false);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void TheItemBrowserSelectsWrapsAndReportsEmptyCategories()
    {
        // Category 1 holds three items and category 2 none. Before any category is chosen, the
        // count is -1.
        var browser = new Controller<string>
        {
            ItemsList = new Dictionary<int, List<string>> { { 1, new List<string> { "a", "b", "c" } }, { 2, new List<string>() } }
        };
        var shown = "";
        int empty = 0, disabled = 0;
        browser.SetCurrentItemEvent += item => shown += item;
        browser.SetEmptyCategoryEvent += () => empty++;
        browser.DisableControllerAction += () => disabled++;
        Assert.Equal(-1, browser.GetItemsCount());

        // Choosing the category shows a. PrevItem wraps to c, then NextItem wraps to a and steps
        // to b, which gives "acab".
        browser.SetCategory(1);
        browser.PrevItem();
        browser.NextItem();
        browser.NextItem();
        Assert.Equal("acab", shown);
        Assert.Equal(3, browser.GetItemsCount());

        // Unknown category 9 gives -1 and empty category 2 gives 0, and both raise the empty
        // event.
        browser.SetCategory(9);
        Assert.Equal(-1, browser.GetItemsCount());
        browser.SetCategory(2);
        Assert.Equal(0, browser.GetItemsCount());
        Assert.Equal(2, empty);
        browser.Disable();
        Assert.Equal(1, disabled);

        // A browser with no item list raises no empty event.
        var none = new Controller<string>();
        none.SetEmptyCategoryEvent += () => empty++;
        none.SetCategory(1);
        Assert.Equal(2, empty);
    }

    [Fact]
    public void AUniqueBonusEndsByTimeAndSkipsANullCallback()
    {
        BonusType? ended = null;
        // EndBonusActivate reports BonusType.ByTime and still runs when the callback is null.
        new UniqueBonus(null, type => ended = type).EndBonusActivate();
        Assert.Equal(BonusType.ByTime, ended);
        new UniqueBonus(null, null).EndBonusActivate();
    }

    /// <summary>
    /// Builds a root of active child points, the first one carrying a TriggerZone, and then
    /// activates the root.
    /// </summary>
    static WaypointsCars Waypoints(params Vector3[] children)
    {
        var root = ExampleScene.Make("Waypoints", Vector3.zero);
        foreach (var position in children)
            ExampleScene.Make("Point", position, root.transform).SetActive(true);
        root.transform.GetChild(0).gameObject.AddComponent<TriggerZone>();
        var waypoints = root.AddComponent<WaypointsCars>();
        root.SetActive(true);
        return waypoints;
    }

    [Fact]
    public void WaypointsHideTheCheckpointAndTheArrowPointsAtTheNearestTarget()
    {
        Engine.Clear();
        var arrow = new GameObject("Arrow").AddComponent<CheckPointArrow>();
        var far = new GameObject("Far").transform;
        far.position = new Vector3(0, 0, -100);
        arrow.AddTarget(far);
        // The child at (0,0,50) starts hidden. GetWaypoint returns one of the other two points.
        var waypoints = Waypoints(new Vector3(0, 0, 50), new Vector3(10, 0, 0), new Vector3(20, 0, 0));
        var checkpoint = waypoints.MainCheckPoint.gameObject;
        Assert.False(checkpoint.activeSelf);
        Assert.Contains(waypoints.GetWaypoint().position.x, new[] { 10f, 20f });

        // While the checkpoint shows, the arrow faces +z toward it rather than the target at z
        // -100. Once it is hidden, the arrow turns to that target.
        waypoints.ActiveMainCheckPoint();
        Engine.Frame();
        Assert.True(checkpoint.activeSelf);
        Host.Near(Vector3.forward, arrow.transform.rotation * Vector3.forward);
        waypoints.InActiveMainCheckPoint();
        Engine.Frame();
        Host.Near(new Vector3(0, 0, -1), arrow.transform.rotation * Vector3.forward);

        // With only the checkpoint child, there is no waypoint to return.
        Assert.Null(Waypoints(Vector3.zero).GetWaypoint());
    }
}
