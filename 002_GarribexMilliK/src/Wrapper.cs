/*
 * Binds a native measurement library through P/Invoke and wraps its raw entry points in managed
 * methods that turn strings into and out of fixed-size ASCII byte buffers. Many wrappers first
 * check SerialInterface.Instance.IsEmulating. When it is set, they return fixed values, or they
 * keep calibration gains and offsets in static fields instead of calling the library, and those
 * fields are the class's shared state. Remote commands are read through GetCommand and answered
 * through SetResponse, both using 64-byte buffers and swapping '?' with '_Q'. LoadLibrary() loads
 * the library from the executing assembly's folder and keeps the handle that FreeLibrary() later
 * releases.
 */
namespace Garribex.MilliK
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Garribex.MilliK.Instrument;
    using System.Runtime.InteropServices;
    using System.IO;
    using System.Reflection;
    using Garribex.MilliK.Remote;

    static class Wrapper
    {

        #region Constants

        /// <summary>
        /// CalibrationIsValid returns this for a valid calibration. It reports a failure as the
        /// library's error code plus one, so a library code of 0 becomes 1 and cannot be mistaken
        /// for this value.
        /// </summary>
        private const int CalibrationValid = 0;

        #endregion

        #region Fields

        /// <summary>
        /// Set by LoadLibrary() so that FreeLibrary() releases the same module. It holds
        /// IntPtr.Zero until LoadLibrary() has run.
        /// </summary>
        static IntPtr libraryHandle;
        /// <summary>
        /// Emulated calibration values, written and read only while emulating. Unlike the library
        /// calls, they ignore channel, range and root2Current, so one value serves all of them.
        /// Gains start at 1.0 and offsets at 0, so an emulated instrument shows unit gain and no
        /// offset until a setter runs.
        /// </summary>
        static double voltageOffset;
        static double rjcOffset;
        static double resistanceGain = 1.0;
        static double voltageGain = 1.0;
        static double currentGain = 1.0;

        #endregion

        #region Library Load/Unload

        /// <summary>
        /// Platform loader entry points, reached only through the public LoadLibrary() and
        /// FreeLibrary() overloads at the end of the class.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool FreeLibrary(System.IntPtr hModule);

        #endregion

        #region Instrument Communication

        /// <summary>
        /// Start, stop and running-check calls for two serial links and for Ethernet. Each start
        /// takes a port number and returns the library's int status unchanged.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        public static extern int StartSerialProcessingA(int port);

        [DllImport("MeasurementSystem.dll")]
        public static extern int StartSerialProcessingB(int port);

        [DllImport("MeasurementSystem.dll")]
        public static extern int StartEthernetProcessing(int port);

        [DllImport("MeasurementSystem.dll")]
        public static extern int StopSerialProcessingA();

        [DllImport("MeasurementSystem.dll")]
        public static extern int StopSerialProcessingB();

        [DllImport("MeasurementSystem.dll")]
        public static extern int StopEthernetProcessing();

        [DllImport("MeasurementSystem.dll")]
        public static extern bool IsSerialProcessingARunning();

        [DllImport("MeasurementSystem.dll")]
        public static extern bool IsSerialProcessingBRunning();

        [DllImport("MeasurementSystem.dll")]
        public static extern bool IsEthernetProcessingRunning();

        /// <summary>
        /// The caller allocates the byte array and passes its capacity in length. The managed
        /// wrappers then treat the length that comes back as the number of bytes to decode.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        public static extern void GetID([In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] name, [In, Out]ref int length);

        /// <summary>
        /// Channel, units, range and wires pass straight through as plain integers, and nothing
        /// here maps them to instrument meanings.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        public static extern uint SetChannel(uint channel);

        [DllImport("MeasurementSystem.dll")]
        public static extern void SetUnits(int units);

        [DllImport("MeasurementSystem.dll")]
        public static extern void SetRange(int range);

        [DllImport("MeasurementSystem.dll")]
        public static extern void SetWires(int wires);

        [DllImport("MeasurementSystem.dll")]
        public static extern void SetRoot2Current(bool enabled);

        [DllImport("MeasurementSystem.dll")]
        public static extern void SetResult(double result);

        [DllImport("MeasurementSystem.dll")]
        public static extern uint GetChannel();

        [DllImport("MeasurementSystem.dll")]
        public static extern int GetUnits();

        [DllImport("MeasurementSystem.dll")]
        public static extern int GetRange();

        [DllImport("MeasurementSystem.dll")]
        public static extern void GetResult(ref double value);

        [DllImport("MeasurementSystem.dll")]
        public static extern int GetWires();

        [DllImport("MeasurementSystem.dll")]
        public static extern int Initiate();

        [DllImport("MeasurementSystem.dll")]
        public static extern bool GetRjTemperature(int channel, ref double value);

        /// <summary>
        /// Private; callers use the ReportMeasurement(int, double, string) overload, which formats
        /// the value as text first.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        private static extern void ReportMeasurement(uint channel,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] measurement,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] units);

        #endregion

        #region Milliskanners

        [DllImport("MeasurementSystem.dll")]
        public static extern bool MilliskannerFind();

        /// <summary>
        /// FindScanners reads a return of -1 as "none found" and returns null, and reads -2 as a
        /// time-out and throws.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        public static extern int MilliskannerCount();

        [DllImport("MeasurementSystem.dll")]
        public static extern int GetScannerSerialNumber(uint index, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] pSerial, [In, Out]ref int length);

        [DllImport("MeasurementSystem.dll")]
        public static extern int GetScannerVersion(uint index, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] pVersion, [In, Out]ref int length);

        #endregion

        #region Calibration

        /// <summary>
        /// The calibration entry points are private. The public SetCalibration and GetCalibration
        /// methods below add the emulation path around them.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        private static extern void SetCalIdentification(
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] name,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] company,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] temperature,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] info);

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetCalIdentification([In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] response, [In, Out]ref int length);

        /// <summary>
        /// gain is passed by reference, so the library receives the address of the caller's local
        /// copy.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        private static extern bool SetResistanceGain(int range, bool root2Current, ref double gain, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] standard);

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetResistanceGain(int range, bool root2Current, ref double gain);

        [DllImport("MeasurementSystem.dll")]
        private static extern bool SetVoltageGain(ref double gain,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] standard,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] additionalInfo);

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetVoltageGain(ref double gain);

        [DllImport("MeasurementSystem.dll")]
        private static extern bool SetVoltageOffset(byte channel, ref double offset);

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetVoltageOffset(byte channel, ref double offset);

        [DllImport("MeasurementSystem.dll")]
        private static extern bool SetCurrentGain(ref double gain, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] standard);

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetCurrentGain(ref double gain);

        [DllImport("MeasurementSystem.dll")]
        private static extern bool SetRJCOffset(int channel, ref double offset,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] tcType,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] tcSerialNo,
            [Out, MarshalAs(UnmanagedType.LPArray)] byte[] additionalInfo);

        [DllImport("MeasurementSystem.dll")]
        private static extern int GetRJCOffset(int channel, ref double offset);

        /// <summary>
        /// Validity comes back as the return value and the reason in errorCode. CalibrationIsValid
        /// folds both into one int.
        /// </summary>
        [DllImport("MeasurementSystem.dll")]
        private static extern bool IsCalibrationValid(ref int errorCode);

        #endregion

        #region Passwords

        [DllImport("MeasurementSystem.dll")]
        private static extern bool IsPasswordValid([Out, MarshalAs(UnmanagedType.LPArray)] byte[] password, char whichPassword);

        /// <summary>
        /// Sends the new password as bytes, with type choosing which password is changed. Nothing
        /// is returned, so success cannot be seen from here, and there is no emulation branch.
        /// </summary>
        public static void ChangeThePassword(string password, char type)
        {
            // change the password
            ChangePassword(password.ToByteArray(), type);
        }

        /// <summary>
        /// True when the library accepts the password for the given type. This always calls the
        /// library, even while emulating.
        /// </summary>
        public static bool ValidatePassword(string password, char type)
        {
            return IsPasswordValid(password.ToByteArray(), type);
        }

        [DllImport("MeasurementSystem.dll")]
        private static extern void ChangePassword([Out, MarshalAs(UnmanagedType.LPArray)] byte[] password, char whichPassword);

        /// <summary>
        /// While emulating, a fixed key is returned and the library is not called. Otherwise a
        /// 1024-byte buffer is filled, decoded as ASCII up to the length the library reports, and
        /// stripped of NUL characters at both ends.
        /// </summary>
        public static string GeneratePasswordRecoveryKey(char passwordType)
        {
            // return a string
            if (SerialInterface.Instance.IsEmulating)
            {
                return "xyz123";
            }
            else
            {
                byte[] key = new byte[1024];
                int keyLength = key.Length;

                GetPasswordRecoveryKey(key, ref keyLength, passwordType);

                string keyString = new ASCIIEncoding().GetString(key, 0, keyLength);
                return keyString.Trim(new char[] { '\0' });
            }
        }

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetPasswordRecoveryKey([In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] recoveryKey, [In, Out]ref int length, char whichPassword);

        #endregion

        #region Getters and Setters

        /// <summary>
        /// Uses the same buffer pattern as the recovery key: 1024 bytes, length passed in and out,
        /// ASCII decoding of the reported length, then NULs trimmed. If the library leaves length
        /// at 1024 with a shorter text, the Trim removes the zero padding.
        /// </summary>
        public static string GetInstrumentId()
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                return "Emulated";
            }
            else
            {
                byte[] name = new byte[1024];
                int nameLength = name.Length;

                GetID(name, ref nameLength);

                string id = new ASCIIEncoding().GetString(name, 0, nameLength);

                return id.Trim(new char[] { '\0' });
            }
        }

        /// <summary>
        /// Has no emulation branch, so it always calls the library. FindScanners only reaches it
        /// when not emulating.
        /// </summary>
        public static string GetScannerSerialNumber(int index)
        {
            int serialLength = 1024;
            byte[] serial = new byte[serialLength];

            GetScannerSerialNumber((uint)index, serial, ref serialLength);

            string serialString = new ASCIIEncoding().GetString(serial, 0, serialLength);

            return serialString.Trim(new char[] { '\0' });
        }

        /// <summary>
        /// Any exception from the native call is swallowed and an empty string returned.
        /// FindScanners then still lists the scanner, just with an empty version.
        /// </summary>
        public static string GetScannerVersion(int index)
        {
            int versionLength = 1024;
            byte[] version = new byte[versionLength];
            try
            {
                GetScannerVersion((uint)index, version, ref versionLength);
            }
            catch
            {
                // If the Milliskanner version is wrong, this exception will occur
                return string.Empty;
            }

            var versionString = new ASCIIEncoding().GetString(version, 0, versionLength);

            return versionString.Trim(new char[] { '\0' });
        }

        /// <summary>
        /// Emulation keeps no identification, so an empty string comes back.
        /// </summary>
        public static string GetCalibrationIdentification()
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                return string.Empty;
            }
            else
            {
                byte[] response = new byte[1024];
                int responseLength = response.Length;

                GetCalIdentification(response, ref responseLength);

                string identification = new ASCIIEncoding().GetString(response, 0, responseLength);
                return identification.Trim(new char[] { '\0' });
            }
        }

        /// <summary>
        /// Has no emulation branch: the four strings go to the library even while emulating.
        /// </summary>
        public static void SetCalibrationIdentification(
            string name,
            string company,
            string temperature,
            string info)
        {
            // set the identification
            SetCalIdentification(name.ToByteArray(),
                                 company.ToByteArray(),
                                 temperature.ToByteArray(),
                                 info.ToByteArray());
        }

        /// <summary>
        /// While emulating, the single resistanceGain field takes the gain whatever the range and
        /// root2Current. For example, setting range 1 and then reading range 2 gives the same
        /// value. The library's bool result is discarded.
        /// </summary>
        public static void SetCalibrationResistanceGain(int range, bool root2Current, double gain, string standard)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                resistanceGain = gain;
            }
            else
            {
                // set the resistance gain
                SetResistanceGain(range, root2Current, ref gain, standard.ToByteArray());
            }
        }

        public static double GetCalibrationResistanceGain(int range, bool root2Current)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // return the emulated resistance gain
                return resistanceGain;
            }
            else
            {
                // get the resistance gain
                double gain = 0;
                // gain starts at 0, so if the library leaves it unchanged the caller receives 0.
                GetResistanceGain(range, root2Current, ref gain);
                return gain;
            }
        }

        /// <summary>
        /// standard and additionalInfo are used only on the library path; emulation keeps just the
        /// gain. The library's success flag is not passed back.
        /// </summary>
        public static void SetCalibrationVoltageGain(double gain, string standard, string additionalInfo)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // save the gain for emulation
                Wrapper.voltageGain = gain;
            }
            else
            {
                // set the calibration data
                SetVoltageGain(ref gain, standard.ToByteArray(), additionalInfo.ToByteArray());
            }
        }

        public static double GetCalibrationVoltageGain()
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // return the emulated voltage gain
                return Wrapper.voltageGain;
            }
            else
            {
                double gain = 0;
                GetVoltageGain(ref gain);
                return gain;
            }
        }

        /// <summary>
        /// The emulated offset is one value shared by every channel, so setting channel 2 also
        /// changes what channel 5 reads back.
        /// </summary>
        public static void SetCalibrationVoltageOffset(byte channel, double offset)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // save the offset for emulation
                Wrapper.voltageOffset = offset;
            }
            else
            {
                // set the calibration data
                SetVoltageOffset(channel, ref offset);
            }
        }

        public static double GetCalibrationVoltageOffset(byte channel)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // return the emulated voltage offset
                return voltageOffset;
            }
            else
            {
                double offset = 0;
                GetVoltageOffset(channel, ref offset);
                return offset;
            }
        }

        /// <summary>
        /// standard reaches the library only; emulation stores the gain alone, and the library's
        /// bool result is dropped.
        /// </summary>
        public static void SetCalibrationCurrentGain(double gain, string standard)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // save the gain for emulation
                Wrapper.currentGain = gain;
            }
            else
            {
                // set the calibration data
                SetCurrentGain(ref gain, standard.ToByteArray());
            }
        }

        public static double GetCalibrationCurrentGain()
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // return the emulated current gain
                return Wrapper.currentGain;
            }
            else
            {
                double gain = 0;
                GetCurrentGain(ref gain);
                return gain;
            }
        }

        /// <summary>
        /// The only calibration setter that returns the library's success flag. Emulation always
        /// reports true.
        /// </summary>
        public static bool SetCalibrationRjcOffset(int channel, double offset, string tcType, string tcSerialNo, string additionalInfo)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // save the offset for emulation
                Wrapper.rjcOffset = offset;
                return true;
            }
            else
            {
                // set the RJC data
                return SetRJCOffset(channel, ref offset, tcType.ToByteArray(), tcSerialNo.ToByteArray(), additionalInfo.ToByteArray());
            }
        }

        /// <summary>
        /// As with the voltage offset, emulation keeps one value for every channel. The int
        /// returned by GetRJCOffset is discarded.
        /// </summary>
        public static double GetCalibrationRjcOffset(int channel)
        {
            if (SerialInterface.Instance.IsEmulating)
            {
                // return the emulated RJC offset
                return rjcOffset;
            }
            else
            {
                double offset = 0;
                GetRJCOffset(channel, ref offset);
                return offset;
            }
        }

        // returns zero if calibration is valid otherwise non-zero
        public static int CalibrationIsValid()
        {
            // Emulation always reports a valid calibration.
            if (SerialInterface.Instance.IsEmulating)
            {
                // return the emulated value
                return CalibrationValid;
            }
            else
            {
                // code matters only on failure. If the library returns false with code 0, the
                // result is 1; with code 3, it is 4.
                int code = 0;
                bool calibrationIsValid = IsCalibrationValid(ref code);
                if (calibrationIsValid)
                {
                    // success
                    return CalibrationValid;
                }
                else
                {
                    // failure
                    return code + 1;
                }
            }
        }

        #endregion

        #region Reporting

        /// <summary>
        /// The value is sent as text with six significant digits, using the current culture. For
        /// example, 273.15678 becomes "273.157" and 1234567.8 becomes "1.23457E+06".
        /// </summary>
        public static void ReportMeasurement(int channel, double value, string units)
        {
            string measurementString = value.ToString("G6");
            ReportMeasurement((uint)channel, measurementString.ToByteArray(), units.ToByteArray());
        }

        #endregion

        #region Milliskanners

        /// <summary>
        /// Returns null when the count is -1 and throws ApplicationException when it is -2. Any
        /// other negative count runs no loop and gives an empty list. Otherwise one MilliScanner is
        /// built per index, reading the version before the serial number. Emulation gives a single
        /// scanner at index 0 whose channels start at 3.
        /// </summary>
        public static List<MilliScanner> FindScanners()
        {
            List<MilliScanner> scanners = new List<MilliScanner>();

            if (SerialInterface.Instance.IsEmulating)
            {
                // add a single emulate scanner
                scanners.Add(new MilliScanner(0, 3, 8, "1.00", "11-P311"));
            }
            else
            {
                int count = Wrapper.MilliskannerCount();
                if (count == -1)
                {
                    return null;
                }
                else
                {
                    if (count == -2)
                    {
                        throw new System.ApplicationException("A time out occurred.");
                    }

                    // Scanner channels begin at 3 and each scanner takes a block of 8. So scanner
                    // 0 starts at 3, scanner 1 at 11 and scanner 2 at 19, and channels below 3
                    // belong to no scanner.
                    int firstChannel = 3;
                    for (int index = 0; index < count; index++)
                    {
                        string version = GetScannerVersion(index);
                        string serial = GetScannerSerialNumber(index);
                        scanners.Add(new MilliScanner(index, firstChannel, 8, version, serial));
                        firstChannel += 8;
                    }
                }
            }

            return scanners;
        }

        #endregion

        #region Remote Command Support

        /// <summary>
        /// Remote command names with NONE first. Most query forms, ending in '?', come straight
        /// after their setting form.
        /// </summary>
        private static readonly string[] RemoteCommands = new string[] {
            "NONE",
            "TEMPERATURE?",
            "COUNT?",
            "NAME",
            "NAME?",
            "TYPE",
            "TYPE?",
            "MANUFACTURER",
            "MANUFACTURER?",
            "MODEL",
            "MODEL?",
            "SERIAL",
            "SERIAL?",
            "RECAL_DATE",
            "RECAL_DATE?",
            "MINIMUM",
            "MINIMUM?",
            "MAXIMUM",
            "MAXIMUM?",
            "WIRES",
            "WIRES?",
            "CONVERSION",
            "CONVERSION?",
            "COEFFICIENT",
            "COEFFICIENT?",
            "CVD_FORM",
            "CVD_FORM?",
            "ITS90_FORM",
            "ITS90_FORM?",
            "CREATE_PROBE",
            "DELETE_PROBE",
            "FIND_PROBE?",
            "VOLTAGE?",
            "TIME",
            "TIME?"
        };

        [DllImport("MeasurementSystem.dll")]
        public static extern bool GetRemoteStatus();

        [DllImport("MeasurementSystem.dll")]
        public static extern void SetLocal();

        [DllImport("MeasurementSystem.dll")]
        public static extern bool PollForCommand();

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetCommand(ref int commandId, ref uint probeIndex, [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] variable);

        [DllImport("MeasurementSystem.dll")]
        private static extern void GetCommandStrings([In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] command,
                                                    [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] probe,
                                                    [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] variable);

        [DllImport("MeasurementSystem.dll")]
        private static extern void SetCommandResponse(int commandId, uint probeIndex, [Out, MarshalAs(UnmanagedType.LPArray)]byte[] variable);

        [DllImport("MeasurementSystem.dll")]
        private static extern void SetResponseStrings([In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] command,
                                                    [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] probe,
                                                    [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] variable);

        [DllImport("MeasurementSystem.dll")]
        public static extern bool SetPostboxToFailed();

        [DllImport("MeasurementSystem.dll")]
        public static extern bool SetPostboxToFinished();

        /// <summary>
        /// Each call opens Remote.log in the log folder for appending and writes one entry. The
        /// entry has a line each for command, probe and variable, prefixed "&gt;  " for received or
        /// "&lt;  " for sent, then a blank line. Bytes are written in hex up to and including the
        /// first zero, so a buffer holding "NAME" logs five bytes, and a buffer with no zero is
        /// written in full. variable must not be null, because Replace is called on it.
        /// </summary>
        private static void LogRemoteCommunications(bool received, byte[] commandArray, byte[] probeArray, byte[] variableArray, string command, string variable)
        {
            string prefix = received ? ">  " : "<  ";

            string path = DeviceDetails.LogFileFolder + @"\Remote.log";

            using (StreamWriter writer = new StreamWriter(path, true, System.Text.Encoding.ASCII))
            {
                writer.Write("{0}", prefix);
                foreach (byte b in commandArray)
                {
                    writer.Write(" 0x{0:X2}", b);
                    if (b == 0) break;
                }
                writer.Write("   ({0})", command);
                writer.WriteLine();

                writer.Write("{0}", prefix);
                foreach (byte b in probeArray)
                {
                    writer.Write(" 0x{0:X2}", b);
                    if (b == 0) break;
                }
                writer.WriteLine();

                writer.Write("{0}", prefix);
                foreach (byte b in variableArray)
                {
                    writer.Write(" 0x{0:X2}", b);
                    if (b == 0) break;
                }
                writer.Write("   ({0})", variable.Replace("\r", "<CR>"));
                writer.WriteLine();

                writer.WriteLine();
                writer.Flush();
            }
        }

        /// <summary>
        /// Reads the pending remote command as three 64-byte buffers. The command is ASCII-decoded,
        /// stripped of NULs at both ends, and has each "_Q" turned back into '?', so "NAME_Q"
        /// becomes "NAME?". The probe index is only the first byte, so it ranges from 0 to 255.
        /// </summary>
        public static CommandDetails GetCommand()
        {
            // Set arrays to any initial value
            byte[] commandBytes = new byte[64];
            byte[] probeBytes = new byte[64];
            byte[] variableBytes = new byte[64];

            // Call DLL to get the command bytes
            GetCommandStrings(commandBytes, probeBytes, variableBytes);

            // Form strings
            string commandString = new ASCIIEncoding().GetString(commandBytes, 0, commandBytes.Length).Trim(new char[] { '\0' });
            int probeIndex = probeBytes[0];
            string variableString = new ASCIIEncoding().GetString(variableBytes, 0, variableBytes.Length).Trim(new char[] { '\0' });

            // Remove any trailing garbage
            int index = variableString.IndexOf('\0');
            if (index > 0)
            {
                variableString = variableString.Substring(0, index);
            }

            return new CommandDetails(probeIndex, commandString.Replace("_Q", "?"), variableString);
        }

        /// <summary>
        /// Mirrors GetCommand: '?' becomes "_Q", the probe index goes into the first byte, and the
        /// response is ASCII-encoded into a third 64-byte buffer. Under unchecked arithmetic a
        /// probe index above 255 keeps only its low byte, so 260 becomes 4. A command name longer
        /// than 64 bytes makes Array.Copy throw, and one of exactly 64 bytes leaves no zero
        /// terminator.
        /// </summary>
        public static void SetResponse(CommandDetails command, string response)
        {
            byte[] commandBytes = new byte[64];
            string commandString = command.Command.Replace("?", "_Q");
            byte[] tempBytes = new ASCIIEncoding().GetBytes(commandString);
            Array.Copy(tempBytes, commandBytes, tempBytes.Length);

            byte[] probeBytes = new byte[64];
            probeBytes[0] = (byte)command.ProbeIndex;

            byte[] variableBytes = new byte[64];
            tempBytes = new ASCIIEncoding().GetBytes(response);
            // Longer responses are cut to 63 bytes, keeping the terminating zero; a throw here would
            // leave the command unanswered and the postbox taken.
            Array.Copy(tempBytes, variableBytes, Math.Min(tempBytes.Length, variableBytes.Length - 1));

            SetResponseStrings(commandBytes, probeBytes, variableBytes);
        }

        #endregion

        /// <summary>
        /// Loads the library by full path from the executing assembly's folder, so the search path
        /// is not used, and keeps the handle for FreeLibrary().
        /// </summary>
        public static void LoadLibrary()
        {
            string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\MeasurementSystem.dll";

            libraryHandle = LoadLibrary(path);
        }

        /// <summary>
        /// Releases the handle kept by LoadLibrary(). If that has not run yet, the default zero
        /// handle is passed.
        /// </summary>
        public static void FreeLibrary()
        {
            FreeLibrary(libraryHandle);
        }
    }
}
