/*
 * Provides the shared machinery for thermocouple conversions: a cold-junction temperature, a fixed
 * temperature span set by the subclass instead of one derived from the ranges, reference
 * polynomial segments, and a deviation added on top. The deviation is either a polynomial in
 * coefficient mode or linear interpolation over a table of temperature/voltage pairs. Subclasses
 * provide ReferenceEquation, ColdJunctionEquation and ThermocoupleType, and combine them with
 * DeviationFunction in their ConversionEquation. Measurement limits are never recomputed here. The
 * thermocouple settings are saved after the base conversion element and read back by scanning
 * forward for them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public abstract class ThermocoupleConversion : TemperatureConversion
    {

        /// <summary>
        /// Celsius temperature of the reference junction. NTypeThermocoupleConversion ignores
        /// values within 0.001 of zero, while ToColdJunctionVoltage short-circuits only on exactly
        /// 0.
        /// </summary>
        protected double coldJunctionTemperature;

        /// <summary>
        /// Set directly by subclasses and returned by the MinimumTemperature and MaximumTemperature
        /// overrides, independent of the segment lists.
        /// </summary>
        protected double minimumTemperature;
        protected double maximumTemperature;
        /// <summary>
        /// Selects the polynomial branch or the table branch of DeviationFunction.
        /// </summary>
        protected DeviationType deviationType;
        /// <summary>
        /// Defaults to 3 and is saved and restored with the file.
        /// </summary>
        protected int deviationIterations;

        protected List<RangeCoefficients> coldJunctionCoefficients = new List<RangeCoefficients>();
        /// <summary>
        /// Reference polynomial segments in ascending temperature order. Both the reference-range
        /// lookups and TemperatureInColdJunctionRange search them.
        /// </summary>
        protected List<RangeCoefficients> referenceCoefficients = new List<RangeCoefficients>();

        /// <summary>
        /// Temperature/voltage pairs for table-mode deviation; interpolation expects them sorted by
        /// ascending temperature.
        /// </summary>
        protected List<DeviationEntry> deviationEntries = new List<DeviationEntry>();

        public ThermocoupleConversion()
        {
            requiresCoefficients = false;
            deviationIterations = 3;
        }

        #region Properties
        public double ColdJunctionTemperature
        {
            get { return coldJunctionTemperature; }
            set { coldJunctionTemperature = value; }
        }
        public override double MinimumTemperature
        {
            get
            {
                return minimumTemperature;
            }
        }
        public override double MaximumTemperature
        {
            get
            {
                return maximumTemperature;
            }
        }
        public DeviationType DeviationType
        {
            get { return deviationType; }
            set { deviationType = value; }
        }
        public List<DeviationEntry> DeviationEntries
        {
            get
            {
                return deviationEntries;
            }
            set
            {
                deviationEntries = value;
            }
        }
        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual ThermocoupleType ThermocoupleType
        {
            get
            {
                throw new Exception("Thermocouple type not overridden");
            }
        }
        #endregion

        /// <summary>
        /// Coefficient mode sums coefficients[i] * temperature^(i+1), so there is no constant term
        /// and the deviation at 0 is 0. Example: {2, 0.5} at 10 gives 20 + 50 = 70, returned as
        /// 70e-6 after the 1.0e-6 scale.
        /// </summary>
        protected double DeviationFunction(RangeCoefficients coefficients, double temperature)
        {
            if (this.deviationType == DeviationType.Coefficients)
            {
                double retVal = 0;
                double multiplier = temperature;

                for (int i = 0; i < coefficients.CoefficientCount; i++)
                {
                    retVal += coefficients[i] * multiplier;
                    multiplier *= temperature;
                }
                return retVal * 1.0e-6;
            }
            else
            {

                // In table mode, an empty table contributes nothing, and temperatures beyond
                // either end take that end's voltage without extrapolating.
                if (deviationEntries.Count == 0)
                {
                    return 0.0;
                }

                if (temperature < deviationEntries[0].Temperature)
                {
                    return deviationEntries[0].Voltage * 1.0e-6;
                }
                else if (temperature > deviationEntries[deviationEntries.Count - 1].Temperature)
                {
                    return deviationEntries[deviationEntries.Count - 1].Voltage * 1.0e-6;
                }
                else
                {
                    // Finds the first entry above the temperature and interpolates from its
                    // predecessor, which is at or below it, so a sorted table never gives a
                    // zero-width span. Example: (0, 0) and (100, 50) at 40 give 40 * 50 / 100 =
                    // 20, scaled to 20e-6. An exact match on entry i returns that entry's voltage
                    // directly.
                    for (int i = 1; i < deviationEntries.Count; i++)
                    {
                        if (deviationEntries[i].Temperature == temperature)
                        {
                            return deviationEntries[i].Voltage * 1.0e-6;
                        }
                        else if (deviationEntries[i].Temperature > temperature)
                        {
                            double difference = deviationEntries[i].Temperature - deviationEntries[i - 1].Temperature;
                            double voltageDifference = deviationEntries[i].Voltage - deviationEntries[i - 1].Voltage;

                            double retVal = ((temperature - deviationEntries[i - 1].Temperature) * voltageDifference / difference) + deviationEntries[i - 1].Voltage;
                            return retVal * 1.0e-6;
                        }
                    }
                }
            }

            return 0;
        }

        protected abstract double ReferenceEquation(RangeCoefficients coefficients, double measurement);
        protected abstract double ColdJunctionEquation(RangeCoefficients coefficients, double temperature);

        /// <summary>
        /// Returns the index of the first reference segment that accepts the reading, or -1. Unlike
        /// the base lookups, it never falls back to an end segment.
        /// </summary>
        public bool MeasurementInReferenceRange(double measurement, out int range)
        {
            range = -1;

            for (int i = 0; i < referenceCoefficients.Count; i++)
            {
                if (referenceCoefficients[i].MeasurementInRange(measurement, i == 0, i == (referenceCoefficients.Count - 1)))
                {
                    range = i;
                    break;
                }
            }

            return (range != -1);
        }
        /// <summary>
        /// Same first-match search by temperature. NTypeThermocoupleConversion answers false with
        /// 0.0 in ConversionEquation and NaN for the junction in ToMeasurement.
        /// </summary>
        public bool TemperatureInReferenceRange(double temperature, out int range)
        {
            range = -1;

            for (int i = 0; i < referenceCoefficients.Count; i++)
            {
                if (referenceCoefficients[i].TemperatureInRange(temperature))
                {
                    range = i;
                    break;
                }
            }

            return (range != -1);
        }
        /// <summary>
        /// Searches referenceCoefficients, the same segments as TemperatureInReferenceRange, so
        /// ToColdJunctionVoltage evaluates the junction with a reference segment.
        /// </summary>
        public bool TemperatureInColdJunctionRange(double temperature, out int range)
        {
            range = -1;

            for (int i = 0; i < referenceCoefficients.Count; i++)
            {
                if (referenceCoefficients[i].TemperatureInRange(temperature))
                {
                    range = i;
                    break;
                }
            }

            return (range != -1);
        }
        /// <summary>
        /// Overrides the base recomputation with nothing, so segment limits stay as the subclass
        /// constructor computed them even when callers ask for recomputation.
        /// </summary>
        public override void UpdateMeasurementLimits()
        {
            // no calculation here
        }
        /// <summary>
        /// Returns the junction EMF from ColdJunctionEquation alone, without deviation. Exactly 0
        /// returns 0 without a lookup, and a temperature outside every reference segment returns
        /// NaN.
        /// </summary>
        public double ToColdJunctionVoltage(double coldJunctionTemperature)
        {
            if (coldJunctionTemperature == 0.0)
            {
                return 0.0;
            }
            else
            {
                int range;
                if (!TemperatureInColdJunctionRange(coldJunctionTemperature, out range))
                {
                    return double.NaN;
                }
                return ColdJunctionEquation(referenceCoefficients[range], coldJunctionTemperature);
            }
        }

        #region File I/O
        /// <summary>
        /// The base output comes first and closes its conversion element, so these elements follow
        /// it as siblings. dataPairs carries a count attribute ahead of its dataPair children, each
        /// holding temperature then voltage.
        /// </summary>
        public override void WriteToFile(XmlTextWriter writer)
        {
            base.WriteToFile(writer);

            writer.WriteElementString("coldJunctionTemperature", XmlConvert.ToString(this.coldJunctionTemperature));
            writer.WriteElementString("deviationIterations", XmlConvert.ToString(this.deviationIterations));
            writer.WriteElementString("deviationType", XmlConvert.ToString((int)this.deviationType));
            writer.WriteStartElement("dataPairs");
            writer.WriteAttributeString("count", XmlConvert.ToString(this.deviationEntries.Count));
            foreach (DeviationEntry entry in this.deviationEntries)
            {
                writer.WriteStartElement("dataPair");
                writer.WriteElementString("temperature", XmlConvert.ToString(entry.Temperature));
                writer.WriteElementString("voltage", XmlConvert.ToString(entry.Voltage));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the base part, then scans forward to coldJunctionTemperature and reads the three
        /// scalars in their written order.
        /// </summary>
        public override void ReadFromFile(XmlTextReader reader)
        {
            base.ReadFromFile(reader);

            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "coldJunctionTemperature")
                    {
                        break;
                    }
                }
            } while (!reader.EOF);

            this.coldJunctionTemperature = XmlConvert.ToDouble(reader.ReadElementString("coldJunctionTemperature"));
            this.deviationIterations = XmlConvert.ToInt32(reader.ReadElementString("deviationIterations"));
            this.deviationType = (DeviationType)XmlConvert.ToInt32(reader.ReadElementString("deviationType"));

            // Advances to the next element start; deviation entries are read only when that
            // element is dataPairs.
            do
            {
                reader.Read();
            } while (reader.NodeType != XmlNodeType.Element && !reader.EOF);

            if (reader.Name == "dataPairs")
            {
                int count = XmlConvert.ToInt32(reader.GetAttribute("count"));
                // Entries are cleared only for a positive count, so a count of zero leaves any
                // existing entries in place.
                if (count > 0)
                {
                    do
                    {
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "dataPair")
                            {
                                break;
                            }
                        }
                    } while (!reader.EOF);

                    this.deviationEntries.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        // For each pair, scans forward to its temperature element and then its
                        // voltage element, skipping whitespace and closing tags in between.
                        do
                        {
                            reader.Read();
                        } while ((reader.NodeType != XmlNodeType.Element || reader.Name != "temperature") && !reader.EOF);

                        double temperature = XmlConvert.ToDouble(reader.ReadElementString("temperature"));

                        do
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name == "voltage")
                                {
                                    break;
                                }
                            }
                        } while (!reader.EOF);

                        double voltage = XmlConvert.ToDouble(reader.ReadElementString("voltage"));

                        deviationEntries.Add(new DeviationEntry(temperature, voltage));
                    }
                }
            }
        }
        #endregion
    }
}
