/*
 * Converts between temperature and type J thermocouple EMF by evaluating polynomial reference
 * functions over two temperature ranges. The constructor loads two reference coefficient sets,
 * -210 to 760 and 760 to 1200, plus one all-zero deviation set covering -210 to 1200.
 * ConversionEquation picks the reference range for a temperature, evaluates it and adds the
 * deviation. ToMeasurement evaluates that directly and subtracts the cold-junction EMF.
 * ToTemperature adds the cold-junction EMF and inverts the conversion by bisection across the full
 * span.
 */
using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public class JTypeThermocoupleConversion : ThermocoupleConversion
    {
        public JTypeThermocoupleConversion() : base()
        {
            thermometerType = ThermometerType.Thermocouple;

            name = "Type J";

            // The full span, later used as the bisection bounds in ToTemperature.
            minimumTemperature = -210;
            maximumTemperature = 1200;

            List<double> references;
            RangeCoefficients rangeCoefficients;

            references = new List<double>();
            references.Add(0.000000000000E+00);
            references.Add(5.0381187815E-02);
            references.Add(3.047583693E-05);
            references.Add(-8.56810657200E-08);
            references.Add(1.322819529500E-10);
            references.Add(-1.7052958337E-13);
            references.Add(2.09480906970E-16);
            references.Add(-1.25383953360E-19);
            references.Add(1.56317256970E-23);
            rangeCoefficients = new RangeCoefficients(references);
            rangeCoefficients.MinimumTemperature = -210;
            rangeCoefficients.MaximumTemperature = 760;
            rangeCoefficients.CalculateMeasurementLimits(this.ReferenceEquation);
            // Reference ranges are added in ascending order, so index 0 is the low range and index
            // 1 the high range; the two meet at 760.
            this.referenceCoefficients.Add(rangeCoefficients);

            references = new List<double>();
            references.Add(296.456256810);
            references.Add(-1.4976127786);
            references.Add(3.1787103924E-03);
            references.Add(-3.1847686701E-06);
            references.Add(1.5720819004E-09);
            references.Add(-3.0691369056E-13);
            rangeCoefficients = new RangeCoefficients(references);
            rangeCoefficients.MinimumTemperature = 760;
            rangeCoefficients.MaximumTemperature = 1200;
            rangeCoefficients.CalculateMeasurementLimits(this.ReferenceEquation);
            this.referenceCoefficients.Add(rangeCoefficients);

            /*
             * There are no conversion coefficients given for type J
             */
            references = new List<double>();
            references.Add(0.000000000000E+00);
            references.Add(0.000000000000E+00);
            references.Add(0.000000000000E+00);
            rangeCoefficients = new RangeCoefficients(references);
            rangeCoefficients.MinimumTemperature = -210;
            rangeCoefficients.MaximumTemperature = 1200;
            // ConversionEquation reads referenceCoefficients, so both reference ranges are added
            // before it is passed here.
            rangeCoefficients.CalculateMeasurementLimits(this.ConversionEquation);
            this.rangeCoefficients.Add(rangeCoefficients);
        }

        public override ThermocoupleType ThermocoupleType
        {
            get
            {
                return Conversion.ThermocoupleType.J;
            }
        }

        /// <summary>
        /// Evaluates the sum of c[i] * t^i using a running power, then scales by 0.001. For
        /// coefficients {a, b, c} at t = 2 the result is (a + 2b + 4c) * 0.001.
        /// </summary>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
        {
            double sum = 0;
            double xn = 1;
            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                sum += xn * coefficients[i];
                xn *= temperature;
            }
            return sum * 0.001;
        }

        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            int range;
            if (!this.TemperatureInReferenceRange(temperature, out range))
            {
                // A temperature outside every reference range gives 0 instead of an exception.
                return 0;
            }
            double emf = this.ReferenceEquation(this.referenceCoefficients[range], temperature);
            double deviation = this.DeviationFunction(coefficients, temperature);
            return emf + deviation;
        }

        /// <summary>
        /// Same polynomial form and 0.001 scaling as ReferenceEquation.
        /// </summary>
        protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
        {
            double sum = 0;
            double xn = 1;
            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                sum += coefficients[i] * xn;
                xn *= temperature;
            }
            return sum * 0.001;
        }

        public override double ToTemperature(double measurement)
        {
            int measurementRange;
            RangeCoefficients measurementCoefficients;
            // A cold-junction temperature within 0.001 of zero is treated as 0 and needs no
            // correction. Otherwise its EMF is added so the measurement is relative to a 0
            // junction before it is inverted.
            if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
            {
                // Only the range index returned through out is used.
                this.TemperatureInRange(this.coldJunctionTemperature, out measurementRange);
                measurementCoefficients = this.rangeCoefficients[measurementRange];
                measurement += this.ConversionEquation(measurementCoefficients, this.coldJunctionTemperature);
            }

            this.MeasurementInRange(measurement, out measurementRange);
            measurementCoefficients = this.rangeCoefficients[measurementRange];

            // Searches between the overall minimum and maximum temperature for the value whose
            // ConversionEquation result matches the corrected measurement, to within
            // conversionAccuracy.
            return TemperatureConversion.Bisection(
                                            this.ConversionEquation,
                                            measurementCoefficients,
                                            measurement,
                                            this.minimumTemperature,
                                            this.maximumTemperature,
                                            this.conversionAccuracy);
        }

        public override double ToMeasurement(double temperature)
        {
            int temperatureRange;
            TemperatureInRange(temperature, out temperatureRange);

            RangeCoefficients temperatureCoefficients = this.rangeCoefficients[temperatureRange];
            double measurement = this.ConversionEquation(temperatureCoefficients, temperature);

            // If the reference junction is not at 0C then subtract the emf equivalent of the thermal EMF.
            if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
            {
                int emfRange;
                if (!this.TemperatureInReferenceRange(this.coldJunctionTemperature, out emfRange))
                {
                    // A cold junction outside the reference ranges makes the result NaN, because
                    // its EMF cannot be evaluated.
                    return double.NaN;
                }
                // The range index is then looked up again among the conversion ranges, because
                // that is the set passed to ConversionEquation.
                this.TemperatureInRange(this.coldJunctionTemperature, out emfRange);
                measurement -= this.ConversionEquation(this.rangeCoefficients[emfRange], this.coldJunctionTemperature);
            }

            return measurement;
        }
    }
}
