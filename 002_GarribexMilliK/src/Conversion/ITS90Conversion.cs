using System;
using System.Xml;
using Garribex.MilliK.Instrument;

namespace Garribex.MilliK.Conversion
{
    /// <summary>
    /// ITS-90 conversion for a standard platinum resistance thermometer. W = R/R(0.01 °C) is
    /// corrected by the thermometer's deviation function to the reference ratio Wr, which the
    /// ITS-90 reference functions turn into T90.
    /// </summary>
    public class ITS90Conversion : TemperatureConversion
    {
        // Reference function below 273.16 K: ln Wr = A0 + sum Ai * [(ln(T90/273.16 K) + 1.5) / 1.5]^i
        private static readonly double[] A = { -2.13534729, 3.18324720, -1.80143597, 0.71727204, 0.50344027, -0.61899395, -0.05332322, 0.28021362, 0.10715224, -0.29302865, 0.04459872, 0.11868632, -0.05248134 };
        // Its inverse: T90/273.16 K = B0 + sum Bi * [(Wr^(1/6) - 0.65) / 0.35]^i
        private static readonly double[] B = { 0.183324722, 0.240975303, 0.209108771, 0.190439972, 0.142648498, 0.077993465, 0.012475611, -0.032267127, -0.075291522, -0.056470670, 0.076201285, 0.123893204, -0.029201193, -0.091173542, 0.001317696, 0.026025526 };
        // Reference function from 273.15 K to 1234.93 K: Wr = C0 + sum Ci * [(T90/K - 754.15) / 481]^i
        private static readonly double[] C = { 2.78157254, 1.64650916, -0.13714390, -0.00649767, -0.00234444, 0.00511868, 0.00187982, -0.00204472, -0.00046122, 0.00045724 };
        // Its inverse: T90/K - 273.15 = D0 + sum Di * [(Wr - 2.64) / 1.64]^i
        private static readonly double[] D = { 439.932854, 472.418020, 37.684494, 7.472018, 2.920828, 0.005184, -0.963864, -0.188732, 0.191203, 0.049025 };

        /// <summary>
        /// Gallium melting point, the top of the mercury-gallium sub-range, in °C.
        /// </summary>
        private const double GalliumPoint = 29.7646;

        private bool isHgGa;

        public ITS90Conversion()
        {
            thermometerType = ThermometerType.PRT;
            name = "ITS90";
            requiresCoefficients = true;

            // R(0.01 °C), a, b: argon triple point to the triple point of water.
            RangeCoefficients range = new RangeCoefficients(new double[] { 25.5, 0, 0 });
            range.MinimumTemperature = -189.3442;
            range.MaximumTemperature = 0.01;
            range.CalculateMeasurementLimits(ConversionEquation);
            rangeCoefficients.Add(range);

            // R(0.01 °C), a, b, c, d, W(660.323 °C): triple point of water to the silver point. The
            // default W660 is that of an ideal thermometer, Wr at the aluminium point.
            range = new RangeCoefficients(new double[] { 25.5, 0, 0, 0, 0, 3.37600860 });
            range.MinimumTemperature = 0.01;
            range.MaximumTemperature = 961.78;
            range.CalculateMeasurementLimits(ConversionEquation);
            rangeCoefficients.Add(range);
        }

        /// <summary>
        /// When set, range 0 holds the deviation function of the mercury to gallium sub-range
        /// (-38.8344 °C to 29.7646 °C) instead of the argon to water one, and is used up to the
        /// gallium point.
        /// </summary>
        public bool IsHgGa
        {
            get { return isHgGa; }
            set { isHgGa = value; }
        }

        /// <summary>
        /// Wr(t90) from the reference functions, the A function below 0.01 °C and the C function
        /// above.
        /// </summary>
        private static double ReferenceFunction(double temperature)
        {
            double kelvin = CelsiusToKelvin(temperature);
            if (kelvin < 273.16)
            {
                return Math.Exp(Series(A, (Math.Log(kelvin / 273.16) + 1.5) / 1.5));
            }
            return Series(C, (kelvin - 754.15) / 481.0);
        }

        /// <summary>
        /// t90 in °C from Wr: the B or D inverse function, then Newton steps on the reference
        /// function so that a round trip through ReferenceFunction is exact.
        /// </summary>
        private static double InverseReferenceFunction(double wr)
        {
            double temperature;
            if (wr < 1.0)
            {
                temperature = KelvinToCelsius(273.16 * Series(B, (Math.Pow(wr, 1.0 / 6.0) - 0.65) / 0.35));
            }
            else
            {
                temperature = Series(D, (wr - 2.64) / 1.64);
            }

            for (int i = 0; i < 3; i++)
            {
                double value = ReferenceFunction(temperature);
                double slope = (ReferenceFunction(temperature + 1.0e-3) - value) / 1.0e-3;
                temperature -= (value - wr) / slope;
            }
            return temperature;
        }

        private static double Series(double[] coefficients, double x)
        {
            double sum = 0;
            double xn = 1;
            for (int i = 0; i < coefficients.Length; i++)
            {
                sum += coefficients[i] * xn;
                xn *= x;
            }
            return sum;
        }

        /// <summary>
        /// ΔW = W - Wr. Range 0 has three coefficients, range 1 six; the d term of range 1 applies
        /// only above W(660.323 °C).
        /// </summary>
        private double Deviation(RangeCoefficients coefficients, double w)
        {
            double x = w - 1.0;
            if (coefficients.CoefficientCount < 6)
            {
                if (isHgGa)
                {
                    return coefficients[1] * x + coefficients[2] * x * x;
                }
                return coefficients[1] * x + coefficients[2] * x * Math.Log(w);
            }

            double deviation = x * (coefficients[1] + x * (coefficients[2] + x * coefficients[3]));
            if (w > coefficients[5])
            {
                deviation += coefficients[4] * (w - coefficients[5]) * (w - coefficients[5]);
            }
            return deviation;
        }

        /// <summary>
        /// R(t): Wr from the reference function, then W solved from W - ΔW(W) = Wr by iteration,
        /// which converges because ΔW changes far more slowly than W.
        /// </summary>
        protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
        {
            double wr = ReferenceFunction(temperature);
            double w = wr;
            for (int i = 0; i < 50; i++)
            {
                double next = wr + Deviation(coefficients, w);
                if (next == w)
                {
                    break;
                }
                w = next;
            }
            return coefficients[0] * w;
        }

        /// <summary>
        /// The range is chosen from W: range 0 below 1 (or up to Wr at the gallium point for the
        /// mercury-gallium form), range 1 above.
        /// </summary>
        public override double ToTemperature(double measurement)
        {
            RangeCoefficients coefficients = rangeCoefficients[0];
            double w = measurement / coefficients[0];
            bool lowRange = isHgGa ? w <= ReferenceFunction(GalliumPoint) : w < 1.0;
            if (!lowRange)
            {
                coefficients = rangeCoefficients[1];
                w = measurement / coefficients[0];
            }
            return InverseReferenceFunction(w - Deviation(coefficients, w));
        }

        public override double ToMeasurement(double temperature)
        {
            bool lowRange = isHgGa ? temperature <= GalliumPoint : temperature < 0.01;
            return ConversionEquation(rangeCoefficients[lowRange ? 0 : 1], temperature);
        }

        #region File I/O
        /// <summary>
        /// The low-range form follows the base conversion element; ReadFromFile scans forward to it.
        /// </summary>
        public override void WriteToFile(XmlTextWriter writer)
        {
            base.WriteToFile(writer);

            writer.WriteElementString("isHgGa", XmlConvert.ToString(this.isHgGa));
        }

        public override void ReadFromFile(XmlTextReader reader)
        {
            base.ReadFromFile(reader);

            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "isHgGa")
                    {
                        break;
                    }
                }
            } while (!reader.EOF);

            this.isHgGa = XmlConvert.ToBoolean(reader.ReadElementString("isHgGa"));
        }
        #endregion
    }
}
