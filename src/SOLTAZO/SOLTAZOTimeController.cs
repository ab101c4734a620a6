/*
 * Keeps one mission clock as a TimeSpan that Update moves each frame by deltaTime, up or down as
 * ActivateTimer chose, and passes on to TimedEvent listeners. Counting down, it clamps at zero and
 * switches itself off. Counting up, it runs until DeactivateTimer.
 */
using System;
using UnityEngine;

namespace SOLTAZO
{
    /// <summary>
    /// The mission clock. Each frame it tells TimedEvent the time; counting down, it stops at zero.
    /// </summary>
    public class SOLTAZOTimeController : MonoBehaviour
    {
        public static SOLTAZOTimeController I;

        public event Action<TimeSpan> TimedEvent;

        private TimeSpan timer;
        private bool isActive;
        private bool isCountUp;

        void Awake()
        {
            I = this;
        }

        public void ActivateTimer(TimeSpan time, bool countUp)
        {
            timer = time;
            isCountUp = countUp;
            isActive = true;
        }

        public void DeactivateTimer()
        {
            isActive = false;
        }

        void Update()
        {
            if (!isActive)
            {
                return;
            }

            timer += TimeSpan.FromSeconds(isCountUp ? Time.deltaTime : -Time.deltaTime);
            if (!isCountUp && timer <= TimeSpan.Zero)
            {
                timer = TimeSpan.Zero;
                isActive = false;
            }

            // Listeners still hear the zero on the frame the countdown ends, because isActive is
            // only checked at the start of the next Update.
            if (TimedEvent != null)
            {
                TimedEvent(timer);
            }
        }
    }
}
