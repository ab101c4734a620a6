using UnityEngine;

namespace SOLTAZO
{
    public class SOLTAZOMissionChaosWalker : SOLTAZOMissionTemplate
    {
        public SOLTAZOMissionChaosWalker(SOLTAZOMissionInfo _info)
        {
            info = _info;
        }

        protected override void AddMission()
        {
            // Countdown starts from the stored remaining time, so it resumes where info left off.
            SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
            SOLTAZOTimeController.I.TimedEvent += ChangeTime;

            Player.Info.LifeControl.OnDeath += PlayerIsDead;

            // Wanted level is pinned to TargetCount with both removal and gaining blocked for the
            // whole mission.
            PoliceController.Instance.Stars = info.TargetCount;
            PoliceController.Instance.freezeStarTimer = true;//Freeze the system, it can´t remove/erease stars
            PoliceController.Instance.CanAddStars = false;//Freeze the system, it can´t make star to the user

            OnChange();
        }

        void ChangeTime(System.TimeSpan newTimer)
        {
            info.CurrentTimer = newTimer;
            OnChange();
            // Zero or below counts as surviving the countdown.
            if(info.CurrentTimer.TotalSeconds <= 0)
            {
                Debug.Log("AA");
                CompleteMission();
            }
        }

        protected override void EndMission()
        {
            Player.Info.LifeControl.OnDeath -= PlayerIsDead;
            // The timer started by AddMission is released in every mode.
            SOLTAZOTimeController.I.DeactivateTimer();
            SOLTAZOTimeController.I.TimedEvent -= ChangeTime;
            // Ending always clears the stars and unfreezes the police system.
            PoliceController.Instance.Stars = 0;//Restore to zero the star count
            PoliceController.Instance.freezeStarTimer = false;//Releas system
            PoliceController.Instance.CanAddStars = true;//Releas system
        }

        void PlayerIsDead(GameObject sender)
        {
            FailMission();
        }
    }
}
