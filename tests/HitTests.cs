using System.Linq;
using UnityEngine;
using Xunit;

public class HitTests
{
    /// <summary>
    /// Only the car's z speed is set, so that speed is the whole of the hit's velocity. The
    /// Collision names the car's object, and the character's Healther is returned so its HP can be
    /// read after the hit.
    /// </summary>
    static Healther Hit(GameObject character, CarInfo car, float speed)
    {
        car.RB.velocity = new Vector3(0, 0, speed);
        character.SendMessage("OnCollisionEnter", new Collision { gameObject = car.GO });
        return character.GetComponent<Healther>();
    }

    [Fact]
    public void ThePlayersCarHittingABystanderHurtsItAndBringsStars()
    {
        ExampleScene.Build();
        Engine.Frame();
        var car = Host.ActiveCars[0];
        PlayerController.I.CarControl.Car = car;
        var bystander = ExampleScene.Pedestrians[1].gameObject;

        // With the player driving, a speed-8 hit is expected to take the bystander from 100 to 60
        // HP, knock it back and bring one star.
        Assert.Equal(60, Hit(bystander, car, 8).HP);
        Assert.True(bystander.GetComponent<Animator>().GetBool("FallBack"));
        Assert.Equal(1, PoliceController.Instance.Stars);
    }

    [Fact]
    public void HitsDependOnWhoDrivesAndWhoIsHit()
    {
        ExampleScene.Build();
        Engine.Frame();
        var traffic = Host.ActiveCars[0];
        var pooled = ExampleScene.Spawner.AllCars.First(c => !c.GO.activeSelf);
        var bystander = ExampleScene.Pedestrians[1].gameObject;
        var player = ExampleScene.Player;

        // An inactive pooled car does no harm even at 20. Slow traffic hits of 1.4 and 2.9 also
        // leave 100 HP. HP accumulates on the player: 5 takes it to 95, then 30 takes it to 75. A
        // speed-30 hit from traffic takes the bystander to 0, with no stars since the player is
        // not driving.
        Assert.Equal(100, Hit(bystander, pooled, 20).HP);
        Assert.Equal(100, Hit(bystander, traffic, 1.4f).HP);
        Assert.Equal(100, Hit(player, traffic, 2.9f).HP);
        Assert.False(player.GetComponent<Animator>().GetBool("FallBack"));
        Assert.Equal(95, Hit(player, traffic, 5).HP);
        Assert.Equal(75, Hit(player, traffic, 30).HP);
        Assert.True(player.GetComponent<Animator>().GetBool("FallBack"));
        Assert.Equal(0, Hit(bystander, traffic, 30).HP);
        Assert.Equal(0, PoliceController.Instance.Stars);
    }

    [Fact]
    public void StarsAreAddedOnlyWhenAllowedAndDropUnlessFrozen()
    {
        ExampleScene.Build();
        var police = PoliceController.Instance;
        // With StarTime 1, two stars are expected to drop to one after about a second. Setting
        // freezeStarTimer then holds that count for two more seconds.
        police.StarTime = 1;
        police.CanAddStars = false;
        police.AddCrimeStar(2);
        Assert.Equal(0, police.Stars);

        police.CanAddStars = true;
        police.AddCrimeStar(2);
        Host.Frames(1.05f);
        Assert.Equal(1, police.Stars);
        police.freezeStarTimer = true;
        Host.Frames(2);
        Assert.Equal(1, police.Stars);
    }

    [Fact]
    public void DroppedPickupsLieOnTheGroundUntilTheirLifeRunsOut()
    {
        ExampleScene.Build();
        var position = new Vector3(5, 10, 5);
        // Dropped from height 10, the gun is expected at y 0.5, and that position is written back
        // through the ref argument.
        DropObjects.DropGun(WeaponsKinds.Shotgun, 30, ref position);
        Assert.Equal(0.5f, position.y);
        var gun = Object.FindObjectsOfType<WeaponCash>().Single();
        Assert.Equal(position, gun.transform.position);
        Assert.Equal(WeaponsKinds.Shotgun, gun.TypeWeapon);
        Assert.Equal(30, gun.ammo);
        Assert.InRange(gun.LifeTime, 15f, 20f);

        var spot = new Vector3(-5, 3, 5);
        // A negative amount is expected to give the Money prefab's own CountMoney.
        DropObjects.DropMoney(-1, ref spot);
        var money = Object.FindObjectsOfType<MoneyCash>().Single();
        Assert.Equal(PrefabsData.Get("Money").GetComponent<MoneyCash>().CountMoney, money.CountMoney);
        Assert.True(money.gameObject.activeSelf);

        Host.Frames(gun.LifeTime + 0.05f);
        Assert.True(gun == null);
    }
}
