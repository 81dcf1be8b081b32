using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// Provides conversion to and from temperature for S-type thermocouple type, as 
    /// specified by ITS-90
    /// </summary>
    public class STypeThermocoupleConversion : ThermocoupleConversion
    {
        /// <summary>
        /// Creates an instance of the StypeThermocoupleConversion class
        /// </summary>
        public STypeThermocoupleConversion()
        {
            // Span is -50 to 1768.1 °C, and these bounds are also the bisection interval in
            // ToTemperature.
            thermometerType = ThermometerType.Thermocouple;
            name = "Type S";

            minimumTemperature = -50;
            maximumTemperature = 1768.1;

            // Reference ranges are added before the conversion range because its
            // CalculateMeasurementLimits call evaluates ConversionEquation, which looks up
            // referenceCoefficients.
            List<double> limitCoefficients;
            RangeCoefficients expandedCoefficients;

           
            #region Reference coefficients

            //calculate the voltage limits, converted to International Temperature Scale 1990.

            //voltage ( mV ) = c0 + c1 * t + c2 * t^2 + c3 * t^3 + ... + c13 * t^13
            //where	V is the thermo-electromotive force in mV
            //t is the temperature in degree Celsius


            #region -50 to 1064.18C
            limitCoefficients = new List<double>();

            // Only this lowest range has a zero constant term. The two higher ranges are still
            // polynomials in t itself, not in an offset from their lower limit, so their constant
            // terms are large.
            limitCoefficients.Add(0);
            limitCoefficients.Add(5403.13308631e-6);
            limitCoefficients.Add(1259.3428974e-8);
            limitCoefficients.Add(-232.477968689e-10);
            limitCoefficients.Add(32.2028823036e-12);
            limitCoefficients.Add(-331.465196389e-16);
            limitCoefficients.Add(255.744251786e-19);
            limitCoefficients.Add(-125.068871393e-22);
            limitCoefficients.Add(27.1443176145e-25);
            

            // Coefficient index i multiplies t^i in ReferenceEquation.
            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = -50;
            expandedCoefficients.MaximumTemperature = 1064.18;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ReferenceEquation));
            referenceCoefficients.Add(expandedCoefficients);
            #endregion

            #region 1064.18 to 1664.5C
            // This range starts where the previous one ends at 1064.18 °C. The next one starts at
            // 1664.5 °C, so boundary temperatures belong to two ranges.
            limitCoefficients = new List<double>();

            limitCoefficients.Add(132.900444085e-2);
            limitCoefficients.Add(334509.311344e-8);
            limitCoefficients.Add(654.805192818e-8);
            limitCoefficients.Add(-164.856259209e-11);
            limitCoefficients.Add(129.989605174e-16);


            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = 1064.18;
            expandedCoefficients.MaximumTemperature = 1664.5;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ReferenceEquation));
            referenceCoefficients.Add(expandedCoefficients);

            #endregion

            #region 1664.5 to 1768.1C
            limitCoefficients = new List<double>();

            limitCoefficients.Add(146.628232636);
            limitCoefficients.Add(-25843.0516752e-5);
            limitCoefficients.Add(163693.574641e-9);
            limitCoefficients.Add(-330439.046987e-13);
            limitCoefficients.Add(-94322.3690612e-19);


            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = 1664.5;
            expandedCoefficients.MaximumTemperature = 1768.1;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ReferenceEquation));
            referenceCoefficients.Add(expandedCoefficients);

            #endregion 

            #endregion

            #region Conversion coefficients
            // The deviation correction starts as three zero coefficients, in one range covering
            // the whole -50 to 1768.1 °C span.
            limitCoefficients = new List<double>();

            limitCoefficients.Add(0.0);
            limitCoefficients.Add(0.0);
            limitCoefficients.Add(0.0);

            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = -50.0;
            expandedCoefficients.MaximumTemperature = 1768.1;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ConversionEquation));
            rangeCoefficients.Add(expandedCoefficients);
            #endregion
        }

        /// <summary>
        /// Override of base class method to return S type
        /// </summary>
        public override ThermocoupleType ThermocoupleType
        {
            get { return ThermocoupleType.S; }
        }

        /// <summary>
        /// Overridden conversion equation
        /// </summary>
        /// <param name="coefficients"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
        {
            // tconst holds t^i, so at t = 1000 the fourth coefficient is multiplied by 1e9. The
            // sum is scaled by 0.001, so a sum of 10.0 returns 0.01.
            double result = 0;
            double tconst = 1;
            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                result += tconst * coefficients[i];
                tconst *= temperature;
            }
            return result * 0.001;
        }


        /// <summary>
        /// Overridden conversion equation
        /// </summary>
        /// <param name="coefficients"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            int index;

            // A temperature in no reference range, such as -60, gives 0 instead of throwing.
            if (!TemperatureInReferenceRange(temperature, out index))
                return 0;

            // The reference value for the matched range is combined with the deviation correction
            // from the passed coefficients.
            double refResult = ReferenceEquation(referenceCoefficients[index], temperature);
            double devResult = DeviationFunction(coefficients, temperature);
            return refResult + devResult;
        }

        /// <summary>
        /// Evaluates the passed coefficients the same way as ReferenceEquation: ascending powers,
        /// then times 0.001.
        /// </summary>
        protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
        {
            double result = 0;
            double tconst = 1;
            for (int i = 0; i < coefficients.CoefficientCount; i++)
            {
                result += coefficients[i] * tconst;
                tconst *= temperature;
            }
            return result * 0.001;
        }

        /// <summary>
        /// Overridden to take cold junction temperature into account
        /// </summary>
        /// <param name="measurement"></param>
        /// <returns></returns>
        public override double ToTemperature(double measurement)
        {
            // The measurement coefficients use a ITS-90 conversion with the 
            // cold junction at 0C (273.15K), if we measure the cold junction
            // we will get a measured inverse equivilent to the cold junction and we 
            // must adjust it back to 0C


            if (Math.Abs(coldJunctionTemperature) >= 0.001)
            {
                // Cold junction readings within ±0.001 of 0 are taken as 0 and skip this.
                // Otherwise the junction output is added to refer the reading back to a 0 °C
                // junction.
                int range;
                TemperatureInRange(coldJunctionTemperature, out range);
                RangeCoefficients c = rangeCoefficients[range];
                measurement += ConversionEquation(c, coldJunctionTemperature);
            }
            
            int index;
            // The compensated reading is inverted by bisection over the full sensor span, to
            // conversionAccuracy.
            MeasurementInRange(measurement, out index);
            RangeCoefficients coefficients = rangeCoefficients[index];
            return TemperatureConversion.Bisection(new RangeCoefficients.ConversionFunction(this.ConversionEquation),
                coefficients,
                measurement,
                minimumTemperature,
                maximumTemperature,
                conversionAccuracy);
        }

        /// <summary>
        /// Overridden to take cold junction temperature into account
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public override double ToMeasurement(double temperature)
        {
            int index;
            
            // Input outside the reference ranges yields 0 from ConversionEquation.
            TemperatureInRange(temperature, out index);
            RangeCoefficients coefficients = rangeCoefficients[index];
            double measurement = ConversionEquation(coefficients, temperature);
            
            // The measurement coefficients use a ITS-90 conversion with the 
            // cold junction at 0C (273.15K), if we measure the cold junction
            // we must compensate the measurement by the cold junction temperature

            if (Math.Abs(coldJunctionTemperature) >= 0.001)
            {
                // With the S-type lower limit of -50 °C, a cold junction below that returns NaN.
                // Subtraction undoes the addition done in ToTemperature.
                if (!TemperatureInReferenceRange(coldJunctionTemperature, out index))
                    return double.NaN;
                TemperatureInRange(coldJunctionTemperature, out index);
                measurement -= ConversionEquation(rangeCoefficients[index], coldJunctionTemperature);
            }

            
            return measurement;
        }

    }
}
