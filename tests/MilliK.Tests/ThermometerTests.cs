/*
 * Tests thermometer definitions through ThermometerMaintenanceForm and through the configuration
 * file. Form handlers are called by reflection on the test thread, and each modal dialog they open
 * is answered by a WinForms timer that Answer queues beforehand. The first two tests save through
 * the form inside a DeviceFiles scope, then reset to defaults and read the file back as a restart
 * would. The third writes and reads a scratch file directly. Each test resets the configuration
 * singleton to defaults before it ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garribex.MilliK.Conversion;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;
using Xunit;

namespace Garribex.MilliK.Tests
{
    // Instrument > thermometer maintenance: create, edit and remove thermometers, their save to
    // \SD Card\milliK.xml (put back afterwards) and a channel reading through the conversion, with the
    // measurement stand-in reading a scratch MILLIK_INPUT file. Run with MONO_IOMAP=all, as `make test` does.
    public class ThermometerTests
    {
        // Rows of the maintenance form's details menu.
        private const int NAME = 0, MANUFACTURER = 2, MINIMUMTEMP = 6, MAXIMUMTEMP = 7, CONVERSION = 9, COEFFICIENTS = 10;

        /// <summary>
        /// The shared singleton; each test resets it with SetToDefault before its checks and again
        /// afterwards.
        /// </summary>
        private static readonly Configuration configuration = Configuration.Instance;

        [Fact]
        public void CreatedIts90ThermometerIsSavedComesBackAfterARestartAndAChannelReadsThroughIt()
        {
            // The form saves to the device files, and DeviceFiles restores them when the block
            // ends.
            using (new DeviceFiles())
            {
                configuration.SetToDefault();
                using (ThermometerMaintenanceForm form = new ThermometerMaintenanceForm())
                {
                    // The form's private details menu; its Items rows are set directly, as an edit
                    // would leave them.
                    SelectionMenu menu = Field<SelectionMenu>(form, "selectionMenu");
                    Call(form, "CreateThermometer");

                    // Queued before the edit call, so the modal name entry that the call opens
                    // gets this text on the timer's first tick.
                    Answer(dialog => ((TextEntryDialog)dialog).Text = "h4 its90");
                    Call(form, "OnEditSelection", menu, new SelectionEditEventArgs(NAME, 1, menu.Items[NAME]));
                    // The limits as the number pad leaves them.
                    menu.Items[MINIMUMTEMP] = "-30.00";
                    menu.Items[MAXIMUMTEMP] = "25.00";
                    // A click on the selected conversion steps through the list.
                    while (menu.Items[CONVERSION] != "ITS90")
                    {
                        // Each call moves the conversion one step along the list, so the loop
                        // stops on ITS90 whatever the order of the list.
                        Call(form, "OnChangeSelection", menu, new SelectionChangeEventArgs(CONVERSION, menu.Items[CONVERSION], 1));
                    }

                    // The conversion form: R(0.01 °C), the Hg-Ga low form and its a and b.
                    Answer(dialog =>
                    {
                        SelectionMenu range = Field<SelectionMenu>(dialog, "rangeMenu");
                        // One step on the range menu picks the low form that IsHgGa checks after
                        // the reload.
                        Call(dialog, "OnChangeSelection", range, new SelectionChangeEventArgs(0, range.Items[0], 1));
                        Field<SelectionMenu>(dialog, "selectionMenu0").Items[0] = "25.400000000";
                        Field<SelectionMenu>(dialog, "selectionMenu1").Items[0] = "-1.500000000E-04";
                        Field<SelectionMenu>(dialog, "selectionMenu1").Items[1] = "2.000000000E-05";
                    });
                    // This edit opens the conversion form, which the queued answer fills in and
                    // accepts with F4.
                    Call(form, "OnEditSelection", menu, new SelectionEditEventArgs(COEFFICIENTS, 1, menu.Items[COEFFICIENTS]));

                    // F4 on the maintenance form saves the new thermometer.
                    Key(form, Keys.F4);
                }

                // The restart: the definitions come back from milliK.xml.
                configuration.SetToDefault();
                // SetToDefault drops the thermometer from memory, so finding it afterwards proves
                // that it came back from the file.
                configuration.ReadFromFile(DeviceDetails.ConfigurationPath);
                Thermometer thermometer = configuration.Thermometers["h4 its90"];
                ITS90Conversion conversion = (ITS90Conversion)thermometer.Conversion;
                Assert.True(conversion.IsHgGa);
                Assert.Equal(new[] { 25.4, -1.5e-4, 2e-5 }, Coefficients(conversion.RangeCoefficients[0]));
                // The 25.4 entered for the first range also heads the coefficients of the second
                // range.
                Assert.Equal(new[] { 25.4, 0, 0, 0, 0, 3.3760086 }, Coefficients(conversion.RangeCoefficients[1]));

                Channel channel = configuration.Channels[0];
                channel.Thermometer = thermometer;
                string input = Path.GetTempFileName(), oldInput = Environment.GetEnvironmentVariable("MILLIK_INPUT");
                Environment.SetEnvironmentVariable("MILLIK_INPUT", input);
                try
                {
                    // 25.4 Ω is the R(0.01 °C) entered above, so the reading is 0.010 °C to four
                    // decimal places.
                    Assert.Equal(0.010, Read(channel, input, 25.4), 4);
                    // A resistance of 1.39277 times the 25.4 Ω reads 100 °C to two decimal places.
                    Assert.Equal(100.0, Read(channel, input, 25.4 * 1.39277), 2);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("MILLIK_INPUT", oldInput);
                    File.Delete(input);
                    // Restores the variable, the file and the defaults even when an assertion
                    // fails.
                    configuration.SetToDefault();
                }
            }
        }

        [Fact]
        public void EditedThermometerIsSavedAndTheRemovalIsConfirmedWithYes()
        {
            using (new DeviceFiles())
            {
                configuration.SetToDefault();
                foreach (string name in new[] { "h4 kept", "h4 removed" })
                {
                    // Two plain PRT thermometers for the form to edit and to remove; the form
                    // finds them in the singleton.
                    configuration.Thermometers.Add(name, new Thermometer { Name = name, Type = ThermometerType.PRT, Wires = Wires.Four, MinimumTemperature = 0, MaximumTemperature = 100, Conversion = new CvDConversion() });
                }
                using (ThermometerMaintenanceForm form = new ThermometerMaintenanceForm())
                {
                    SelectionMenu menu = Field<SelectionMenu>(form, "selectionMenu");

                    // The selection dialog is answered by name, so the edit applies to "h4 kept"
                    // only.
                    Answer(dialog => ((ListSelectionDialog)dialog).SelectedItem = "h4 kept");
                    Call(form, "EditThermometer");
                    menu.Items[MANUFACTURER] = "acme";
                    Key(form, Keys.F4);

                    Answer(dialog => ((ListSelectionDialog)dialog).SelectedItem = "h4 removed");
                    Call(form, "RemoveThermometer");
                    // F4 on the confirmation is its right-hand button, Yes.
                    Answer(null);
                    // This key press brings up the removal confirmation, which the queued
                    // Answer(null) accepts.
                    Key(form, Keys.F4);
                }

                configuration.SetToDefault();
                configuration.ReadFromFile(DeviceDetails.ConfigurationPath);
                // The reload proves that both the edit and the removal reached the file.
                Assert.Equal("acme", configuration.Thermometers["h4 kept"].Manufacturer);
                Assert.False(configuration.Thermometers.ContainsKey("h4 removed"));
                configuration.SetToDefault();
            }
        }

        [Fact]
        public void BothIts90LowFormsComeBackThroughConfigurationAndTheNextThermometerStillReads()
        {
            string path = Path.GetTempFileName();
            try
            {
                configuration.SetToDefault();
                // Both get the same coefficients, so the only difference between them is the low
                // form that IsHgGa tells apart.
                ITS90Conversion argon = Its90(false), mercuryGallium = Its90(true);
                Add("h4 argon", ThermometerType.PRT, argon);
                Add("h4 hg-ga", ThermometerType.PRT, mercuryGallium);
                // A thermocouple after the two ITS-90 entries checks that the next thermometer
                // still loads with its own conversion.
                Add("h4 type T", ThermometerType.Thermocouple, new TTypeThermocoupleConversion());
                // A round trip through WriteToFile and ReadFromFile on a temp file, with neither
                // the form nor the device files involved.
                configuration.WriteToFile(path);

                configuration.SetToDefault();
                configuration.ReadFromFile(path);

                foreach (ITS90Conversion saved in new[] { argon, mercuryGallium })
                {
                    ITS90Conversion loaded = (ITS90Conversion)configuration.Thermometers[saved.IsHgGa ? "h4 hg-ga" : "h4 argon"].Conversion;
                    Assert.Equal(saved.IsHgGa, loaded.IsHgGa);
                    // Below the triple point of water the low form decides the temperature.
                    Assert.Equal(saved.ToTemperature(25.5 * 0.95), loaded.ToTemperature(25.5 * 0.95));
                    Assert.Equal(saved.ToTemperature(25.5 * 2), loaded.ToTemperature(25.5 * 2));
                }
                Assert.IsType<TTypeThermocoupleConversion>(configuration.Thermometers["h4 type T"].Conversion);
            }
            finally
            {
                File.Delete(path);
                configuration.SetToDefault();
            }
        }

        private static ITS90Conversion Its90(bool isHgGa)
        {
            // Sets indexes 1 and 2 of both ranges; index 0 keeps the value the constructor gives
            // it.
            ITS90Conversion conversion = new ITS90Conversion { IsHgGa = isHgGa };
            conversion.RangeCoefficients[0][1] = -1.5e-4;
            conversion.RangeCoefficients[0][2] = 2e-5;
            conversion.RangeCoefficients[1][1] = -2e-4;
            conversion.RangeCoefficients[1][2] = 1e-5;
            return conversion;
        }

        private static void Add(string name, ThermometerType type, TemperatureConversion conversion)
        {
            configuration.Thermometers.Add(name, new Thermometer { Name = name, Type = type, Conversion = conversion });
        }

        private static double[] Coefficients(RangeCoefficients range)
        {
            // Copies the first CoefficientCount values into an array, so that Assert.Equal can
            // compare them with an expected array.
            return Enumerable.Range(0, range.CoefficientCount).Select(i => range[i]).ToArray();
        }

        private static double Read(Channel channel, string input, double ohms)
        {
            // "R" in the invariant culture writes text that parses back to the same double, with a
            // dot as the decimal separator whatever the culture of the machine.
            File.WriteAllText(input, "1 " + ohms.ToString("R", CultureInfo.InvariantCulture) + "\n");
            return channel.GetReading(true, false).Reading;
        }

        /// <summary>
        /// Answers the next dialog the form shows, as the operator does: fills it in, then presses F4.
        /// </summary>
        private static void Answer(Action<Form> fillIn)
        {
            // A System.Windows.Forms timer ticks on the test thread while the dialog's modal loop
            // pumps messages, so Answer must be called before the call that shows the dialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The last visible modal form is the dialog; until one is shown, the tick does
                // nothing and waits for the next one.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                {
                    return;
                }
                // Disposed before answering, so each Answer handles exactly one dialog.
                timer.Dispose();
                if (fillIn != null)
                {
                    fillIn(dialog);
                }
                Key(dialog, Keys.F4);
            };
            timer.Start();
        }

        private static void Key(Form form, Keys key)
        {
            Call(form, "OnKeyDown", form, new KeyEventArgs(key));
        }

        /// <summary>
        /// Takes the first non-public instance method with this name and argument count; overloads
        /// with the same number of parameters aren't told apart.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        private static T Field<T>(object target, string field)
        {
            // A wrong field name makes GetField return null, and the GetValue call then throws and
            // fails the test at once.
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// The form saves to the device's milliK.xml (and its .bak): put back what was there.
        /// </summary>
        private sealed class DeviceFiles : IDisposable
        {
            private readonly string[] paths = { DeviceDetails.ConfigurationPath, DeviceDetails.ConfigurationBackupPath };
            private readonly byte[][] contents;

            public DeviceFiles()
            {
                Directory.CreateDirectory(DeviceDetails.MilliKFolder);
                // null marks a file that didn't exist; Dispose deletes such a file instead of
                // writing it back.
                contents = paths.Select(p => File.Exists(p) ? File.ReadAllBytes(p) : null).ToArray();
            }

            public void Dispose()
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    if (contents[i] == null)
                    {
                        // File.Delete does nothing when the form never created the file.
                        File.Delete(paths[i]);
                    }
                    else
                    {
                        File.WriteAllBytes(paths[i], contents[i]);
                    }
                }
            }
        }
    }
}
