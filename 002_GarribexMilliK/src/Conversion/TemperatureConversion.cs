/*
 * Abstract base for converting between an instrument reading and a temperature through an ordered
 * list of RangeCoefficients segments. Subclasses supply ConversionEquation and the two directional
 * conversions. The base provides segment lookup by reading or by temperature, a generic bisection
 * solver for inverting equations, recomputation of measurement limits, Celsius, Kelvin and
 * Fahrenheit helpers, and XML persistence. MinimumTemperature, MaximumTemperature and the
 * out-of-range fallbacks in the lookups all treat the first segment as the low end and the last as
 * the high end. ReadFromFile expects exactly the element order that WriteToFile produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public abstract class TemperatureConversion
    {
        protected string name;
        protected ThermometerType thermometerType;
        /// <summary>
        /// When set, UpdateMeasurementLimits leaves the stored segment limits untouched.
        /// </summary>
        protected bool isGeneric;
        protected bool requiresCoefficients;

        /// <summary>
        /// Segments are kept in ascending order: index 0 supplies MinimumTemperature and the last
        /// segment supplies MaximumTemperature.
        /// </summary>
        protected List<RangeCoefficients> rangeCoefficients = new List<RangeCoefficients>();
        /// <summary>
        /// Default stopping width for Bisection, measured in the units of the variable being solved
        /// for.
        /// </summary>
        protected double conversionAccuracy = 1.0e-12;

        /// <summary>
        /// Written as the version attribute of the conversion element.
        /// </summary>
        private readonly int fileVersion = 1;


        #region Properties
        public ThermometerType ThermometerType
        {
            get { return thermometerType; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public List<RangeCoefficients> RangeCoefficients
        {
            get
            {
                return rangeCoefficients;
            }
            set
            {
                rangeCoefficients = value;
            }
        }
        public double ConversionAccuracy
        {
            get { return conversionAccuracy; }
            set { conversionAccuracy = value; }
        }
        public bool IsGeneric
        {
            get { return isGeneric; }
            set { isGeneric = value; }
        }
        public bool RequiresCoefficients
        {
            get { return requiresCoefficients; }
            set { requiresCoefficients = value; }
        }
        /// <summary>
        /// Both this and MaximumTemperature return NaN when there are no segments.
        /// </summary>
        public virtual double MinimumTemperature
        {
            get
            {
                if (rangeCoefficients.Count > 0)
                {
                    return rangeCoefficients[0].MinimumTemperature;
                }
                return double.NaN;
            }
        }
        public virtual double MaximumTemperature
        {
            get
            {
                if (rangeCoefficients.Count > 0)
                {
                    return rangeCoefficients.Last().MaximumTemperature;
                }
                return double.NaN;
            }
        }
        #endregion

        protected abstract double ConversionEquation(RangeCoefficients coefficients, double inputValue);

        /// <summary>
        /// Returns the first segment whose own check accepts the reading, telling it whether it is
        /// the first or last segment. Failing that, a reading below the first segment's
        /// MinimumMeasured yields index 0, and one above the last segment's MaximumMeasured yields
        /// Count-1, both with false; callers that ignore the flag therefore extrapolate with an end
        /// segment. An empty list or a reading between segments leaves -1.
        /// </summary>
        public bool MeasurementInRange(double measurement, out int range)
        {
            range = -1;

            for (int i = 0; i < rangeCoefficients.Count; i++)
            {
                if (rangeCoefficients[i].MeasurementInRange(measurement, i == 0, i == (rangeCoefficients.Count - 1)))
                {
                    range = i;
                    return true;
                }
            }

            if (rangeCoefficients.Count > 0)
            {
                if (measurement < rangeCoefficients[0].MinimumMeasured)
                {
                    range = 0;
                    return false;
                }
                if (measurement > rangeCoefficients.Last().MaximumMeasured)
                {
                    range = rangeCoefficients.Count - 1;
                    return false;
                }
            }

            return false;
        }
        /// <summary>
        /// Same search and end-segment fallback as MeasurementInRange, checked against each
        /// segment's temperature span.
        /// </summary>
        public bool TemperatureInRange(double temperature, out int range)
        {
            range = -1;

            for (int i = 0; i < rangeCoefficients.Count; i++)
            {
                if (rangeCoefficients[i].TemperatureInRange(temperature))
                {
                    range = i;
                    return true;
                }
            }

            if (rangeCoefficients.Count > 0)
            {
                if (temperature < rangeCoefficients[0].MinimumTemperature)
                {
                    range = 0;
                    return false;
                }
                if (temperature > rangeCoefficients.Last().MaximumTemperature)
                {
                    range = rangeCoefficients.Count - 1;
                    return false;
                }
            }

            return false;
        }
        public abstract double ToTemperature(double measurement);
        public abstract double ToMeasurement(double temperature);

        /// <summary>
        /// Finds x in [minXLimit, maxXLimit] where conversionFunction(x) equals yValue, requiring
        /// only that the end values bracket the target. signTest is positive only when yValue lies
        /// strictly between the two end values, in either order: ends 1 and 3 with target 2 give
        /// (3-2)*(2-1) = 1.
        /// </summary>
        protected static double Bisection(RangeCoefficients.ConversionFunction conversionFunction, RangeCoefficients coefficients, double yValue, double minXLimit, double maxXLimit, double accuracy)
        {
            double minFuncValue = conversionFunction(coefficients, minXLimit);
            double maxFuncValue = conversionFunction(coefficients, maxXLimit);

            double signTest = (maxFuncValue - yValue) * (yValue - minFuncValue);
            // Without a strict bracket, a target within 1e-6 of an end value returns that end and
            // anything else returns NaN. A zero-width interval whose end matches is answered the
            // same way.
            if (signTest <= 0)  // no sign change on interval
            {
                if (Math.Abs(yValue - minFuncValue) < 1.0e-06) // at an end point
                {
                    return minXLimit;
                }
                if (Math.Abs(yValue - maxFuncValue) < 1.0e-06) // at an end point
                {
                    return maxXLimit;
                }
                return double.NaN;  // no root on this interval
            }

            double retVal = double.NaN;
            double step = 0;

            // have sign change - can do bisection
            if (minFuncValue <= yValue)
            {
                retVal = minXLimit;
                step = maxXLimit - minXLimit;
            }
            else
            {
                retVal = maxXLimit;
                step = minXLimit - maxXLimit;
            }

            const int bisectionMaximumIterations = 100;
            double xtemp = 0;

            for (int i = 0; i < bisectionMaximumIterations; i++)
            {
                // Each pass halves the step and moves retVal only when the probe is still at or
                // below the target. For a 1300-wide interval and accuracy 1e-12, the step drops
                // under the accuracy after 51 halvings, well within the 100-pass cap. On the cap's
                // final pass the loop returns the current estimate instead of failing.
                step *= 0.5;
                xtemp = retVal + step;
                maxFuncValue = conversionFunction(coefficients, xtemp);

                // if new function value is less than target value
                // set the limits equal and try again
                if (maxFuncValue <= yValue)
                {
                    retVal = xtemp;
                }

                // The returned x is the last probe whose value was at or below the target, so it
                // can sit up to about one step on that side of the exact root.
                if ((Math.Abs(step) < accuracy) || (maxFuncValue == yValue) || (i == (bisectionMaximumIterations - 1)))
                {
                    return retVal;
                }

            }

            return double.NaN;
        }
        /// <summary>
        /// Generic instances keep their stored limits; otherwise each segment recalculates its
        /// limits from ConversionEquation.
        /// </summary>
        public virtual void UpdateMeasurementLimits()
        {
            if (isGeneric)
            {
                return;
            }

            foreach (RangeCoefficients range in rangeCoefficients)
            {
                range.CalculateMeasurementLimits(ConversionEquation);
            }
        }

        #region Temperature Conversions
        /// <summary>
        /// Example: 100 °C gives 373.15 K here and 212 °F through CelsiusToFahrenheit.
        /// </summary>
        public static double CelsiusToKelvin(double celsius)
        {
            return celsius + 273.15;
        }
        public static double KelvinToCelsius(double kelvin)
        {
            return kelvin - 273.15;
        }
        // http://en.wikipedia.org/wiki/Fahrenheit
        public static double CelsiusToFahrenheit(double celsius)
        {
            return celsius * 1.8 + 32.0;
        }
        public static double FahrenheitToCelsius(double fahrenheit)
        {
            return (fahrenheit - 32.0) * 5.0 / 9.0;
        }
        #endregion

        #region File I/O
        /// <summary>
        /// Writes a conversion element containing a version attribute, five scalar child elements,
        /// and a range_coefficients element whose count attribute precedes one child per segment.
        /// The conversion element is closed here, so anything a subclass writes afterwards follows
        /// it as a sibling.
        /// </summary>
        public virtual void WriteToFile(XmlTextWriter writer)
        {
            writer.WriteStartElement("conversion");
            writer.WriteAttributeString("version", XmlConvert.ToString(this.fileVersion));

            writer.WriteElementString("name", this.name);
            writer.WriteElementString("thermometerType", XmlConvert.ToString((int)this.thermometerType));
            writer.WriteElementString("conversionAccuracy", XmlConvert.ToString(this.conversionAccuracy));
            writer.WriteElementString("isGeneric", XmlConvert.ToString(this.isGeneric));
            writer.WriteElementString("requiresCoefficients", XmlConvert.ToString(this.requiresCoefficients));

            writer.WriteStartElement("range_coefficients");
            writer.WriteAttributeString("count", XmlConvert.ToString(this.rangeCoefficients.Count));

            foreach (RangeCoefficients rangeCoefficient in this.rangeCoefficients)
            {
                rangeCoefficient.WriteToFile(writer);
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        /// <summary>
        /// Skips forward to the first conversion element, then reads the scalars strictly in the
        /// order WriteToFile wrote them, since ReadElementString requires each named element to
        /// come next.
        /// </summary>
        public virtual void ReadFromFile(XmlTextReader reader)
        {
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "conversion")
                    {
                        break;
                    }
                }
            } while (!reader.EOF);

            int version = XmlConvert.ToInt32(reader.GetAttribute("version"));

            // Moves off the conversion start tag onto its first child so that ReadElementString
            // can consume the scalars.
            reader.Read();

            this.name = reader.ReadElementString("name");
            this.thermometerType = (ThermometerType)XmlConvert.ToInt32(reader.ReadElementString("thermometerType"));
            this.conversionAccuracy = XmlConvert.ToDouble(reader.ReadElementString("conversionAccuracy"));
            this.isGeneric = XmlConvert.ToBoolean(reader.ReadElementString("isGeneric"));
            this.requiresCoefficients = XmlConvert.ToBoolean(reader.ReadElementString("requiresCoefficients"));

            // Scans forward for range_coefficients, whose count attribute decides how many
            // segments follow.
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "range_coefficients")
                    {
                        break;
                    }
                }
            } while (!reader.EOF);

            Int32 numberOfRanges = XmlConvert.ToInt32(reader.GetAttribute("count"));

            reader.Read();

            // Clearing first replaces any segments a constructor added instead of appending to
            // them.
            this.rangeCoefficients.Clear();

            // Segments are added in file order, keeping the ascending order that the lookups and
            // the Minimum/MaximumTemperature properties depend on.
            for (int i = 0; i < numberOfRanges; i++)
            {
                RangeCoefficients rangeCoefficients = new RangeCoefficients();
                rangeCoefficients.ReadFromFile(reader);
                this.rangeCoefficients.Add(rangeCoefficients);
            }
        }
        #endregion
    }
}
