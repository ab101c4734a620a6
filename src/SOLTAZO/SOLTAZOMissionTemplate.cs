/*
 * Base for missions. StartMission hands over to the subclass's AddMission, and OnChange raises
 * MissionChanged to report progress. A subclass ends the mission through CompleteMission or
 * FailMission, each of which first runs EndMission and then raises its own event. An event with no
 * listeners is skipped by its null check.
 */
using System;

namespace SOLTAZO
{
    public enum TypeMissionMod
    {
        Timeline,
        Count
    }

    public class SOLTAZOMissionInfo
    {
        public TimeSpan CurrentTimer;
        public int TargetCount;
        public TypeMissionMod TypeMissionMod;
    }

    /// <summary>
    /// A mission: StartMission sets it going; it ends by CompleteMission or FailMission, and
    /// listeners hear of each change.
    /// </summary>
    public abstract class SOLTAZOMissionTemplate
    {
        public SOLTAZOMissionInfo info;

        public event Action<SOLTAZOMissionTemplate> MissionChanged;
        public event Action<SOLTAZOMissionTemplate> MissionCompleted;
        public event Action<SOLTAZOMissionTemplate> MissionFailed;

        public void StartMission()
        {
            AddMission();
        }

        protected abstract void AddMission();

        protected abstract void EndMission();

        protected void OnChange()
        {
            if (MissionChanged != null)
            {
                MissionChanged(this);
            }
        }

        protected void CompleteMission()
        {
            // EndMission runs first, so listeners are called only after the subclass has finished
            // ending the mission.
            EndMission();
            if (MissionCompleted != null)
            {
                MissionCompleted(this);
            }
        }

        protected void FailMission()
        {
            EndMission();
            if (MissionFailed != null)
            {
                MissionFailed(this);
            }
        }
    }
}
