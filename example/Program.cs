// The start: does the engine's part for the scripts in src/. It builds one scene in code, as the
// engine would load it, and runs its frames on the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using OptimizeOnDistance;
using SOLTAZO;
using TrafficLightSpace;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Keeps the built scene's key objects in static fields so Main can read them after Build. Build
/// clears Pedestrians itself; the other fields are just overwritten.
/// </summary>
public static class ExampleScene
{
    public static TSMainManager Manager;
    public static TrafficLightInfo Light;
    public static GameObject Player;
    public static TSTrafficSpawner Spawner;
    public static List<PedestrianController> Pedestrians = new List<PedestrianController>();

    /// <summary>
    /// A lane of count points from start, step apart.
    /// </summary>
    public static TSLaneInfo Lane(Vector3 start, Vector3 step, int count)
    {
        var points = new TSPoints[count];
        for (int i = 0; i < count; i++)
        {
            // Each point stores the gap to the next one, and the last point gets 0. With step
            // (4,0,0) and count 201, the points run from x -400 to x 400, 4 apart.
            points[i] = new TSPoints { point = start + step * i, distanceToNextPoint = i < count - 1 ? step.magnitude : 0 };
        }
        // totalDistance is the step length times the count - 1 gaps, so 4 × 200 = 800 for this
        // scene's lanes.
        return new TSLaneInfo { points = points, totalDistance = step.magnitude * (count - 1) };
    }

    /// <summary>
    /// An inactive object, so that its scripts wake only once it is set up, as a loaded scene's do.
    /// </summary>
    public static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Puts a box collider on the object, sized around center, which is an offset from the object's
    /// position. Physics.Raycast tests against these boxes.
    /// </summary>
    public static Collider Box(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<Collider>();
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>
    /// A character's parts, health first: the player and the pedestrians share them.
    /// </summary>
    public static GameObject Character(string name, Vector3 position, bool isWoman)
    {
        var go = Make(name, position);
        Box(go, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
        go.AddComponent<Animator>();
        go.AddComponent<Healther>().isWoman = isWoman;
        go.AddComponent<CharacterAnimation>();
        go.AddComponent<CharacterInfo>();
        return go;
    }

    public static void Build()
    {
        // Empties the engine's objects so Build can run again. TSTrafficLight.list and Pedestrians
        // are static and belong to no object, so they are reset by hand.
        Engine.Clear();
        TSTrafficLight.list = null;
        Pedestrians.Clear();

        // The ground is 1 unit thick and centred at y -0.5, so its top face is at y 0, where
        // everything stands. It has no scripts, so it is activated at once.
        Box(Make("Ground", Vector3.zero), new Vector3(0, -0.5f, 0), new Vector3(2000, 1, 2000)).gameObject.SetActive(true);

        // Two opposite lanes along x; the east lane turns into the west one through a connector.
        var managerGO = Make("Manager", Vector3.zero);
        Manager = managerGO.AddComponent<TSMainManager>();
        var east = Lane(new Vector3(-400, 0, 2), new Vector3(4, 0, 0), 201);
        var west = Lane(new Vector3(400, 0, -2), new Vector3(-4, 0, 0), 201);
        // The connector's three points are (400,0,2), (400,0,0) and (400,0,-2): they run from the
        // east lane's last point to the west lane's first.
        east.connectors = new[] { new TSLaneConnector { points = Lane(new Vector3(400, 0, 2), new Vector3(0, 0, -2), 3).points } };
        Manager.lanes = new[] { east, west };

        // The car and pickup templates sit under this holder, which is never activated. Each
        // template is set active itself, so copies made from it start active.
        var prefabs = Make("Prefabs", Vector3.zero);
        var data = managerGO.AddComponent<PrefabsData>();
        foreach (var name in new[] { "Sedan", "Taxi" })
        {
            var car = Make(name, Vector3.zero, prefabs.transform);
            car.SetActive(true);
            Box(car, new Vector3(0, 0.75f, 0), new Vector3(2, 1.5f, 4.5f));
            car.AddComponent<Rigidbody>();
            var details = car.AddComponent<CarDetails>();
            details.Body = car.AddComponent<Renderer>();
            details.Colors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 1) };
            car.AddComponent<TSTrafficAI>();
            car.AddComponent<TSNavigation>();
            car.AddComponent<CarController>();
            car.AddComponent<Healther>();
            car.AddComponent<CarInfo>();
            // The names Sedan and Taxi match PrefabName in StaticCarData, which is how
            // PrefabsData.Get finds them.
            data.Prefabs.Add(car);
        }
        var pistol = Make("PistolCash", Vector3.zero, prefabs.transform);
        pistol.AddComponent<WeaponCash>();
        var money = Make("Money", Vector3.zero, prefabs.transform);
        money.AddComponent<MoneyCash>();
        pistol.SetActive(true);
        money.SetActive(true);
        data.Prefabs.Add(pistol);
        data.Prefabs.Add(money);
        // The manager object is activated only now, so TSMainManager and PrefabsData wake with the
        // lanes and the prefab list already set.
        managerGO.SetActive(true);

        var lightGO = Make("TrafficLight", new Vector3(0, 0, 4));
        lightGO.AddComponent<Renderer>();
        var light = lightGO.AddComponent<TSTrafficLight>();
        light.manager = Manager;
        // Light and light.info are the same object, so Main reads the light's current colour
        // straight from it.
        Light = light.info = new TrafficLightInfo { yellowLightsStopTraffic = true };
        // The three phases last 4 + 1 + 4 = 9 seconds in all.
        light.lights = new List<TSLight>
        {
            new TSLight { lightType = TrafficLightType.Green, lightTime = 4 },
            new TSLight { lightType = TrafficLightType.Yellow, lightTime = 1 },
            new TSLight { lightType = TrafficLightType.Red, lightTime = 4 }
        };
        // Point 100 of lane 0 lies at x -400 + 4 × 100 = 0, under the light at (0,0,4). The second
        // entry is point 1 of lane 0's connector 0, at (400,0,0), the middle of the turn.
        // TSPointReference.Init resolves these indices to the points.
        light.pointsNormalLight = new List<TSPointReference>
        {
            new TSPointReference { lane = 0, point = 100 },
            new TSPointReference { lane = 0, point = 1, isConnector = 0 }
        };
        lightGO.SetActive(true);
        // This object is made with new GameObject rather than Make, so it is active from the
        // start, after the light above is already awake.
        new GameObject("TrafficLightController").AddComponent<TSTrafficLightController>();

        // These scripts set their singletons in Awake; among them is PoliceController.Instance,
        // which Main prints.
        var systems = Make("Systems", Vector3.zero);
        systems.AddComponent<ShootsController>();
        systems.AddComponent<PoliceController>();
        systems.AddComponent<PlayerCrosshair>();
        systems.AddComponent<SOLTAZOTimeController>();
        systems.AddComponent<GameController>();
        systems.SetActive(true);

        // The player starts at x -300 on z 0, between the east lane at z 2 and the west lane at z
        // -2.
        Player = Character("Player", new Vector3(-300, 0, 0), false);
        Player.AddComponent<Player>();
        Player.AddComponent<PlayerController>();
        // The spawner sits on the player and gets the manager before the player wakes.
        Spawner = Player.AddComponent<TSTrafficSpawner>();
        Spawner.manager = Manager;
        Spawner.SpawnTime = 2;
        Player.SetActive(true);

        // Three pedestrians stand at x -290, -280 and -270 on z 8, 6 units beyond the east lane.
        // Pedestrians 0 and 2 are women.
        for (int i = 0; i < 3; i++)
        {
            var go = Character("Pedestrian " + i, new Vector3(-290 + 10 * i, 0, 8), i % 2 == 0);
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<WalkerAI>();
            go.AddComponent<Damager>();
            // Body is child 0 and Blood is child 1. Only Body is activated below, so the blood
            // object stays inactive while its ParticleSystem is handed to the controller.
            Make("Body", go.transform.position, go.transform).AddComponent<SkinnedMeshRenderer>();
            var blood = Make("Blood", go.transform.position, go.transform);
            var pedestrian = go.AddComponent<PedestrianController>();
            pedestrian.Blood = blood.AddComponent<ParticleSystem>();
            go.SetActive(true);
            go.transform.GetChild(0).gameObject.SetActive(true);
            Pedestrians.Add(pedestrian);
        }
    }

    public static void Main(string[] args)
    {
        // The run length in seconds comes from the first argument, 20 if there is none. int.Parse
        // throws on text that is not a whole number.
        var seconds = args.Length > 0 ? int.Parse(args[0]) : 20;
        Build();
        for (int second = 1; second <= seconds; second++)
        {
            // 50 frames of 0.02 seconds make one second of game time.
            for (int frame = 0; frame < 50; frame++)
            {
                // The player walks 0.16 × 50 = 8 units a second east, so over the default 20
                // seconds it goes from x -300 to x -140.
                Player.transform.position += new Vector3(0.16f, 0, 0);
                Engine.Frame(0.02f);
            }
            // AllCars holds hidden cars as well as shown ones; the inactive rest is printed as
            // pooled.
            var active = Spawner.AllCars.Count(car => car.GO.activeSelf);
            Console.WriteLine($"{second,3}s player {Player.transform.position}: cars active {active}, pooled {Spawner.AllCars.Count - active}; light {Light.CurLightType}; stars {PoliceController.Instance.Stars}");
            // Skips pedestrians that compare equal to null, such as destroyed ones.
            foreach (var p in Pedestrians.Where(p => p != null))
            {
                Console.WriteLine($"     {p.gameObject.name} -> {p.AI.Agent.destination}, Walking {p.GetComponent<Animator>().GetFloat("Walking"):F1}");
            }
        }
    }
}
