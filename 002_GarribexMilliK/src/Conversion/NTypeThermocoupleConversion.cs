/*
 * Converts between type N thermocouple EMF and temperature. The constructor loads two reference
 * polynomial segments, -270 to 0 and 0 to 1300, and one deviation segment of zero coefficients;
 * EMF is the reference polynomial plus the inherited DeviationFunction. ToMeasurement evaluates
 * that EMF at the temperature and subtracts the EMF at the cold junction. ToTemperature goes the
 * other way: it adds the junction EMF to the reading and bisects ConversionEquation over the whole
 * -270 to 1300 span. ConversionEquation looks up referenceCoefficients, so those segments are
 * loaded before it is handed to CalculateMeasurementLimits for the deviation segment.
 */
using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public class NTypeThermocoupleConversion : ThermocoupleConversion
    {
        public NTypeThermocoupleConversion()
        {
            thermometerType = ThermometerType.Thermocouple;
            this.name = "Type N";
            this.minimumTemperature = -270;
            this.maximumTemperature = 1300;

            List<double> data;
            RangeCoefficients range;

            // Coefficients go in ascending powers of temperature, with index 0 as the constant.
            // The zero constant makes ReferenceEquation at 0 return 0, and the next segment also
            // starts with zero, so the two segments meet there.
            data = new List<double>();
            data.Add(0.000000000000E+00);
            data.Add(2.6159105962E-02);
            data.Add(1.0957484228E-05);
            data.Add(-9.3841111554E-08);
            data.Add(-4.6412039759E-11);
            data.Add(-2.6303357716E-12);
            data.Add(-2.2653438003E-14);
            data.Add(-7.6089300791E-17);
            data.Add(-9.3419667835E-20);

            range = new RangeCoefficients(data);
            range.MinimumTemperature = -270;
            range.MaximumTemperature = 0;

            // These limits come from ReferenceEquation alone, so they carry no deviation term.
            range.CalculateMeasurementLimits(ReferenceEquation);
            referenceCoefficients.Add(range);


            data = new List<double>();

            data.Add(0.000000000000E+00);
            data.Add(2.5929394601E-02);
            data.Add(1.5710141880E-05);
            data.Add(4.3825627237E-08);
            data.Add(-2.5261169794E-10);
            data.Add(6.4311819339E-13);
            data.Add(-1.0063471519E-15);
            data.Add(9.9745338992E-19);
            data.Add(-6.0863245607E-22);
            data.Add(2.0849229339E-25);
            data.Add(-3.0682196151E-29);

            range = new RangeCoefficients(data);
            range.MinimumTemperature = 0;
            range.MaximumTemperature = 1300;

            range.CalculateMeasurementLimits(ReferenceEquation);
            referenceCoefficients.Add(range);


            // Three zero coefficients make DeviationFunction return 0 in coefficient mode, so
            // until they are replaced the EMF equals the reference polynomial.
            data = new List<double>();

            data.Add(0.000000000000E+00);
            data.Add(0.000000000000E+00);
            data.Add(0.000000000000E+00);

            range = new RangeCoefficients(data);
            range.MinimumTemperature = -270;
            range.MaximumTemperature = 1300;

            range.CalculateMeasurementLimits(ConversionEquation);
            this.rangeCoefficients.Add(range);
        }

        /// <summary>
        /// Replaces the base property, which throws when not overridden.
        /// </summary>
        public override ThermocoupleType ThermocoupleType
        {
            get
            {
                return ThermocoupleType.N;
            }
        }

        #region Polynomials
        /// <summary>
        /// Sums coefficients[i] * temperature^i with the multiplier starting at 1, so index 0 is
        /// the constant term, then scales the total by 1.0E-3. Example: coefficients {0, 2, 1} at
        /// 10 give (0 + 20 + 100) * 1e-3 = 0.12.
        /// </summary>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
        {
            double retVal = 0;

            double multiplier = 1;

            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                retVal += multiplier * coefficients[i];
                multiplier *= temperature;
            }

            retVal *= 1.0E-3;
            return retVal;
        }
        #endregion

        /// <summary>
        /// Adds the reference polynomial of the first reference segment that accepts the
        /// temperature to the deviation computed from the given coefficients. A temperature that no
        /// reference segment accepts returns 0.0.
        /// </summary>
        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            int range;
            if (!TemperatureInReferenceRange(temperature, out range))
            {
                return 0.0;
            }

            double referenceTemp = ReferenceEquation(referenceCoefficients[range], temperature);
            double deviationTemp = DeviationFunction(coefficients, temperature);
            return (referenceTemp + deviationTemp);
        }

        #region Polynomials
        /// <summary>
        /// Uses the same ascending-power polynomial and 1.0E-3 scale as ReferenceEquation.
        /// ToColdJunctionVoltage feeds it reference segments, so it yields junction EMF without a
        /// deviation term.
        /// </summary>
        protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
        {
            double retVal = 0;
            double multiplier = 1;

            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                retVal += coefficients[i] * multiplier;
                multiplier *= temperature;
            }

            retVal *= 1.0E-3;
            return retVal;
        }
        #endregion

        public override double ToTemperature(double measurement)
        {
            int coldJunctionRange = 0;
            RangeCoefficients coldJunctionCoefficients;

            // Junction temperatures within 0.001 of zero count as 0 and add nothing to the
            // reading.
            if (Math.Abs(coldJunctionTemperature) >= 0.001)
            {
                this.TemperatureInRange(this.coldJunctionTemperature, out coldJunctionRange);
                coldJunctionCoefficients = this.rangeCoefficients[coldJunctionRange];
                // The junction EMF here includes the deviation term, as does the one that
                // ToMeasurement subtracts.
                measurement += this.ConversionEquation(coldJunctionCoefficients, this.coldJunctionTemperature);
            }

            // The in-range flag is ignored. With a single segment, the base lookup returns index 0
            // for readings below or above its limits.
            int range;
            this.MeasurementInRange(measurement, out range);
            RangeCoefficients measurementRange = this.rangeCoefficients[range];

            // Searches the full -270 to 1300 span rather than the segment's own limits. Over 1570
            // degrees it takes 51 halvings for the step to drop under the default 1e-12 accuracy.
            // The result is NaN when the EMF falls more than 1e-6 outside what the span produces.
            double temperature = Bisection(new RangeCoefficients.ConversionFunction(this.ConversionEquation),
                measurementRange, measurement, this.minimumTemperature, this.maximumTemperature, conversionAccuracy);

            return temperature;
        }

        public override double ToMeasurement(double temperature)
        {
            int range;

            // The return value is ignored: out-of-range temperatures still get segment 0, and
            // ConversionEquation then yields 0.0 for them.
            this.TemperatureInRange(temperature, out range);
            RangeCoefficients measurementRange = this.rangeCoefficients[range];
            double retVal = this.ConversionEquation(measurementRange, temperature);

            if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
            {
                int coldJunctionRange;
                // A junction temperature outside every reference segment makes the whole result
                // NaN.
                if (!this.TemperatureInReferenceRange(this.coldJunctionTemperature, out coldJunctionRange))
                {
                    return double.NaN;
                }
                int deviationRange;
                this.TemperatureInRange(this.coldJunctionTemperature, out deviationRange);
                retVal -= this.ConversionEquation(this.rangeCoefficients[deviationRange], this.coldJunctionTemperature);

            }

            return retVal;
        }
    }
}
