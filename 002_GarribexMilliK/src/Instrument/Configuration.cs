/*
 * Keeps the whole instrument setup in one shared instance created when the type is first used:
 * physical channels, virtual channels derived from them, thermometers and setpoint profiles keyed
 * by name, plus graph and logging settings. SetToDefault builds the channel layout from the
 * supplied scanners, and ReadFromFile then replaces matching channels and reloads the other
 * sections from XML, so the layout must exist before a read. WriteToFile writes the same sections
 * in the fixed order ReadFromFile walks through. LoadThermometers merges a thermometers document,
 * raising DuplicateEntry for names already held, and BackupThermometers writes such a document.
 * Lists and dictionaries are handed out by reference, so callers edit the live configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Garribex.MilliKControls;
using static Garribex.MilliKControls.Graph;
using Garribex.MilliK.Conversion;
using Garribex.MilliK.Events;

namespace Garribex.MilliK.Instrument
{
    public class Configuration
    {
        /// <summary>
        /// The private constructor keeps this the only instance; every caller reaches it through
        /// Instance.
        /// </summary>
        private static Configuration instance = new Configuration();

        /// <summary>
        /// Scanners given to SetToDefault; whether any are present decides the second constructor
        /// argument of channel 1.
        /// </summary>
        private List<MilliScanner> milliScanners = new List<MilliScanner>();
        /// <summary>
        /// Physical channels in build order: the three base channels at positions 0 to 2, then each
        /// scanner's channels. ReadFromFile replaces entries here but never adds any.
        /// </summary>
        private List<Channel> channels = new List<Channel>();
        /// <summary>
        /// Rebuilt whenever the channel layout is rebuilt; each entry is built from one physical
        /// channel plus channel 0.
        /// </summary>
        private List<VirtualChannel> virtualChannels = new List<VirtualChannel>();
        /// <summary>
        /// Channels read from a file whose ChannelIndex matches no current channel, kept so
        /// WriteToFile writes them back rather than dropping them.
        /// </summary>
        private List<Channel> inactiveChannels = new List<Channel>();
        /// <summary>
        /// Cache of channels followed by virtual channels, filled on demand by AllChannels.
        /// </summary>
        private List<Channel> allChannels = new List<Channel>();
        /// <summary>
        /// Keyed by thermometer Name; channels refer to entries by their ThermometerName string.
        /// </summary>
        private Dictionary<string, Thermometer> thermometers = new Dictionary<string, Thermometer>();
        private Dictionary<string, SetpointTemperatureProfile> setpointTemperatureProfiles = new Dictionary<string, SetpointTemperatureProfile>();

        private int graphXScale = 10;
        private double graphYScaleMinimum = 0.0;
        private double graphYScaleMaximum = 0.0;
        private ScaleType graphScaleType;
        private string dateFormat = "dd/MM/yyyy";
        private double lastLogMinutes = 0.0;
        private long lastLogBytes = 0;
        /// <summary>
        /// The raw stored name; empty means no profile is selected.
        /// </summary>
        private string setpointProfileName = "";

        /// <summary>
        /// Raised by LoadThermometers for a name already present; the handler sets Action on the
        /// args to decide this and later duplicates.
        /// </summary>
        public event EventHandler<OverwriteEventArgs> DuplicateEntry;

        private Configuration()
        {
        }

        public static Configuration Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returned by reference, so callers change the live list; SetToDefault clears and refills
        /// this same object.
        /// </summary>
        public List<MilliScanner> MilliScanners
        {
            get
            {
                return milliScanners;
            }
        }

        public List<Channel> Channels
        {
            get
            {
                return channels;
            }
        }

        public List<VirtualChannel> VirtualChannels
        {
            get
            {
                return virtualChannels;
            }
        }

        public List<Channel> AllChannels
        {
            get
            {
                // The cache is rebuilt only when its size differs from channels plus virtual
                // channels, e.g. 3 channels and 2 virtual channels give 5, so a cache of 5 is
                // returned as is. A change that keeps both counts is not detected here, which is
                // why SetToDefault and ReadFromFile clear allChannels themselves.
                if (allChannels.Count != channels.Count + virtualChannels.Count)
                {
                    allChannels.Clear();

                    foreach (Channel channel in channels)
                    {
                        allChannels.Add(channel);
                    }

                    foreach (VirtualChannel channel in virtualChannels)
                    {
                        allChannels.Add(channel);
                    }
                }

                return allChannels;
            }
        }

        public List<Channel> AllEnabledChannels
        {
            get
            {
                // Builds a new list on every call, including virtual channels, from IsEnabled as
                // it stands at the time; changing the returned list does not change the
                // configuration.
                List<Channel> enabledChannels = new List<Channel>();

                foreach (Channel channel in AllChannels)
                {
                    if (channel.IsEnabled)
                    {
                        enabledChannels.Add(channel);
                    }
                }

                return enabledChannels;
            }
        }

        /// <summary>
        /// Same filter as AllEnabledChannels but over physical channels only, so virtual channels
        /// are left out.
        /// </summary>
        public List<Channel> AllEnabledPhysicalChannels
        {
            get
            {
                List<Channel> enabledChannels = new List<Channel>();

                foreach (Channel channel in channels)
                {
                    if (channel.IsEnabled)
                    {
                        enabledChannels.Add(channel);
                    }
                }

                return enabledChannels;
            }
        }

        /// <summary>
        /// Physical channels whose IsMultiplexed is false; virtual channels are never included.
        /// </summary>
        public List<Channel> ConfigurableChannels
        {
            get
            {
                List<Channel> configurableChannels = new List<Channel>();

                foreach (Channel channel in channels)
                {
                    if (!channel.IsMultiplexed)
                    {
                        configurableChannels.Add(channel);
                    }
                }

                return configurableChannels;
            }
        }

        public Dictionary<string, Thermometer> Thermometers
        {
            get
            {
                return thermometers;
            }
        }

        public Dictionary<string, SetpointTemperatureProfile> SetpointTemperatureProfiles
        {
            get
            {
                return setpointTemperatureProfiles;
            }
        }

        public string DateFormat
        {
            get
            {
                return dateFormat;
            }
            set
            {
                dateFormat = value;
            }
        }

        public double LastLogMinutes
        {
            get
            {
                return lastLogMinutes;
            }
            set
            {
                lastLogMinutes = value;
            }
        }

        public long LastLogBytes
        {
            get
            {
                return lastLogBytes;
            }
            set
            {
                lastLogBytes = value;
            }
        }

        public int GraphXScale
        {
            get
            {
                return graphXScale;
            }
            set
            {
                graphXScale = value;
            }
        }

        public double GraphYScaleMinimum
        {
            get
            {
                return graphYScaleMinimum;
            }
            set
            {
                graphYScaleMinimum = value;
            }
        }

        public double GraphYScaleMaximum
        {
            get
            {
                return graphYScaleMaximum;
            }
            set
            {
                graphYScaleMaximum = value;
            }
        }

        public ScaleType GraphScaleType
        {
            get
            {
                return graphScaleType;
            }
            set
            {
                graphScaleType = value;
            }
        }

        public string SetpointProfileName
        {
            get
            {
                // Display form: an empty stored name reads back as the localized "None", whereas
                // SetpointProfile uses the raw stored name.
                return setpointProfileName == "" ? tr("None") : setpointProfileName;
            }
            set
            {
                setpointProfileName = value;
            }
        }

        public SetpointTemperatureProfile SetpointProfile
        {
            get
            {
                // Returns null when nothing is selected or when no profile under the stored name
                // is in the dictionary. The setter stores only the name, so the profile must be in
                // SetpointTemperatureProfiles under that name for this to find it.
                return SetpointTemperatureProfiles.ContainsKey(setpointProfileName) ? SetpointTemperatureProfiles[setpointProfileName] : null;
            }
            set
            {
                if (value == null)
                {
                    setpointProfileName = "";
                }
                else
                {
                    setpointProfileName = value.Name;
                }
            }
        }

        /// <summary>
        /// Layout with no scanners: only the three base channels and the virtual channels built
        /// from them.
        /// </summary>
        public void SetToDefault()
        {
            SetToDefault(null);
        }

        /// <summary>
        /// Rebuilds channels, virtual channels and thermometers from scratch; setpoint profiles,
        /// graph and log settings and inactiveChannels are left as they were.
        /// </summary>
        public void SetToDefault(List<MilliScanner> scanners)
        {
            // Clear config
            channels.Clear();
            virtualChannels.Clear();
            allChannels.Clear();
            thermometers.Clear();
            milliScanners.Clear();

            // A null argument leaves milliScanners empty, so channel 1 gets false as its second
            // constructor argument below.
            if (scanners != null)
            {
                milliScanners.AddRange(scanners);
            }

            for (int i = 0; i < 3; i++)
            {
                // Base channels 0 to 2; the second argument is true only for channel 1 and only
                // when at least one scanner is present, and channel 1's IsMultiplexed is what the
                // virtual channel step reads.
                channels.Add(new Channel(i, i == 1 && (milliScanners.Count > 0)));
            }

            foreach (MilliScanner scanner in milliScanners)
            {
                // Each scanner adds ChannelCount disabled channels starting at its
                // StartChannelIndex; e.g. StartChannelIndex 10 and ChannelCount 4 add indexes 10
                // to 13 at list positions 3 to 6.
                for (int i = 0; i < scanner.ChannelCount; i++)
                {
                    channels.Add(new Channel(scanner.StartChannelIndex + i) { IsEnabled = false });
                }
            }

            if (milliScanners.Count > 0)
            {
                // With scanners present only list position 3, the first scanner channel, starts
                // enabled; the Count check covers scanners that report no channels.
                if (channels.Count > 3)
                {
                    channels[3].IsEnabled = true;
                }
            }

            // Virtual indexes continue from the length of the physical list, not from the highest
            // ChannelIndex.
            int virtualIndex = channels.Count;

            int firstShuntChannel = 1;

            // Virtual channels start at channel 1, or at channel 2 when channel 1 reports
            // IsMultiplexed, and every one is built with channel 0 as its third argument. Example
            // without scanners: 3 channels, first shunt 1, virtual indexes 3 and 4 for channels 1
            // and 2. With one 8-channel scanner and a multiplexed channel 1: 11 channels, first
            // shunt 2, virtual indexes 11 to 19 for positions 2 to 10.
            if (channels[firstShuntChannel].IsMultiplexed)
            {
                firstShuntChannel++;
            }

            for (int i = firstShuntChannel; i < channels.Count; i++)
            {
                virtualChannels.Add(new VirtualChannel(virtualIndex + i - firstShuntChannel, channels[i], channels[0]));
            }

            Thermometer thermometer = Thermometer.CreateGeneric4WirePrt();
            // Each default is added under its own Name; Dictionary.Add throws if two factory
            // methods return the same Name.
            thermometers.Add(thermometer.Name, thermometer);

            thermometer = Thermometer.CreateGeneric3WirePrt();
            thermometers.Add(thermometer.Name, thermometer);

            thermometer = Thermometer.CreateGenericThermocouple();
            thermometers.Add(thermometer.Name, thermometer);

            thermometer = Thermometer.CreateGenericThermistor();
            thermometers.Add(thermometer.Name, thermometer);

            thermometer = Thermometer.CreateGenericTransducer();
            thermometers.Add(thermometer.Name, thermometer);

            for (int i = 0; i < channels.Count; i++)
            {
                // List position 2 gets the transducer default and every other position, scanner
                // channels included, the 4-wire PRT; these literals must equal the Name values the
                // factory methods produce, since a channel only stores the name.
                if (i != 2)
                {
                    channels[i].ThermometerName = "Default 4-Wire PRT";
                }
                else
                {
                    channels[i].ThermometerName = "Default 4-20mA";
                }
            }
        }

        /// <summary>
        /// Reads forward-only in the order WriteToFile produces: general, graph, thermometers,
        /// channels, then setpoint profiles. It only replaces channels that already exist, so
        /// SetToDefault must have built the layout first. Nothing is caught here; the finally block
        /// only closes the reader, so a bad file leaves the fields read so far changed and hands
        /// the exception to the caller.
        /// </summary>
        public void ReadFromFile(string filePath)
        {
            XmlTextReader reader = null;

            try
            {
                reader = new XmlTextReader(filePath);
                // With no resolver, external resources such as DTDs are not fetched while parsing.
                reader.XmlResolver = null;

                // Skips forward to the named section's start tag; if it is absent the loop stops
                // at end of file and the reads that follow fail.
                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "general")
                    {
                        break;
                    }
                }
                while (!reader.EOF);

                // Steps off the section start tag so each ReadElementString, which skips
                // whitespace and reads one whole element, can take the children in turn; names and
                // order must match what WriteToFile writes.
                reader.Read();

                dateFormat = reader.ReadElementString("dateFormat");
                // XmlConvert parses the culture-independent XML form that WriteToFile writes with
                // XmlConvert.ToString.
                lastLogMinutes = XmlConvert.ToDouble(reader.ReadElementString("lastLogMinutes"));
                lastLogBytes = XmlConvert.ToInt64(reader.ReadElementString("lastLogBytes"));

                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "graph")
                    {
                        break;
                    }
                }
                while (!reader.EOF);

                reader.Read();

                graphXScale = XmlConvert.ToInt32(reader.ReadElementString("xScale"));
                graphYScaleMinimum = XmlConvert.ToDouble(reader.ReadElementString("yScaleMinimum"));
                graphYScaleMaximum = XmlConvert.ToDouble(reader.ReadElementString("yScaleMaximum"));
                // Parsed case-insensitively from the enum name that WriteToFile stores with
                // ToString.
                graphScaleType = (ScaleType)Enum.Parse(typeof(ScaleType), reader.ReadElementString("yScaleType"), true);

                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "thermometers")
                    {
                        break;
                    }
                }
                while (!reader.EOF);

                // The count attribute alone decides how many thermometer entries are read from the
                // shared reader.
                int count = XmlConvert.ToInt32(reader.GetAttribute("count"));

                reader.Read();

                // Cleared only once the section has been found, so the defaults from SetToDefault
                // give way to the file's thermometers.
                thermometers.Clear();

                for (int i = 0; i < count; i++)
                {
                    Thermometer thermometer = new Thermometer();

                    thermometer.ReadFromFile(reader);

                    // A stored "Default PRT" is split across the two current default names: with
                    // four wires it keeps its data under the 4-wire name and a generic 3-wire one
                    // is added; with any other wiring it keeps its data under the 3-wire name and
                    // a generic 4-wire one is added.
                    if (thermometer.Name == "Default PRT")
                    {
                        // Thermometer is a defualt, but might be an old default PRT- need to fix this

                        if (thermometer.Wires == Wires.Four)
                        {
                            thermometer.Name = "Default 4-Wire PRT";

                            thermometers.Add(thermometer.Name, thermometer);

                            Thermometer old3WirePrt = Thermometer.CreateGeneric3WirePrt();

                            thermometers.Add(old3WirePrt.Name, old3WirePrt);
                        }
                        else
                        {
                            Thermometer new4WirePrt = Thermometer.CreateGeneric4WirePrt();

                            thermometers.Add(new4WirePrt.Name, new4WirePrt);

                            thermometer.Name = "Default 3-Wire PRT";

                            thermometers.Add(thermometer.Name, thermometer);
                        }
                    }
                    else
                    {
                        // Dictionary.Add throws on a name already added, which ends the whole
                        // read.
                        thermometers.Add(thermometer.Name, thermometer);
                    }
                }

                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "channels")
                    {
                        break;
                    }
                }
                while (!reader.EOF);

                // This count covers inactive channels too, since WriteToFile writes both lists
                // under it.
                count = XmlConvert.ToInt32(reader.GetAttribute("count"));

                reader.Read();

                // Rebuilt from this file alone; whatever is not matched below is held here until
                // the next write.
                inactiveChannels.Clear();

                for (int i = 0; i < count; i++)
                {
                    // Built with position i as its index and the same channel-1 rule as
                    // SetToDefault; matching below uses channel.ChannelIndex after the read call,
                    // not i.
                    Channel channel = new Channel(i, i == 1 && (milliScanners.Count > 0));

                    channel.ReadFromFile(reader);

                    // A file channel replaces the current channel with the same ChannelIndex; one
                    // with no match, e.g. index 12 when the layout ends at 10, goes to
                    // inactiveChannels instead.
                    int index = channels.FindIndex(c => c.ChannelIndex == channel.ChannelIndex);

                    if (index >= 0)
                    {
                        channels[index] = channel;
                    }
                    else
                    {
                        inactiveChannels.Add(channel);
                    }
                }

                // Make sure no reference junctions are pointing to disabled channels
                foreach (Channel channel in channels)
                {
                    // A reference to a ChannelIndex absent from the current physical channels
                    // falls back to Internal; virtual and inactive channels do not count as
                    // present.
                    if (channel.ReferenceJunction.Source == ReferenceJunction.MeasurementSource.Channel)
                    {
                        if (channels.FirstOrDefault(c => c.ChannelIndex == channel.ReferenceJunction.ChannelIndex) == null)
                        {
                            channel.ReferenceJunction.Source = Instrument.ReferenceJunction.MeasurementSource.Internal;
                        }
                    }
                }

                // Cleared so AllChannels rebuilds its cache: replacing channels in place keeps the
                // counts equal, and the cache would otherwise keep the old objects.
                virtualChannels.Clear();
                allChannels.Clear();

                // Same derivation as SetToDefault, redone so each virtual channel is built from
                // the newly read channel objects rather than the replaced ones.
                int virtualIndex = channels.Count;

                int firstShuntChannel = 1;

                if (channels[firstShuntChannel].IsMultiplexed)
                {
                    firstShuntChannel++;
                }

                for (int i = firstShuntChannel; i < channels.Count; i++)
                {
                    virtualChannels.Add(new VirtualChannel(virtualIndex + i - firstShuntChannel, channels[i], channels[0]));
                }

                do
                {
                    reader.Read();

                    // Compared in lower case, so any capitalisation of this element name is
                    // accepted.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.ToLower() == "setpointtemperatureprofiles")
                    {
                        break;
                    }
                }
                while (!reader.EOF);

                count = XmlConvert.ToInt32(reader.GetAttribute("count"));

                reader.Read();

                setpointTemperatureProfiles.Clear();

                for (int i = 0; i < count; i++)
                {
                    SetpointTemperatureProfile setpointProfile = new SetpointTemperatureProfile();

                    setpointProfile.ReadFromFile(reader);

                    // Keyed by Name with Add, so a repeated profile name throws.
                    setpointTemperatureProfiles.Add(setpointProfile.Name, setpointProfile);
                }

                foreach (Channel channel in channels)
                {
                    // Runs after thermometers are loaded: a channel naming a thermometer that is
                    // not held gets the first suitable one from GetThermometers, in dictionary
                    // order; if none suits the channel the [0] index throws.
                    if (!thermometers.ContainsKey(channel.ThermometerName))
                    {
                        channel.Thermometer = GetThermometers(channel)[0];
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        public void SaveConfiguration()
        {
            try
            {
                // Copies the current file over any earlier backup before writing; a failed copy is
                // ignored so the write still goes ahead.
                if (File.Exists(DeviceDetails.ConfigurationPath))
                {
                    File.Copy(DeviceDetails.ConfigurationPath, DeviceDetails.ConfigurationBackupPath, true);
                }
            }
            catch
            {
            }

            // WriteToFile shows its own errors in a dialog, so write failures are not passed on
            // from here.
            WriteToFile(DeviceDetails.ConfigurationPath);
        }

        /// <summary>
        /// Writes the sections in the order ReadFromFile expects, under the element names it scans
        /// for. Errors are shown in a dialog and not rethrown, so callers cannot tell whether the
        /// file was written.
        /// </summary>
        public void WriteToFile(string filePath)
        {
            XmlTextWriter writer = null;

            try
            {
                writer = new XmlTextWriter(filePath, Encoding.UTF8);

                // Indentation adds whitespace between elements; ReadElementString in ReadFromFile
                // skips it.
                writer.Formatting = Formatting.Indented;
         
                writer.WriteStartDocument();

                writer.WriteStartElement("milliK");

                writer.WriteStartElement("general");

                writer.WriteElementString("dateFormat", dateFormat);
                writer.WriteElementString("lastLogMinutes", XmlConvert.ToString(lastLogMinutes));
                writer.WriteElementString("lastLogBytes", XmlConvert.ToString(LastLogBytes));

                writer.WriteEndElement();

                writer.WriteStartElement("graph");

                writer.WriteElementString("xScale", XmlConvert.ToString(graphXScale));
                writer.WriteElementString("yScaleMinimum", XmlConvert.ToString(graphYScaleMinimum));
                writer.WriteElementString("yScaleMaximum", XmlConvert.ToString(graphYScaleMaximum));
                writer.WriteElementString("yScaleType", graphScaleType.ToString());

                writer.WriteEndElement();

                writer.WriteStartElement("thermometers");

                // The count precedes the entries because ReadFromFile reads exactly this many.
                writer.WriteAttributeString("count", XmlConvert.ToString(thermometers.Count));
       
                foreach (Thermometer thermometer in thermometers.Values)
                {
                    thermometer.WriteToFile(writer);
                }

                writer.WriteEndElement();

                writer.WriteStartElement("channels");

                // Inactive channels follow the active ones under one count, so they survive a
                // load; ReadFromFile sorts them back by ChannelIndex.
                writer.WriteAttributeString("count", XmlConvert.ToString(channels.Count + inactiveChannels.Count));

                foreach (Channel channel in channels)
                {
                    channel.WriteToFile(writer);
                }

                foreach (Channel channel in inactiveChannels)
                {
                    channel.WriteToFile(writer);
                }

                writer.WriteEndElement();

                // Lower-case name; ReadFromFile accepts any capitalisation of it.
                writer.WriteStartElement("setpointtemperatureprofiles");

                writer.WriteAttributeString("count", XmlConvert.ToString(setpointTemperatureProfiles.Count));

                foreach (SetpointTemperatureProfile setpointProfile in setpointTemperatureProfiles.Values)
                {
                    setpointProfile.WriteToFile(writer);
                }

                writer.WriteEndElement();

                writer.WriteEndDocument();
            }
            catch (Exception ex)
            {
                WarningDialog.Show(ex.Message, tr("Unable to Write Configuration"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
            }
            finally
            {
                if (writer != null)
                {
                    // Flush before Close writes out buffered output, also after an error.
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Merges thermometers from a file into the current list, saves the configuration so they
        /// are kept, and returns how many were added or replaced. Errors are shown in a dialog, and
        /// the count reached so far is returned.
        /// </summary>
        public int LoadThermometers(string filePath)
        {
            // A missing file returns 0 without saving the configuration.
            if (!File.Exists(filePath))
            {
                WarningDialog.Show(string.Format(tr("Unable to find {0}"), filePath), tr("Unable to Load Thermometers"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);

                return 0;
            }

            XmlTextReader reader = null;

            int loadedCount = 0;

            try
            {
                reader = new XmlTextReader(filePath);
                reader.XmlResolver = null;

                // Stops at the first thermometers element, the root of a backup file and a section
                // inside a full configuration file, so either kind can be loaded.
                do
                {
                    reader.Read();

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "thermometers")
                    {
                        break;
                    }
                }
                while (!reader.EOF);

                int count = XmlConvert.ToInt32(reader.GetAttribute("count"));

                reader.Read();

                // These carry the overwrite choice across the loop. The first duplicate is always
                // decided, by the handler if one is attached. After that, OverwriteNone skips
                // every later duplicate without asking, OverwriteAll replaces them without asking,
                // NoOverwriteOnce skips only this one and asks again next time, and any other
                // value replaces this one and asks again. With no handler, firstTime is cleared
                // and action stays OverwriteNone, so every duplicate is skipped.
                bool firstTime = true;
                OverwriteAction action = OverwriteAction.OverwriteNone;

                for (int i = 0; i < count; i++)
                {
                    Thermometer thermometer = new Thermometer();

                    thermometer.ReadFromFile(reader);

                    if (thermometers.Keys.Contains(thermometer.Name))
                    {
                        if (firstTime || action != OverwriteAction.OverwriteNone)
                        {
                            firstTime = false;

                            if (action == OverwriteAction.OverwriteAll)
                            {
                                thermometers[thermometer.Name] = thermometer;

                                loadedCount++;
                            }
                            else if (DuplicateEntry != null)
                            {
                                // The args start with the current action; whatever the handler
                                // sets in Action is read back as the new choice.
                                OverwriteEventArgs args = new OverwriteEventArgs(thermometer.Name, action);
                                DuplicateEntry.Invoke(this, args);

                                action = args.Action;

                                if (action != OverwriteAction.OverwriteNone && action != OverwriteAction.NoOverwriteOnce)
                                {
                                    thermometers[thermometer.Name] = thermometer;

                                    loadedCount++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // New names are added without asking and count toward the result.
                        thermometers.Add(thermometer.Name, thermometer);

                        loadedCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                WarningDialog.Show(ex.Message, tr("Unable to Load Thermometers"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            // Saved even after an error, so thermometers merged before the failure reach the
            // configuration file.
            SaveConfiguration();

            return loadedCount;
        }

        /// <summary>
        /// Writes only non-generic thermometers to a standalone file rooted at the thermometers
        /// element that LoadThermometers scans for. The first pass counts them so the count
        /// attribute equals the entries written; with none, a dialog is shown and no file is
        /// created.
        /// </summary>
        public void BackupThermometers(string filePath)
        {
            int count = 0;

            foreach (Thermometer thermometer in thermometers.Values)
            {
                if (!thermometer.IsGeneric)
                {
                    count++;
                }
            }

            if (count == 0)
            {
                WarningDialog.Show(tr("There are no user-defined thermometers to back-up."), tr("Unable to Write Backup"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);

                return;
            }

            XmlTextWriter writer = null;

            try
            {
                writer = new XmlTextWriter(filePath, Encoding.UTF8);

                writer.Formatting = Formatting.Indented;

                writer.WriteStartDocument();

                writer.WriteStartElement("thermometers");

                writer.WriteAttributeString("count", XmlConvert.ToString(count));

                foreach (Thermometer thermometer in thermometers.Values)
                {
                    if (!thermometer.IsGeneric)
                    {
                        thermometer.WriteToFile(writer);
                    }
                }

                writer.WriteEndElement();

                writer.WriteEndDocument();
            }
            catch (Exception ex)
            {
                WarningDialog.Show(ex.Message, tr("Unable to Write Backup"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Channel index 2 gets only transducer thermometers and every other index gets all the
        /// other types. The list follows dictionary enumeration order, and ReadFromFile takes its
        /// first entry as a fallback.
        /// </summary>
        public List<Thermometer> GetThermometers(Channel channel)
        {
            List<Thermometer> list = new List<Thermometer>();

            if (channel.ChannelIndex != 2)
            {
                foreach (Thermometer thermometer in thermometers.Values)
                {
                    if (thermometer.Type != ThermometerType.Transducer)
                    {
                        list.Add(thermometer);
                    }
                }
            }
            else
            {
                foreach (Thermometer thermometer in thermometers.Values)
                {
                    if (thermometer.Type == ThermometerType.Transducer)
                    {
                        list.Add(thermometer);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Localized "None" comes first for each listed type; generic PRTs add only IEC60751 and
        /// generic thermistors and transducers nothing, while thermocouples get the full list
        /// either way. A type not in the switch yields an empty list. Every name here but None is
        /// one CreateConversion recognises.
        /// </summary>
        public List<string> GetConversionTypes(ThermometerType type, bool isGeneric)
        {
            List<string> list = new List<string>();

            string none = Localisation.Instance["None"];

            switch (type)
            {
                case ThermometerType.PRT:

                    list.Add(none);
                    list.Add("IEC60751 (2008)");

                    if (!isGeneric)
                    {
                        list.Add("Callendar-Van Dusen");
                        list.Add("ITS90");
                    }

                    break;

                case ThermometerType.Thermocouple:

                    list.Add(none);
                    list.Add("Type B");
                    list.Add("Type E");
                    list.Add("Type J");
                    list.Add("Type K");
                    list.Add("Type L");
                    list.Add("Type N");
                    list.Add("Type R");
                    list.Add("Type S");
                    list.Add("Type T");
                    list.Add("Type Au-Pt");
                    list.Add("Type Pt-Pd");

                    break;

                case ThermometerType.Thermistor:

                    list.Add(none);

                    if (!isGeneric)
                    {
                        list.Add("Steinhart-Hart");
                        list.Add("Polynomial");
                    }

                    break;

                case ThermometerType.Transducer:

                    list.Add(none);

                    if (!isGeneric)
                    {
                        list.Add("Linear");
                    }
                    
                    break;
            }

            return list;
        }

        public TemperatureConversion CreateConversion(string conversionName)
        {
            // "Callendar van Dusen" is accepted as a second spelling. Any other name, the
            // localized None included, returns null, so callers must handle null.
            switch (conversionName)
            {
                case "IEC60751 (2008)":

                    return new IEC60751Conversion();

                case "Callendar van Dusen":
                case "Callendar-Van Dusen":

                    return new CvDConversion();

                case "ITS90":

                    return new ITS90Conversion();

                case "Steinhart-Hart":

                    return new SteinhartHartConversion();

                case "Polynomial":

                    return new PolynomialConversion();

                case "Linear":

                    return new LinearConversion();

                case "Type B":

                    return new BTypeThermocoupleConversion();

                case "Type E":

                    return new ETypeThermocoupleConversion();

                case "Type J":

                    return new JTypeThermocoupleConversion();

                case "Type K":

                    return new KTypeThermocoupleConversion();

                case "Type L":

                    return new LTypeThermocoupleConversion();

                case "Type N":

                    return new NTypeThermocoupleConversion();

                case "Type R":

                    return new RTypeThermocoupleConversion();

                case "Type S":

                    return new STypeThermocoupleConversion();

                case "Type T":

                    return new TTypeThermocoupleConversion();

                case "Type Au-Pt":

                    return new AuPtTypeThermocoupleConversion();

                case "Type Pt-Pd":

                    return new PtPdTypeThermocoupleConversion();

                default:

                    return null;
            }
        }

        private string tr(string key)
        {
            // Looks up the current UI text for key through the shared Localisation instance.
            return Localisation.Instance[key];
        }
    }
}
