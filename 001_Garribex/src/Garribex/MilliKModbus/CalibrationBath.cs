using System;
using System.IO.Ports;
using MilliKModbus;


namespace Garribex.MilliKModbus
{

	/// <summary>
	/// Represents a calibration bath
	/// </summary>
	public class CalibrationBath : IDisposable
	{
		#region Bath Type

		/// <summary>
		/// Defines the different types of bath that are possible.
		/// </summary>
		public enum BathTypes : int
		{
			/// <summary>Single controller bath.</summary>
			Single,
			/// <summary>Dual controller bath.</summary>
			Double
		}

		#endregion

		#region Constants

		/// <summary>
		/// Both controllers share one serial line, so they are told apart only by this slave
		/// address and the monitor's address below.
		/// </summary>
		const byte controllerAddress = 1;
		const byte monitorAddress = 2;

		#endregion

		#region Fields

		BathTypes bathType;
		SerialPort port;

		Eurotherm2000Controller controller;
		Eurotherm2000Controller monitor;

		/// <summary>
		/// Static, so switching emulation on or off affects every bath instance, including ones
		/// already created.
		/// </summary>
		static bool emulated;
		double emulatedValue;

		#endregion

		#region Constructor

		/// <summary>
		/// Private; instances come only from IsPresent. The port is opened here, except for an
		/// emulated bath, and stays open until Dispose.
		/// </summary>
		CalibrationBath(string commPortName, BathTypes type)
		{
			port = new SerialPort(commPortName, 9600, Parity.None, 8, StopBits.One);
			port.ReadTimeout = 100;
			if (!(emulated && commPortName.EndsWith("2")))
				port.Open();

			bathType = type;

			controller = new Eurotherm2000Controller(port, controllerAddress);

			switch (bathType)
			{
				case BathTypes.Single:
					break;
				case BathTypes.Double:
					monitor = new Eurotherm2000Controller(port, monitorAddress);
					break;
			}
		}

		/// <summary>
		/// Queries the given comm port to see if a supported calibration bath 
		/// controller is present.  If a controller is present, this function returns
		/// a new instance of the CalibrationBath class.
		/// </summary>
		/// <param name="commPortName"></param>
		/// <returns></returns>
		public static CalibrationBath IsPresent(string commPortName)
		{
			// In emulated mode only port names ending in "2" yield a bath, and no serial port is
			// opened for it, which is why Dispose closes the port only if it is open.
			if (emulated && commPortName.EndsWith("2"))
			{
				return new CalibrationBath(commPortName, BathTypes.Single);
			}

			// This probe port must be closed before the constructor reopens the same port name,
			// otherwise the second Open would fail because the port is still in use.
			SerialPort port = new SerialPort(commPortName, 9600, Parity.None, 8, StopBits.One);
			port.ReadTimeout = 100;
			port.Open();

			// With no controller at address 1 there is no bath, whatever the monitor address
			// answers.
			if (!Eurotherm2000Controller.CheckForController(port, controllerAddress))
			{
				port.Close();
				return null;
			}

			BathTypes type = BathTypes.Single;

			// A second controller answering at the monitor address marks the bath as dual.
			if (Eurotherm2000Controller.CheckForController(port, monitorAddress))
				type = BathTypes.Double;

			port.Close();

			return new CalibrationBath(commPortName, type);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Sets or retrieves whether the calibration bath is emulated (for simulation)
		/// </summary>
		public static bool Emulated
		{
			get { return emulated; }
			set { emulated = value; }
		}

		#endregion

		#region BathController enum

		/// <summary>
		/// BathController enum
		/// </summary>
		public enum BathController : int { Controller, Monitor }

		/// <summary>
		/// Returns the type of the bath
		/// </summary>
		public BathTypes BathType
		{
			get { return bathType; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Cleans up the bath on Dispose()
		/// </summary>
		public void Dispose()
		{
			// In emulated mode the port may never have been opened, so only an open port is closed.
			if (port.IsOpen)
				port.Close();
		}

		/// <summary>
		/// Reads the temperature from the temperature controller
		/// </summary>
		/// <param name="bathController"></param>
		/// <returns></returns>
		public double ReadTemperature(BathController bathController)
		{
			if (emulated) return emulatedValue;

			// Controller always exists; Monitor is only valid on a Double bath, otherwise NaN is
			// returned.
			if (bathController == BathController.Controller)
				return controller.GetProcessValue();

			if (bathType == BathTypes.Double && bathController == BathController.Monitor)
				return monitor.GetProcessValue();

			return double.NaN;
		}

		/// <summary>
		/// Reads the temperature from the bath, without specifying the 
		/// temperature controller to use.  Only appropriate when there is only a single
		/// temperature controller on the bath.
		/// </summary>
		/// <returns></returns>
		public double ReadTemperature()
		{
			if (emulated) return emulatedValue;

			// On a dual bath the monitor's reading is used rather than the controller's.
			switch (bathType)
			{
				case BathTypes.Single:
					return controller.GetProcessValue();
				case BathTypes.Double:
					return monitor.GetProcessValue();
			}

			return double.NaN;
		}

		/// <summary>
		/// Sets the setpoint temperature on the controller
		/// </summary>
		/// <param name="temperature"></param>
		public void SetSetpointTemperature(double temperature)
		{
			if (emulated)
			{
				emulatedValue = temperature;
				return;
			}

			controller.SetSetpoint(temperature);
		}

		/// <summary>
		/// Returns the set-point tempearture from the controller.
		/// </summary>
		/// <returns></returns>
		public double GetSetpointTemperature()
		{
			if (emulated) return emulatedValue;

			return controller.GetSetpoint();
		}

		/// <summary>
		/// Checks to determine whether the bath controller is set to work in Centigrade units.
		/// </summary>
		/// <returns></returns>
		public bool IsCorrectUnits()
		{
			if (emulated) return true;

			bool status1 = controller.GetUnits() == Eurotherm2000Controller.Units.C;
			// A single bath has no monitor, so its check defaults to passing; a failed units read
			// gives Units.None and therefore false.
			bool status2 = true;

			if (monitor != null)
				status2 = monitor.GetUnits() == Eurotherm2000Controller.Units.C;

			return status1 && status2;
		}

		/// <summary>
		/// Returns true if the controller(s) report an error condition.
		/// </summary>
		/// <returns></returns>
		public bool GetStatus()
		{
			if (emulated) return false;

			byte status = controller.GetStatus();
			// Status bits from both controllers are OR-ed, so an error on either one reports true.
			if (bathType == BathTypes.Double)
				status |= monitor.GetStatus();

			return (status != 0);
		}

		/// <summary>
		/// Returns true if one of the controllers report an error condition.
		/// </summary>
		/// <param name="bathController">Controller or monitor</param>
		/// <returns></returns>
		public bool GetStatus(BathController bathController)
		{
			if (emulated) return false;

			byte status = 0;

			switch (bathController)
			{
				case BathController.Controller:
					status = controller.GetStatus();
					break;
				case BathController.Monitor:
					// Throws on a Single bath because monitor is null there.
					status = monitor.GetStatus();
					break;
			}

			return (status != 0);
		}

		/// <summary>
		/// Returns true if one of the controllers report an error condition and sets
		/// the alarm state variables according to the error conditions.  False if no error.
		/// </summary>
		/// <param name="bathController">Controller or Monitor</param>
		/// <param name="alarmStates">An array of bools indicating whether an alarm state exists</param>
		/// <param name="manualMode">Manual mode is in effect</param>
		/// <param name="sensorBreak">Sensor break</param>
		/// <param name="loopBreak">Loop break</param>
		/// <param name="heaterFail">Heater fail</param>
		/// <returns></returns>
		public bool GetStatus(BathController bathController, out bool[] alarmStates, out bool manualMode,
			out bool sensorBreak, out bool loopBreak, out bool heaterFail)
		{
			if (emulated)
			{
				alarmStates = new bool[4];
				manualMode = false;
				sensorBreak = false;
				loopBreak = false;
				heaterFail = false;
				return false;
			}

			byte status = 0;

			// Get the status byte from the appropriate controller.
			switch (bathController)
			{
				case BathController.Controller:
					status = controller.GetStatus();
					break;
				case BathController.Monitor:
					status = monitor.GetStatus();
					break;
			}

			// Decode the status bits
			alarmStates = new bool[4];

			// Bits 0 to 3 are the four alarms, then bit 4 manual mode, bit 5 sensor break, bit 6
			// loop break, bit 7 heater fail; for example a status of 0x21 sets alarm 0 and sensor
			// break.
			int position = 1;
			for (int i = 0; i < 4; i++)
			{
				alarmStates[i] = (status & position) != 0;	// VD Alarms
				position <<= 1;
			}

			manualMode = (status & position) != 0;	// Manual Mode
			position <<= 1;

			sensorBreak = (status & position) != 0;	// Sensor Break
			position <<= 1;

			loopBreak = (status & position) != 0;		// Loop Break
			position <<= 1;

			heaterFail = (status & position) != 0;	// Heater Fail

			return (status != 0);
		}

		#endregion
	}
}
