/*
 * Drives a SOLTAZO chaos-walker mission in the example scene through its two endings. Start hooks
 * counters to the mission's events and starts it. The tests then run frames with Host.Frames and
 * check the mission timer, the police stars and which end event fired. Either ending must give the
 * star system back: zero stars, star timer unfrozen and stars addable again. After an ending, more
 * frames and a player death change neither the timer nor the recorded events.
 */
using System;
using SOLTAZO;
using UnityEngine;
using Xunit;

public class MissionTests
{
    static SOLTAZOMissionChaosWalker Start(TypeMissionMod mode, out string[] heard)
    {
        ExampleScene.Build();
        Engine.Frame();
        var info = new SOLTAZOMissionInfo { CurrentTimer = TimeSpan.FromSeconds(1), TargetCount = 3, TypeMissionMod = mode };
        var mission = new SOLTAZOMissionChaosWalker(info);
        // heard and events are the same array. Slot 0 gains a "c" for each MissionChanged, and
        // slot 1 collects end event names, so a second ending would show as "completedfailed".
        var events = heard = new[] { "", "" };
        mission.MissionChanged += m => events[0] += "c";
        mission.MissionCompleted += m => events[1] += "completed";
        mission.MissionFailed += m => events[1] += "failed";
        mission.StartMission();
        return mission;
    }

    static void AssertStarsReleased()
    {
        Assert.Equal(0, PoliceController.Instance.Stars);
        Assert.False(PoliceController.Instance.freezeStarTimer);
        Assert.True(PoliceController.Instance.CanAddStars);
    }

    [Fact]
    public void SurvivingTheCountdownCompletesTheMission()
    {
        var mission = Start(TypeMissionMod.Timeline, out var heard);
        var police = PoliceController.Instance;
        // Starting the mission sets three stars and freezes the star timer. AddCrimeStar(2) then
        // leaves the count at 3, so the stars stay locked while the mission runs.
        Assert.Equal(3, police.Stars);
        Assert.True(police.freezeStarTimer);
        police.AddCrimeStar(2);
        Assert.Equal(3, police.Stars);
        Assert.Equal("c", heard[0]);

        Host.Frames(0.5f);
        // One second minus 0.5 s of frames; the range covers frames that do not land exactly on
        // 0.5 s.
        Assert.InRange(mission.info.CurrentTimer.TotalSeconds, 0.4, 0.6);
        Assert.Equal("", heard[1]);
        Host.Frames(0.6f);
        Assert.Equal("completed", heard[1]);
        Assert.Equal(TimeSpan.Zero, mission.info.CurrentTimer);
        AssertStarsReleased();

        // Once the mission is complete, half a second more and a fatal hit must add no change
        // event and no failure.
        var changes = heard[0];
        Host.Frames(0.5f);
        Player.Info.LifeControl.TakeDamage(1000, true, null);
        Assert.Equal(changes, heard[0]);
        Assert.Equal("completed", heard[1]);
    }

    [Theory]
    [InlineData(TypeMissionMod.Timeline)]
    [InlineData(TypeMissionMod.Count)]
    public void ThePlayersDeathFailsItAndReleasesTheTimer(TypeMissionMod mode)
    {
        var mission = Start(mode, out var heard);
        Host.Frames(0.2f);
        Player.Info.LifeControl.TakeDamage(1000, true, null);
        Assert.Equal("failed", heard[1]);
        AssertStarsReleased();

        // Death stops the timer where it was, in both mission modes.
        var left = mission.info.CurrentTimer;
        Host.Frames(1f);
        Assert.Equal(left, mission.info.CurrentTimer);
        Assert.Equal("failed", heard[1]);
    }
}
