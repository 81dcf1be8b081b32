/*
 * Lets a remote link read and edit the probe (thermometer) configuration, set the instrument
 * clock, and take temperature or voltage readings. SetRemote starts a polling thread that takes
 * each command from the IRemote, passes it to HandleCommand and sends the returned text back,
 * until SetLocal or ForceLocal changes ControlMode. HandleCommand shifts the probe index,
 * dispatches on the command word, and saves the configuration after each change to a probe. Probes
 * are addressed by their position in the thermometer collection's enumeration order, which
 * GetThermometer rebuilds on each call, and the CvD form chosen by CVD_FORM is kept for all later
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Garribex.MilliK.Conversion;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Remote
{
    /// <summary>
    /// One instance serves one IRemote; its only mutable state is ControlMode and _cvdFormat, and
    /// the command thread reads both.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules",
        "SA1611:ElementParametersMustBeDocumented", Justification = "Don't need it.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", 
        "SA1401:FieldsMustBePrivate", Justification = "Doesn't understand this code.")]
    [SuppressMessage("Microsoft.Readability",
        "CA1806:DoNotIgnoreMethodResults", Justification = "Don't care...")]
    public class CommandHandler
    {
        /// <summary>
        /// The index arithmetic treats the first DefaultCount entries of the thermometer collection
        /// as default probes, hidden from the remote side when _includeDefaultProbes is false.
        /// Remote indexes are shifted by DefaultCount - 1, not DefaultCount, so remote index 1
        /// lands on list position 5, the first probe after the five defaults.
        /// </summary>
        private const int DefaultCount = 5;
 
        /// <summary>
        /// Used for most reads and for the thermometer dictionary; several commands go through
        /// Configuration.Instance instead, mostly for the channel checks and for SaveConfiguration.
        /// </summary>
        private readonly Configuration _configuration;
        private readonly IRemote _remote;
        /// <summary>
        /// When false, COUNT?, FIND_PROBE?, TEMPERATURE? and every indexed command apply the
        /// DefaultCount shifts that hide the default probes.
        /// </summary>
        private readonly bool _includeDefaultProbes;
        /// <summary>
        /// Selects the CvD coefficient form for COEFFICIENT and COEFFICIENT?: false is the 'abc'
        /// form and true the 'abd' form. It starts false, is changed only by CVD_FORM, is not saved
        /// with the configuration, and applies to every probe.
        /// </summary>
        private bool _cvdFormat;

        public CommandHandler(Configuration configuration, IRemote remote, bool includeDefaultProbes)
        {
            _configuration = configuration;
            _remote = remote;
            _includeDefaultProbes = includeDefaultProbes;
        }

        /// <summary>
        /// Read by the command thread at the top of each loop pass; any value other than Remote
        /// ends the loop once the command in progress is answered.
        /// </summary>
        public ControlMode ControlMode { get; private set; }
        public IRemote Remote { get { return _remote; } }
        
        public void SetLocal()
        {
            ControlMode = ControlMode.Local;
        }

        /// <summary>
        /// Has the same effect on the command thread as SetLocal, since the thread only tests for
        /// Remote.
        /// </summary>
        public void ForceLocal()
        {
            ControlMode = ControlMode.ForceLocal;
        }

        /// <summary>
        /// The mode is set before the thread starts so the loop condition holds on its first check.
        /// Each call starts another thread, and each runs until the mode leaves Remote.
        /// </summary>
        public void SetRemote()
        {
            ControlMode = ControlMode.Remote;
            
            var thread = new Thread(CommandThread){ Name = "Command Handler" };
            thread.Start();
        }

        /// <summary>
        /// Polls the remote link every 10 ms, handles each command and posts a response tied to
        /// that command. Exceptions from HandleCommand become an "Error: " response carrying the
        /// exception message, so a failed parse or a bad list index still answers the caller;
        /// exceptions from the remote link itself are swallowed by the outer catch and the loop
        /// carries on.
        /// </summary>
        private void CommandThread()
        {
            while (ControlMode == ControlMode.Remote)
            {
                try
                {
                    // Check whether a command has come in...
                    if (!_remote.GetIsCommand())
                    {
                        // Wait 10 ms if no command has come in...
                        Thread.Sleep(10);
                        continue;
                    }

                    // A null command is handled like no command, with the same 10 ms pause, so the
                    // loop does not spin on it.
                    var command = _remote.GetCommand();
                    if (command == null) // Shouldn't get 'null', but you never know...
                    {
                        Thread.Sleep(10);
                        continue;
                    }

                    try
                    {
                        var response = HandleCommand(command);

                        // Ensure the response ends in a new line...
                        if (!string.IsNullOrEmpty(response) && !response.EndsWith("\r"))
                        {
                            response += "\r";
                        }

                        // Empty responses go out as they are, with no "\r" added; read commands
                        // that would return an empty value return "\r" instead, which gives a
                        // non-empty line.
                        _remote.SetResponse(command, response);
                    }
                    catch (Exception ex)
                    {
                        // This text skips the "\r" step above.
                        _remote.SetResponse(command, string.Format("Error: {0}", ex.Message));
                    }
                }
// ReSharper disable EmptyGeneralCatchClause
                catch
// ReSharper restore EmptyGeneralCatchClause
                {
                }
            }
        }

        /// <summary>
        /// Turns one command into its response text: set commands return an empty string on success
        /// and an "Error: ..." string on failure, queries return the value. Most set commands
        /// follow one order: check the probe index, parse the parameters, fetch the probe, refuse
        /// if any channel uses it, apply the change, save. Exceptions are left to the caller's
        /// catch.
        /// </summary>
        internal string HandleCommand(CommandDetails command)
        {
            // Example: with the defaults hidden and index 2, the command is rebuilt with index 2 +
            // 5 - 1 = 6, the seventh entry of the thermometer list. The shift is applied to every
            // command, including those that ignore the index.
            if (!_includeDefaultProbes)
            {
                // Adjust the index for the number of default probes removed...
                command = new CommandDetails(command.ProbeIndex + DefaultCount - 1, command.Command, command.Parameters);
            }

            switch (command.Command)
            {
                case "COUNT?":
                {
                    // Counts every probe, defaults included; with them hidden, a collection of 7
                    // probes reports 2.
                    var count = _configuration.Thermometers.Count;

                    if (!_includeDefaultProbes)
                    {
                        // Remove the default probes from the count...
                        count -= DefaultCount;
                    }

                    // Invariant culture keeps the number free of culture-specific formatting.
                    return count.ToString(CultureInfo.InvariantCulture);
                }

                case "NAME":
                {
                    string message;
                    // On failure ValidateProbeIndex fills message with the error text, which
                    // becomes the response; after it passes, GetThermometer cannot go out of
                    // range.
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification or deletion...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // Renaming to the current name skips the dictionary change but still saves.
                    if (thermometer.Name != command.Parameters)
                    {
                        // The new name must not already be used by another probe...
                        if (Configuration.Instance.Thermometers.Values.Any(t => t.Name == command.Parameters))
                        {
                            return string.Format("Error: There is already a probe named '{0}'", command.Parameters);
                        }

                        var old = thermometer.Name;

                        // The collection is keyed by name, so the entry is removed under the old
                        // name before the name changes and added back under the new one; changing
                        // the name first would leave Remove looking for a key that is not there.
                        Configuration.Instance.Thermometers.Remove(thermometer.Name);
                        thermometer.Name = command.Parameters;
                        Configuration.Instance.Thermometers.Add(thermometer.Name, thermometer);

                        // Update the channels with the new thermometer name...
                        var channel = _configuration.Channels.FirstOrDefault(c => c.ThermometerName == old);
                        if (channel != null)
                        {
                            channel.ThermometerName = thermometer.Name;
                        }
                    }

                    // Saves even when the name is unchanged.
                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "NAME?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // A null name becomes "\r" so the reply still carries a line.
                    return thermometer.Name ?? "\r";
                }

                case "TYPE":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the type...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    var old = thermometer.Type;

                    // The accepted texts are matched exactly and case-sensitively; "4-20mA"
                    // selects the Transducer type. An unknown text returns before anything is
                    // changed.
                    switch (command.Parameters)
                    {
                        case "PRT":
                        {
                            thermometer.Type = ThermometerType.PRT;
                            break;
                        }

                        case "Thermocouple":
                        {
                            thermometer.Type = ThermometerType.Thermocouple;
                            break;
                        }

                        case "Thermistor":
                        {
                            thermometer.Type = ThermometerType.Thermistor;
                            break;
                        }

                        case "4-20mA":
                        {
                            thermometer.Type = ThermometerType.Transducer;
                            break;
                        }

                        default:
                            return string.Format("Error: Invalid parameter '{0}'", command.Parameters);
                    }

                    // Changing the type resets the settings that depend on it: a probe leaving PRT
                    // loses its wire count, a probe becoming PRT gets four wires, and the
                    // conversion is cleared because CONVERSION only offers conversions for the
                    // probe's current type. Choosing the same type changes nothing but still
                    // saves.
                    if (thermometer.Type != old)
                    {
                        // Reset wire count...
                        if (old == ThermometerType.PRT)
                        {
                            thermometer.Wires = Wires.NA;
                        }

                        if (thermometer.Type == ThermometerType.PRT)
                        {
                            thermometer.Wires = Wires.Four;
                        }

                        thermometer.Conversion = null;

                        // Keeps a channel's units in step with the probe's new MeasurementUnits.
                        var channel = Configuration.Instance.Channels.FirstOrDefault(c => c.ThermometerName == thermometer.Name);
                        if (channel != null)
                        {
                            channel.Units = thermometer.MeasurementUnits;
                        }
                    }

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "TYPE?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    return thermometer.TypeText;
                }

                case "MANUFACTURER":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the manufacturer...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // The text is stored as sent, empty included; MANUFACTURER? answers an empty
                    // value with "\r". MODEL and SERIAL follow the same rules.
                    thermometer.Manufacturer = command.Parameters;

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "MANUFACTURER?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    var manufacturer = thermometer.Manufacturer;

                    if (string.IsNullOrEmpty(manufacturer))
                    {
                        manufacturer = "\r";
                    }

                    return manufacturer;
                }

                case "MODEL":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the model...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    thermometer.Model = command.Parameters;

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "MODEL?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    var model = thermometer.Model;

                    if (string.IsNullOrEmpty(model))
                    {
                        model = "\r";
                    }

                    return model;
                }

                case "SERIAL":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the serial number...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    thermometer.SerialNumber = command.Parameters;

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "SERIAL?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    var serial = thermometer.SerialNumber;

                    if (string.IsNullOrEmpty(serial))
                    {
                        serial = "\r";
                    }

                    return serial;
                }

                case "RECAL_DATE":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    // valid gathers failures from both the parsing and the DateTime construction,
                    // so one error text covers them all.
                    var valid = true;
                    var day = 0;
                    var month = 0;
                    var year = 0;

                    // The date must be three parts, day/month/year, split on '/'. A text with the
                    // wrong number of parts marks the date invalid yet still reaches new
                    // DateTime(0, 0, 0), which throws and is caught, so every bad form ends at the
                    // same error.
                    var parameters = command.Parameters.Split('/');
                    if (parameters.Length == 3)
                    {
                        try
                        {
                            day = int.Parse(parameters[0]);
                            month = int.Parse(parameters[1]);
                            year = int.Parse(parameters[2]);
                        }
                        catch
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false;
                    }

                    var date = DateTime.MinValue;
                    try
                    {
                        // The DateTime constructor rejects out-of-range parts such as month 13 or
                        // day 31 in a 30-day month, and also year 0, which is what unparsed parts
                        // leave behind.
                        date = new DateTime(year, month, day);
                    }
                    catch
                    {
                        valid = false;
                    }

                    if (valid == false)
                    {
                        return string.Format("Error: Invalid date '{0}'", command.Parameters);
                    }

                    // The date is checked before the probe is fetched, so a bad date is reported
                    // even for a probe in use.
                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the recalibration date...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // Only a date is sent, so the stored time of day is midnight.
                    thermometer.CalibrationDue = date;

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "RECAL_DATE?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // In a custom format "/" is replaced by the current culture's date separator,
                    // so the reply uses that separator.
                    return thermometer.CalibrationDue.ToString("dd/MM/yyyy");
                }

                case "MINIMUM":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    double value;
                    try
                    {
                        // double.Parse follows the current culture's decimal separator and number
                        // rules.
                        value = double.Parse(command.Parameters);
                    }
                    catch
                    {
                        return string.Format("Error: Invalid temperature '{0}'", command.Parameters);
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the minimum temperature...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // The new minimum must be strictly below the stored maximum; equal values are
                    // refused. Example: with a maximum of 100, 100 is refused and 99.9 is
                    // accepted.
                    if (value >= thermometer.MaximumTemperature)
                    {
                        return "Error: Minimum temperature must always be less than the maximum temperature";
                    }

                    thermometer.MinimumTemperature = value;

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "MINIMUM?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // "G8" gives at most eight significant digits, so values stored with more
                    // precision read back rounded.
                    return thermometer.MinimumTemperature.ToString("G8");
                }

                case "MAXIMUM":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    double value;
                    try
                    {
                        value = double.Parse(command.Parameters);
                    }
                    catch
                    {
                        return string.Format("Error: Invalid temperature '{0}'", command.Parameters);
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the maximum temperature...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // Mirror of MINIMUM: with a minimum of -50, a maximum of -50 is refused and
                    // -49.9 is accepted.
                    if (value <= thermometer.MinimumTemperature)
                    {
                        return "Error: Maximum temperature must always be greater than the minimum temperature";
                    }

                    thermometer.MaximumTemperature = value;

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "MAXIMUM?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    return thermometer.MaximumTemperature.ToString("G8");
                }

                case "WIRES":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    int value;
                    try
                    {
                        // int.Parse refuses texts such as "3.0", so only whole numbers reach the
                        // range check.
                        value = int.Parse(command.Parameters);
                    }
                    catch
                    {
                        return string.Format("Error: Invalid wires parameter '{0}'", command.Parameters);
                    }

                    // Only 3 and 4 pass; this check comes before the probe lookup, so a bad count
                    // is reported even for a probe in use.
                    if (value < 3 || value > 4)
                    {
                        return string.Format("Error: Invalid number of wires '{0}'", command.Parameters);
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the number of wires...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // PRT and Thermistor probes take a wire count; thermocouples and transducers
                    // refuse it.
                    if (thermometer.Type == ThermometerType.Thermocouple || thermometer.Type == ThermometerType.Transducer)
                    {
                        return "Error: 'Wires' not a valid parameter for this type of thermometer";
                    }
                    
                    // After the checks above value is 3 or 4, so one of these branches always
                    // runs.
                    if (value == 3)
                    {
                        thermometer.Wires = Wires.Three;
                    }
                    else if (value == 4)
                    {
                        thermometer.Wires = Wires.Four;
                    }

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "WIRES?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // NA is what TYPE sets when a probe leaves PRT; any other Wires value answers
                    // an empty string.
                    switch (thermometer.Wires)
                    {
                        case Wires.Three:
                            return "3";
                        case Wires.Four:
                            return "4";
                        case Wires.NA:
                            return "N/A";
                        default:
                            return string.Empty;
                    }
                }

                case "CONVERSION":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the conversion...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // The older spelling is rewritten to the current conversion name before the
                    // lookup, so both forms are accepted.
                    if (command.Parameters == "Callendar van Dusen") // Backwards compatibility!
                    {
                        command = new CommandDetails(command.ProbeIndex, command.Command, "Callendar-Van Dusen");
                    }

                    // The offered list depends on the probe's type, so a conversion meant for
                    // another type is refused.
                    var conversions = _configuration.GetConversionTypes(thermometer.Type, false);
                    if (!conversions.Contains(command.Parameters))
                    {
                        return "Error: Invalid conversion for this type of thermometer";
                    }

                    // The assignment replaces the previous conversion object, and with it the
                    // coefficients that object held.
                    thermometer.Conversion = _configuration.CreateConversion(command.Parameters);

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "CONVERSION?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    return thermometer.ConversionName;
                }

                case "COEFFICIENT?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    int index;
                    try
                    {
                        // Coefficient indexes are 1-based on the remote side and 0-based here: "1"
                        // reads the first coefficient.
                        index = int.Parse(command.Parameters) - 1;
                    }
                    catch
                    {
                        return string.Format("Error: Invalid coefficient index '{0}'", command.Parameters);
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // A probe whose type has changed has no conversion until CONVERSION sets one.
                    var conversion = thermometer.Conversion;
                    if (conversion == null)
                    {
                        return "Error: No conversion is set for this probe";
                    }

                    // ITS-90 coefficients span two ranges and are exposed as one list of eight.
                    // Indexes 0-2 read positions 0-2 of range 0; indexes 3-7 are lowered by 2 and
                    // read positions 1-5 of range 1. Example: remote "4" gives index 3, then
                    // position 1 of range 1. Position 0 of range 1 has no index of its own because
                    // COEFFICIENT writes index 0 into both ranges.
                    var its90 = conversion as ITS90Conversion;
                    if (its90 != null)
                    {
                        if (index < 0 || index > 7)
                        {
                            return "Error: Invalid coefficient index for this conversion type";
                        }

                        double value;

                        if (index < 3)
                        {
                            var rangeCoeficients = conversion.RangeCoefficients[0];
                            value = rangeCoeficients[index];
                        }
                        else
                        {
                            index -= 2;

                            var rangeCoeficients = conversion.RangeCoefficients[1];
                            value = rangeCoeficients[index];
                        }

                        return value.ToString("G12");
                    }

                    var cvd = conversion as CvDConversion;
                    if (cvd != null)
                    {
                        // ToArray works on a new array, so converting to the 'abd' form below
                        // changes only the reply, not the stored coefficients.
                        var coefficients = conversion.RangeCoefficients[0].Coefficients.ToArray();

                        if (index < 0 || index >= coefficients.Length)
                        {
                            return "Error: Invalid coefficient index for this conversion type";
                        }

                        // In the 'abd' form, positions 1-3 are converted as a block with
                        // ConvertCoefficients(false, ...), in place, and written back into the
                        // array; position 0 is returned unchanged. All three are converted even
                        // when one is asked for, because the method takes the three together.
                        if (_cvdFormat)
                        {
                            var cvdCoefficients = new double[3];
                            for (var i = 0; i < 3; i++)
                            {
                                cvdCoefficients[i] = coefficients[i + 1];
                            }

                            CvDConversion.ConvertCoefficients(false, cvdCoefficients);

                            for (var i = 0; i < 3; i++)
                            {
                                coefficients[i + 1] = cvdCoefficients[i];
                            }
                        }

                        // The index was checked against the full array, so any stored position can
                        // be read in either form.
                        return coefficients[index].ToString("G12");
                    }

                    // Any other conversion is read from its first range only, with the bound taken
                    // from CoefficientCount.
                    var range = conversion.RangeCoefficients[0];
                    if (index < 0 || index >= range.CoefficientCount)
                    {
                        return "Error: Invalid coefficient index for this conversion type";
                    }

                    {
                        var value = range[index];

                        return value.ToString("G12");
                    }
                }

                case "COEFFICIENT":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    // The parameter is "index,value"; splitting on ',' means the value cannot
                    // contain a comma, so a value written with a comma decimal separator gives
                    // three parts and is refused.
                    var parameters = command.Parameters.Split(',');
                    if (parameters.Length != 2)
                    {
                        return "Error: Invalid parameter";
                    }

                    int index;
                    try
                    {
                        index = int.Parse(parameters[0]) - 1;
                    }
                    catch
                    {
                        return string.Format("Error: Invalid coefficient index '{0}'", parameters[0]);
                    }

                    double value;
                    try
                    {
                        value = double.Parse(parameters[1]);
                    }
                    catch
                    {
                        return string.Format("Error: Invalid coefficient value '{0}'", parameters[1]);
                    }

                    // Unlike COEFFICIENT?, the write refuses probes that are in use.
                    var thermometer = GetThermometer(command.ProbeIndex);

                    // If this probe is in use, prevent modification to the conversion coefficient...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    var conversion = thermometer.Conversion;
                    if (conversion == null)
                    {
                        return "Error: No conversion is set for this probe";
                    }

                    var its90 = conversion as ITS90Conversion;
                    if (its90 != null)
                    {
                        if (index < 0 || index > 7)
                        {
                            return "Error: Invalid coefficient index for this conversion type";
                        }

                        // Index 0 is shared by both ITS-90 ranges, so it is written to position 0
                        // of each to keep them equal.
                        if (index == 0)
                        {
                            var rangeCoefficients = conversion.RangeCoefficients[0];
                            rangeCoefficients[0] = value;

                            rangeCoefficients = conversion.RangeCoefficients[1];
                            rangeCoefficients[0] = value;

                            Configuration.Instance.SaveConfiguration();

                            return string.Empty;
                        }

                        if (index < 3)
                        {
                            var rangeCoefficients = conversion.RangeCoefficients[0];
                            rangeCoefficients[index] = value;

                            Configuration.Instance.SaveConfiguration();

                            return string.Empty;
                        }

                        // Indexes 3-7 map to positions 1-5 of range 1, the same mapping
                        // COEFFICIENT? reads through.
                        index -= 2;

                        {
                            var rangeCoefficients = conversion.RangeCoefficients[1];
                            rangeCoefficients[index] = value;

                            Configuration.Instance.SaveConfiguration();

                            return string.Empty;
                        }
                    }

                    var cvd = conversion as CvDConversion;
                    // In the 'abd' form the stored positions 1-3 are converted out with false, the
                    // one requested value is replaced, and the three are converted back with true
                    // before being stored, so the other two are carried through the conversion and
                    // back. A CvD conversion in the 'abc' form skips this block and reaches the
                    // checks below.
                    if (cvd != null && _cvdFormat)
                    {
                        if (index == 0)
                        {
                            var range = conversion.RangeCoefficients[0];
                            // Index 0 is not part of the converted block and is stored directly.
                            range[index] = value;
                        }
                        else
                        {
                            var range = conversion.RangeCoefficients[0];

                            var cvdCoefficients = new double[3];
                            for (var i = 0; i < 3; i++)
                            {
                                cvdCoefficients[i] = range[i + 1];
                            }

                            CvDConversion.ConvertCoefficients(false, cvdCoefficients);

                            // Block position 0 holds coefficient 1, hence index - 1; example:
                            // index 3 replaces cvdCoefficients[2].
                            cvdCoefficients[index - 1] = value;

                            CvDConversion.ConvertCoefficients(true, cvdCoefficients);

                            for (var i = 0; i < 3; i++)
                            {
                                range[i + 1] = cvdCoefficients[i];
                            }
                        }

                        Configuration.Instance.SaveConfiguration();

                        return string.Empty;
                    }

                    // IEC 60751 coefficients cannot be changed: indexes 0-3 get the
                    // fixed-coefficient error and any other index the index error; nothing is
                    // written either way.
                    var iec60751 = conversion as IEC60751Conversion;
                    if (iec60751 != null)
                    {
                        if (index < 0 || index > 3)
                        {
                            return "Error: Invalid coefficient index for this conversion type";
                        }

                        return "Error: Coefficient is fixed and cannot be changed";
                    }

                    {
                        // Other conversions write into their first range, bounded by
                        // CoefficientCount.
                        var range = conversion.RangeCoefficients[0];
                        if (index < 0 || index >= range.CoefficientCount)
                        {
                            return "Error: Invalid coefficient index for this conversion type";
                        }

                        range[index] = value;

                        Configuration.Instance.SaveConfiguration();

                        return string.Empty;
                    }
                }

                case "CVD_FORM?":
                {
                    // Reports the handler-wide form, not a per-probe setting, so no probe index is
                    // needed.
                    return _cvdFormat ? "abd" : "abc";
                }

                case "CVD_FORM":
                {
                    // ToLower makes the form names case-insensitive; the choice is not saved with
                    // the configuration.
                    switch (command.Parameters.ToLower())
                    {
                        case "abc":
                            // Coefficient form 'C_0', 'C_1', 'C_2'...
                            _cvdFormat = false;
                            break;
                        case "abd":
                            // Coefficient form 'A', 'B', 'D'...
                            _cvdFormat = true;
                            break;
                        default:
                            return string.Format("Error: Invalid conversion form '{0}'", command.Parameters);
                    }
                    
                    return string.Empty;
                }

                case "ITS90_FORM?":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    var conversion = thermometer.Conversion;
                    if (conversion == null)
                    {
                        return "Error: No conversion is set for this probe";
                    }

                    var itS90 = conversion as ITS90Conversion;
                    if (itS90 == null)
                    {
                        return "Error: Probe does not use ITS-90 conversion";
                    }

                    // The two replies are the same texts ITS90_FORM accepts, so a value read back
                    // can be sent again unchanged.
                    if (itS90.IsHgGa)
                    {
                        return "Hg<T<Ga";
                    }

                    return "T<WTP";
                }

                case "ITS90_FORM":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    var conversion = thermometer.Conversion;
                    if (conversion == null)
                    {
                        return "Error: No conversion is set for this probe";
                    }

                    var its90 = conversion as ITS90Conversion;
                    if (its90 == null)
                    {
                        return "Error: Probe does not use ITS-90 conversion";
                    }

                    // Matched exactly; only the IsHgGa flag changes and the coefficients are left
                    // as they are.
                    switch (command.Parameters)
                    {
                        case "Hg<T<Ga":
                            its90.IsHgGa = true;
                            break;

                        case "T<WTP":
                            its90.IsHgGa = false;
                            break;

                        default:
                            return string.Format("Error: Invalid conversion form '{0}'", command.Parameters);
                    }

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command...
                    return string.Empty;
                }

                case "CREATE_PROBE":
                {
                    string message;
                    // The new probe is not placed at this index, yet the command still needs an
                    // index that refers to an existing probe to pass validation.
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    // The name is taken as sent, spaces included; only the empty text is refused.
                    var name = command.Parameters;
                    
                    // The probe name cannot be empty...
                    if (name == string.Empty)
                    {
                        return "Error: The probe name must be specified";
                    }

                    // The new probe must not have the same name as an existing probe...
                    if (_configuration.Thermometers.ContainsKey(name))
                    {
                        return string.Format("Error: There is already a probe with the name '{0}'", name);
                    }

                    // Create a default probe and add it to the collection...
                    var thermometer = new Thermometer
                                          {
                                              Name = name
                                          };
                    _configuration.Thermometers.Add(name, thermometer);
                    Configuration.Instance.SaveConfiguration();

                    // No response for this command (unless there was an error)...
                    return string.Empty;
                }

                case "DELETE_PROBE":
                {
                    string message;
                    var result = ValidateProbeIndex(command.ProbeIndex, out message);
                    if (result == false)
                    {
                        return message;
                    }

                    var thermometer = GetThermometer(command.ProbeIndex);

                    // Validate the probe is not in use...
                    if (Configuration.Instance.Channels.Any(c => c.ThermometerName == thermometer.Name))
                    {
                        // Probe is in use...
                        return "Error: Cannot modify or delete a probe that is in use";
                    }

                    // Removal is by name because the collection is keyed by it.
                    _configuration.Thermometers.Remove(thermometer.Name);

                    Configuration.Instance.SaveConfiguration();

                    // No response for this command (unless there was an error)...
                    return string.Empty;
                }

                case "FIND_PROBE?":
                {
                    var name = command.Parameters;
                    // FIND_PROBE? ignores the probe index and looks up by name only.
                    if (name == string.Empty)
                    {
                        return "Error: The probe name must be specified";
                    }

                    // Gives back the index other commands accept. The position is found by IndexOf
                    // on the stored object; with the defaults hidden, 4 is subtracted, so position
                    // 5 answers "1", the inverse of the shift at the top of HandleCommand.
                    if (_configuration.Thermometers.ContainsKey(name))
                    {
                        var thermometers = _configuration.Thermometers.Values.ToList();
                        var index = thermometers.IndexOf(_configuration.Thermometers[name]);
                        if (!_includeDefaultProbes)
                        {
                            // Adjust the index for the number of default probes removed...
                            index -= (DefaultCount - 1);
                        }

                        return index.ToString(CultureInfo.InvariantCulture);
                    }

                    return string.Format("Error: There is no probe with the name '{0}'", name);
                }

                case "TIME?":
                {
                    var date = DateTime.Now;
                    // Only on Windows CE is the time taken from the instrument; elsewhere the
                    // reply is the local clock.
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        date = InstrumentPanel.GetInstrumentTime();
                    }

                    // The "/" and ":" follow the current culture's separators; hours use the
                    // 24-hour form.
                    return date.ToString("dd/MM/yyyy HH:mm:ss");
                }

                case "TIME":
                {
                    var valid = true;
                    var day = 0;
                    var month = 0;
                    var year = 0;
                    var hour = 0;
                    var minute = 0;
                    var second = 0;

                    // Splitting on '/', ':' and ' ' turns "day/month/year hour:minute:second" into
                    // exactly six parts; an extra space adds an empty part and the text is
                    // refused.
                    var parameters = command.Parameters.Split('/', ':', ' ');
                    if (parameters.Length == 6)
                    {
                        try
                        {
                            day = int.Parse(parameters[0]);
                            month = int.Parse(parameters[1]);
                            year = int.Parse(parameters[2]);
                            hour = int.Parse(parameters[3]);
                            minute = int.Parse(parameters[4]);
                            second = int.Parse(parameters[5]);
                        }
                        catch
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false;
                    }

                    var date = DateTime.Now;
                    try
                    {
                        // Unparsed parts stay 0 and year 0 makes the constructor throw, so every
                        // bad form ends at the same error.
                        date = new DateTime(year, month, day, hour, minute, second);
                    }
                    catch
                    {
                        valid = false;
                    }

                    if (valid == false)
                    {
                        return string.Format("Error: Invalid date '{0}'", command.Parameters);
                    }

                    // The instrument clock is only set on Windows CE; elsewhere a valid time is
                    // accepted with no effect.
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        InstrumentPanel.SetInstrumentTime(date);                        
                    }

                    return string.Empty;
                }

                case "TEMPERATURE?":
                {
                    /*
                     * Parameters are:
                     *      Channel
                     *          [1, 2] - Measurement channel
                     *          [3]    - Internal 3V/20mA channel
                     *      Thermometer
                     *          Index  - Index of thermometer
                     *          None   - No thermometer
                     *      Conversion
                     *          IEC-60751 (3-Wire)
                     *          IEC-60751 (4-Wire)
                     *          Type B
                     *          Type E
                     *          Type J
                     *          Type K
                     *          Type L
                     *          Type N
                     *          Type R
                     *          Type S
                     *          Type T
                     *          Au-Pt
                     *          Pt-Pd
                     *      Scale
                     *          K
                     *          C
                     *          F
                     *      Compensation
                     *          Internal - Internal set point
                     *          None     - 0 degrees C/20 ohms
                     *          N/A      - Not applicable for conversion
                     *      Range
                     *          115R     - 115 ohms (115 ohms full scale)
                     *          460R     - 460 ohms (460 ohms full scale)
                     *          500k     - 500 kilohms (100 kilohms full scale)
                     *          N/A      - Not applicable for conversion
                     *      Current
                     *          Normal   - Normal excitation
                     *          Root2    - Root 2 times normal excitation (only used at 115 ohm range)
                     *          N/A      - Not applicable for conversion
                     */

                    var parameters = command.Parameters.Split(',');
                    // Five comma-separated fields: channel, probe index or generic conversion
                    // name, units, then either the compensation (thermocouples) or the resistance
                    // range (other types), then the current. parameters[3] serves as compensation
                    // or range depending on the probe type.
                    if (parameters.Length != 5)
                    {
                        return "Error: Invalid parameter";
                    }

                    int channel;
                    try
                    {
                        channel = int.Parse(parameters[0]);
                    }
                    catch
                    {
                        return string.Format("Error: Invalid channel number '{0}'", parameters[0]);
                    }

                    // The channel must match a configured channel number; channel 3 is further
                    // restricted by probe type below.
                    if (_configuration.Channels.All(c => c.ChannelNumber != channel))
                    {
                        return "Error: Measurement channel does not exist";
                    }

                    // A field that does not parse as an integer leaves -1, which selects a generic
                    // probe by conversion name instead; a negative number does the same and then
                    // fails the name check.
                    var thermometerIndex = -1;
                    try
                    {
                        thermometerIndex = int.Parse(parameters[1]);
                    }
                    catch
                    {
                    }
                    
                    Thermometer thermometer;
                    if (thermometerIndex >= 0)
                    {
                        // This field needs its own shift because the one at the top of
                        // HandleCommand only covers command.ProbeIndex. It is not passed through
                        // ValidateProbeIndex, so an index past the end throws in GetThermometer
                        // and is answered through the catch in CommandThread.
                        if (!_includeDefaultProbes)
                        {
                            // Adjust the probe index for the number of default probes removed...
                            thermometerIndex += DefaultCount - 1;
                        }

                        // A stored probe with no conversion cannot turn a raw value into a
                        // temperature, so it is refused here.
                        thermometer = GetThermometer(thermometerIndex);
                        if (thermometer.Conversion == null)
                        {
                            return "Error: There is no conversion specified for the probe";
                        }
                    }
                    else
                    {
                        // Create a generic thermometer of the specified type...
                        string[] conversions =
                        {
                            "IEC60751(3-Wire)", "IEC60751(4-Wire)", "Type B", "Type E", "Type J", "Type K", 
                            "Type L", "Type N", "Type R", "Type S", "Type T", "Type Au-Pt", "Type Pt-Pd"
                        };
                        // Names are matched exactly; these are the only texts accepted when the
                        // probe field is not an index.
                        if (conversions.Contains(parameters[1]) == false)
                        {
                            return string.Format("Error: Invalid conversion '{0}'", parameters[1]);
                        }

                        // The two PRT names build generic PRTs with an IEC 60751 conversion; every
                        // other name builds a generic thermocouple whose conversion
                        // CreateConversion builds by name.
                        if (parameters[1] == "IEC60751(3-Wire)")
                        {
                            thermometer = Thermometer.CreateGeneric3WirePrt();
                            thermometer.Conversion = new IEC60751Conversion();
                        }
                        else if (parameters[1] == "IEC60751(4-Wire)")
                        {
                            thermometer = Thermometer.CreateGeneric4WirePrt();
                            thermometer.Conversion = new IEC60751Conversion();
                        }
                        else
                        {
                            thermometer = Thermometer.CreateGenericThermocouple();
                            thermometer.Conversion = _configuration.CreateConversion(parameters[1]);
                        }
                    }

                    // Transducers can only be read on channel 3 and every other type only off
                    // channel 3. Example: a PRT on channel 3 is refused.
                    var valid = (thermometer.Type == ThermometerType.Transducer) ? (channel == 3) : (channel != 3);
                    if (!valid)
                    {
                        return "Error: Thermometer type cannot be measured on selected channel";
                    }

                    // Units are matched exactly and case-sensitively.
                    string[] scales = { "K", "C", "F" };
                    if (scales.Contains(parameters[2]) == false)
                    {
                        return string.Format("Error: Invalid units '{0}'", parameters[2]);
                    }

                    // Thermocouples read parameters[3] as reference junction compensation; all
                    // other types read it as a resistance range.
                    if (thermometer.Type == ThermometerType.Thermocouple)
                    {
                        string[] compensations = { "Internal", "None", "N/A" };
                        if (compensations.Contains(parameters[3]) == false)
                        {
                            return string.Format("Error: Invalid reference junction compensation '{0}'", parameters[3]);
                        }
                    }
                    else
                    {
                        // Thermometer types other than thermocouples are measured through the resistance channels so must use a resistance range...
                        string[] ranges = { "115R", "460R", "500k", "N/A" };
                        if (ranges.Contains(parameters[3]) == false)
                        {
                            return string.Format("Error: Invalid resistance range '{0}'", parameters[3]);
                        }

                        bool range;
                        // PRTs take 115R or 460R, thermistors 500k, and the remaining types, which
                        // here means transducers since thermocouples take the other branch, must
                        // give N/A.
                        switch (thermometer.Type)
                        {
                            case ThermometerType.PRT:
                                range = (parameters[3] == "115R" || parameters[3] == "460R");
                                break;
                            case ThermometerType.Thermistor:
                                range = (parameters[3] == "500k");
                                break;
                            case ThermometerType.Thermocouple:
                            default:
                                range = (parameters[3] == "N/A");
                                break;
                        }
                        
                        if (!range)
                        {
                            return "Error: Invalid resistance range for thermometer type specified";
                        }
                    }

                    var doubleCurrent = false;
                    bool requested;
                    // Only PRTs choose a current: "Normal", or "Root2", which also sets
                    // doubleCurrent.
                    if (thermometer.Type == ThermometerType.PRT)
                    {
                        switch (parameters[4])
                        {
                            case "Normal":
                                requested = true;
                                break;

                            case "Root2":
                                doubleCurrent = true;
                                requested = true;
                                break;

                            default:
                                requested = false;
                                break;
                        }
                    }
                    else
                    {
                        // Every non-PRT type must give "N/A" for the current.
                        requested = (parameters[4] == "N/A");
                    }
                    
                    if (!requested)
                    {
                        return "Error: Invalid current for thermometer type specified";
                    }

                    // Units and wires are translated into the measurement system's values before
                    // the read.
                    var units = thermometer.MeasurementUnits.UnitInMeasurementSystem();
                    var range1 = 0;
                    // The range code passed to the serial read: 115R gives 0, 460R gives 1, 500k
                    // gives 5, and anything else, including the compensation texts for
                    // thermocouples, leaves 0.
                    switch (parameters[3])
                    {
                        case "115R":
                            range1 = 0;
                            break;
                        case "460R":
                            range1 = 1;
                            break;
                        case "500k":
                            range1 = 5;
                            break;
                    }

                    // Read the cold junction temperature...
                    if (thermometer.Type == ThermometerType.Thermocouple)
                    {
                        // The reference junction source is written onto the configured channel
                        // object and stays changed after this command; "N/A" leaves it as it was.
                        // The conversion's cold junction temperature is then set from that
                        // channel's reading.
                        var thermocouple = Configuration.Instance.Channels.FirstOrDefault(c => c.ChannelNumber == channel);
                        if (thermocouple != null)
                        {
                            switch (parameters[3])
                            {
                                case "Internal":
                                    // Internal (10Kohms external resistor, 0.1C resolution)...
                                    thermocouple.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Internal;
                                    break;
                                case "None":
                                    // 0C ( fixed 20ohms resistance)...
                                    thermocouple.ReferenceJunction.Source = ReferenceJunction.MeasurementSource.Zero;
                                    break;
                            }

                            var temperature = thermocouple.GetColdJunctionTemperature(thermometer);

                            // Readings below absolute zero or above 1000 C count as a failed
                            // measurement and are answered with "<Invalid Reading>" instead of a
                            // temperature.
                            if (temperature < -273.15 || temperature > 1000.0) // 1000C is an arbitary upper limit thats probably > max temperature any thermocouple can handle...
                            {
                                return "<Invalid Reading>";
                            }

                            var tc = thermometer.Conversion as ThermocoupleConversion;
                            if (tc != null)
                            {
                                tc.ColdJunctionTemperature = temperature;
                            }
                        }
                    }

                    var wires = thermometer.Wires.WiresinMeasurementSystem();

                    var value = 0.0;
                    // Only Windows CE performs the serial read; elsewhere the raw value stays 0.0
                    // and the reply is the conversion of zero.
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        // Channel, units, range code, wire setting and current flag go to the
                        // serial interface, which returns the raw value.
                        value = SerialInterface.Instance.Read(channel, units, range1, wires, doubleCurrent);
                    }

                    // The reading is in degrees C and is converted below only for K and F; C is
                    // returned as is.
                    var reading = thermometer.Conversion.ToTemperature(value);

                    // Convert the units for the remote response (MilliK uses an internal temperature format of degrees C)...
                    if (parameters[2] == "K")
                    {
                        reading = TemperatureConversion.CelsiusToKelvin(reading);
                    }
                    else if (parameters[2] == "F")
                    {
                        reading = TemperatureConversion.CelsiusToFahrenheit(reading);
                    }

                    // A NaN reading is answered with "<Invalid Reading>" instead of a number.
                    if (double.IsNaN(reading))
                    {
                        return "<Invalid Reading>";
                    }

                    // Remove spaces from the formatted response data...
                    var buffer = Channel.ToMetrologyFormat(reading.ToString("G12"));
                    // Twelve significant digits pass through ToMetrologyFormat, and any spaces it
                    // adds are stripped so the reply is one token.
                    return buffer.Replace(" ", string.Empty);
                }

                case "VOLTAGE?":
                {
                    /*
                     * Parameters are:
                     *      Cold Junction temperature
                     *          K[0, inf]
                     *      Conversion
                     *          Type B
                     *          Type E
                     *          Type J
                     *          Type K
                     *          Type L
                     *          Type N
                     *          Type R
                     *          Type S
                     *          Type T
                     *          Au-Pt
                     *          Pt-Pd
                     */

                    var parameters = command.Parameters.Split(',');
                    if (parameters.Length != 2)
                    {
                        return "Error: Invalid parameter";
                    }

                    double temperature;
                    try
                    {
                        // The cold junction temperature is parsed with the current culture and
                        // passed on without a range check.
                        temperature = double.Parse(parameters[0]);
                    }
                    catch
                    {
                        return string.Format("Error: Invalid cold junction temperature '{0}'", parameters[0]);
                    }

                    // Create a generic thermocouple of the specified type...
                    string[] conversions =
                    {
                        "Type B", "Type E", "Type J", "Type K", "Type L", "Type N", 
                        "Type R", "Type S", "Type T", "Type Au-Pt", "Type Pt-Pd"
                    };
                    if (conversions.Contains(parameters[1]) == false)
                    {
                        return string.Format("Error: Invalid conversion '{0}'", parameters[1]);
                    }

                    // A throwaway generic thermocouple carries the conversion; nothing is added to
                    // the configuration. If the conversion is not a ThermocoupleConversion the
                    // reply is 0.
                    var thermometer = Thermometer.CreateGenericThermocouple();
                    thermometer.Conversion = _configuration.CreateConversion(parameters[1]);

                    var voltage = 0.0;
                    var tc = thermometer.Conversion as ThermocoupleConversion;
                    if (tc != null)
                    {
                        voltage = tc.ToColdJunctionVoltage(temperature);
                    }

                    // Remove spaces from the formatted response data...
                    var buffer = Channel.ToMetrologyFormat(voltage.ToString("G12"));
                    return buffer.Replace(" ", string.Empty);
                }
            }

            // Reached only when no case matches; the match on the command word is exact and
            // case-sensitive.
            return string.Format("Error: Command '{0}' is unrecognised", command.Command);
        }

        /// <summary>
        /// The bound is the full collection count, defaults included, so with defaults hidden
        /// remote index 0 maps to list position 4, the last default, and still passes. Example with
        /// 7 probes and defaults hidden: remote 2 becomes 6 and passes, remote 3 becomes 7 and gets
        /// "Error: Probe does not exist".
        /// </summary>
        private bool ValidateProbeIndex(int index, out string message)
        {
            // Check the probe exists...
            if (index < 0 || index >= _configuration.Thermometers.Count)
            {
                message = "Error: Probe does not exist";
                return false;
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Copies the values into a new list on every call and indexes it, so an index means a
        /// position in the collection's enumeration order, the same order FIND_PROBE? reports. An
        /// index outside the list throws ArgumentOutOfRangeException, which most callers prevent by
        /// calling ValidateProbeIndex first.
        /// </summary>
        private Thermometer GetThermometer(int index)
        {
            // This will give the same order each time - but who knows how it actually works...
            // Also, enumerating the collection has to be an O(n) operation - unavoidable though...
            var thermometers = _configuration.Thermometers.Values.ToList();
            return thermometers[index];
        }
    }
}
