/*
 * Checks how pedestrians in the example scene react to shots, deaths and fights. ShootsController
 * judges by distance who hears a shot or a death and raises its Shoots and Death events.
 * Pedestrians then switch between walking, running, fear and fighting, read through their Animator
 * parameters and movement type. Random outcomes are pinned by giving Host.SeedSo a condition on a
 * Random.Range draw. Host.Frames runs time forward so timed states can run out.
 */
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class PedestrianTests
{
    static Animator Anim(Component c) => c.GetComponent<Animator>();
    /// <summary>
    /// Reads the movement type currently held by the character's move control.
    /// </summary>
    static MovementType Move(Component c) => c.GetComponent<CharacterInfo>().MoveControl.Info.TypeMove;

    /// <summary>
    /// Builds a second character and activates it, so it can be punched, chased or fled from.
    /// </summary>
    static GameObject Other(Vector3 position)
    {
        var go = ExampleScene.Character("Other", position, false);
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void ShotsAreHeardByDistanceAndStrengthAndDeathsWithin100()
    {
        ExampleScene.Build();
        var shots = ShootsController.Instance;
        var a = new GameObject("A").transform;
        var b = new GameObject("B").transform;
        GameObject shooter = null, dead = null;
        shots.Shoots += go => shooter = go;
        shots.Death += go => dead = go;

        // Before any shot, a listener 300 units away is in range and one 500 units away is not.
        // After a shot of strength 4, the 500-unit listener hears it, so the range grows with the
        // last shot's strength.
        b.position = new Vector3(300, 0, 0);
        Assert.True(shots.CheckDistance(a, b));
        b.position = new Vector3(500, 0, 0);
        Assert.False(shots.CheckDistance(a, b));
        shots.CheckPedestriansAfterShooting(a, 4);
        Assert.Same(a.gameObject, shooter);
        Assert.True(shots.CheckDistance(a, b));

        // A death is heard within 100 units inclusive: 100 passes and 101 fails.
        b.position = new Vector3(100, 0, 0);
        Assert.True(shots.CheckDistanceAfterDeath(a, b));
        b.position = new Vector3(101, 0, 0);
        Assert.False(shots.CheckDistanceAfterDeath(a, b));
        shots.CheckPedestriansAfterDeath(b.gameObject);
        Assert.Same(b.gameObject, dead);
    }

    [Fact]
    public void APedestrianWalksFleesAShotAndWalksAgain()
    {
        ExampleScene.Build();
        var pedestrian = ExampleScene.Pedestrians[0];
        var agent = pedestrian.AI.Agent;
        // The blood effect starts hidden, and the pedestrian's mesh is registered with the
        // crosshair.
        Assert.False(pedestrian.Blood.gameObject.activeSelf);
        Assert.Contains(pedestrian.GetComponentInChildren<SkinnedMeshRenderer>(), PlayerCrosshair.Instance.Meshes);
        Engine.Frame();
        Assert.True(Anim(pedestrian).GetFloat("Walking") > 0);
        Assert.Equal(MovementType.Walk, Move(pedestrian));
        Assert.NotEqual(Vector3.zero, agent.destination);

        var shooter = new GameObject("Shooter").transform;
        shooter.position = pedestrian.transform.position + new Vector3(3, 0, 0);
        // Any draw of 0..4 other than 2 makes the pedestrian run from the shot rather than show
        // fear. The new destination lies more than 3 units from the shooter.
        Host.SeedSo(() => Random.Range(0, 5) != 2);
        ShootsController.Instance.CheckPedestriansAfterShooting(shooter);
        Assert.Equal(MovementType.Run, Move(pedestrian));
        Assert.Equal(1, Anim(pedestrian).GetFloat("Walking"));
        Assert.True((agent.destination - shooter.position).magnitude > 3);

        // A second scare keeps it running, and 15.1 s of frames bring it back to walking.
        pedestrian.Fear(shooter);
        Assert.Equal(MovementType.Run, Move(pedestrian));
        Host.Frames(15.1f);
        Assert.Equal(MovementType.Walk, Move(pedestrian));

        // A draw of 2 picks the fear reaction, seen in the Fear parameter after a short frame.
        Host.SeedSo(() => Random.Range(0, 5) == 2);
        ShootsController.Instance.CheckPedestriansAfterShooting(shooter);
        Host.Frames(0.1f);
        Assert.True(Anim(pedestrian).GetFloat("Fear") > 0);

        // A disabled pedestrian ignores the shot and does not start running.
        pedestrian.enabled = false;
        Host.SeedSo(() => Random.Range(0, 5) != 2);
        ShootsController.Instance.CheckPedestriansAfterShooting(shooter);
        Assert.NotEqual(MovementType.Run, Move(pedestrian));
    }

    [Fact]
    public void AFightPunchesNearChasesFartherAndIdlesBeyond()
    {
        ExampleScene.Build();
        var man = ExampleScene.Pedestrians[1];
        Engine.Frame();
        var other = Other(man.transform.position + new Vector3(1, 0, 0));
        var otherHealth = other.GetComponent<Healther>();

        // A draw of 1 makes the punched man fight back. At 1 unit he punches, and his trigger hit
        // takes 10 HP from the other.
        Host.SeedSo(() => Random.Range(0, 2) == 1);
        man.CheckStateAfterPunch(other.transform);
        Engine.Frame();
        Assert.True(Anim(man).GetBool("KickHand"));
        man.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.Equal(otherHealth.Health - 10, otherHealth.HP);

        // At 2 units he stops punching and chases, with his agent's destination set to the target.
        other.transform.position = man.transform.position + new Vector3(2, 0, 0);
        Host.Frames(0.5f);
        Assert.False(Anim(man).GetBool("KickHand"));
        Assert.Equal(other.transform.position, man.AI.Agent.destination);

        // Back at 1 unit he punches again, and he stops once the target is dead.
        other.transform.position = man.transform.position + new Vector3(1, 0, 0);
        Host.Frames(0.5f);
        Assert.True(Anim(man).GetBool("KickHand"));
        otherHealth.TakeDamage(1000, true, null);
        Host.Frames(0.5f);
        Assert.False(Anim(man).GetBool("KickHand"));

        // At 4 units he goes idle. A draw of 0 makes him run instead of fighting.
        other.transform.position = man.transform.position + new Vector3(4, 0, 0);
        Host.Frames(0.5f);
        Assert.Equal(MovementType.Idle, Move(man));
        man.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Host.SeedSo(() => Random.Range(0, 2) == 0);
        man.CheckStateAfterPunch(other.transform);
        Assert.Equal(MovementType.Run, Move(man));
    }

    [Theory]
    [InlineData(0, 50, true)]
    [InlineData(1, 50, false)]
    [InlineData(1, 25, true)]
    public void AFighterFleesAtHalfHealthIfAWomanAndAQuarterIfAMan(int index, int hp, bool flees)
    {
        // Pedestrian 0 flees at 50 HP, while pedestrian 1 stays idle at 50 and flees only at 25.
        ExampleScene.Build();
        var pedestrian = ExampleScene.Pedestrians[index];
        Engine.Frame();
        pedestrian.StartFighting(Other(pedestrian.transform.position + new Vector3(1, 0, 0)).transform);
        pedestrian.GetComponent<Healther>().HP = hp;
        Host.Frames(0.5f);
        Assert.Equal(flees ? MovementType.Run : MovementType.Idle, Move(pedestrian));
    }

    [Fact]
    public void TalkingIsAcceptedOnAnOddDrawAndSpeedOnlyFromZeroToOne()
    {
        ExampleScene.Build();
        var pedestrian = ExampleScene.Pedestrians[0];
        var companion = ExampleScene.Pedestrians[1].gameObject;
        // Even draws refuse a talk and odd draws accept it. An immediate second request is
        // refused.
        Host.SeedSo(() => Random.Range(0, 100) % 2 == 0);
        Assert.False(pedestrian.CanTalking(companion));
        Host.SeedSo(() => Random.Range(0, 100) % 2 == 1);
        Assert.True(pedestrian.CanTalking(companion));
        Assert.False(pedestrian.CanTalking(companion));

        // MoveSpeed keeps only values from 0 to 1, so 2 and -1 are ignored and 0.5 remains.
        pedestrian.MoveSpeed = 0.5f;
        pedestrian.MoveSpeed = 2;
        pedestrian.MoveSpeed = -1;
        Assert.Equal(0.5f, pedestrian.MoveSpeed);
    }

    [Fact]
    public void ADeadPedestrianIsHeardBleedsOnTheGroundAndGoes()
    {
        ExampleScene.Build();
        var pedestrian = ExampleScene.Pedestrians[0];
        // The body is raised 0.5 units, yet the blood is placed at y 0.2.
        pedestrian.transform.position += new Vector3(0, 0.5f, 0);
        Engine.Frame();
        GameObject dead = null;
        ShootsController.Instance.Death += go => dead = go;

        pedestrian.GetComponent<Healther>().TakeDamage(1000, true, null);
        var blood = pedestrian.Blood;
        Assert.Same(pedestrian.gameObject, dead);
        Assert.True(blood.gameObject.activeSelf && blood.isPlaying);
        Assert.Equal(0.2f, blood.transform.position.y, 1e-5);
        Assert.Equal(1, pedestrian.transform.childCount);

        // After about 3 s the pedestrian is destroyed but its blood remains, so the blood no
        // longer hangs under it.
        Host.Frames(3.05f);
        Assert.True(pedestrian == null);
        Assert.False(blood == null);
    }
}
