using System.Collections.Generic;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// Implements IEC60751 (2008) temperature conversion
    /// </summary>
    public class IEC60751Conversion : TemperatureConversion
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IEC60751Conversion()
        {
            // Set properties 
            thermometerType = Instrument.ThermometerType.PRT;
            name = "IEC60751 (2008)";
            requiresCoefficients = false;

            // Create 1st range and configure it
            List<double> coefficients = new List<double>();

            // R0, then coefficients A to C
            coefficients.Add(100.0);
            // These are the standard's A, B and C constants for a platinum thermometer with R0 =
            // 100 ohms. ConversionEquation reads them by index 0 to 3, so this order must be kept.
            coefficients.Add(3.9083E-3);
            coefficients.Add(-5.775E-7);
            coefficients.Add(-4.183E-12);

            // Add Rt coefficients
            RangeCoefficients rangeCoefficients1 = new RangeCoefficients(coefficients);
            rangeCoefficients1.MinimumTemperature = -230.0;
            rangeCoefficients1.MaximumTemperature = 1000.0;
            // The resistance limits of the range are derived from its temperature limits through
            // ConversionEquation, so the coefficients must be added before this call.
            rangeCoefficients1.CalculateMeasurementLimits(ConversionEquation);
            this.rangeCoefficients.Add(rangeCoefficients1);
        }

        /// <summary>
        /// Gets the alternative resistance coefficients.
        /// </summary>
        /// <value>The alternative resistance coefficients.</value>
        public List<double> AlternativeCoefficients
        {
            get
            {
                // R0. R100, C, W
                List<double> coefficients =  new List<double>();

                coefficients.Add(100.0);
                coefficients.Add(0.00385);
                coefficients.Add(0.10863);
                coefficients.Add(1.49990);

                return coefficients;
            }
        }

        /// <summary>
        /// Conversion equation
        /// </summary>
        /// <param name="coefficients"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            // This computes R(t) = R0 * (1 + A*t + B*t^2 + C*(t - 100)*t^3). The C term applies
            // only below 0 °C. For example, at t = 100: 1 + 0.39083 - 0.005775 = 1.385055, times
            // 100 gives 138.5055 ohms.
            double result = 1 + temperature * (coefficients[1] + temperature * coefficients[2]);

            if (temperature < 0.0)
            {
                result += coefficients[3] * (temperature - 100.0) * System.Math.Pow(temperature, 3);
            }

            result *= coefficients[0];

            return result;
        }

        /// <summary>
        /// Convert from ratio to temperature
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        /// <returns>temperature corresponding to measurement</returns>
        public override double ToTemperature(double measurement)
        {
            int index;
            bool inRange = MeasurementInRange(measurement, out index);
            RangeCoefficients coefficients = rangeCoefficients[index];

            // Extend the range a little at each end of the range so that Bisection
            // can find a higher and a lower temperature to work with 
            double minimum = coefficients.MinimumTemperature;
            double maximum = coefficients.MaximumTemperature;

            // A reading outside the range widens the search bracket: down to -273.15 °C at the
            // first range and up to 2000 °C at the last. With only one range, both ends are
            // widened. This lets Bisection still find a root for readings slightly beyond the
            // range.
            if (!inRange)
            {
                if (index == 0)
                {
                    minimum = -273.15;
                }
                if (index == rangeCoefficients.Count - 1)
                {
                    maximum = 2000.0;
                }
            }
            return Bisection(ConversionEquation, coefficients, measurement, minimum, maximum, conversionAccuracy);
        }

        /// <summary>
        /// Convert from temperature to ratio using supplied coefficients
        /// </summary>
        /// <param name="temperature">The temperature.</param>
        /// <returns>ratio corresponding to temperature</returns>
        public override double ToMeasurement(double temperature)
        {
            int index;
            TemperatureInRange(temperature, out index);

            // The forward equation is evaluated directly, so no search is needed in this
            // direction.
            return ConversionEquation(rangeCoefficients[index], temperature);
        }
    }
}
