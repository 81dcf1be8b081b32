using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// A collection of polynomial coefficients with a known source. The Nth coefficient represents the coefficient of the Xth power.
    /// </summary>
    public class RangeCoefficients
    {
        #region Constants and Nested Types
        /// <summary>
        /// Defines the signature of a function that can use these coefficients to convert X to a Y value.
        /// </summary>
        /// <param name="coefficients">The coefficients used for the conversion.</param>
        /// <param name="x">The value to solve for.</param>
        /// <returns>The value after being polynomialized.</returns>
        public delegate double ConversionFunction(RangeCoefficients coefficients, double x);
        #endregion

        #region Fields
        /// <summary>
        /// Holds the coefficients.
        /// </summary>
        private List<double> coefficients = new List<double>();
        /// <summary>
        /// The minimum temperature covered by these coefficients.
        /// </summary>
        private double minimumTemperature = double.NegativeInfinity;
        /// <summary>
        /// The maximum temperature covered by these coefficients.
        /// </summary>
        private double maximumTemperature = double.PositiveInfinity;
        /// <summary>
        /// The minimum measured value covered by these coefficients.
        /// </summary>
        private double minimumMeasured = double.NegativeInfinity;
        /// <summary>
        /// The maximum measured value covered by these coefficients.
        /// </summary>
        private double maximumMeasured = double.PositiveInfinity;
        /// <summary>
        /// The version of this file.
        /// </summary>
        private readonly int fileVersion = 1;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RangeCoefficients class.
        /// </summary>
        public RangeCoefficients()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RangeCoefficients class.
        /// </summary>
        /// <param name="coefficients">The coefficients to use.</param>
        public RangeCoefficients(IEnumerable<double> coefficients)
        {
            // The values are copied, so later changes to the source sequence do not affect this
            // object.
            foreach (double i in coefficients)
            {
                this.coefficients.Add(i);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the minimum temperature covered by these coefficients.
        /// </summary>
        public double MinimumTemperature
        {
            get { return minimumTemperature; }
            set { minimumTemperature = value; }
        }

        /// <summary>
        /// Gets or sets the maximum temperataure covered by these coefficients.
        /// </summary>
        public double MaximumTemperature
        {
            get { return maximumTemperature; }
            set { maximumTemperature = value; }
        }

        /// <summary>
        /// Gets or sets the minimum measured value covered by these coefficients.
        /// </summary>
        public double MinimumMeasured
        {
            get { return minimumMeasured; }
            set { minimumMeasured = value; }
        }

        /// <summary>
        /// Gets or sets the maximum measured value covered by these coefficients.
        /// </summary>
        public double MaximumMeasured
        {
            get { return maximumMeasured; }
            set { maximumMeasured = value; }
        }

        /// <summary>
        /// Gets the number of coefficients defined.
        /// </summary>
        public int CoefficientCount
        {
            get { return coefficients.Count; }
        }

        /// <summary>
        /// Gets and sets individual coefficients.
        /// </summary>
        /// <param name="index">The index of the coefficient to check. The index represents the exponent to which the coefficient will be raised.</param>
        /// <returns>The coefficient at the specified level.</returns>
        public double this[int index]
        {
            // Index must lie from 0 to CoefficientCount - 1; the setter cannot add new
            // coefficients.
            get { return coefficients[index]; }
            set { coefficients[index] = value; }
        }

        /// <summary>
        /// Gets whether these coefficients represent an inverse function.
        /// </summary>
        private bool InverseFunction
        {
            // A range counts as inverse when its measured limits run downward, i.e. the conversion
            // function decreases over the temperature span. Both limits at their infinite defaults
            // give false.
            get { return minimumMeasured > maximumMeasured; }
        }

        /// <summary>
        /// Gets the collection of coefficients in this object.
        /// </summary>
        public ReadOnlyCollection<double> Coefficients
        {
            // The view reflects later changes to the list but cannot be used to modify it; use the
            // indexer to change values.
            get { return coefficients.AsReadOnly(); }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Calculates the measurement limits based on the specified function and the currently known measurement limits.
        /// </summary>
        /// <param name="function">The function to use when calculating the new measurement limits.</param>
        public void CalculateMeasurementLimits(ConversionFunction function)
        {
            // Each limit is computed independently, so a decreasing function leaves
            // minimumMeasured above maximumMeasured, which is what marks the range as inverse.
            // With both temperatures at their infinite defaults the function is evaluated at
            // infinity.
            minimumMeasured = function(this, minimumTemperature);
            maximumMeasured = function(this, maximumTemperature);
        }

        /// <summary>
        /// Calculates the temperature limits based on the specified function and the currently known measurement limits.
        /// </summary>
        /// <param name="function">The function to use when calculating the new temperataure limits.</param>
        public void CalculateTemperatureLimits(ConversionFunction function)
        {
            // Reads the measured limits just as they stand; if they run downward the resulting
            // temperatures do too, and TemperatureInRange will then reject every value.
            minimumTemperature = function(this, minimumMeasured);
            maximumTemperature = function(this, maximumMeasured);
        }
        /// <summary>
        /// Checks for whether a given temperature is within the bounds of this object.
        /// </summary>
        /// <param name="temperature">The temperature to check.</param>
        /// <returns>A value indicating whether the supplied temperature is within the bounds of this object (inclusive, always).</returns>
        public bool TemperatureInRange(double temperature)
        {
            // Both limits are inclusive, and a NaN temperature passes both comparisons, so it is
            // reported as in range.
            if (temperature < minimumTemperature) return false;
            if (temperature > maximumTemperature) return false;

            return true;
        }

        /// <summary>
        /// Checks for whether a given measurement is within the bounds of this object. The calculation is assumed to be done using a forward function, and adjustments will be made if an inverse function is supplied.
        /// </summary>
        /// <param name="measurement">The measured value to check.</param>
        /// <param name="firstRange">A value indicating whether this range is the first among a series of ranges. This parameter is used to expand the limit for the first range toward negative infinity.</param>
        /// <param name="lastRange">A value indicating whether this range is the last among a series of ranges. This parameter is used to expand the limit for the last range toward positive infinity.</param>
        /// <returns>A value indicating whether the supplied measurement is within the bounds of this object (inclusive).</returns>
        public bool MeasurementInRange(double measurement, bool firstRange, bool lastRange)
        {
            bool valid = true;

            double min = minimumMeasured;
            // The .001 widening is applied only at the outer ends of a series so a reading just
            // past the first or last calibrated limit still maps to a range; interior boundaries
            // stay exact so neighbouring ranges do not overlap further. Example: with
            // minimumMeasured 0.5 and firstRange set, 0.4995 is accepted.
            if (firstRange) min -= .001;
            double max = maximumMeasured;
            if (lastRange) max += .001;

            // For an inverse range the in-bounds test is done against the swapped limits, so a
            // value exactly on a limit is reported as inside.
            if (InverseFunction) { double swap = min; min = max; max = swap; }

            if (measurement < min) valid = false;
            else if (measurement > max) valid = false;

            return valid;
        }
        #endregion

        #region XML Serializer Functions
        /// <summary>
        /// Writes the coefficients and identifying data of this object to the supplied XmlTextWriter.
        /// </summary>
        /// <param name="writer">The XmlTextWriter being written to.</param>
        public void WriteToFile(XmlTextWriter writer)
        {
            writer.WriteStartElement("coefficients_list");
            writer.WriteAttributeString("version", XmlConvert.ToString(fileVersion));
            // XmlConvert writes infinities as INF and -INF, so the default open limits survive a
            // round trip through ReadFromFile.
            writer.WriteElementString("minimumTemperature", XmlConvert.ToString(minimumTemperature));
            writer.WriteElementString("maximumTemperature", XmlConvert.ToString(maximumTemperature));
            writer.WriteElementString("minimumMeasured", XmlConvert.ToString(minimumMeasured));
            writer.WriteElementString("maximumMeasured", XmlConvert.ToString(maximumMeasured));

            writer.WriteStartElement("coefficients");
            // ReadFromFile trusts this count rather than counting child elements, so it must match
            // the number of coefficient elements written.
            writer.WriteAttributeString("count", XmlConvert.ToString(coefficients.Count));

            for (int i = 0; i < coefficients.Count; i++)
            {
                // Element names carry the index so the reader can require each coefficient in
                // ascending order; index i is the coefficient of the ith power.
                writer.WriteElementString(string.Format("coefficient{0}", i), XmlConvert.ToString(coefficients[i]));
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the coefficients and identifying data of this object from the supplied XmlTextReader. The number of coefficients read is taken from the count specified in the file.
        /// </summary>
        /// <param name="reader">The XmlTextReader to read from.</param>
        public void ReadFromFile(XmlTextReader reader)
        {
            // we assume that the reader has just been constructed, so we need to find the first element.
            do
            {
                reader.Read();
                // Skips the XML declaration and any leading nodes; if the element is never found
                // the loop stops at end of file and the attribute read below fails.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "coefficients_list") break;
            } while (!reader.EOF);

            // get the version of the file from the xml
            int version = XmlConvert.ToInt32(reader.GetAttribute("version"));

            // go to the next element
            reader.Read();

            // read the temperatures from the file
            minimumTemperature = XmlConvert.ToDouble(reader.ReadElementString("minimumTemperature"));
            // ReadElementString moves past the end tag, so these four reads must stay in the same
            // order as WriteToFile writes them.
            maximumTemperature = XmlConvert.ToDouble(reader.ReadElementString("maximumTemperature"));
            minimumMeasured = XmlConvert.ToDouble(reader.ReadElementString("minimumMeasured"));
            maximumMeasured = XmlConvert.ToDouble(reader.ReadElementString("maximumMeasured"));

            // find the coefficients element.
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "coefficients") break;
            } while (!reader.EOF);

            // get the number of coefficients from the xml
            int count = XmlConvert.ToInt32(reader.GetAttribute("count"));

            // go to the next element
            reader.Read();

            // Existing coefficients are discarded only after the header has parsed, so a failure
            // earlier leaves the old list intact while the limits may already be overwritten.
            coefficients.Clear();
            // read the coefficients from the file
            for (int i = 0; i < count; i++)
            {
                // ReadElementString throws if the next element is not named exactly coefficient
                // followed by i.
                double value = XmlConvert.ToDouble(reader.ReadElementString(string.Format("coefficient{0}", i)));
                coefficients.Add(value);
            }
        }
        #endregion
    }
}
