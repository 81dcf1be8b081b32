using Garribex.MilliK.Instrument;
using System;
using System.Collections.Generic;

namespace Garribex.MilliK.Conversion
{
	/// <summary>
	/// Type K conversion: a reference polynomial per temperature range, plus a single deviation
	/// range spanning -270 to 1372 whose coefficients are all zero, so conversions follow the
	/// reference tables exactly.
	/// </summary>
	public class KTypeThermocoupleConversion : ThermocoupleConversion
	{
		private readonly List<double> exponentialCoefficients;

		public KTypeThermocoupleConversion()
		{
			thermometerType = ThermometerType.Thermocouple;
			name = "Type K";
			minimumTemperature = -270;
			maximumTemperature = 1372;

			// Exponential term coefficients, used only above 0 °C as a0 * exp(a1 * (t - a2)^2)
			// with a0 = 0.1185976 and a2 = 126.9686.
			exponentialCoefficients = new List<double>{	0.1185976,
														-0.0001183432,
														126.9686};

			List<double> coefficients = new List<double>{	0.0000000000000e0,
															0.394501280250e-1,
															0.236223735980e-4,
															-0.328589067840e-6,
															-0.499048287770e-8,
															-0.675090591730e-10,
															-0.574103274280e-12,
															-0.310888728940e-14,
															-0.104516093650e-16,
															-0.198892668780e-19,
															-0.163226974860e-22};
			// Measurement limits are derived from the reference equation, so the range must be
			// fully built before this call.
			RangeCoefficients range = new RangeCoefficients(coefficients){	MinimumTemperature = -270,
																			MaximumTemperature = 0};
			range.CalculateMeasurementLimits(ReferenceEquation);
			referenceCoefficients.Add(range);
			
			coefficients = new List<double>{-0.176004136860e-1,
											0.389212049750e-1,
											0.185587700320e-4,
											-0.994575928740e-7,
											0.318409457190e-9,
											-0.560728448890e-12,
											0.560750590590e-15,
											-0.320207200030e-18,
											0.971511471520e-22,
											-0.121047212750e-25};
			range = new RangeCoefficients(coefficients){MinimumTemperature = 0,
														MaximumTemperature = 1372};
			range.CalculateMeasurementLimits(ReferenceEquation);
			referenceCoefficients.Add(range);

			// A zero deviation polynomial makes ConversionEquation return the reference value
			// unchanged.
			coefficients = new List<double>{0, 0, 0};
			range = new RangeCoefficients(coefficients){MinimumTemperature = -270,
														MaximumTemperature = 1372};
			range.CalculateMeasurementLimits(ConversionEquation);
			rangeCoefficients.Add(range);
		}

		public override ThermocoupleType ThermocoupleType
		{
			get
			{
				return ThermocoupleType.K;
			}
		}
		
		/// <summary>
		/// Evaluates sum(c[i] * t^i) in microvolts and returns millivolts; at 0 °C the upper range
		/// gives -0.0176 + 0.1186 * exp(-0.0001183432 * 126.9686^2), roughly 0.
		/// </summary>
		protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
		{
			// Calculate the value of the polynomial as a normal power series.
			double result = 0;
			double x = 1;
			for(int index = 0; index < coefficients.CoefficientCount; index++)
			{
				result += x * coefficients[index];
				x *= temperature;
			}

			// If the temperature is positive add the exponential term.
			if(temperature > 0)
			{
				// The exponential correction is skipped at exactly 0, so both ranges meet there.
				double t = temperature - exponentialCoefficients[2];
				double exponential = exponentialCoefficients[0] * Math.Exp(exponentialCoefficients[1] * t * t);
				result += exponential;
			}

			return result * 1e-3;
		}

		protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
		{
			// Check that the temperature is within one of the reference table ranges.
			int rangeIndex;
			// Outside every reference range the result is 0 rather than NaN, which callers cannot
			// tell apart from a real 0 °C reading.
			if(!TemperatureInReferenceRange(temperature, out rangeIndex))
				return 0;

			// Find the measurement according to the reference range.
			double referenceMeasurement = ReferenceEquation(referenceCoefficients[rangeIndex], temperature);

			// Calculate the deviation from conversion function.
			double deviation = DeviationFunction(coefficients, temperature);

			return referenceMeasurement + deviation;
		}

		/// <summary>
		/// Has the same form as ReferenceEquation, but uses whatever coefficients it is given.
		/// </summary>
		protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
		{
			double result = 0;
			double x = 1;
			for(int index = 0; index < coefficients.CoefficientCount; index++)
			{
				result += coefficients[index] * x;
				x *= temperature;
			}

			// If the temperature is positive add the exponential term.
			if(temperature > 0)
			{
				double t = temperature - exponentialCoefficients[2];
				double exponential = exponentialCoefficients[0] * Math.Exp(exponentialCoefficients[1] * t * t);
				result += exponential;
			}

			return result * 1e-3;
		}

		public override double ToTemperature(double measurement)
		{
			// Adjust the voltage measurement if a cold junction is in use.
			if(Math.Abs(coldJunctionTemperature) >= 0.001)
			{
				// Find the appropriate range given the cold junction temperature.
				int rangeIndex;
				// The return value is ignored, so rangeIndex keeps whatever the lookup wrote even
				// when the temperature is out of range.
				TemperatureInRange(coldJunctionTemperature, out rangeIndex);
				RangeCoefficients range = rangeCoefficients[rangeIndex];

				// Find the measurement according to the range.
				measurement += ConversionEquation(range, coldJunctionTemperature);
			}

            // Find the appropriate range given the measurement.
            int index;
			MeasurementInRange(measurement, out index);
            RangeCoefficients coefficients = rangeCoefficients[index];

			// Find the approximate temperature using bisection and linear interpolation.
			return TemperatureConversion.Bisection(ConversionEquation, coefficients, measurement, this.minimumTemperature, this.maximumTemperature, this.conversionAccuracy);
		}

		public override double ToMeasurement(double temperature)
		{
			// Find the appropriate range given the temperature.
			int index;
			TemperatureInRange(temperature, out index);
			RangeCoefficients coefficients = rangeCoefficients[index];

			// Find the approximate measurement according to the range.
			double measurement = ConversionEquation(coefficients, temperature);

			// Subtracts the voltage at the cold junction, so the result is the voltage across the
			// hot and cold junctions.
			if(Math.Abs(coldJunctionTemperature) >= 0.001)
			{
				int referenceRangeIndex;
				// A cold-junction temperature outside the reference tables gives NaN rather than
				// 0.
				if(!TemperatureInReferenceRange(coldJunctionTemperature, out referenceRangeIndex))
					return double.NaN;
				TemperatureInRange(coldJunctionTemperature, out referenceRangeIndex);
				measurement -= ConversionEquation(rangeCoefficients[referenceRangeIndex], coldJunctionTemperature);
			}

			return measurement;
		}
	}
}
