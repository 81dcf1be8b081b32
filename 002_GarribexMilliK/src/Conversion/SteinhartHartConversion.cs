/*
 * Converts thermistor resistance to Celsius with the Steinhart-Hart form 1/T = A + B ln R + C (ln
 * R)^3, with T in kelvin, and inverts it by bisection over resistance. That inverse breaks down
 * where T(R) has a pole or a turning point. GetDiscontinuities therefore finds the resistance
 * where 1/T crosses zero and those where its slope in ln R is zero. LimitsConversionEquation uses
 * these points to narrow its search bracket, and IsMonotonic checks whether any of them fall
 * inside the temperature span. Each range's measurement limits come from LimitsConversionEquation,
 * both in the constructor and in UpdateMeasurementLimits.
 */
using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public class SteinhartHartConversion : TemperatureConversion
    {
        public SteinhartHartConversion()
        {
            thermometerType = ThermometerType.Thermistor;
            this.name = "Steinhart-Hart";
            this.requiresCoefficients = true;

            List<double> data = new List<double>();
            data.Add(2.701141505000000E-03);
            data.Add(-1.310383554000000E-05);
            data.Add(9.899357642000000E-07);
            // The range is added to the list before its limits are computed.
            // LimitsConversionEquation calls GetDiscontinuities, which reads rangeCoefficients[0]
            // and returns nothing for an empty list.
            RangeCoefficients range = new RangeCoefficients(data);
            range.MinimumTemperature = -200;
            range.MaximumTemperature = 200;
            rangeCoefficients.Add(range);
            range.CalculateMeasurementLimits(LimitsConversionEquation);
        }

        /// <summary>
        /// Evaluates A + ln R * (B + C * ln R * ln R), that is A + B ln R + C ln^3 R, takes the
        /// reciprocal as kelvin and converts to Celsius. A resistance of zero gives -infinity from
        /// Math.Log, and a negative one gives NaN.
        /// </summary>
        protected override double ConversionEquation(RangeCoefficients coefficients, double measurement)
        {
            double value1 = Math.Log(measurement);
            double temp = coefficients[0] + value1 * (coefficients[1] + coefficients[2] * value1 * value1);
            double retVal = 1.0 / temp;
            return KelvinToCelsius(retVal);
        }

        public override double ToTemperature(double measurement)
        {
            int range;
            // The in-range flag is ignored, so a resistance outside the table is evaluated with
            // the first or last range's equation.
            MeasurementInRange(measurement, out range);
            return ConversionEquation(rangeCoefficients[range], measurement);
        }

        public override double ToMeasurement(double temperature)
        {
            int range;
            bool inRange = TemperatureInRange(temperature, out range);

            RangeCoefficients rangeCoefficients = this.rangeCoefficients[range];
            double m_min = rangeCoefficients.MinimumMeasured;
            double m_max = rangeCoefficients.MaximumMeasured;

            // Outside the table, the search interval on that side is widened to the resistance of
            // the temperature on the monotonic branch, so extrapolation still brackets the target.
            if (!inRange)
            {
                // With a single range both branches run, so m_min and m_max become the same
                // resistance. Bisection then sees no sign change and returns that resistance
                // through its 1e-6 endpoint check.
                if (range == 0)
                {
                    m_min = LimitsConversionEquation(rangeCoefficients, temperature);
                }
                if (range == this.rangeCoefficients.Count - 1)
                {
                    m_max = LimitsConversionEquation(rangeCoefficients, temperature);
                }
            }

            return Bisection(new RangeCoefficients.ConversionFunction(this.ConversionEquation), rangeCoefficients, temperature, m_min, m_max, conversionAccuracy);
        }

        /// <summary>
        /// Finds the resistance giving the target temperature by bisecting ConversionEquation
        /// between 1e-6 and 1e9. Discontinuities below 1000 raise the lower bound, and those at or
        /// above 1000 lower the upper bound. Because the list is sorted, the largest point under
        /// 1000 and the smallest point above it win: points {0.12, 8.2, 5e4} give bounds 8.2 and
        /// 5e4.
        /// </summary>
        protected double LimitsConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            double m_min = 1E-6;
            double m_max = 1E9;

            // find the disconinuities that lie on this range
            List<double> discontinuities = this.GetDiscontinuities();

            foreach (double discontinuity in discontinuities)
            {
                if (discontinuity > m_min && discontinuity < m_max)
                {
                    if (discontinuity < 1000)
                    {
                        m_min = discontinuity;
                    }
                    else
                    {
                        m_max = discontinuity;
                    }
                }
            }

            return Bisection(new RangeCoefficients.ConversionFunction(this.ConversionEquation),
                coefficients, temperature, m_min, m_max, conversionAccuracy);
        }

        /// <summary>
        /// Unlike the base, this passes LimitsConversionEquation, which maps temperature to
        /// resistance, instead of ConversionEquation, which maps resistance to temperature. Generic
        /// instances keep their limits.
        /// </summary>
        public override void UpdateMeasurementLimits()
        {
            if (isGeneric)
            {
                return;
            }

            foreach (RangeCoefficients range in rangeCoefficients)
            {
                range.CalculateMeasurementLimits(LimitsConversionEquation);
            }
        }

        protected List<double> GetDiscontinuities()
        {
            List<double> data = new List<double>();

            if (this.rangeCoefficients.Count == 0)
            {
                return data;
            }

            // find where t(r) is a discontinuity
            double temp = Bisection(new RangeCoefficients.ConversionFunction(this.ReciprocalConversionEquation),
                this.rangeCoefficients[0], 0, 1.0e-9, 1.0e14, this.conversionAccuracy);

            if (!double.IsNaN(temp))
            {
                double temp2 = temp * 0.999999;
                double temp3 = temp * 1.000001;

                double discon = ConversionEquation(rangeCoefficients[0], temp2);
                if (!double.IsNaN(discon) && discon >= 0)
                {
                    data.Add(temp2);
                }
                else
                {
                    data.Add(temp3);
                }
            }

            // now find where t(r) is max or min
            double a = rangeCoefficients[0].Coefficients[1];
            double b = 0;
            double c = rangeCoefficients[0].Coefficients[2];
            double delta = (b * b) - (3 * a * c);

            if (delta >= 0)
            {
                double temp_10 = (-b + Math.Sqrt(delta)) / (3 * c);
                double temp_11 = (-b - Math.Sqrt(delta)) / (3 * c);
                data.Add(Math.Exp(temp_10));
                data.Add(Math.Exp(temp_11));
            }

            data.Sort();
            return data;
        }

        /// <summary>
        /// Returns false when any point from GetDiscontinuities maps to a Celsius temperature
        /// strictly inside the first range's span. A NaN mapping fails both comparisons and is
        /// ignored.
        /// </summary>
        public bool IsMonotonic()
        {
            List<double> discontinuities = this.GetDiscontinuities();
            foreach (double discontinuity in discontinuities)
            {
                double discon = ConversionEquation(rangeCoefficients[0], discontinuity);

                if (discon > rangeCoefficients[0].MinimumTemperature &&
                    discon < rangeCoefficients[0].MaximumTemperature)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the Steinhart-Hart sum without taking the reciprocal, i.e. 1/T in kelvin.
        /// GetDiscontinuities bisects it against 0.
        /// </summary>
        protected double ReciprocalConversionEquation(RangeCoefficients coefficients, double measurement)
        {
            double value1 = Math.Log(measurement);
            double retVal = coefficients[0] + value1 * (coefficients[1] + coefficients[2] * value1 * value1);

            return retVal;
        }
    }
}
