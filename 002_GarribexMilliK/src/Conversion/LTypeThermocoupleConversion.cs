/*
 * Converts between thermocouple voltage and temperature for a type L sensor. Two reference power
 * series, split at zero volts, turn a voltage into a temperature. ConversionEquation picks one of
 * them, then refines the estimate a set number of times with DeviationFunction applied through the
 * single conversion range. Temperature to voltage runs the other way by bisecting
 * ConversionEquation. When coldJunctionTemperature is non-zero, ColdJunctionEquation finds the
 * matching voltage, also by bisection; ToTemperature adds it before converting and ToMeasurement
 * subtracts it afterwards.
 */
namespace Garribex.MilliK.Conversion {
    public class LTypeThermocoupleConversion : ThermocoupleConversion {
        public LTypeThermocoupleConversion() {
            thermometerType = Instrument.ThermometerType.Thermocouple;
            name = "Type L";
            minimumTemperature = -200.0;
            maximumTemperature = 900.0;
            // Negative branch, covering measured values from -0.00815 to 0. Its temperature limits
            // are derived from those bounds through ReferenceEquation, so the measured limits must
            // be set before CalculateTemperatureLimits is called.
            RangeCoefficients reference1 = new RangeCoefficients(new double[] {
                 0.000000000000E+00,
                 1.941100600000E+01,
                -2.794724500000E-01,
                -1.439426000000E-02,
                 7.323570000000E-03,
                 4.176506000000E-03,
                 2.972630000000E-04});
            reference1.MinimumMeasured = -0.00815;
            reference1.MaximumMeasured = 0.000000;
            reference1.CalculateTemperatureLimits(ReferenceEquation);
            referenceCoefficients.Add(reference1);
            // Positive branch, sharing the zero boundary with the first. The two are kept in this
            // order because ColdJunctionEquation picks index 0 for negative temperatures and index
            // 1 otherwise.
            RangeCoefficients reference2 = new RangeCoefficients(new double[] {
                 0.000000000000E+00,
                 1.921570700000E+01,
                -1.477596700000E-01,
                 7.351109000000E-03,
                -1.713800000000E-04,
                 1.519620000000E-06,
                -3.752000000000E-09});
            reference2.MinimumMeasured = 0.000000;
            reference2.MaximumMeasured = 0.053140;
            reference2.CalculateTemperatureLimits(ReferenceEquation);
            referenceCoefficients.Add(reference2);
            // This one is bounded by temperatures, -200 to 500, so CalculateMeasurementLimits
            // derives its voltage bounds through ColdJunctionEquation.
            RangeCoefficients coldJunction = new RangeCoefficients(new double[] {
                 0.000000000000E+00,
                 5.150794000000E-02,
                 2.975554000000E-05,
                -9.011791000000E-08,
                 1.234354000000E-10,
                -5.736961000000E-14});
            coldJunction.MinimumTemperature = -200;
            coldJunction.MaximumTemperature = 500;
            coldJunction.CalculateMeasurementLimits(ColdJunctionEquation);
            coldJunctionCoefficients.Add(coldJunction);
            // The one conversion range spans both reference branches, -0.00815 to 0.05314. Its
            // coefficients are the ones ConversionEquation passes to DeviationFunction.
            RangeCoefficients range = new RangeCoefficients(new double[] {
                 0.000000000000E+00,
                 0.000000000000E+00,
                 0.000000000000E+00});
            range.MinimumMeasured = -0.00815;
            range.MaximumMeasured = 0.053140;
            range.CalculateTemperatureLimits(ConversionEquation);
            rangeCoefficients.Add(range);
        }

        public override ThermocoupleType ThermocoupleType {
            get { return ThermocoupleType.L; }
        }

        /// <summary>
        /// Evaluates the power series term by term in millivolts, keeping a running power of the
        /// input instead of calling Pow. For 0.001 V on the second branch, 1 mV makes every power
        /// 1, so the result is the coefficient sum, about 19.08.
        /// </summary>
        protected override double ReferenceEquation(RangeCoefficients coefficients, double measurement) {
            measurement *= 1000; // -8.15mV to 53.14 mV
            double result = 0;
            double power = 1;
            for (int order = 0; order < coefficients.CoefficientCount; order++) {
                result = result + power * coefficients[order];
                power = power * measurement;
            }
            return result;
        }

        protected override double ConversionEquation(RangeCoefficients coefficients, double measurement) {
            int rangeIndex;
            // A voltage outside both reference branches yields 0 instead of an extrapolated value.
            if (!MeasurementInReferenceRange(measurement, out rangeIndex)) {
                return 0;
            }
            double thermo = ReferenceEquation(referenceCoefficients[rangeIndex], measurement);
            if (rangeCoefficients.Count > 0) {
                // Each pass subtracts the deviation at the current temperature estimate from the
                // voltage and re-evaluates. The branch is chosen again because the shifted voltage
                // can cross zero.
                for (int iteration = 0; iteration < deviationIterations; iteration++) {
                    RangeCoefficients deviationCoefficients = rangeCoefficients[0];
                    double deviation = DeviationFunction(deviationCoefficients, thermo);
                    MeasurementInReferenceRange(measurement - deviation, out rangeIndex);
                    thermo = ReferenceEquation(referenceCoefficients[rangeIndex], measurement - deviation);
                }
            }
            return thermo;
        }

        protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature) {
            // The sign of the temperature picks the reference branch, and that branch, not the
            // argument, supplies the bisection bracket for inverting ConversionEquation.
            int rangeIndex = temperature < 0 ? 0 : 1;
            coefficients = referenceCoefficients[rangeIndex];
            double min = coefficients.MinimumMeasured;
            double max = coefficients.MaximumMeasured;
            double voltage = Bisection(ConversionEquation, coefficients, temperature, min, max, conversionAccuracy);
            return voltage;
        }

        public override double ToTemperature(double measurement) {
            // A non-zero cold-junction temperature adds its equivalent voltage before conversion;
            // at exactly 0 this step is skipped.
            if (coldJunctionTemperature != 0) {
                measurement += ColdJunctionEquation(coldJunctionCoefficients[0], coldJunctionTemperature);
            }
            int rangeIndex;
            // Only the range index is taken from this call.
            MeasurementInRange(measurement, out rangeIndex);
            return ConversionEquation(rangeCoefficients[rangeIndex], measurement);
        }

        /// <summary>
        /// Converts a temperature to the measurement of the conversion.
        /// </summary>
        /// <param name="temperature">The value of the temperature.</param>
        public override double ToMeasurement(double temperature) {
            int rangeIndex;
            bool check = TemperatureInRange(temperature, out rangeIndex);
            RangeCoefficients range = rangeCoefficients[rangeIndex];
            double measMin = range.MinimumMeasured;
            double measMax = range.MaximumMeasured;
            // An out-of-range temperature widens the bracket below, to -0.00815 - 0.001 =
            // -0.00915, or above, to 0.05314 + 0.001 = 0.05414. With a single range, index 0 is
            // both first and last, so both ends widen.
            if (!check) {
                if (rangeIndex == 0) {
                    // The bracket widens to the ends of the reference voltages that
                    // ConversionEquation still accepts.
                    measMin = referenceCoefficients[0].MinimumMeasured - .001;
                }
                if (rangeIndex == rangeCoefficients.Count - 1) {
                    measMax = referenceCoefficients[referenceCoefficients.Count - 1].MaximumMeasured + .001;
                }
            }
            // Bisection inverts ConversionEquation to within conversionAccuracy. The cold-junction
            // voltage is subtracted afterwards, mirroring the addition in ToTemperature.
            double measurement = Bisection(ConversionEquation, range, temperature, measMin, measMax, conversionAccuracy);
            if (coldJunctionTemperature != 0) {
                measurement -= ColdJunctionEquation(coldJunctionCoefficients[0], coldJunctionTemperature);
            }
            return measurement;
        }
    }
}
