using System;
using Garribex.MilliKModbus;

namespace Garribex.MilliK
{
    /// <summary>
    /// Singleton that opens the measurement library, holds the instrument's identity and takes
    /// single readings; it also finds the calibration bath on the bath's serial port.
    /// </summary>
    public class SerialInterface
    {
        static readonly SerialInterface _instance = new SerialInterface();

        /// <summary>
        /// Ports the library serves remote commands on: the two serial ports and the network port.
        /// </summary>
        const int RemoteSerialPortA = 1;
        const int RemoteSerialPortB = 3;
        const int RemoteEthernetPort = 5025;

        /// <summary>
        /// The bath's port on the device; the MILLIK_BATH_PORT environment variable names another.
        /// </summary>
        const string BathPortName = "COM2";

        readonly object _readLock = new object();

        SerialInterface()
        {
        }

        public static SerialInterface Instance
        {
            get { return _instance; }
        }

        public bool IsEmulating { get; set; }

        public bool IsInitialised { get; private set; }

        public string InstrumentName { get; private set; }

        public string SerialNumber { get; private set; }

        public string FirmwareVersion { get; private set; }

        public CalibrationBath Bath { get; private set; }

        public bool HasBath
        {
            get { return Bath != null; }
        }

        /// <summary>
        /// Loads the library, starts its remote processing, reads the identity and looks for a
        /// bath. Throws when the library cannot be used.
        /// </summary>
        public void Open()
        {
            CalibrationBath.Emulated = IsEmulating;
            if (!IsEmulating)
            {
                Wrapper.LoadLibrary();
                Wrapper.StartSerialProcessingA(RemoteSerialPortA);
                Wrapper.StartSerialProcessingB(RemoteSerialPortB);
                Wrapper.StartEthernetProcessing(RemoteEthernetPort);
            }

            // The identity is "name,serial number,firmware version".
            string[] identity = Wrapper.GetInstrumentId().Split(',');
            InstrumentName = identity[0].Trim();
            SerialNumber = identity.Length > 1 ? identity[1].Trim() : string.Empty;
            FirmwareVersion = identity.Length > 2 ? identity[2].Trim() : string.Empty;

            try
            {
                Bath = CalibrationBath.IsPresent(Environment.GetEnvironmentVariable("MILLIK_BATH_PORT") ?? BathPortName);
            }
            catch (Exception)
            {
                // No port or no answer: no bath.
                Bath = null;
            }

            IsInitialised = true;
        }

        public void Close()
        {
            if (Bath != null)
            {
                Bath.Dispose();
                Bath = null;
            }

            if (IsInitialised && !IsEmulating)
            {
                if (Wrapper.IsSerialProcessingARunning()) Wrapper.StopSerialProcessingA();
                if (Wrapper.IsSerialProcessingBRunning()) Wrapper.StopSerialProcessingB();
                if (Wrapper.IsEthernetProcessingRunning()) Wrapper.StopEthernetProcessing();
                Wrapper.FreeLibrary();
            }
            IsInitialised = false;
        }

        /// <summary>
        /// Takes one reading in the library's units; throws when the library reports a failure.
        /// </summary>
        public double Read(int channel, int units, int range, int wires, bool root2Current)
        {
            lock (_readLock)
            {
                Wrapper.SetChannel((uint)channel);
                Wrapper.SetUnits(units);
                Wrapper.SetRange(range);
                Wrapper.SetWires(wires);
                Wrapper.SetRoot2Current(root2Current);

                int error = Wrapper.Initiate();
                if (error != 0)
                {
                    throw new ApplicationException(string.Format("Measurement failed on channel {0} (error {1}).", channel, error));
                }

                double value = 0;
                Wrapper.GetResult(ref value);
                return value;
            }
        }
    }
}
