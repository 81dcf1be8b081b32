/*
 * Converts thermistor resistance to temperature through a cubic in the natural log of resistance,
 * whose value is the reciprocal of absolute temperature, and inverts it by bisection.
 * GetDiscontinuities finds the resistance where the cubic crosses zero and its turning points.
 * LimitsConversionEquation narrows its bisection bracket around 1e3 to stay clear of those points.
 * The constructor and UpdateMeasurementLimits use it to derive each range's resistance limits from
 * its temperature limits. IsMonotonic checks whether any of those points maps inside the
 * temperature span.
 */
using System;
using System.Collections.Generic;

namespace Garribex.MilliK.Conversion {
    public class PolynomialConversion : TemperatureConversion {
        public PolynomialConversion() {
            thermometerType = Instrument.ThermometerType.Thermistor;

            name = "Polynomial";
            requiresCoefficients = true;
            // The range must be added before CalculateMeasurementLimits runs.
            // LimitsConversionEquation reads rangeCoefficients[0] through GetDiscontinuities, and
            // an empty list yields no points.
            RangeCoefficients range = new RangeCoefficients(new double[] {
                 2.701141505E-03,
                -1.310383554E-05,
                 0.0,
                 9.899357642E-07});
            range.MinimumTemperature = -200;
            range.MaximumTemperature = 200;
            rangeCoefficients.Add(range);
            range.CalculateMeasurementLimits(LimitsConversionEquation);
        }

        protected override double ConversionEquation(RangeCoefficients coefficients, double measurement) {
            double logResistance = Math.Log(measurement);
            // This is c0 + c1·L + c2·L² + c3·L³ in Horner form, with L = ln R. For R = 10000, L ≈
            // 9.2103, the sum is about 0.0033539, and its inverse, about 298.16, is what
            // KelvinToCelsius receives.
            double kelvin = coefficients[0] + logResistance * (coefficients[1] + logResistance * (coefficients[2] + coefficients[3] * logResistance));
            double invTemp = 1 / kelvin;
            return KelvinToCelsius(invTemp);
        }

        public override double ToTemperature(double measurement) {
            int rangeIndex;
            // Only the range index is used.
            bool check = MeasurementInRange(measurement, out rangeIndex);
            return ConversionEquation(rangeCoefficients[rangeIndex], measurement);
        }

        public override double ToMeasurement(double temperature) {
            int rangeIndex;
            bool check = TemperatureInRange(temperature, out rangeIndex);
            RangeCoefficients range = rangeCoefficients[rangeIndex];
            double resMin = range.MinimumMeasured;
            double resMax = range.MaximumMeasured;
            // For an out-of-range temperature at either end range, the search bracket is widened
            // to the resistance of that temperature on the monotonic branch, so Bisection can still
            // find a root.
            if (!check) {
                if (rangeIndex == 0) {
                    resMin = LimitsConversionEquation(range, temperature);
                }
                if (rangeIndex == rangeCoefficients.Count - 1) {
                    resMax = LimitsConversionEquation(range, temperature);
                }
            }
            // Searches resMin to resMax, to within conversionAccuracy, for the resistance whose
            // ConversionEquation result matches the temperature.
            double measurement = Bisection(ConversionEquation, range, temperature, resMin, resMax, conversionAccuracy);
            return measurement;
        }

        protected double LimitsConversionEquation(RangeCoefficients coefficients, double temperature) {
            // Starts from 1e-6 to 1e9. Because the points arrive sorted ascending, the lower end
            // becomes the largest point below 1e3 and the upper end the smallest point at or above
            // it; points outside the current span are ignored. For points {50, 2e5} the bracket
            // becomes 50 to 2e5.
            double minimum = 1E-6;
            double maximum = 1E9;
            List<double> discontinuities = GetDiscontinuities();
            foreach (double resistance in discontinuities) {
                if (resistance > minimum && resistance < maximum) {
                    if (resistance < 1E3) {
                        minimum = resistance;
                    }
                    else {
                        maximum = resistance;
                    }
                }
            }
            return Bisection(ConversionEquation, coefficients, temperature, minimum, maximum, conversionAccuracy);
        }

        public override void UpdateMeasurementLimits() {
            // Generic conversions keep their limits unchanged.
            if (isGeneric) {
                return;
            }
            foreach (RangeCoefficients range in rangeCoefficients) {
                range.CalculateMeasurementLimits(LimitsConversionEquation);
            }
        }

        protected List<double> GetDiscontinuities() {
            List<double> discontinuities = new List<double>();
            // Without a range there are no coefficients to inspect.
            if (rangeCoefficients.Count == 0) {
                return discontinuities;
            }
            // The zero of the cubic before inversion, searched over 1e-9 to 1e14, is where the
            // temperature diverges. A NaN result means no crossing was located.
            double assymptote = Bisection(ReciprocalConversionEquation, rangeCoefficients[0], 0, 1e-9, 1e14, conversionAccuracy);
            if (!Double.IsNaN(assymptote)) {
                // The pole itself is not used; a point 1 ppm to one side is kept instead. That is
                // the lower side if the temperature there is a non-negative number, otherwise the
                // upper side.
                double discMin = assymptote * 0.999999;
                double discMax = assymptote * 1.000001;
                double temp = ConversionEquation(rangeCoefficients[0], discMin);
                if (!Double.IsNaN(temp) && temp >= 0) {
                    discontinuities.Add(discMin);
                } else {
                    discontinuities.Add(discMax);
                }
            }
            // The derivative 3·c3·L² + 2·c2·L + c1 is a quadratic in L = ln(R). Turning points in
            // ln(R) are converted to resistance with Exp.
            double a = rangeCoefficients[0].Coefficients[3];
            double b = rangeCoefficients[0].Coefficients[2];
            double c = rangeCoefficients[0].Coefficients[1];
            // This is a quarter of the usual discriminant 4b² − 12ac, so its sign is the same.
            // With the default coefficients, dis ≈ 3.89e-11 and the roots are about ±2.1006,
            // giving resistances of about 8.17 and 0.122.
            double dis = b * b - 3 * a * c;
            if (dis >= 0) {
                double root1 = (-b + Math.Sqrt(dis)) / (3 * a);
                double root2 = (-b - Math.Sqrt(dis)) / (3 * a);
                discontinuities.Add(Math.Exp(root1));
                discontinuities.Add(Math.Exp(root2));
            }
            // LimitsConversionEquation relies on this ascending order.
            discontinuities.Sort();
            return discontinuities;
        }

        public bool IsMonotonic() {
            List<double> discontinuities = GetDiscontinuities();
            // A point whose temperature lies strictly inside the first range's limits means the
            // curve turns or diverges within that span, so the result is false.
            foreach (double resistance in discontinuities) {
                double temperature = ConversionEquation(rangeCoefficients[0], resistance);
                if (temperature > rangeCoefficients[0].MinimumTemperature && temperature < rangeCoefficients[0].MaximumTemperature) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The polynomial before the reciprocal (1/T in kelvin), used only to locate its zero
        /// crossing.
        /// </summary>
        protected double ReciprocalConversionEquation(RangeCoefficients coefficients, double measurement) {
            double logResistance = Math.Log(measurement);
            return coefficients[0] + logResistance * (coefficients[1] + logResistance * (coefficients[2] + coefficients[3] * logResistance));
        }
    }
}
