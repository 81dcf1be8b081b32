using System;
using System.IO.Ports;
using MilliKModbus;


namespace Garribex.MilliKModbus
{

	/// <summary>
	/// Represents an Eurotherm 2000 Series temperature controller.
	/// </summary>
	class Eurotherm2000Controller
	{
		SeralLineModbus modbus;

		#region Constructor

		public Eurotherm2000Controller(SerialPort port, byte address)
		{
			modbus = new SeralLineModbus();
			modbus.CommunicationPort = port;
			modbus.SlaveAddress = address;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Attempts to establish a modbus connection to a temperature controller.
		/// Returns true if this device detects controllers.
		/// </summary>
		/// <param name="port"></param>
		/// <param name="address"></param>
		public static bool CheckForController(SerialPort port, byte address)
		{
			DebugLog.Log(Severity.Information, String.Format("Checking for controller ({0}, Slave Address {1})",
				port.PortName, address));

			SeralLineModbus modbus = new SeralLineModbus();
			modbus.CommunicationPort = port;
			modbus.SlaveAddress = address;

			ushort[] data;
			try
			{
				// Probe register 122; any read that succeeds with a nonzero value counts as a
				// controller being present.
				data = modbus.ReadHoldingRegisters(122, 1);
			}
			catch (Exception exception)
			{
				DebugLog.Log(Severity.Error, String.Format("Unable to read holding register ({0})",
					exception.Message));

				// Any communication failure, timeouts included, is treated as meaning no
				// controller is present.
				return false;
			}

			DebugLog.Log(Severity.Information, String.Format("Read {0:X4}", data[0]));

			return (data[0] != 0);
		}

		#endregion

		public byte GetStatus()
		{
			// Unlike the other getters, this is not wrapped in a try, so communication errors
			// reach the caller.
			return modbus.ReadExceptionStatus();
		}

		/// <summary>
		/// Retrieves the setpoint temperature.
		/// </summary>
		/// <returns></returns>
		public double GetSetpoint()
		{
			try
			{
				// Read failures become NaN instead of exceptions, so callers must check for NaN.
				return modbus.ReadHoldingRegisters(0x8004);
			}
			catch
			{
				return Double.NaN;
			}
		}

		/// <summary>
		/// Sets the setpoint temperature.
		/// </summary>
		/// <param name="value"></param>
		public void SetSetpoint(double value)
		{
			// The value is narrowed to float before writing, which can lose precision.
			float temperature = (float)value;

			try
			{
				modbus.WriteRegister(0x8020, temperature);
			}
			catch
			{ }
		}

		/// <summary>
		/// Gets the process value from the controller.
		/// </summary>
		/// <returns></returns>
		public double GetProcessValue()
		{
			try
			{
				return modbus.ReadHoldingRegisters(0x8002);
			}
			catch
			{
				return Double.NaN;
			}
		}

		public enum Units : int { C, F, K, None };

		public Units GetUnits()
		{
			ushort[] data;

			try
			{
				data = modbus.ReadHoldingRegisters(0x0204, 1);
			}
			catch
			{
				return Units.None;
			}

			// Raw codes 0, 1 and 2 map to C, F and K; any other code, or a failed read, gives
			// None.
			switch (data[0])
			{
				case 0:
					return Units.C;
				case 1:
					return Units.F;
				case 2:
					return Units.K;
				default:
					return Units.None;
			}
		}
	}
}
