/*
 * Checks the temperature conversions against reference values and against themselves: each test
 * builds a conversion, sets coefficients or a temperature range on it, and compares ToMeasurement
 * and ToTemperature with expected numbers or with each other. The deviation tests get their
 * expected temperature from a coefficient-free ITS90Conversion fed the shifted ratio W − ΔW, so
 * they test only how the deviation is formed, not the reference function itself. Thermistor
 * conversions are given a new range and then UpdateMeasurementLimits through the Thermistor helper
 * before any conversion is made.
 */
using System;
using Garribex.MilliK.Conversion;
using Xunit;

namespace Garribex.MilliK.Tests
{
    public class ConversionTests
    {
        /// <summary>
        /// Divisor that turns a resistance into the ratio W; the fixed-point test expects a default
        /// ITS90Conversion to give exactly W = R / R001.
        /// </summary>
        private const double R001 = 25.5;

        private static ITS90Conversion Its90(bool isHgGa, params double[] range1)
        {
            ITS90Conversion conversion = new ITS90Conversion();
            conversion.IsHgGa = isHgGa;
            for (int i = 0; i < range1.Length; i++)
            {
                // Values go in from index 1 of range 1, leaving index 0 as constructed; the
                // callers pass a, b, c, d and W660 in that order, so they land at indices 1 to 5.
                conversion.RangeCoefficients[1][i + 1] = range1[i];
            }
            return conversion;
        }

        private static void AssertClose(double expected, double actual, double tolerance)
        {
            // The R format prints both values to full precision, so a failure shows how far apart
            // they are even below the tolerance.
            Assert.True(Math.Abs(expected - actual) <= tolerance, string.Format("expected {0:R}, got {1:R}", expected, actual));
        }

        // ---------------------------------------------------------------- ITS-90

        [Theory]
        [InlineData(-189.3442, 0.21585975)] // Ar TP
        [InlineData(-38.8344, 0.84414211)]  // Hg TP
        [InlineData(29.7646, 1.11813889)]   // Ga MP
        [InlineData(156.5985, 1.60980185)]  // In FP
        [InlineData(419.527, 2.56891730)]   // Zn FP
        [InlineData(660.323, 3.37600860)]   // Al FP
        [InlineData(961.78, 4.28642053)]    // Ag FP
        public void Its90ReferenceFunctionAtFixedPointsAndBack(double temperature, double wr)
        {
            ITS90Conversion conversion = new ITS90Conversion();

            // The default conversion has no deviation coefficients, so this is the bare reference
            // function; the result divided by R001 must match the tabulated Wr to 1e-8.
            double resistance = conversion.ToMeasurement(temperature);

            AssertClose(wr, resistance / R001, 1e-8);
            AssertClose(temperature, conversion.ToTemperature(resistance), 1e-9);
        }

        [Theory]
        [InlineData(1.0, 0.01)]
        [InlineData(1.3927728120, 100.0)] // Wr(100 °C) from the C function
        public void Its90IdealThermometer(double w, double temperature)
        {
            // A W of exactly 1 must give 0.01 °C, and the second row pins the reference function
            // at 100 °C to 1e-5 °C.
            AssertClose(temperature, new ITS90Conversion().ToTemperature(R001 * w), 1e-5);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Its90LowRangeDeviationFormFollowsIsHgGa(bool isHgGa)
        {
            // Here W − 1 = −0.15, so the a term is 3.75e-5 in both forms and only the b term tells
            // them apart.
            const double a = -2.5e-4, b = 5.0e-3, w = 0.85;
            ITS90Conversion conversion = Its90(isHgGa);
            conversion.RangeCoefficients[0][1] = a;
            conversion.RangeCoefficients[0][2] = b;

            double deviation = isHgGa
                ? a * (w - 1) + b * (w - 1) * (w - 1)
                : a * (w - 1) + b * (w - 1) * Math.Log(w);
            // Expected value: the plain reference inverse run on W − ΔW, which is what the
            // deviation must reproduce.
            double expected = new ITS90Conversion().ToTemperature(R001 * (w - deviation));

            AssertClose(expected, conversion.ToTemperature(R001 * w), 1e-9);
            // The forms differ by b(W-1)(W-1-ln W) = 9.4e-6 in W, about 2 mK here.
            ITS90Conversion other = Its90(!isHgGa);
            other.RangeCoefficients[0][1] = a;
            other.RangeCoefficients[0][2] = b;
            // Running the other form on the same coefficients must move the result by more than 1
            // mK, otherwise the test could not tell which form was used.
            Assert.True(Math.Abs(other.ToTemperature(R001 * w) - conversion.ToTemperature(R001 * w)) > 1e-3);
        }

        [Theory]
        [InlineData(1.5)]
        [InlineData(3.3)]
        [InlineData(4.0)]
        public void Its90HighRangeDeviationAndW660(double w)
        {
            const double a = -1.5e-4, b = 2.0e-5, c = -3.0e-6, d = 5.0e-5, w660 = 3.376;
            ITS90Conversion conversion = Its90(false, a, b, c, d, w660);

            double x = w - 1;
            // The d term applies only above W660: for w = 4.0 it is 5e-5 × 0.624² ≈ 1.95e-5, while
            // for 1.5 and 3.3 it is zero.
            double deviation = a * x + b * x * x + c * x * x * x + (w > w660 ? d * (w - w660) * (w - w660) : 0);
            double expected = new ITS90Conversion().ToTemperature(R001 * (w - deviation));

            AssertClose(expected, conversion.ToTemperature(R001 * w), 1e-9);
        }

        [Theory]
        [InlineData(false, 6.0)]
        [InlineData(false, 24.0)]
        [InlineData(true, 22.0)]
        [InlineData(true, 28.0)]
        [InlineData(false, 40.0)]
        [InlineData(true, 40.0)]
        [InlineData(false, 105.0)]
        public void Its90RoundTripWithDeviations(bool isHgGa, double resistance)
        {
            ITS90Conversion conversion = Its90(isHgGa, -1.5e-4, 2.0e-5, -3.0e-6, 5.0e-5, 3.376);
            conversion.RangeCoefficients[0][1] = -2.5e-4;
            conversion.RangeCoefficients[0][2] = 4.0e-5;

            // The resistances give W from about 0.235 to 4.12, so the rows cover range 0, range 1
            // and W above W660; going to temperature and back must return the resistance to 1e-10.
            AssertClose(resistance, conversion.ToMeasurement(conversion.ToTemperature(resistance)), 1e-10);
        }

        // ---------------------------------------------------------------- Type T

        [Theory]
        [InlineData(-270.0, -6.258)]
        [InlineData(-100.0, -3.379)]
        [InlineData(100.0, 4.279)]
        [InlineData(400.0, 20.872)]
        public void TypeTReferenceAndInverse(double temperature, double millivolts)
        {
            TTypeThermocoupleConversion conversion = new TTypeThermocoupleConversion();

            double volts = conversion.ToMeasurement(temperature);

            // ToMeasurement returns volts; scaled to millivolts and rounded to three places it
            // must equal the table value exactly.
            Assert.Equal(millivolts, Math.Round(volts * 1000, 3));
            AssertClose(temperature, conversion.ToTemperature(volts), 1e-8);
        }

        // ---------------------------------------------------------------- Slips in the conversions

        [Fact]
        public void AuPtDeviationIsAddedInMillivolts()
        {
            AuPtTypeThermocoupleConversion reference = new AuPtTypeThermocoupleConversion();
            AuPtTypeThermocoupleConversion conversion = new AuPtTypeThermocoupleConversion();
            // The deviation coefficient makes the output grow by 1e-6 V for every degree, as the
            // next check shows.
            conversion.RangeCoefficients[0][0] = 1.0; // 1 µV/°C

            // 500 µV at 500 °C.
            AssertClose(500e-6, conversion.ToMeasurement(500) - reference.ToMeasurement(500), 1e-12);
            // The inverse must also take the deviation into account, or the round trip would miss
            // by about the 500 µV shift.
            AssertClose(500, conversion.ToTemperature(conversion.ToMeasurement(500)), 1e-8);
        }

        private static TemperatureConversion Thermistor(bool polynomial, double minimum, double maximum)
        {
            TemperatureConversion conversion = polynomial ? (TemperatureConversion)new PolynomialConversion() : new SteinhartHartConversion();
            conversion.RangeCoefficients[0].MinimumTemperature = minimum;
            conversion.RangeCoefficients[0].MaximumTemperature = maximum;
            // Without this call the measurement limits would stay those of the range the
            // constructor set, not the one given here.
            conversion.UpdateMeasurementLimits();
            return conversion;
        }

        [Theory]
        [InlineData(true, 25.0)]
        [InlineData(false, 25.0)]
        [InlineData(true, -40.0)]
        [InlineData(true, 95.0)]  // above the range: widened bracket
        [InlineData(false, 95.0)]
        [InlineData(true, -60.0)] // below the range: widened bracket
        [InlineData(false, -60.0)]
        public void ThermistorToMeasurementIsTheInverse(bool polynomial, double temperature)
        {
            TemperatureConversion conversion = Thermistor(polynomial, -50, 90);

            double measurement = conversion.ToMeasurement(temperature);

            // For 95 and −60, outside the −50 to 90 range, a NaN would mean no measurement was
            // found for the temperature.
            Assert.False(double.IsNaN(measurement));
            AssertClose(temperature, conversion.ToTemperature(measurement), 1e-9);
        }

        [Theory]
        [InlineData(90.0, true)]
        [InlineData(96.0, false)] // the turning point at ln R = -sqrt(-c1/3c3), 94.6 °C, is inside
        public void PolynomialTurningPoints(double maximum, bool monotonic)
        {
            PolynomialConversion conversion = (PolynomialConversion)Thermistor(true, -50, maximum);

            // The limit of 90 keeps the cubic's turning point outside the range; 96 takes it in,
            // so the conversion is no longer monotonic.
            Assert.Equal(monotonic, conversion.IsMonotonic());
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(1.0e-6)]
        public void PolynomialRoundTripWithARealThermistor(double c2)
        {
            PolynomialConversion conversion = new PolynomialConversion();
            // The two c2 values run the round trip with and without a square term; 200 in the loop
            // lies above the 150 maximum.
            double[] c = { 1.129e-3, 2.341e-4, c2, 8.775e-8 };
            for (int i = 0; i < 4; i++)
            {
                conversion.RangeCoefficients[0][i] = c[i];
            }
            conversion.RangeCoefficients[0].MinimumTemperature = -40;
            conversion.RangeCoefficients[0].MaximumTemperature = 150;
            conversion.UpdateMeasurementLimits();

            foreach (double t in new[] { -40.0, 25.0, 150.0, 200.0 })
            {
                AssertClose(t, conversion.ToTemperature(conversion.ToMeasurement(t)), 1e-9);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ThermistorConstructorLimitsUseItsOwnRange(bool polynomial)
        {
            TemperatureConversion conversion = polynomial ? (TemperatureConversion)new PolynomialConversion() : new SteinhartHartConversion();
            double minimum = conversion.RangeCoefficients[0].MinimumMeasured;
            double maximum = conversion.RangeCoefficients[0].MaximumMeasured;

            // Recomputing from the default range must give the same limits the constructor set, so
            // both paths agree.
            conversion.UpdateMeasurementLimits();

            Assert.Equal(conversion.RangeCoefficients[0].MinimumMeasured, minimum);
            Assert.Equal(conversion.RangeCoefficients[0].MaximumMeasured, maximum);
        }

        [Theory]
        [InlineData(150.0, 2404.0)]
        [InlineData(-5.0, -76.0)]
        public void LinearToMeasurementOutsideItsRange(double temperature, double milliamps)
        {
            LinearConversion conversion = new LinearConversion();
            conversion.RangeCoefficients[0][1] = 1; // 0 at 4 mA, 1 at 20 mA

            // With 4 mA at 0 and 20 mA at 1 the output is 4 + 16 × T: 4 + 2400 = 2404 for 150 and
            // 4 − 80 = −76 for −5, so nothing is clamped outside the range.
            AssertClose(milliamps, conversion.ToMeasurement(temperature), 1e-9);
        }

        [Theory]
        [InlineData(-205.0)]
        [InlineData(905.0)]
        public void TypeLToMeasurementJustOutsideItsRange(double temperature)
        {
            LTypeThermocoupleConversion conversion = new LTypeThermocoupleConversion();

            // Both temperatures lie just past the range ends; the round trip must still hold to
            // 1e-6 °C.
            AssertClose(temperature, conversion.ToTemperature(conversion.ToMeasurement(temperature)), 1e-6);
        }
    }
}
