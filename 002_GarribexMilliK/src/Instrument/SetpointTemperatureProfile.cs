using System;
using System.Collections.Generic;
using System.Xml;

namespace Garribex.MilliK.Instrument
{
  /// <summary>
  /// Class to represent a setpoint temperature profile
  /// </summary>
  public class SetpointTemperatureProfile : List<SetpointTemperatureItem>
  {
    public SetpointTemperatureProfile()
    {
    }

    /// <summary>
    /// Gets or sets the name of the profile
    /// </summary>
    public string Name
    {
      get { return this.name; }
      set { this.name = value; }
    }

    /// <summary>
    /// Gets or sets the start delay of the profile
    /// </summary>
    public SetpointTemperatureStart Start
    {
      get { return this.start; }
      set { this.start = value; }
    }

    /// <summary>
    /// Sets the schedule of the profile
    /// </summary>
    /// <param name="startTime">The profile start time</param>
    public void SetSchedule(DateTime startTime)
    {
      // Each Time is the running sum of minutes, e.g. a start of 10:00 with items of 30 and 15
      // minutes gives 10:30 and 10:45.
      DateTime profileTime = startTime;
      foreach (SetpointTemperatureItem item in this)
      {
        item.Time = profileTime.AddMinutes(item.Minutes);
        profileTime = profileTime.AddMinutes(item.Minutes);
      }
    }

    /// <summary>
    /// Writes the profile to a text file
    /// </summary>
    /// <param name="writer">The text writer to use</param>
    public void WriteToFile(XmlTextWriter writer)
    {
      writer.WriteStartElement("profile");
      // ReadFromFile reads exactly count profileItem elements, so this must equal the number of
      // items written below.
      writer.WriteAttributeString("version", XmlConvert.ToString(this.fileVersion));
      writer.WriteAttributeString("count", XmlConvert.ToString(this.Count));
      writer.WriteElementString("name", this.name);
      // The start setting is stored as its integer value, so reordering SetpointTemperatureStart
      // would change what saved files mean.
      writer.WriteElementString("start", XmlConvert.ToString((int)this.start));

      foreach (SetpointTemperatureItem item in this)
      {
        item.WriteToFile(writer);
      }

      writer.WriteEndElement();
    }


    public void ReadFromFile(XmlTextReader reader)
    {
      // Find the first element
      while (true)
      {
        reader.Read();
        if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "profile"))
          break;

        if (reader.EOF)
          break;
      }

      // Get the version number, and item count
      int version = XmlConvert.ToInt32(reader.GetAttribute("version"));
      // A missing version or count attribute makes XmlConvert.ToInt32 throw.
      int count = XmlConvert.ToInt32(reader.GetAttribute("count"));

      // Get the profile details
      reader.Read();
      // name must precede start, matching the order WriteToFile emits them in.
      this.name = reader.ReadElementString("name");
      this.start = (SetpointTemperatureStart) XmlConvert.ToInt32(reader.ReadElementString("start"));

      // Process each profile item
      for (int i = 0; i < count; i++)
      {
        // Items are appended after any already in the list, so read into an empty profile to avoid
        // duplicates.
        SetpointTemperatureItem item = new SetpointTemperatureItem();
        item.ReadFromFile(reader);
        this.Add(item);
      }
    }

    /// <summary>
    /// Profile name
    /// </summary>
    private string name = "";

    /// <summary>
    /// Start delay
    /// </summary>
    private SetpointTemperatureStart start = SetpointTemperatureStart.Immediately;

    /// <summary>
    /// Program file version
    /// </summary>
    private readonly int fileVersion = 1;
  }
}
