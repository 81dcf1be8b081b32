/*
 * Models an Au-Pt thermocouple over 0 to 1000 °C with one reference polynomial and one deviation
 * range. ToMeasurement evaluates ConversionEquation (reference polynomial plus deviation) at the
 * temperature, subtracts a cold junction term and divides by 1000. ToTemperature multiplies by
 * 1000, adds the cold junction output and inverts ConversionEquation by bisection. Both rely on
 * the inherited coldJunctionTemperature and conversionAccuracy fields and on the two coefficient
 * lists the constructor fills.
 */
namespace Garribex.MilliK.Conversion
{
	public class AuPtTypeThermocoupleConversion: ThermocoupleConversion
	{
		public AuPtTypeThermocoupleConversion()
		{
			thermometerType = Instrument.ThermometerType.Thermocouple;

			name = "Type Au-Pt";

			minimumTemperature = 0;
			maximumTemperature = 1000;

			// Coefficients run in ascending powers of temperature; the zero constant term makes
			// the reference output 0 at 0 °C.
			var coefficients = new[] { 0, 6.03619861e00, 1.93672974e-02, -2.22998614e-05, 3.28711859e-08, -4.24206193e-11, 4.56927038e-14, -3.39430259e-17, 1.42981590e-20, -2.51672787e-24 };

			var range = new RangeCoefficients(coefficients);

			range.MinimumTemperature = 0;
			range.MaximumTemperature = 1000;

			range.CalculateMeasurementLimits(ReferenceEquation);

			referenceCoefficients.Add(range);

			// The three deviation coefficients start at zero; ConversionEquation passes them to
			// DeviationFunction and adds the result to the reference polynomial.
			coefficients = new double[] { 0, 0, 0 };

			range = new RangeCoefficients(coefficients);

			range.MinimumTemperature = 0;
			range.MaximumTemperature = 1000;

			range.CalculateMeasurementLimits(ConversionEquation);

			rangeCoefficients.Add(range);
		}

		public override ThermocoupleType ThermocoupleType
		{
			get
			{
				return ThermocoupleType.AuPt;
			}
		}

		/// <summary>
		/// exponent holds t^i on each pass, so the sum is c0 + c1·t + c2·t² + …, then scaled by
		/// 0.001 into the millivolt units ConversionEquation uses.
		/// </summary>
		protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
		{
			double measurement = 0;
			double exponent = 1;

			for ( int i = 0; i < coefficients.CoefficientCount; i++ )
			{
				measurement = measurement + (exponent * coefficients[i]);
				exponent = exponent * temperature;
			}

			return measurement * 0.001;
		}

		protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
		{
			int j;

			// When TemperatureInReferenceRange reports false, the result is 0 rather than an
			// evaluated polynomial.
			if ( !TemperatureInReferenceRange(temperature, out j) )
			{
				return 0;
			}

			double m1 = ReferenceEquation(referenceCoefficients[j], temperature);

			// DeviationFunction gives volts; this equation works in millivolts.
			double m2 = DeviationFunction(coefficients, temperature) * 1000;

			return m1 + m2;
		}

		/// <summary>
		/// This is the same power series as ReferenceEquation, but scaled by 1e-06, so its result
		/// is 1000 times smaller; ToMeasurement multiplies it back by 1000.
		/// </summary>
		protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
		{
			double measurement = 0;
			double exponent = 1;

			for ( int i = 0; i < coefficients.CoefficientCount; i++ )
			{
				measurement = measurement + (coefficients[i] * exponent);
				exponent = exponent * temperature;
			}

			return measurement * 1e-06;
		}

		public override double ToTemperature(double measurement)
		{
			measurement = measurement * 1000;

			// A cold junction temperature within 0.001 of zero, such as 0.0005, is treated as 0
			// and adds nothing.
			if ( System.Math.Abs(coldJunctionTemperature) >= 0.001 )
			{
				int j;
				TemperatureInRange(coldJunctionTemperature, out j);
				RangeCoefficients coefficients = rangeCoefficients[j];
				measurement = measurement + ConversionEquation(coefficients, coldJunctionTemperature);
			}

			int k;
			MeasurementInRange(measurement, out k);
			RangeCoefficients range = rangeCoefficients[k];

			double minimum = System.Math.Max(minimumTemperature, range.MinimumTemperature);
			double maximum = System.Math.Min(maximumTemperature, range.MaximumTemperature);

			// Bisection searches the overlap of both limit pairs for the temperature whose
			// ConversionEquation output equals the compensated measurement, to within
			// conversionAccuracy.
			return TemperatureConversion.Bisection(ConversionEquation, range, measurement, minimum, maximum, conversionAccuracy);
		}

		public override double ToMeasurement(double temperature)
		{
			int j;
			TemperatureInRange(temperature, out j);
			RangeCoefficients coefficients = rangeCoefficients[j];
			double measurement = ConversionEquation(coefficients, temperature);

			// Compensation here uses the reference coefficients without any deviation term, and a
			// cold junction outside the reference range returns NaN.
			if ( System.Math.Abs(coldJunctionTemperature) >= 0.001 )
			{
				int k;
				if ( !TemperatureInReferenceRange(coldJunctionTemperature, out k) )
				{
					return double.NaN;
				}
				measurement = measurement - (1000 * ColdJunctionEquation(referenceCoefficients[k], coldJunctionTemperature));
			}

			return measurement / 1000;
		}
	}
}
