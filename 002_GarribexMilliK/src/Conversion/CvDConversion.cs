/*
 * Models a resistance thermometer with one Callendar-Van Dusen range from -230 to 1000 degrees.
 * ToMeasurement evaluates the polynomial directly, and ToTemperature inverts the same
 * ConversionEquation by bisection. ConvertCoefficients rewrites a three-value array in place
 * between two equation forms. IsMonotonic looks for a turning point or a flat step in the first
 * range.
 */
using System;
using Garribex.MilliK.Instrument;
using System.Collections.Generic;


namespace Garribex.MilliK.Conversion
{
	/// <summary>
	/// Callendar-Van Dusen conversion coefficients
	/// </summary>
	public class CvDConversion : TemperatureConversion
	{
		#region Construction

		/// <summary>
		/// Element 0 scales the polynomial, 1 and 2 are the linear and squared terms, and 3 applies
		/// only below zero; measurement limits are computed only after the temperature bounds are
		/// set.
		/// </summary>
		public CvDConversion()
		{
			thermometerType = ThermometerType.PRT;
			name = "Callendar-Van Dusen";
			requiresCoefficients = true;

			List<double> alternativeCoefficients = new List<double>();
			alternativeCoefficients.Add(100.0);
			alternativeCoefficients.Add(0.0039083);
			alternativeCoefficients.Add(-0.000000577500);
			alternativeCoefficients.Add(-0.000000000004183);

			RangeCoefficients coefficients = new RangeCoefficients(alternativeCoefficients);
			coefficients.MinimumTemperature = -230.0;
			coefficients.MaximumTemperature = 1000.0;
			coefficients.CalculateMeasurementLimits(ConversionEquation);
			rangeCoefficients.Add(coefficients);
        }

        #endregion

		#region Conversion

		/// <summary>
		/// With the default coefficients, t = 100 gives 100 * (1 + 0.39083 - 0.005775) = 138.5055,
		/// and t = 0 gives exactly c0.
		/// </summary>
		protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
		{
			double measurement = 1.0 + (temperature * (coefficients[1] + (temperature * coefficients[2])));
			if (temperature < 0.0)
			{
				measurement += coefficients[3] * (temperature - 100.0) * Math.Pow(temperature, 3.0);
			}
			measurement *= coefficients[0];

			return measurement;
		}

		public override double ToTemperature(double measurement)
		{
			int index = 0;
			bool ok = MeasurementInRange(measurement, out index);
			RangeCoefficients coefficients = rangeCoefficients[index];

			double minTemperature = coefficients.MinimumTemperature;
			double maxTemperature = coefficients.MaximumTemperature;
			// When the measurement is out of range, the search widens at the outer ends: the first
			// range goes down to -273.15 and the last up to 2000, so a single range widens at both
			// ends.
			if (!ok)
			{
				if (index == 0)
				{
					minTemperature = -273.15;
				}
				if (index == rangeCoefficients.Count - 1)
				{
					maxTemperature = 2000.0;
				}
			}
			return Bisection(ConversionEquation, coefficients, measurement, minTemperature, maxTemperature, conversionAccuracy);
		}

		public override double ToMeasurement(double temperature)
		{
			int index = 0;
			TemperatureInRange(temperature, out index);

			return ConversionEquation(rangeCoefficients[index], temperature);
        }

        #endregion

		/// <summary>
		/// Throws on null or on any length other than three. With toABCForm, x0, x1 and x2 become
		/// x0*(1 + x2/100), -x0*x2/1e4 and -x0*x1/1e8. Otherwise x0 becomes x0 + 100*x1, and the
		/// other two become -x2*1e8 and -x1*1e4 divided by that new value, staying 0 when it is 0.
		/// </summary>
		public static void ConvertCoefficients(bool toABCForm, double[] coefficients)
		{
			if (coefficients == null)
			{
				throw (new ArgumentNullException("The coefficients array cannot be null."));
            }
			if (coefficients.Length != 3)
			{
				throw (new ArgumentException("The coefficients array must have three elements."));
			}
			if (toABCForm)
			{
				double RO = coefficients[0];
				double A  = coefficients[1];
				double C  = coefficients[2];

				coefficients[0] = RO * (1.0 + (C / 100.0));
				coefficients[1] = -RO * C / 1.0e04;
				coefficients[2] = -RO * A / 1.0e08;
			}
			else
			{
				double R0 = coefficients[0];
				double A  = coefficients[1];
				double C  = coefficients[2];

				coefficients[0] = R0 + (100.0 * A);
				coefficients[1] = 0.0;
				coefficients[2] = 0.0;
				if (coefficients[0] != 0)
				{
					coefficients[1] = -C * 1.0e08 / coefficients[0];
					coefficients[2] = -A * 1.0e04 / coefficients[0];
				}
            }
			// Rounds each value to five significant digits by a text round trip, so 1.23456789
			// becomes 1.2346.
			for (int index = 0; index < 3; index++)
			{
				coefficients[index] = double.Parse(coefficients[index].ToString("G5"));
			}
        }

		public bool IsMonotonic()
		{
			// A/b12 tells how soon the inflection point occurs:
			if (rangeCoefficients[0].MaximumTemperature >= 0) {
				double a = rangeCoefficients[0].Coefficients[1];
				double b12 = rangeCoefficients[0].Coefficients[2];
				if (b12 != 0) {
					// With the default coefficients this is -0.0039083 / (2 * -5.775e-7), about
					// 3384, which is beyond the 1000 maximum.
					double inflection_x = -a / (2 * b12);
					// Check if the calculated inflection is within the boundaries of the conversion
					if (inflection_x > rangeCoefficients[0].MinimumTemperature &&
						inflection_x > 0 &&
						inflection_x < rangeCoefficients[0].MaximumTemperature)
					{
						return false;
					}
				}
			}

			// For Cvd Functions where b10 is 0, check horizontal limits:
			if (rangeCoefficients[0].MinimumTemperature < 0) {
				double[] c = new double[3];
				c[0] = ToMeasurement(rangeCoefficients[0].MinimumTemperature);
				c[1] = ToMeasurement(rangeCoefficients[0].MinimumTemperature + 1);
				// Steps one degree at a time from the minimum up to 0 or the maximum, whichever is
				// lower, and fails where two consecutive differences do not have strictly the same
				// sign.
				for (double x = rangeCoefficients[0].MinimumTemperature + 2, xmax = Math.Min(0, rangeCoefficients[0].MaximumTemperature); x < xmax; x++) {
					c[2] = ToMeasurement(x);
					if ((c[2] - c[1]) * (c[1] - c[0]) <= 0) {
						return false;
					} else {
						c[0] = c[1];
						c[1] = c[2];
					}
				}
			}

			return true;
		}
	}
}
