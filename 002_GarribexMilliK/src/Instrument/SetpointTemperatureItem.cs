using System;
using System.Xml;

namespace Garribex.MilliK.Instrument
{
  /// <summary>
  /// Class to represent an item in the setpoint temperature profile
  /// </summary>
  public class SetpointTemperatureItem
  {
    /// <summary>
    /// Needed so a profile can create an item before ReadFromFile fills it in.
    /// </summary>
    public SetpointTemperatureItem()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="minutes">The duration of the profile</param>
    /// <param name="temperature">The temperature to set</param>
    public SetpointTemperatureItem(int minutes, double temperature)
    {
      // minutes is a duration after the previous item, not an absolute time. SetSchedule turns it
      // into Time.
      this.minutes = minutes;
      this.temperature = temperature;
    }

    /// <summary>
    /// Gets or sets the minutes part of the timing data
    /// </summary>
    public int Minutes
    {
      get { return this.minutes; }
      set { this.minutes = value; }
    }

    /// <summary>
    /// Gets or sets the temperature
    /// </summary>
    public double Temperature
    {
      get { return this.temperature; }
      set { this.temperature = value; }
    }

    /// <summary>
    /// Gets or sets the setpoint time
    /// </summary>
    public DateTime Time
    {
      get { return this.time; }
      set { this.time = value; }
    }

    /// <summary>
    /// Writes the programme point to a text file
    /// </summary>
    /// <param name="writer">The text writer to use</param>
    public void WriteToFile(XmlTextWriter writer)
    {
      // Time is not written, since SetSchedule rebuilds it from the minutes.
      writer.WriteStartElement("profileItem");
      writer.WriteElementString("minutes", XmlConvert.ToString(this.minutes));
      writer.WriteElementString("temperature", XmlConvert.ToString(this.temperature));
      writer.WriteEndElement();
    }


    public void ReadFromFile(XmlTextReader reader)
    {
      // Find the first element
      while (true)
      {
        // Skips ahead to the next profileItem start. At end of file the loop stops, and the reads
        // below then throw.
        reader.Read();
        if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "profileItem"))
          break;

        if (reader.EOF)
          break;
      }

      // Get the minutes and temperature
      reader.Read();
      // ReadElementString throws unless minutes comes before temperature, which is the order
      // WriteToFile uses.
      this.minutes = XmlConvert.ToInt32(reader.ReadElementString("minutes"));
      this.temperature = XmlConvert.ToDouble(reader.ReadElementString("temperature"));
    }

    private int minutes;
    private double temperature;
    private DateTime time;
  }
}
