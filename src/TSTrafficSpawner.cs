/*
 * Keeps a fixed pool of traffic cars around this object's position. Start builds the whole pool
 * once. Each Update counts down two timers, and both shrink faster when the object moves far in
 * one frame. When the despawn timer runs out, active cars well beyond the despawn radius go back
 * to the pool; when the spawn timer runs out, free lane points inside the spawn ring are collected
 * and pooled cars are placed on random ones. A placed car reserves a run of lane points long
 * enough for its body, and returning a car releases those reservations.
 */
using System.Collections.Generic;
using TrafficLightSpace;
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
    /// <summary>
    /// One spawn candidate: lane and point indices plus the lane and point objects they refer to,
    /// filled in by NewCheckNearLanes and consumed by AddCar.
    /// </summary>
    public struct PointsIndex
    {
        public int lane;
        public int point;
        public TSLaneInfo laneInfo;
        public TSPoints pointInfo;
    }

    #region Const

    /// <summary>
    /// Applied to the squared despawn radius, so cars are returned only past about 1.095 times
    /// RadiusDespawn; with the default 85 the squared limit is 8670, roughly 93 units.
    /// </summary>
    public const float IncreaseDespawn = 1.2f;

    #endregion

    #region Field

    public TSMainManager manager;

    /// <summary>
    /// Set in Awake; a second spawner destroys its own component and leaves this reference
    /// unchanged.
    /// </summary>
    public static TSTrafficSpawner I;

    TSTrafficAI AI;
    TSNavigation nav;

    int countTypeCars;
    float spawnTimer;
    /// <summary>
    /// spawnTimer starts at 0, and 0 times any weight stays at or below zero, so the first Update
    /// always reaches the spawn branch.
    /// </summary>
    float despawnTimer = 1f;

    /// <summary>
    /// Upper bound on active cars and also the exact pool size Init builds.
    /// </summary>
    public int MaxObjects = 10;
    public float MinRadiusSpawn = 30f;
    public float MaxRadiusSpawn = 40f;
    public float RadiusDespawn = 85f;
    /// <summary>
    /// DespawnTime and SpawnTime are reloaded into their timers each time a timer expires.
    /// </summary>
    public float DespawnTime = 1f;
    public float SpawnTime = 10f;

    public bool IsSpawningOnDistance = true;
    public bool IsDespawningOnDistance = true;
    public bool IsMultiTimer = true;

    public float respawnUpSideDownTime = 2f;

    /// <summary>
    /// Squared radii are cached once in Init so distance tests avoid square roots; later changes to
    /// the radius fields do not reach them.
    /// </summary>
    float sqrLowDist;
    float sqrHighDist;
    float sqrDespawnDist;

    /// <summary>
    /// Turns the squared distance moved in one frame into the timer weight in Update.
    /// </summary>
    float invSqrDespawnDist;

    float increaseSqrDespawnDist;

    /// <summary>
    /// Number of usable entries in possiblePoints; AddCar picks within this range and Update zeroes
    /// it after each spawn pass.
    /// </summary>
    private int countPossiblePoints;

    private readonly List<PointsIndex> possiblePoints = new List<PointsIndex>();
    private int OptimizeCountPossiblePoints = 20;
    private int countActiveObjs;
    private int countDeactiveObjs;

    /// <summary>
    /// Each pooled car sits in exactly one of these two lists; Update, DespawnCar and ActiveAllCars
    /// move cars between them.
    /// </summary>
    private List<CarInfo> ActiveObjs = new List<CarInfo>();
    private List<CarInfo> DeactiveObjs = new List<CarInfo>();

    [HideInInspector] public List<CarInfo> AllCars = new List<CarInfo>();

    /// <summary>
    /// Scratch values shared by the loops in Update and ActiveAllCars; they carry nothing between
    /// calls.
    /// </summary>
    CarInfo t_obj;
    Vector3 tmpV3;

    /// <summary>
    /// prevTargPos is the zero vector before the first Update, so the first frame measures movement
    /// from the world origin.
    /// </summary>
    Vector3 prevTargPos;
    Vector3 targetPos;

    PointsIndex pp;
    private Transform thisTrans;

    private TSLaneInfo.VehicleType vehicleType;

    #endregion

    /// <summary>
    /// Places a pooled car on a random candidate point. It returns false without changing the car
    /// or the candidate list when there are no candidates, the lane ends before the car fits, or a
    /// point in the needed run is reserved. On success it positions the car, resets its navigation
    /// and AI to that lane, reserves the run under the car's navigation ID and drops the used
    /// candidate.
    /// </summary>
    private bool AddCar(CarInfo car)
    {
        if (countPossiblePoints == 0)
        {
            return false;
        }

        var num = UnityEngine.Random.Range(0, countPossiblePoints);

        pp = possiblePoints[num];

        var i = pp.point;
        var laneIndex = pp.lane;
        var currentLane = pp.laneInfo;

        // Starting length for the walk: zero at point 0, otherwise the previous segment's length
        // minus this point's segment length.
        var dist = i > 0 ? currentLane.points[i - 1].distanceToNextPoint - currentLane.points[i].distanceToNextPoint : 0;
        var count = 0;

        AI = car.AI;
        nav = car.Navigation;

        var depth = AI.carDepth;

        TSPoints pointx;

        // Adds segment lengths from point i until they cover carDepth. Example: depth 4.5 with
        // 2-unit segments from a start of 0 gives 2, 4, 6, so count ends at 3 and points i to i+3
        // are reserved.
        while (dist < depth)
        {
            // Checked before each step, so after the loop i + count never passes the lane's last
            // index and the reads below stay in range.
            if (i + count >= currentLane.CountPoints - 1)
            {
                return false;
            }

            pointx = currentLane.points[i + count];
            if (pointx.reservationID != 0)
            {
                return false;
            }

            dist += pointx.distanceToNextPoint;
            count++;
        }

        // The last point reserved below lies past the run, so it has to be free as well.
        if (currentLane.points[i + count].reservationID != 0)
        {
            return false;
        }

        // The heading comes from the middle segment of the run; count / 2 is integer division, so
        // count 3 uses the segment from point i+1 to i+2.
        var angle = Quaternion.LookRotation(currentLane.points[i + (count / 2) + 1].point - currentLane.points[i + (count / 2)].point);

        AI.Rigid.velocity = TransEx.V3Zero;
        AI.Rigid.angularVelocity = TransEx.V3Zero;

        // Placed at the middle point, lowered 0.1 and pulled back one unit along the heading;
        // velocities are zeroed first so no motion from the car's last use carries over.
        car.TF.position = manager.lanes[laneIndex].points[i + count / 2].point - TransEx.V3Up * 0.1f - angle * TransEx.V3Forward;

        car.TF.rotation = angle;

        AI.enabled = true;
        nav.enabled = true;

        car.Controller.repairNow = true;
        car.Controller.reverseGear = false;
        // Inclusive bound: count + 1 points, i through i + count, are reserved and queued in path
        // order.
        for (var x = 0; x <= count; ++x)
        {
            pointx = currentLane.points[i + x];
            pointx.reservationID = nav.myID;

            nav.reservedPoints.Enqueue(new TSNavigation.TSReservedPoints
            {
                point = pointx,
                connector = null
            });
        }


        // The navigation target is the end of the reserved run, while the car-side index starts at
        // its first point.
        nav.currentWaypoint = i + count;
        nav.currentLane = laneIndex;
        nav.currentWaypointOnCar = i;
        nav.previousWaypointSteer = i;

        nav.waypoints = currentLane.points;
        nav.lastWaypoints = nav.waypoints;

        nav.currentMaxSpeed = manager.lanes[laneIndex].maxSpeed;

        AI.brakeSpeeds.Clear();
        AI.currentConnector = null;

        AI.lane = 0;

        AI.previousWaypointCurve = i + count;
        AI.currenPoint = nav.lastWaypoints[AI.previousWaypointCurve];
        AI.nextPathIndex = 0;
        AI.segDistance = 0;

        nav.SetDefault();
        var lane = nav.lanes[nav.currentLane];
        var tD = nav.lanes[nav.currentLane].totalDistance;
        // Adds the car's depth plus 3 as a fraction of lane length; depth 4 on a 140-unit lane
        // adds 0.05. NewCheckNearLanes skips a lane once this exceeds its trafficDensity.
        lane.totalOcupation += tD != 0 ? (AI.carDepth + 3) / tD : 0;

        AI.Enable(true);
        car.Details.ChangeRandomColor();

        // Removing the used candidate stops a later car in the same pass from picking it.
        possiblePoints.RemoveAt(num);
        countPossiblePoints--;

        return true;
    }

    public void DespawnCar(GameObject go)
    {
        DespawnCar(go.GetComponent<CarInfo>());
    }

    /// <summary>
    /// Acts only on a currently active car, so repeat calls, including the death event hooked in
    /// CreateCar, do nothing for a pooled car; unlike ActiveAllCars, the GameObject is left active.
    /// </summary>
    public void DespawnCar(CarInfo car)
    {
        if (ActiveObjs.Remove(car))
        {
            car.Navigation.UnreserveAll(true);
            car.AI.Enable(false);
            car.AI.forcedRespawn = false;
            DeactiveObjs.Add(car);
        }
    }

    /// <summary>
    /// Instantiates one pooled car with the manager's lanes and a fresh brake list, turns its AI
    /// off and routes its death event to DespawnCar.
    /// </summary>
    private CarInfo CreateCar(GameObject go)
    {
        var tempgo = Instantiate(go);
        var car = tempgo.GetComponent<CarInfo>();
        car.Navigation.lanes = manager.lanes;
        car.AI.brakeSpeeds = new List<TSTrafficAI.TSBrakeSpeeds>();
        car.AI.Enable(false);
        car.LifeControl.OnAfterDeath += DespawnCar;
        return car;
    }

    /// <summary>
    /// Splits MaxObjects evenly over the car types flagged UsedInDefaultTraffic and gives the
    /// remainder to random types; 10 cars over 3 types gives 3 each plus 1 extra. With no eligible
    /// type it logs an error and disables the spawner.
    /// </summary>
    private void Init()
    {
        thisTrans = transform;

        var arr = new List<StaticCarData.InformationCar>();
        for (int i = StaticCarData.CountCars - 1; i >= 0; --i)
        {
            var car = StaticCarData.Cars[StaticCarData.ArrayIndexAccessCars[i]];
            if (car.UsedInDefaultTraffic)
            {
                arr.Add(car);
            }
        }

        countTypeCars = arr.Count;

        if (countTypeCars == 0)
        {
            EditorDebugError.AnyError(GetType(), "CountCars is null", false);
            enabled = false;
            return;
        }

        sqrLowDist = this.MinRadiusSpawn * this.MinRadiusSpawn;
        sqrHighDist = this.MaxRadiusSpawn * this.MaxRadiusSpawn;
        sqrDespawnDist = this.RadiusDespawn * this.RadiusDespawn;

        increaseSqrDespawnDist = sqrDespawnDist * IncreaseDespawn;
        invSqrDespawnDist = 1f / sqrDespawnDist;

        var countcar = this.MaxObjects / countTypeCars;
        var additionalcars = MaxObjects - countcar * countTypeCars;

        var go = new GameObject[countTypeCars];

        for (int i = 0; i < countTypeCars; ++i)
        {
            var car = arr[i];
            go[i] = car.GetPrefabCar();
            for (int j = 0; j < countcar; j++)
            {
                DeactiveObjs.Add(CreateCar(go[i]));
            }
        }

        for (int i = 0; i < additionalcars; ++i)
        {
            int randIndex = UnityEngine.Random.Range(0, countTypeCars);
            DeactiveObjs.Add(CreateCar(go[randIndex]));
        }

        AllCars.AddRange(DeactiveObjs);
        vehicleType = DeactiveObjs[0].AI.myVehicleType;
    }

    /// <summary>
    /// Grows a zero-size box at the world origin to cover each child collider's world bounds.
    /// </summary>
    private Bounds CarSize(GameObject car)
    {
        var size = new Bounds(TransEx.V3Zero, TransEx.V3Zero);
        var all = car.GetComponentsInChildren<Collider>();
        for (int i = all.Length - 1; i >= 0; --i)
        {
            size.Encapsulate(all[i].bounds);
        }

        return size;
    }

    /// <summary>
    /// Keeps free points on lanes with at least 4 points and occupation within density, whose
    /// squared distance from the spawner lies strictly between the spawn radii; radii 30 and 40
    /// accept squared distances between 900 and 1600.
    /// </summary>
    private void NewCheckNearLanes()
    {
        possiblePoints.Clear();
        countPossiblePoints = 0;

        int count;
        int step;

        int maxCount;

        TSLaneInfo curLane;
        TSPoints curPoint;

        maxCount = manager.CountLanes - 1;
        for (int i = maxCount; i >= 0; --i)
        {
            curLane = manager.lanes[i];

            if (curLane.CountPoints < 4 || curLane.totalOcupation > curLane.trafficDensity)
            {
                continue;
            }

            // Starts at 1 and stops before the last three points, so point 0 and the final three
            // are never candidates and j + 3 stays in range.
            for (int j = 1; j < curLane.CountPoints - 3; ++j)
            {
                curPoint = curLane.points[j];
                // Saved before the jump below rewrites j, so the candidate records the point that
                // was actually tested.
                var pointIndex = j;

                var isReserved = curPoint.reservationID != 0;

                // If one of the next three points is reserved, j jumps to the farthest such point
                // and the loop's ++ moves past it, so points between j and it are never examined;
                // j itself can still be added when free.
                step = j;
                if (curLane.points[j + 3].reservationID != 0)
                {
                    step = j + 3;
                }
                else if (curLane.points[j + 2].reservationID != 0)
                {
                    step = j + 2;
                }
                else if (curLane.points[j + 1].reservationID != 0)
                {
                    step = j + 1;
                }

                j = step;

                if (isReserved)
                {
                    continue;
                }

                var dist = (targetPos.x - curPoint.point.x) * (targetPos.x - curPoint.point.x)
                           + (targetPos.y - curPoint.point.y) * (targetPos.y - curPoint.point.y)
                           + (targetPos.z - curPoint.point.z) * (targetPos.z - curPoint.point.z);

                if (dist > sqrLowDist && dist < sqrHighDist)
                {
                    possiblePoints.Add(new PointsIndex
                    {
                        laneInfo = curLane,
                        pointInfo = curPoint,
                        lane = i,
                        point = pointIndex
                    });

                    countPossiblePoints++;
                }
            }
        }
    }

    /// <summary>
    /// Turns the spawner's Update on or off. On disable, active cars release their reservations,
    /// have their GameObjects deactivated and return to the pool; cars marked forcedRespawn are
    /// skipped unless force is set. Enabling puts no car back, and the next spawn pass does that.
    /// </summary>
    public void ActiveAllCars(bool state, bool force)
    {
        enabled = state;

        if (!state)
        {
            for (int i = ActiveObjs.Count - 1; i >= 0; --i)
            {
                t_obj = ActiveObjs[i];

                if (!force)
                {
                    if (t_obj.AI.forcedRespawn)
                    {
                        continue;
                    }
                }

                t_obj.Navigation.UnreserveAll(true);
                t_obj.AI.Enable(false);
                t_obj.AI.forcedRespawn = false;
                t_obj.GO.SetActive(false);
                ActiveObjs.RemoveAt(i);
                DeactiveObjs.Add(t_obj);
            }
        }
    }

    private void Awake()
    {
        if (I == null)
        {
            I = this;
        }
        else
        {
            EditorDebugError.DublicateScript(GetType(), I.gameObject, gameObject, false);
            Destroy(this);
            return;
        }
    }

    private void Start()
    {
        Init();
    }

    private void OnDisable()
    {
    }

    private void Update()
    {
        targetPos = this.thisTrans.position;

        var diffDist = (targetPos.x - prevTargPos.x) * (targetPos.x - prevTargPos.x) +
                      (targetPos.y - prevTargPos.y) * (targetPos.y - prevTargPos.y) +
                      (targetPos.z - prevTargPos.z) * (targetPos.z - prevTargPos.z);

        prevTargPos.x = targetPos.x;
        prevTargPos.y = targetPos.y;
        prevTargPos.z = targetPos.z;

        // The weight falls as the spawner moves. With RadiusDespawn 85, moving 8.5 units in a
        // frame gives 1 - 72.25/7225 = 0.99. Moving more than 85 makes it negative, which flips a
        // positive timer below zero so it expires at once.
        var distWeight = 1f - diffDist * invSqrDespawnDist;

        despawnTimer *= distWeight;

        if (despawnTimer <= 0)
        {
            despawnTimer = DespawnTime;

            //---- check car not in viewzone for deleting ----//
            if (IsDespawningOnDistance)
            {
                for (int i = ActiveObjs.Count - 1; i >= 0; --i)
                {
                    t_obj = ActiveObjs[i];
                    tmpV3 = t_obj.TF.position;

                    // Cars marked forcedRespawn are never despawned by distance.
                    if ((!t_obj.AI.forcedRespawn) && (tmpV3.x - targetPos.x) * (tmpV3.x - targetPos.x) + (tmpV3.y - targetPos.y) * (tmpV3.y - targetPos.y) + (tmpV3.z - targetPos.z) * (tmpV3.z - targetPos.z) > increaseSqrDespawnDist)
                    {
                        ActiveObjs.RemoveAt(i);
                        DeactiveObjs.Add(t_obj);

                        t_obj.AI.NavigateToWaypoints.UnreserveAll(true);
                        t_obj.AI.Enable(false);
                        t_obj.AI.forcedRespawn = false;
                    }
                }
            }
        }

        else
        {
            despawnTimer -= TimeManager.TimeDeltaTime;
        }

        spawnTimer *= distWeight;
        if (spawnTimer <= 0)
        {
            spawnTimer = SpawnTime;

            countActiveObjs = this.ActiveObjs.Count;

            //---- free object add to lane ----//
            if ((this.IsSpawningOnDistance) && (countActiveObjs < this.MaxObjects))
            {
                //---- init vars ----//
                countDeactiveObjs = this.DeactiveObjs.Count;

                NewCheckNearLanes();

                if (countPossiblePoints == 0)
                {
                    return;
                }

                // attempts is the smaller of free slots and pooled cars, so at most that many
                // placements are tried.
                int canBeActivated = this.MaxObjects < countActiveObjs ? 0 : this.MaxObjects - countActiveObjs;
                int attempts = countDeactiveObjs > canBeActivated ? canBeActivated : countDeactiveObjs;
                // index advances only on failure, because a success removes the car at index and
                // the next pooled car slides into that slot.
                var index = 0;

                // Also stops once candidates run out; a failed AddCar still uses up an attempt.
                for (int i = attempts - 1; i >= 0 && countPossiblePoints > 0; --i)
                {
                    t_obj = DeactiveObjs[index];

                    if (AddCar(t_obj))
                    {
                        ActiveObjs.Add(t_obj);
                        DeactiveObjs.RemoveAt(index);
                        canBeActivated--;
                    }
                    else
                    {
                        index++;
                    }
                }

                // Discards any leftover candidates; the next pass rebuilds them in
                // NewCheckNearLanes.
                countPossiblePoints = 0;
            }
        }

        else
        {
            spawnTimer -= TimeManager.TimeDeltaTime;
        }
    }
}
