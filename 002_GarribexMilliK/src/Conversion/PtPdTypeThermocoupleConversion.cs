/*
 * Converts between temperature and thermocouple output for a Pt-Pd thermocouple over 0 to 1500
 * degrees Celsius. The constructor builds two reference polynomials that meet at 660.323, plus one
 * conversion range whose coefficients feed DeviationFunction. ConversionEquation adds that
 * deviation to the matching reference polynomial. ToMeasurement evaluates ConversionEquation
 * directly, while ToTemperature hands it to bisection across the full 0 to 1500 span. Both apply
 * cold-junction compensation only when coldJunctionTemperature is at least 0.001 away from zero.
 */
using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// Converter for platinum-palladium thermocouple readings
    /// </summary>
    public class PtPdTypeThermocoupleConversion : ThermocoupleConversion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PtPdTypeThermocoupleConversion"/> class.
        /// </summary>
        public PtPdTypeThermocoupleConversion() : base()
        {
            thermometerType = ThermometerType.Thermocouple;
            name = "Type Pt-Pd";
            minimumTemperature = 0.0;
            maximumTemperature = 1500.0;

            // Reference functions
            // Temperature(Celsius) = Seebeck coefficient(mV/C)
            List<double> coeffs = new List<double>
            {
                0.0,            // c0
                5.296958,       // c1
                0.004610494,    // c2
                -9.602271e-06,  // c3
                2.992243e-08,   // c4
                -2.012523e-11,  // c5
                -1.268514e-14,  // c6
                2.257823e-17,   // c7
                -8.510068e-21   // c8
            };

            // Each range gets its coefficients from the constructor and its temperature bounds
            // from the initializer, so CalculateMeasurementLimits runs after both are in place.
            RangeCoefficients range = new RangeCoefficients(coeffs)
            {
                MinimumTemperature = 0.0,
                MaximumTemperature = 660.323
            };
            range.CalculateMeasurementLimits(ReferenceEquation);

            // The low range goes into referenceCoefficients before the high one, and
            // ConversionEquation later indexes this list.
            referenceCoefficients.Add(range);

            coeffs = new List<double>
            {
                -497.7137,       // c0
                10.182545,       // c1
                -0.015793515,    // c2
                3.63617e-05,     // c3
                -2.6901509e-08,  // c4
                9.5627366e-12,   // c5
                -1.3570737e-15   // c6
            };

            range = new RangeCoefficients(coeffs)
            {
                MinimumTemperature = 660.323,
                MaximumTemperature = 1500.0
            };
            range.CalculateMeasurementLimits(ReferenceEquation);

            referenceCoefficients.Add(range);

            // Converter functions
            // Temperature(Celsius) = Seebeck coefficient(uV/C)
            coeffs = new List<double> { 0, 0, 0 };
			// Measurement(uV) = Temperature(C) * Seebeck Coefficient (uV/C)

			range = new RangeCoefficients(coeffs)
            {
                MinimumTemperature = 0,
                MaximumTemperature = 1500
            };
            // ConversionEquation reads referenceCoefficients, so this call has to come after both
            // reference ranges have been added above.
            range.CalculateMeasurementLimits(ConversionEquation);

            rangeCoefficients.Add(range);
        }

        #region Properties
        /// <summary>
        /// Gets a <see cref="ThermocoupleType"/> indicating the type of thermocouple associated with this conversion.
        /// </summary>
        public override ThermocoupleType ThermocoupleType
        {
            get { return ThermocoupleType.PtPd; }
        }
        #endregion

        #region Conversion
        /// <summary>
        /// Evaluates c0 + c1*T + c2*T^2 + ... by keeping a running power of T, then scales the sum
        /// by 1e-6. For T = 100 on the low range the sum is about 568.98, giving about 5.69e-4. An
        /// empty coefficient list yields 0.
        /// </summary>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
        {
            double value = 0.0;
            double coefficient = 1.0;
            for (int i = 0; i < coefficients.CoefficientCount; ++i)
            {
                value += coefficient * coefficients[i];
                coefficient *= temperature;
            }
            return value * 1e-06;
        }

        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            int index;
            // A temperature outside both reference ranges is reported as a measurement of 0 rather
            // than raising an error.
            if (!TemperatureInReferenceRange(temperature, out index))
            {
                return 0.0;
            }

            double referenceMeasurement = ReferenceEquation(referenceCoefficients[index], temperature);
            double deviationValue = DeviationFunction(coefficients, temperature);
            double measurement = referenceMeasurement + deviationValue;
            return measurement;
        }

        /// <summary>
        /// Uses the same power-series evaluation and 1e-6 scale as ReferenceEquation. ToMeasurement
        /// calls it with reference coefficients, so its cold-junction term carries no deviation
        /// part.
        /// </summary>
        protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
        {
            double value = 0.0;
            double coefficient = 1.0;
            for (int i = 0; i < coefficients.CoefficientCount; ++i)
            {
                value += coefficients[i] * coefficient;
                coefficient *= temperature;
            }
            return value * 1e-06;
        }
        #endregion

        #region ToTemperature
        public override double ToTemperature(double measurement)
        {
            int index;
            // Cold-junction temperatures within 0.001 of zero skip compensation. Otherwise the
            // output at the junction temperature is added back before inverting.
            if (Math.Abs(coldJunctionTemperature) >= 0.001)
            {
                TemperatureInRange(coldJunctionTemperature, out index);
                var range = rangeCoefficients[index];
                measurement = measurement + ConversionEquation(range, coldJunctionTemperature);
            }
            MeasurementInRange(measurement, out index);
            var coefficients = rangeCoefficients[index];
            // The bisection is bounded by minimumTemperature and maximumTemperature, the full 0 to
            // 1500 span, rather than by the selected range's limits.
            return TemperatureConversion.Bisection(ConversionEquation, coefficients, measurement, minimumTemperature, maximumTemperature, conversionAccuracy);
        }

        public override double ToMeasurement(double temperature)
        {
            int index;
            TemperatureInRange(temperature, out index);
            var coefficients = rangeCoefficients[index];
            double measurement = ConversionEquation(coefficients, temperature);
            if (Math.Abs(coldJunctionTemperature) >= 0.001)
            {
                bool result = TemperatureInReferenceRange(coldJunctionTemperature, out index);
                if (!result)
                {
                    // A cold junction outside both reference ranges gives NaN instead of an
                    // uncompensated value.
                    return Double.NaN;
                }
                measurement = measurement - ColdJunctionEquation(referenceCoefficients[index], coldJunctionTemperature);
            }
            return measurement;
        }
        #endregion
    }
}
