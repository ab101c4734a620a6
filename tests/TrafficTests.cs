/*
 * Covers the traffic system of the example scene. TSMainManager holds lanes of points.
 * TSTrafficSpawner fills a pool of cars of the default types and places them on free lane points
 * near the player, reserving points and raising the lane occupation. Cars that get too far away go
 * back to the pool. A lane's totalOcupation must be 7/800 per car on it, before and after
 * despawning. A second manager or spawner loses its component to the existing one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    [Fact]
    public void SpawnPlacesPooledCarsOnFreePointsAroundTheSpawner()
    {
        ExampleScene.Build();
        Engine.Frame();

        var cars = Host.ActiveCars;
        Assert.NotEmpty(cars);
        foreach (var car in cars)
        {
            // Each car holds exactly two points under its own ID. The first lies 30 to 40 units
            // from the player, and the second lies in the direction the car faces.
            var held = car.Navigation.lanes.SelectMany(l => l.points).Where(p => p.reservationID == car.Navigation.myID).ToList();
            Assert.Equal(2, held.Count);
            Assert.InRange((held[0].point - ExampleScene.Player.transform.position).magnitude, 30f, 40f);
            Host.Near((held[1].point - held[0].point).normalized, car.TF.rotation * Vector3.forward);
            // The body colour comes from the car's colour list, and the controller reports the car
            // as riding.
            Assert.Contains(car.Details.Body.material.color, car.Details.Colors);
            Assert.True(car.Controller.IsCarRiding());
        }
        var lanes = ExampleScene.Manager.lanes;
        for (int i = 0; i < lanes.Length; i++)
            Assert.Equal(cars.Count(c => c.Navigation.currentLane == i) * 7f / 800f, lanes[i].totalOcupation, 1e-5);
    }

    [Fact]
    public void ManagerCountsLanesAndADuplicateRemovesOnlyItsComponent()
    {
        ExampleScene.Build();
        // The scene has two lanes, and the second has 201 points.
        Assert.Equal(2, ExampleScene.Manager.CountLanes);
        Assert.Equal(201, ExampleScene.Manager.lanes[1].CountPoints);

        var go = ExampleScene.Make("Second manager", Vector3.zero);
        var second = go.AddComponent<TSMainManager>();
        // Activating a second manager logs a message naming TSMainManager. The first stays the
        // instance, and the new component is destroyed while its GameObject lives on.
        var log = Host.Log(() => { go.SetActive(true); Engine.Frame(); });
        Assert.Contains("TSMainManager", log);
        Assert.Same(ExampleScene.Manager, TSMainManager.Instance);
        Assert.True(second == null);
        Assert.False(go == null);
    }

    [Fact]
    public void InitSplitsThePoolEvenlyAndASecondSpawnerIsRemoved()
    {
        ExampleScene.Build();
        // Five cars from two default types split 2 and 3 either way. The extra spawner is
        // destroyed and the first stays TSTrafficSpawner.I.
        ExampleScene.Spawner.MaxObjects = 5;
        var second = new GameObject("Second spawner").AddComponent<TSTrafficSpawner>();
        Engine.Frame();

        var names = ExampleScene.Spawner.AllCars.Select(c => c.GO.name).ToList();
        Assert.Equal(5, names.Count);
        Assert.InRange(names.Count(n => n == "Sedan(Clone)"), 2, 3);
        Assert.InRange(names.Count(n => n == "Taxi(Clone)"), 2, 3);
        Assert.True(second == null);
        Assert.Same(ExampleScene.Spawner, TSTrafficSpawner.I);
    }

    [Fact]
    public void WithoutDefaultTrafficTypesTheSpawnerLogsAndStops()
    {
        ExampleScene.Build();
        // StaticCarData is shared, so its flags are saved here and restored in finally for other
        // tests.
        var used = StaticCarData.Cars.Select(c => c.UsedInDefaultTraffic).ToArray();
        try
        {
            foreach (var car in StaticCarData.Cars) car.UsedInDefaultTraffic = false;
            // With no type in default traffic, the spawner logs, disables itself and pools
            // nothing.
            Assert.Contains("CountCars is null", Host.Log(() => Engine.Frame()));
            Assert.False(ExampleScene.Spawner.enabled);
            Assert.Empty(ExampleScene.Spawner.AllCars);
        }
        finally
        {
            for (int i = 0; i < used.Length; i++) StaticCarData.Cars[i].UsedInDefaultTraffic = used[i];
        }
    }

    [Fact]
    public void ShortAndFullLanesGetNoCars()
    {
        ExampleScene.Build();
        var manager = ExampleScene.Manager;
        // Lane 0 is marked full and a three-point lane is placed at index 1. Only the untouched
        // lane, now at index 2, may get cars.
        manager.lanes[0].totalOcupation = 2;
        var shortLane = ExampleScene.Lane(new Vector3(-336, 0, 10), new Vector3(4, 0, 0), 3);
        shortLane.CountPoints = 3;
        manager.lanes = new[] { manager.lanes[0], shortLane, manager.lanes[1] };
        manager.CountLanes = 3;
        Engine.Frame();

        Assert.NotEmpty(Host.ActiveCars);
        Assert.All(Host.ActiveCars, car => Assert.Equal(2, car.Navigation.currentLane));
    }

    [Fact]
    public void CarsBeyondTheDespawnRadiusGoBackToThePoolUnlessForced()
    {
        ExampleScene.Build();
        Engine.Frame();
        ExampleScene.Spawner.IsSpawningOnDistance = false;
        var cars = Host.ActiveCars;
        var player = ExampleScene.Player.transform.position;
        // Car 0 at 90 units stays and car 1 at 96 is pooled and loses its reservations, so the
        // despawn radius lies between them. Car 2 at 200 stays because forcedRespawn is set.
        cars[0].TF.position = player + new Vector3(90, 0, 0);
        cars[1].TF.position = player + new Vector3(96, 0, 0);
        cars[2].TF.position = player + new Vector3(200, 0, 0);
        cars[2].AI.forcedRespawn = true;
        Host.Frames(1.1f);

        Assert.True(cars[0].GO.activeSelf);
        Assert.False(cars[1].GO.activeSelf);
        Assert.True(cars[2].GO.activeSelf);
        var lanes = ExampleScene.Manager.lanes;
        Assert.DoesNotContain(lanes.SelectMany(l => l.points), p => p.reservationID == cars[1].Navigation.myID);
        var active = Host.ActiveCars;
        for (int i = 0; i < lanes.Length; i++)
            Assert.Equal(active.Count(c => c.Navigation.currentLane == i) * 7f / 800f, lanes[i].totalOcupation, 1e-5);
    }

    [Fact]
    public void ADeadCarIsPooledOnceAndComesBackRepaired()
    {
        ExampleScene.Build();
        ExampleScene.Spawner.MaxObjects = 1;
        Engine.Frame();
        var car = Host.ActiveCars.Single();
        var lane = car.Navigation.lanes[car.Navigation.currentLane];

        // A wrecked car that is despawned once brings its lane occupation to 0. After 2.1 s it is
        // back with full HP.
        car.LifeControl.TakeDamage(500, true, null);
        ExampleScene.Spawner.DespawnCar(car);
        Assert.False(car.GO.activeSelf);
        Assert.Equal(0, lane.totalOcupation, 1e-5);

        Host.Frames(2.1f);
        Assert.True(car.GO.activeSelf);
        Assert.Equal(car.LifeControl.Health, car.LifeControl.HP);
    }

    [Fact]
    public void ActiveAllCarsPoolsAllButForcedUnlessForcedItself()
    {
        ExampleScene.Build();
        Engine.Frame();
        var spawner = ExampleScene.Spawner;
        var forced = Host.ActiveCars[0];
        forced.AI.forcedRespawn = true;

        // (false, false) disables the spawner and pools every car except forced ones. (false,
        // true) also pools forced cars and clears their flag. (true, false) enables the spawner
        // again.
        spawner.ActiveAllCars(false, false);
        Assert.False(spawner.enabled);
        Assert.Equal(new[] { forced }, Host.ActiveCars);

        spawner.ActiveAllCars(false, true);
        Assert.Empty(Host.ActiveCars);
        Assert.False(forced.AI.forcedRespawn);

        spawner.ActiveAllCars(true, false);
        Assert.True(spawner.enabled);
    }
}
