/*
 * Converts between type T thermocouple temperature and emf, with the emf taken relative to a cold
 * junction that need not be at 0. In the forward path, TemperatureInReferenceRange picks one of
 * two reference polynomials by temperature, ReferenceEquation evaluates it, and DeviationFunction
 * of the single conversion range is added. ToMeasurement then subtracts the same quantity taken at
 * the cold junction temperature. ToTemperature reverses this: it adds the cold-junction emf back,
 * then bisects ConversionEquation over -270 to 400 for the matching temperature. Both directions
 * read the inherited coldJunctionTemperature, minimumTemperature, maximumTemperature and
 * conversionAccuracy fields.
 */
using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// Forward and inverse conversion for type T. Emf comes from piecewise power series, and
    /// temperature from bisection over -270 to 400.
    /// </summary>
    public class TTypeThermocoupleConversion : ThermocoupleConversion
    {
        public TTypeThermocoupleConversion() : base()
        {
            thermometerType = ThermometerType.Thermocouple;

            name = "Type T";

            // These bounds are the interval ToTemperature bisects over, and they match the outer
            // edges of the two reference ranges below.
            minimumTemperature = -270;
            maximumTemperature = 400;

            List<double> references;
            RangeCoefficients rangeCoefficients;

            references = new List<double>();
            references.Add(0.000000000000E+00);
            references.Add(0.387481063640E-01);
            references.Add(0.441944343470E-04);
            references.Add(0.118443231050E-06);
            references.Add(0.200329735540E-07);
            references.Add(0.901380195590E-09);
            references.Add(0.226511565930E-10);
            references.Add(0.360711542050E-12);
            references.Add(0.384939398830E-14);
            references.Add(0.282135219250E-16);
            references.Add(0.142515947790E-18);
            references.Add(0.487686622860E-21);
            references.Add(0.107955392700E-23);
            references.Add(0.139450270620E-26);
            references.Add(0.797951539270E-30);
            // The first reference range has 15 coefficients with a zero constant term.
            rangeCoefficients = new RangeCoefficients(references);
            // The two reference ranges meet at 0, and each applies its own polynomial.
            rangeCoefficients.MinimumTemperature = -270;
            rangeCoefficients.MaximumTemperature = 0;
            // Reference ranges are given ReferenceEquation here, whereas the conversion range
            // below is given ConversionEquation.
            rangeCoefficients.CalculateMeasurementLimits(this.ReferenceEquation);
            this.referenceCoefficients.Add(rangeCoefficients);

            // The second range has 9 coefficients, a zero constant term and the same linear term
            // as the first, so both polynomials give 0 at 0 and have the same slope there.
            references = new List<double>();
            references.Add(0.000000000000E+00);
            references.Add(0.387481063640E-01);
            references.Add(0.332922278800E-04);
            references.Add(0.206182434040E-06);
            references.Add(-0.218822568460E-08);
            references.Add(0.109968809280E-10);
            references.Add(-0.308157587720E-13);
            references.Add(0.454791352900E-16);
            references.Add(-0.275129016730E-19);
            rangeCoefficients = new RangeCoefficients(references);
            rangeCoefficients.MinimumTemperature = 0;
            rangeCoefficients.MaximumTemperature = 400;
            rangeCoefficients.CalculateMeasurementLimits(this.ReferenceEquation);
            this.referenceCoefficients.Add(rangeCoefficients);

            /*
             * There are no conversion coefficients given for type T
             */
            references = new List<double>();
            references.Add(0.000000000000E+00);
            references.Add(0.000000000000E+00);
            references.Add(0.000000000000E+00);
            rangeCoefficients = new RangeCoefficients(references);
            rangeCoefficients.MinimumTemperature = -270;
            rangeCoefficients.MaximumTemperature = 400;
            rangeCoefficients.CalculateMeasurementLimits(this.ConversionEquation);
            // Only one conversion range is added, spanning the full -270 to 400, so
            // rangeCoefficients holds a single entry for this type.
            this.rangeCoefficients.Add(rangeCoefficients);
        }

        public override ThermocoupleType ThermocoupleType
        {
            get
            {
                return Conversion.ThermocoupleType.T;
            }
        }

        /// <summary>
        /// Computes sum of c[i]*T^i, then scales by 0.001. At 100 with the second range, the sum is
        /// about 4.279, so about 0.004279 is returned.
        /// </summary>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
        {
            double sum = 0;
            double xn = 1;
            // CoefficientCount lets the 15-term and 9-term ranges share this loop; xn holds T^i,
            // built by repeated multiplication.
            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                sum += xn * coefficients[i];
                xn *= temperature;
            }
            // At 0 either range returns 0, because both constant terms are 0.
            return sum * 0.001;
        }

        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            int range;
            // The range index found here points into referenceCoefficients, not into
            // rangeCoefficients.
            if (!this.TemperatureInReferenceRange(temperature, out range))
            {
                return 0;
            }
            double emf = this.ReferenceEquation(this.referenceCoefficients[range], temperature);
            // The deviation comes from the conversion coefficients passed in and is added on top
            // of the reference emf.
            double deviation = this.DeviationFunction(coefficients, temperature);
            return emf + deviation;
        }

        /// <summary>
        /// Uses the same polynomial form and 0.001 scale as ReferenceEquation, applied to whatever
        /// coefficients are given; nothing in this class calls it.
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
            // A cold junction within 0.001 of 0 is treated as 0, and no correction is made.
            if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
            {
                this.TemperatureInRange(this.coldJunctionTemperature, out measurementRange);
                measurementCoefficients = this.rangeCoefficients[measurementRange];
                // The reading is relative to the cold junction, so adding E(cj) gives the emf
                // relative to 0 that ConversionEquation produces. For example, with cj = 20 a
                // reading m becomes m + E(20), and bisection then finds the t where E(t) = m +
                // E(20).
                measurement += this.ConversionEquation(measurementCoefficients, this.coldJunctionTemperature);
            }

            // The boolean result is ignored; only the out index is used.
            this.MeasurementInRange(measurement, out measurementRange);
            measurementCoefficients = this.rangeCoefficients[measurementRange];

            // The search spans the whole -270 to 400 rather than the chosen range's limits, and
            // stops at conversionAccuracy.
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
            // This is the emf relative to 0.
            double measurement = this.ConversionEquation(temperatureCoefficients, temperature);

            // If the reference junction is not at 0C then subtract the emf equivalent of the thermal EMF.
            if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
            {
                int emfRange;
                // A cold junction outside the reference ranges gives NaN here, whereas
                // ConversionEquation itself would return 0.
                if (!this.TemperatureInReferenceRange(this.coldJunctionTemperature, out emfRange))
                {
                    return double.NaN;
                }
                // emfRange is reused: it first holds a reference-range index and is then
                // overwritten with the conversion-range index that rangeCoefficients needs.
                this.TemperatureInRange(this.coldJunctionTemperature, out emfRange);
                // The result is E(t) - E(cj), which the addition in ToTemperature undoes.
                measurement -= this.ConversionEquation(this.rangeCoefficients[emfRange], this.coldJunctionTemperature);
            }

            return measurement;
        }
    }
}
