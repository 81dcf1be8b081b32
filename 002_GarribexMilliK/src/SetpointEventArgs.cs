/*
 * Holds read-only data for SetpointControl's status updates: the status, the 1-based step and the
 * step count, the next step's minutes, and the setpoint temperature. Stopped updates carry zero in
 * every numeric field.
 */
using System;


namespace Garribex.MilliK
{
    public class SetpointEventArgs: EventArgs
    {
        private readonly SetpointStatus status;
        private readonly int step;
        private readonly int stepCount;
        private readonly int minutes;
        private readonly double temperature;

        public SetpointEventArgs(SetpointStatus status, int step, int stepCount, int minutes, double temperature)
        {
            this.status = status;
            this.step = step;
            this.stepCount = stepCount;
            this.minutes = minutes;
            this.temperature = temperature;
        }

        public SetpointStatus Status
        { get { return this.status; } }

        /// <summary>
        /// SetpointControl passes the index plus one, so the final step reports Step equal to
        /// StepCount.
        /// </summary>
        public int Step
        { get { return this.step; } }

        public int StepCount
        { get { return this.stepCount; } }

        public int Minutes
        { get { return this.minutes; } }

        public double Temperature
        { get { return this.temperature; } }
    }
}
