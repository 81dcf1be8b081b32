/*
 * Describes a thermometer used with the instrument: its kind, identity, temperature range,
 * calibration due date, wiring and an optional conversion from measured units to temperature.
 * Factory methods build generic default probes of each kind, each with its model copied from its
 * name. Properties work out the measured unit, display text and capabilities such as sense current
 * or reference junction from the type. WriteToFile and ReadFromFile store it as a "thermometer"
 * XML element whose children must be read back in exactly the order they are written. After those
 * fields, the named conversion class is created and reads its own data from the same reader.
 */
using System;
using System.Xml;
using Garribex.MilliK.Instrument;
using Garribex.MilliK.Conversion;

namespace Garribex.MilliK.Instrument
{
	public class Thermometer
	{
		/// <summary>
		/// Name used when the plain constructor is called; the factories replace it.
		/// </summary>
		private string name = "Thermometer";
		private ThermometerType type;
		private string manufacturer;
		private string model;
		private string serialNumber;
		private bool isGeneric;
		/// <summary>
		/// The default range starts at absolute zero in degrees Celsius.
		/// </summary>
		private double minimumTemperature = -273.15;
		private double maximumTemperature = 2000;
		/// <summary>
		/// A far-future due date, so that a new thermometer counts as within calibration.
		/// </summary>
		private DateTime calibrationDue = new DateTime(2099, 12, 31, 23, 59, 59, 999);
		/// <summary>
		/// Kept as text so that it can be written to and read from file unchanged; the Wires
		/// property maps it to and from the enum.
		/// </summary>
		private string wires = "Not Applicable";
		/// <summary>
		/// Null means no conversion: ConversionName then shows the localised "None", and the file
		/// records "None".
		/// </summary>
		private TemperatureConversion conversion;
		
		/// <summary>
		/// Written as the version attribute of the thermometer element.
		/// </summary>
		private readonly int fileVersion = 1;
		
		public Thermometer()
		{
		}
		
		public static Thermometer CreateGeneric4WirePrt()
		{
			// The object initializer sets the name first, so the next line copies the finished
			// name into the model.
			Thermometer t = new Thermometer {name="Default 4-Wire PRT" };
			t.model = t.name;
			t.type = ThermometerType.PRT;
			// IsGeneric has no setter, so it is set only here, in the other factories, or by
			// ReadFromFile.
			t.isGeneric = true;
			t.wires = "Four";
			return t;
		}
		
		public static Thermometer CreateGeneric3WirePrt()
		{
			Thermometer t = new Thermometer {name="Default 3-Wire PRT" };
			t.model = t.name;
			t.type = ThermometerType.PRT;
			t.isGeneric = true;
			t.wires = "Three";
			return t;
		}
		
		public static Thermometer CreateGenericThermocouple()
		{
			Thermometer t = new Thermometer {name="Default Thermocouple" };
			t.model= t.name;
			t.type = ThermometerType.Thermocouple;
			t.isGeneric = true;
			t.wires = "Not Applicable";
			return t;
		}
		
		public static Thermometer CreateGenericThermistor()
		{
			Thermometer t = new Thermometer {name="Default Thermistor" };
			t.model= t.name;
			t.type = ThermometerType.Thermistor;
			t.isGeneric = true;
			// Unlike the thermocouple and transducer factories, the thermistor default is
			// four-wire.
			t.wires = "Four";
			return t;
		}
		
		public static Thermometer CreateGenericTransducer()
		{
			Thermometer t = new Thermometer {name="Default 4-20mA"};
			t.model= t.name;
			t.type = ThermometerType.Transducer;
			t.isGeneric = true;
			t.wires = "Not Applicable";
			return t;
		}
		
		public string Name
		{
			get { return name; }
			set {name = value;}
		}

		public ThermometerType Type
		{
			get {return type;}
			set {type = value;}
		}

		/// <summary>
		/// Display text for the type; a transducer shows as "4-20mA", and any value outside the
		/// enum falls back to "PRT".
		/// </summary>
		public string TypeText
		{
			get {
				switch (type)
				{
					case ThermometerType.PRT:
						return "PRT";
					case ThermometerType.Thermocouple:
						return "Thermocouple";
					case ThermometerType.Thermistor:
						return "Thermistor";
					case ThermometerType.Transducer:
						return "4-20mA";
					default:
						return "PRT";
				}
			}
		}
		
		/// <summary>
		/// Resistance sensors (PRT and thermistor) measure ohms, thermocouples millivolts and
		/// transducers milliamps; an unknown type falls back to ohms.
		/// </summary>
		public Units MeasurementUnits
		{
			get
			{
				switch (type)
				{
					case ThermometerType.PRT:
						return Units.Ohms;
					case ThermometerType.Thermocouple:
						return Units.mV;
					case ThermometerType.Thermistor:
						return Units.Ohms;
					case ThermometerType.Transducer:
						return Units.mA;
					default:
						return Units.Ohms;
				}
			}
		}
		
		public string Manufacturer
		{
			get { return manufacturer; }
			set {manufacturer = value;}
		}
		
		public string Model
		{
			get { return model; }
			set {model = value;}
		}
		
		public string SerialNumber
		{
			get { return serialNumber; }
			set {serialNumber = value;}
		}
		
		public bool IsGeneric
		{
			get { return isGeneric; }
		}
		
		public double MinimumTemperature
		{
			get {return minimumTemperature;}
			set {minimumTemperature = value;}
		}
		
		public double MaximumTemperature
		{
			get {return maximumTemperature;}
			set {maximumTemperature = value;}
		}
		
		public DateTime CalibrationDue
		{
			get { return calibrationDue; }
			set { calibrationDue = value; }
		}
		
		public Wires Wires
		{
			// Only the exact texts "Three" and "Four" are recognised; "Not Applicable", null or
			// any other text gives Wires.NA.
			get { 
				switch (wires) {
					case "Three":
						return Wires.Three;
					case "Four":
						return Wires.Four;
					default:
						return Wires.NA;
				}
			}
			set { 
				// Stores the enum's text form, which the getter must be able to match for the
				// value to round-trip.
				wires = value.WiresText();
			}
		}
		
		public TemperatureConversion Conversion
		{
			get {return conversion;}
			set { conversion = value; }
		}
		
		public string ConversionName
		{
			get {
				if (conversion == null)
					return Localisation.Instance["None"];
				else
					return conversion.Name;
			}
		}
		
		public bool WithinCalibration
		{
			// Compares the local current time with the due date; a thermometer is still within
			// calibration at the due instant itself.
			get { return DateTime.Now <= calibrationDue; }
		}
		
		public bool HasSenseCurrent
		{
			get
			{
				// Only PRTs and thermistors report a sense current; thermocouples and transducers
				// do not.
				switch (Type)
				{
					case ThermometerType.PRT:
						return true;
					case ThermometerType.Thermistor:
						return true;
					default:
						return false;
				}
			}
		}
		
		public bool HasReferenceJunction
		{
			get
			{
				switch(Type)
				{
					case ThermometerType.Thermocouple:
						return true;
					default:
						return false;
				}
			}
		}
		
		/// <summary>
		/// Uses the enum name rather than TypeText, e.g. "Default 4-20mA: Transducer".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}: {1}", name, type);
		}
		
		/// <summary>
		/// Child elements are written in a fixed order that ReadFromFile reads back one by one; the
		/// conversion writes its own elements inside the thermometer element, before the end tag.
		/// </summary>
		public void WriteToFile(XmlTextWriter writer)
		{
			writer.WriteStartElement("thermometer");
			writer.WriteAttributeString("version", XmlConvert.ToString(fileVersion));
			
			writer.WriteElementString("name", name);
			writer.WriteElementString("type", XmlConvert.ToString((int)type));
			writer.WriteElementString("manufacturer", manufacturer);
			writer.WriteElementString("model", model);
			writer.WriteElementString("serialNumber", serialNumber);
			writer.WriteElementString("isGeneric", XmlConvert.ToString(isGeneric));
			writer.WriteElementString("minimumTemperature", XmlConvert.ToString(minimumTemperature));
			writer.WriteElementString("maximumTemperature", XmlConvert.ToString(maximumTemperature));
			writer.WriteElementString("wires", wires);
			// Written in local mode, which is the same mode ReadFromFile uses to parse it back.
			writer.WriteElementString("calibrationDue", XmlConvert.ToString(calibrationDue, XmlDateTimeSerializationMode.Local));
			
			if (conversion != null)
			{
				// The runtime class name without its namespace; ReadFromFile creates the
				// conversion only when this name matches one of its cases.
				writer.WriteElementString("conversionType", conversion.GetType().Name);
				conversion.WriteToFile(writer);
			} else {
				writer.WriteElementString("conversionType", "None");
			}
			
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Skips nodes until the first thermometer start element, then reads each child by name in
		/// write order; ReadElementString throws if the next element has a different name.
		/// </summary>
		public void ReadFromFile(XmlTextReader reader)
		{
			while (reader.Read()) {
				if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "thermometer")){
					break;
				}
			}
			
			// The version is parsed, but the fields below are read in the same way whatever its
			// value.
			int myFileVersion = XmlConvert.ToInt32(reader.GetAttribute("version"));
			
			// Moves off the thermometer start tag so that the next ReadElementString begins at the
			// first child.
			reader.Read();
			name = reader.ReadElementString("name");
			// The type is stored as an integer, and the cast does not check its range; unknown
			// numbers reach the default branches of the type-based properties.
			type = (ThermometerType)XmlConvert.ToInt32(reader.ReadElementString("type"));
			manufacturer = reader.ReadElementString("manufacturer");
			model = reader.ReadElementString("model");
			serialNumber = reader.ReadElementString("serialNumber");
			isGeneric = XmlConvert.ToBoolean(reader.ReadElementString("isGeneric"));
			minimumTemperature = XmlConvert.ToDouble(reader.ReadElementString("minimumTemperature"));
			maximumTemperature = XmlConvert.ToDouble(reader.ReadElementString("maximumTemperature"));
			// If reading the wires element fails, the exception is swallowed and the field keeps
			// its current value.
			try {
				wires = reader.ReadElementString("wires"); 
			} catch { }
			// Parsed in local mode, as it was written.
			calibrationDue = XmlConvert.ToDateTime(reader.ReadElementString("calibrationDue"), XmlDateTimeSerializationMode.Local);
			
			string conversionType = reader.ReadElementString("conversionType");
			// The saved class name chooses which conversion to create; "None" and any unrecognised
			// name both leave the conversion null.
			switch (conversionType)
			{
				case "None":
					conversion = null;
					break;
				case "IEC60751Conversion":
					conversion = new IEC60751Conversion();
					break;
				case "CvDConversion":
					conversion = new CvDConversion();
					break;
				case "ITS90Conversion":
					conversion = new ITS90Conversion();
					break;
				case "SteinhartHartConversion":
					conversion = new SteinhartHartConversion();
					break;
				case "PolynomialConversion":
					conversion = new PolynomialConversion();
					break;
				case "LinearConversion":
					conversion = new LinearConversion();
					break;
				case "AuPtTypeThermocoupleConversion":
					conversion = new AuPtTypeThermocoupleConversion();
					break;
				case "PtPdTypeThermocoupleConversion":
					conversion = new PtPdTypeThermocoupleConversion();
					break;
				case "BTypeThermocoupleConversion":
					conversion = new BTypeThermocoupleConversion();
					break;
				case "ETypeThermocoupleConversion":
					conversion = new ETypeThermocoupleConversion();
					break;
				case "JTypeThermocoupleConversion":
					conversion = new JTypeThermocoupleConversion();
					break;
				case "KTypeThermocoupleConversion":
					conversion = new KTypeThermocoupleConversion();
					break;
				case "LTypeThermocoupleConversion":
					conversion = new LTypeThermocoupleConversion();
					break;
				case "NTypeThermocoupleConversion":
					conversion = new NTypeThermocoupleConversion();
					break;
				case "RTypeThermocoupleConversion":
					conversion = new RTypeThermocoupleConversion();
					break;
				case "STypeThermocoupleConversion":
					conversion = new STypeThermocoupleConversion();
					break;
				case "TTypeThermocoupleConversion":
					conversion = new TTypeThermocoupleConversion();
					break;
				default:
					conversion = null;
					break;
			}
			
			// The new conversion continues reading its own elements from the current reader
			// position, right after conversionType.
			if (conversion != null)
				conversion.ReadFromFile(reader);
		}
	}
}
