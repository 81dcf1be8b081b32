/*
 * Converts a transducer reading in the 4 to 20 band to temperature and back along a straight line.
 * One coefficient pair sets that line: the first coefficient is the temperature at a reading of 4
 * and the second is the temperature at 20. ToTemperature evaluates the line directly.
 * ToMeasurement inverts it numerically with the base class's Bisection over the same
 * ConversionEquation.
 */
using Garribex.MilliK.Instrument;
using System.Collections.Generic;


namespace Garribex.MilliK.Conversion
{
	public class LinearConversion : TemperatureConversion
	{
		public LinearConversion() : base()
		{
			this.thermometerType = ThermometerType.Transducer;
			this.name = "Linear";
			this.requiresCoefficients = true;
            // The default pair puts 0 at a reading of 4 and 100 at a reading of 20.
            List<double> coefficients = new List<double>();
            coefficients.Add(0);
            coefficients.Add(100);
			RangeCoefficients rangeCoefficients = new RangeCoefficients(coefficients);
			rangeCoefficients.MinimumMeasured = 4;
			rangeCoefficients.MaximumMeasured = 20;
			rangeCoefficients.CalculateTemperatureLimits(this.ConversionEquation);
			this.rangeCoefficients.Add(rangeCoefficients);
		}
		
		protected override double ConversionEquation(RangeCoefficients coefficients, double measurement)
		{
			// This is the line through (4, c0) and (20, c1): at 4 the terms reduce to c0, and at
			// 20 they reduce to c1. With 0 and 100, a reading of 12 gives 0.75*100 + 0 - 25 = 50.
			return (measurement / 16D) * (coefficients[1] - coefficients[0]) + 1.25D * coefficients[0] - 0.25D * coefficients[1];
		}
		
		public override double ToTemperature(double measurement)
        {
			int rangeIndex;
			this.MeasurementInRange(measurement, out rangeIndex);
			// Only the range index reported by MeasurementInRange is used; the equation is then
			// evaluated with that range's coefficients.
			return this.ConversionEquation(this.rangeCoefficients[rangeIndex], measurement);
		}

		public override double ToMeasurement(double temperature)
		{
			int rangeIndex;
			bool temperatureInRange = this.TemperatureInRange(temperature, out rangeIndex);
			RangeCoefficients coefficients = this.rangeCoefficients[rangeIndex];
			// Despite their names, these bracket bounds are readings (4 and 20 by default),
			// because Bisection searches the reading axis for the given temperature.
			double minimumTemperature = coefficients.MinimumMeasured;
			double maximumTemperature = coefficients.MaximumMeasured;
			if (!temperatureInRange)
			{
				// Outside the table the search bracket is widened at the open end, to the readings of
				// -273.15 and 2000, so bisection can still find an extrapolated reading.
				if (rangeIndex == 0)
					minimumTemperature = 4 + 16 * (-273.15 - coefficients[0]) / (coefficients[1] - coefficients[0]);
				// With a single range, the index is both 0 and Count - 1, so both ends widen; with
				// 0 and 100 the bracket becomes about -39.7 to 324.
				if (rangeIndex == this.rangeCoefficients.Count - 1)
					maximumTemperature = 4 + 16 * (2000 - coefficients[0]) / (coefficients[1] - coefficients[0]);
			}
			return TemperatureConversion.Bisection(this.ConversionEquation, coefficients, temperature, minimumTemperature, maximumTemperature, this.conversionAccuracy);
		}
	}
}
