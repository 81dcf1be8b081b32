/*
 * Converts between temperature and thermocouple output for a Type R thermocouple over -50 to
 * 1768.1. The constructor loads three reference polynomial segments into referenceCoefficients and
 * one full-span deviation entry into rangeCoefficients. It computes each entry's measurement
 * limits with the matching equation. ConversionEquation evaluates the reference segment that holds
 * a temperature and adds the deviation term. ToMeasurement calls it directly, ToTemperature
 * inverts it by bisection, and both apply cold-junction compensation only when
 * coldJunctionTemperature has magnitude of at least 0.001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    public class RTypeThermocoupleConversion : ThermocoupleConversion
    {
        public RTypeThermocoupleConversion()
        {
            thermometerType = ThermometerType.Thermocouple;
            name = "Type R";
            minimumTemperature = -50.0;
            maximumTemperature = 1768.1;

            // First reference segment, -50 to 1064.18. Coefficient i multiplies temperature to the
            // power i, so the zero constant term makes the output zero at 0 degrees.
            List<double> coefficients = new List<double>()
            {
                0.0,
                0.00528961729765,
                0.0000139166589782,
                -0.0000000238855693017,
                0.0000000000356916001063,
                -4.62347666298e-14,
                5.00777441034e-17,
                -3.73105886191e-20,
                1.57716482367e-23,
                -2.81038625251e-27
            };

            RangeCoefficients rangeCoefficients = new RangeCoefficients(coefficients)
            {
                MinimumTemperature = -50,
                MaximumTemperature = 1064.18
            };
            // Runs after the initializer sets the bounds, and takes ReferenceEquation, so this
            // segment's limits come from the reference polynomial.
            rangeCoefficients.CalculateMeasurementLimits(ReferenceEquation);
            referenceCoefficients.Add(rangeCoefficients);
            
            // Second segment, 1064.18 to 1664.5. Its lower bound equals the first segment's upper
            // bound.
            coefficients = new List<double>()
            {
                2.95157925316,
                -0.00252061251332,
                0.0000159564501865,
                -0.00000000764085947576,
                2.05305291024e-12,
                -2.93359668173e-16
            };

            rangeCoefficients = new RangeCoefficients(coefficients)
            {
                MinimumTemperature = 1064.18,
                MaximumTemperature = 1664.5
            };
            rangeCoefficients.CalculateMeasurementLimits(ReferenceEquation);
            referenceCoefficients.Add(rangeCoefficients);

            coefficients = new List<double>()
            {
                152.232118209,
                -0.268819888545,
                0.000171280280471,
                -0.0000000345895706453,
                -9.34633971046e-15
            };

            rangeCoefficients = new RangeCoefficients(coefficients)
            {
                MinimumTemperature = 1664.5,
                MaximumTemperature = 1768.1
            };
            rangeCoefficients.CalculateMeasurementLimits(ReferenceEquation);
            referenceCoefficients.Add(rangeCoefficients);            
            
            // A single deviation entry spanning the whole range, with all coefficients zero. It
            // goes into rangeCoefficients rather than referenceCoefficients, and its limits use
            // ConversionEquation.
            coefficients = new List<double>()
            {
                0.0,
                0.0,
                0.0
            };

            rangeCoefficients = new RangeCoefficients(coefficients)
            {
                MinimumTemperature = -50,
                MaximumTemperature = 1768.1
            };
            rangeCoefficients.CalculateMeasurementLimits(ConversionEquation);
            // this. selects the inherited list rather than the local variable of the same name.
            this.rangeCoefficients.Add(rangeCoefficients);            
        }

        public override ThermocoupleType ThermocoupleType
        {
            get
            {
                return ThermocoupleType.R;
            }
        }

        // Derived from "Reference Functions for Thermocouples," NIST Monograph 175, 1993
        protected override double ReferenceEquation( RangeCoefficients coefficients, double temperature )
        {
            double output = 0;
            double factor = 1;
            // factor starts at 1 and is multiplied by temperature after each term, so term i is
            // coefficient i times temperature^i without Math.Pow. For example, coefficients {1, 2}
            // at 3 give (1 + 2*3) * 0.001 = 0.007.
            for( int doubleLoop = 0; doubleLoop < coefficients.CoefficientCount; ++doubleLoop )
            {
                output += factor * coefficients[ doubleLoop ];
                factor *= temperature;
            }

            return output * 0.001;
        }

        protected override double ConversionEquation( RangeCoefficients coefficients, double temperature )
        {
            int index;
            // A temperature outside every reference segment yields 0.0 rather than an exception.
            // Otherwise index picks the reference segment, while the coefficients argument
            // supplies only the deviation term.
            if( !TemperatureInReferenceRange( temperature, out index ) )
            {
                return 0.0;
            }
            double reference = ReferenceEquation( referenceCoefficients[ index ], temperature );

            double deviation = DeviationFunction( coefficients, temperature );
            return reference + deviation;
        }

	    /// <summary>
	    /// Evaluates the same scaled power series as ReferenceEquation, but on the coefficients
	    /// passed in.
	    /// </summary>
	    protected override double ColdJunctionEquation( RangeCoefficients coefficients, double temperature )
	    {
            double output = 0;
            double factor = 1;
            for( int doubleLoop = 0; doubleLoop < coefficients.CoefficientCount; ++doubleLoop )
            {
                output += coefficients[ doubleLoop ] * factor;
                factor *= temperature;
            }

            return output * 0.001;
        }

        public override double ToTemperature( double measurement )
        {
            // Adding the cold junction's own output refers the reading to 0 degrees before
            // inversion. A magnitude under 0.001, such as 0.0005, counts as zero and skips this
            // step.
            if( Math.Abs( this.coldJunctionTemperature ) >= 0.001 )
            {
                int range;
                TemperatureInRange( coldJunctionTemperature, out range );
                RangeCoefficients coefficients = rangeCoefficients[ range ];
                measurement += ConversionEquation( coefficients, coldJunctionTemperature );
            }
            int index;
            // Only index is used; the boolean result is not checked.
            MeasurementInRange( measurement, out index );
            RangeCoefficients converted = rangeCoefficients[ index ];
            // Searches the whole -50 to 1768.1 span for the temperature whose ConversionEquation
            // output matches measurement, to within conversionAccuracy.
            return TemperatureConversion.Bisection( ConversionEquation, converted, 
                measurement,
                this.minimumTemperature, this.maximumTemperature,
                this.conversionAccuracy );
        }

        public override double ToMeasurement( double temperature )
        {
            int index;
            TemperatureInRange( temperature, out index );
            RangeCoefficients coefficients = rangeCoefficients[ index ];
            double measurement = ConversionEquation( coefficients, temperature );

            if( Math.Abs( this.coldJunctionTemperature ) >= 0.001 )
            {
                int referenceIndex;
                // A cold junction outside the reference segments gives NaN. Otherwise
                // ConversionEquation would return 0.0 there, and compensation would be skipped
                // without notice.
                if( !TemperatureInReferenceRange( coldJunctionTemperature, out referenceIndex ) )
                {
                    return double.NaN;
                }
                // referenceIndex is reused here as the index into rangeCoefficients, the list that
                // ConversionEquation takes.
                TemperatureInRange( coldJunctionTemperature, out referenceIndex );
                double coldJunction = ConversionEquation( rangeCoefficients[ referenceIndex ], coldJunctionTemperature );
                // Subtracting the cold junction's output reverses the addition made in
                // ToTemperature.
                measurement -= coldJunction;
            }
            return measurement;
        }
    }
}
