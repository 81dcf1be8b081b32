using System;
using System.Collections.Generic;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// Provides conversion to and from temperature for E-type thermocouple type, as 
    /// specified by ITS-90
    /// </summary>
    public class ETypeThermocoupleConversion : ThermocoupleConversion
    {
        /// <summary>
        /// Creates an instance of the ETypeThermocoupleConversion class
        /// </summary>
        public ETypeThermocoupleConversion()
        {
            // Reference ranges are built before the conversion range. CalculateMeasurementLimits
            // at the end calls ConversionEquation, which reads referenceCoefficients, so reversing
            // the order would leave it no reference range to evaluate.
            thermometerType = ThermometerType.Thermocouple;
            name = "Type E";

            // These bounds are also the bisection interval in ToTemperature, so a reading can only
            // convert to a temperature between -270 and 1000 °C.
            minimumTemperature = -270;
            maximumTemperature = 1000;

            List<double> limitCoefficients;
            RangeCoefficients expandedCoefficients;

            #region Reference coefficients

            //calculate the voltage limits, converted to International Temperature Scale 1990.

            //voltage ( mV ) = c0 + c1 * t + c2 * t^2 + c3 * t^3 + ... + c13 * t^13
            //where	V is the thermo-electromotive force in mV
            //t is the temperature in degree Celsius


            #region -270 to 0C
            limitCoefficients = new List<double>();

            // Both E-type ranges have a zero constant term, so each evaluates to 0 at the shared 0
            // °C boundary whichever range is chosen there.
            limitCoefficients.Add(0.0);
            limitCoefficients.Add(58665.508708e-6);
            limitCoefficients.Add(4541.0977124e-8);
            limitCoefficients.Add(-779.98048686e-9);
            limitCoefficients.Add(-25.800160843e-9);
            limitCoefficients.Add(-5.9452583057e-10);
            limitCoefficients.Add(-932.14058667e-14);
            limitCoefficients.Add(-102.87605534e-15);
            limitCoefficients.Add(-8.0370123621e-16);
            limitCoefficients.Add(-43.979497391e-19);
            limitCoefficients.Add(-1.6414776355e-20);
            limitCoefficients.Add(-39.673619516e-24);
            limitCoefficients.Add(-558.27328721e-28);
            limitCoefficients.Add(-3.4657842013e-29);

            // Coefficients are in ascending power: index i multiplies t^i in ReferenceEquation.
            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = -270.0;
            expandedCoefficients.MaximumTemperature = 0.0;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ReferenceEquation));
            referenceCoefficients.Add(expandedCoefficients);
            #endregion

            #region 0 to 1000C
            limitCoefficients = new List<double>();

            limitCoefficients.Add(0.0);
            limitCoefficients.Add(58665.50871e-6);
            limitCoefficients.Add(4503.2275582e-8);
            limitCoefficients.Add(28908.407212e-12);
            limitCoefficients.Add(-330.56896652e-12);
            limitCoefficients.Add(6502.440327e-16);
            limitCoefficients.Add(-19197.495504e-20);
            limitCoefficients.Add(-1253.66004970e-21);
            limitCoefficients.Add(2148.9217569e-24);
            limitCoefficients.Add(-143.88041782e-26);
            limitCoefficients.Add(359.60899481e-30);


            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = 0.0;
            expandedCoefficients.MaximumTemperature = 1000.0;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ReferenceEquation));
            referenceCoefficients.Add(expandedCoefficients);
            #endregion
            #endregion

            #region Conversion coefficients (deviation function)
            // The deviation correction starts as three zero coefficients. This single range spans
            // the full -270 to 1000 °C, so one entry serves every temperature.
            limitCoefficients = new List<double>();
            limitCoefficients.Add(0.0);
            limitCoefficients.Add(0.0);
            limitCoefficients.Add(0.0);
            expandedCoefficients = new RangeCoefficients(limitCoefficients);
            expandedCoefficients.MinimumTemperature = -270.0;
            expandedCoefficients.MaximumTemperature = 1000.0;
            expandedCoefficients.CalculateMeasurementLimits(new RangeCoefficients.ConversionFunction(ConversionEquation));
            rangeCoefficients.Add(expandedCoefficients);
            #endregion
        
        }
        
        /// <summary>
        /// Override of base class method - returns E-type
        /// </summary>
        public override ThermocoupleType ThermocoupleType
        {
            get { return ThermocoupleType.E; }
        }

        /// <summary>
        /// Overridden conversion equation
        /// </summary>
        /// <param name="coefficients"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
        {
            // Sums c[i] * t^i, with tconst carrying t^i; at t = 100 the third coefficient is
            // multiplied by 10000. The sum is then scaled by 0.001, so a sum of 6.0 returns 0.006.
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

            // Outside every reference range the result is 0 rather than an exception, and callers
            // such as Bisection receive it as an ordinary value.
            if (!TemperatureInReferenceRange(temperature, out index))
                return 0;

            // Output is the reference value for this temperature plus the deviation correction
            // from the coefficients passed in.
            double refResult = ReferenceEquation(referenceCoefficients[index], temperature);
            double devResult = DeviationFunction(coefficients, temperature);
            return refResult + devResult;
        }


        /// <summary>
        /// Same ascending-power polynomial and 0.001 scaling as ReferenceEquation, applied to
        /// whatever coefficients the caller passes.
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
                // A cold junction within ±0.001 of 0 is treated as exactly 0 and skips this step.
                // Otherwise the junction's own output is added, so the reading becomes one
                // referenced to 0 °C, as the reference tables assume.
                int range;
                TemperatureInRange(coldJunctionTemperature, out range);
                RangeCoefficients c = rangeCoefficients[range];
                measurement += ConversionEquation(c, coldJunctionTemperature);
            }

            int index;
            // Bisection searches the whole minimumTemperature to maximumTemperature span, to
            // conversionAccuracy, for the temperature whose ConversionEquation output matches the
            // compensated reading.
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

            // ConversionEquation gives 0 for a temperature outside the reference ranges, so such
            // input yields 0 before compensation.
            TemperatureInRange(temperature, out index);
            RangeCoefficients coefficients = rangeCoefficients[index];
            double measurement = ConversionEquation(coefficients, temperature);

            // The measurement coefficients use a ITS-90 conversion with the 
            // cold junction at 0C (273.15K), if we measure the cold junction
            // we must compensate the measurement by the cold junction temperature

            if (Math.Abs(coldJunctionTemperature) >= 0.001)
            {
                // A cold junction outside the reference ranges yields NaN instead of a value.
                // Subtracting the junction output reverses the addition made in ToTemperature.
                if (!TemperatureInReferenceRange(coldJunctionTemperature, out index))
                    return double.NaN;
                TemperatureInRange(coldJunctionTemperature, out index);
                measurement -= ConversionEquation(rangeCoefficients[index], coldJunctionTemperature);
            }


            return measurement;
        }

    }
}
