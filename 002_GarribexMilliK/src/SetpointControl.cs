/*
 * Drives a calibration bath through a timed setpoint profile on a background thread, as one shared
 * instance. Start schedules the profile from the current time and launches the thread. On each
 * pass the thread applies the latest step whose time has passed, raises SetpointStatusUpdate, and
 * caches the bath's setpoint and its two temperatures. While the thread runs, the temperature
 * properties return those cached values; otherwise they query the bath directly. Stop raises the
 * stopping flag and blocks until the thread clears running.
 */
using System;
using System.Threading;

using Garribex.MilliKModbus;
using Garribex.MilliK.Instrument;


namespace Garribex.MilliK
{
    public class SetpointControl
    {
        public event EventHandler<SetpointEventArgs> SetpointStatusUpdate;

        static readonly SetpointControl instance = new SetpointControl();

        private SetpointTemperatureProfile profile;
        /// <summary>
        /// running and stopping are volatile because both the caller's thread and the setpoint
        /// thread read and write them.
        /// </summary>
        private volatile bool running;
        private volatile bool stopping;
        /// <summary>
        /// This is the profile index most recently applied, or -1 before any step has been applied.
        /// </summary>
        private int currentStep;
        private double currentSetpoint;
        private double indicatorTemperature;
        private double controllerTemperature;

        private SetpointControl()
        {

        }

        public static SetpointControl Instance
        { get { return instance; } }

        public SetpointTemperatureProfile Profile
        { get { return this.profile; } }

        public bool Running
        { get { return this.running; } }

        /// <summary>
        /// While running, this returns the value cached by the setpoint thread instead of querying
        /// the bath from the caller's thread.
        /// </summary>
        public double CurrentSetpoint
        {
            get
            {
                if (!this.running)
                    this.currentSetpoint = SerialInterface.Instance.Bath.GetSetpointTemperature();
                return this.currentSetpoint;
            }
        }

        public double ControllerTemperature
        {
            get
            {
                if (!this.running)
                    this.controllerTemperature = SerialInterface.Instance.Bath.ReadTemperature(CalibrationBath.BathController.Controller);
                return this.controllerTemperature;
            }
        }

        public double IndicatorTemperature
        {
            get
            {
                if (!this.running)
                    this.indicatorTemperature = SerialInterface.Instance.Bath.ReadTemperature(CalibrationBath.BathController.Monitor);
                return this.indicatorTemperature;
            }
        }

        public void Start(SetpointTemperatureProfile temperatureProfile)
        {
            this.profile = temperatureProfile;
            // The schedule is fixed before the thread starts, so the step times are set before the
            // thread compares them with DateTime.Now.
            this.profile.SetSchedule(DateTime.Now);
            // Cleared before the thread starts, so a Stop that comes before its first statement
            // is kept.
            this.stopping = false;
            Thread thread = new Thread(new ThreadStart(SetpointThread));
            thread.Name = "Setpoint Thread";
            thread.Start();
            this.running = true;
        }

        public void Stop()
        {
            // Called when nothing is running, this returns at once.
            this.stopping = true;

            while (this.running)
            {
                Thread.Sleep(1000);
                // On each one-second poll, a Stopped update with all zeros is raised on the
                // caller's thread.
                this.UpdateStatus(SetpointStatus.Stopped, 0, 0, 0, 0);
            }

            this.stopping = false;
        }

        private void SetpointThread()
        {
            this.currentStep = -1;
            CalibrationBath bath = SerialInterface.Instance.Bath;
            this.currentSetpoint = bath.GetSetpointTemperature();
            this.controllerTemperature = bath.ReadTemperature(CalibrationBath.BathController.Controller);
            this.indicatorTemperature = bath.ReadTemperature(CalibrationBath.BathController.Monitor);

            while (!this.stopping)
            {
                bool setpointChanged = false;
                // The scan runs backwards, so the first passed Time it finds is the latest step
                // that is due. If the step times rise through 0, 10 and 20 minutes and 15 minutes
                // have elapsed, it picks index 1.
                for (int i = this.profile.Count - 1; i >= 0; i--)
                {

                    if (DateTime.Now >= this.profile[i].Time)
                    {
                        // The latest due step is already applied, so nothing changes on this pass.
                        if (i == this.currentStep)
                        {
                            break;
                        }
                        this.currentStep = i;
                        // Minutes reports the next step's Minutes, or 0 on the last step.
                        int minutes = this.currentStep < this.profile.Count - 1 ?
                            this.profile[this.currentStep + 1].Minutes : 0;
                        double temperature = this.profile[this.currentStep].Temperature;
                        bath.SetSetpointTemperature(temperature);
                        setpointChanged = true;
                        Thread.Sleep(500);
                        // The last step is reported as Finishing; the loop still runs and holds
                        // that setpoint until Stop is called.
                        SetpointStatus status = this.currentStep == this.profile.Count - 1 ? SetpointStatus.Finishing : SetpointStatus.Executing;
                        // Step numbers are reported 1-based, so the last step's number equals the
                        // step count.
                        this.UpdateStatus(status, this.currentStep + 1, this.profile.Count, minutes, temperature); if (status == SetpointStatus.Stopped)
                            this.stopping = true;

                        break;
                    }
                }

                this.controllerTemperature = bath.ReadTemperature(CalibrationBath.BathController.Controller);
                this.indicatorTemperature = bath.ReadTemperature(CalibrationBath.BathController.Monitor);
                this.currentSetpoint = bath.GetSetpointTemperature();
                // The shorter pause after a change gives the next reading sooner.
                Thread.Sleep(setpointChanged ? 500 : 1000);
            }

            this.stopping = false;
            // Clearing running is what releases a Stop that is waiting.
            this.running = false;
        }

        /// <summary>
        /// Raises the event on whichever thread calls it: the setpoint thread for step changes and
        /// the Stop caller for Stopped updates.
        /// </summary>
        private void UpdateStatus(SetpointStatus status, int step, int stepCount, int minutes, double temperature)
        {
            if (this.SetpointStatusUpdate != null)
                this.SetpointStatusUpdate.Invoke(this, new SetpointEventArgs(status, step, stepCount, minutes, temperature));
        }
    }
}
