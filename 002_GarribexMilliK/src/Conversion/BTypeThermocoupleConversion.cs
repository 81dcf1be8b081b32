using System;
using System.Collections.Generic;

namespace Garribex.MilliK.Conversion
{
  /// <summary>
  /// Class to perform a B-type Thermocouple conversion
  /// </summary>
  public class BTypeThermocoupleConversion : ThermocoupleConversion
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public BTypeThermocoupleConversion()
      : base()
    {
      // The constructor builds two reference pieces for the Type B curve and then one conversion
      // range. The order of these steps matters, as noted below.
      this.thermometerType = Instrument.ThermometerType.Thermocouple;
      this.name = "Type B";

      // These limits also bound the bisection search in ToTemperature, so a reading is only solved
      // between 0 and 1820.
      this.minimumTemperature = 0.0;
      this.maximumTemperature = 1820.0;

      // Setup the reference table coefficients
      List<double> coefficients;
      RangeCoefficients rangeCoefficient;

      // Coefficients are in ascending powers of temperature, with the first being the constant
      // term.
      coefficients = new List<double>
      {
        0.0,
       -0.00024650818346,
        5.9040421171E-06,
       -1.3257931636E-09,
        1.5668291901E-12,
       -1.694452924E-15,
        6.2990347094E-19
      };
      rangeCoefficient = new RangeCoefficients(coefficients);
      rangeCoefficient.MinimumTemperature = 0.0;
      // The two reference pieces meet at 630.615, so this upper bound must equal the next piece's
      // lower bound.
      rangeCoefficient.MaximumTemperature = 630.615;
      // Limits are computed by calling the equation passed in, so the coefficients and range must
      // be set before this call.
      rangeCoefficient.CalculateMeasurementLimits(this.ReferenceEquation);
      this.referenceCoefficients.Add(rangeCoefficient);

      coefficients = new List<double>
      {
       -3.8938168621,
        0.02857174747,
       -8.4885104785E-05,
        1.5785280164E-07,
       -1.6835344864E-10,
        1.1109794013E-13,
       -4.4515431033E-17,
        9.8975640821E-21,
       -9.3791330289E-25
      };
      rangeCoefficient = new RangeCoefficients(coefficients);
      rangeCoefficient.MinimumTemperature = 630.615;
      rangeCoefficient.MaximumTemperature = 1820.0;
      rangeCoefficient.CalculateMeasurementLimits(this.ReferenceEquation);
      this.referenceCoefficients.Add(rangeCoefficient);

      // Setup the conversion coefficients
      coefficients = new List<double>
      {
        0.0,
        0.0,
        0.0
      };
      // Only one conversion range is added, spanning both reference pieces. ConversionEquation
      // picks the reference piece itself from the temperature.
      rangeCoefficient = new RangeCoefficients(coefficients);
      rangeCoefficient.MinimumTemperature = 0.0;
      rangeCoefficient.MaximumTemperature = 1820.0;
      // Limits here come from ConversionEquation, which reads referenceCoefficients, so both
      // reference pieces must already be added.
      rangeCoefficient.CalculateMeasurementLimits(this.ConversionEquation);
      this.rangeCoefficients.Add(rangeCoefficient);
    }

    public override ThermocoupleType ThermocoupleType
    {
      get { return ThermocoupleType.B; }
    }

    /// <summary>
    /// Gets the measured voltage
    /// </summary>
    /// <param name="coefficients">The coefficients</param>
    /// <param name="temperature">The temperature</param>
    /// <returns>The calculated millivolts</returns>
    protected override double ReferenceEquation(RangeCoefficients coefficients, double temperature)
    {
      double value = 0;

      // power holds temperature to the count, giving c0 + c1·t + c2·t² and so on. The 0.001 factor
      // scales the sum down a thousandfold, e.g. a sum of 1000 returns 1.0.
      double power = 1.0;
      for (int count = 0; count < coefficients.CoefficientCount; count++)
      {
        value += (power * coefficients[count]);
        power *= temperature;
      }
      
      return value * 0.001;
    }

    /// <summary>
    /// Gets the temperature
    /// </summary>
    /// <param name="coefficients">The coefficients</param>
    /// <param name="temperature">The temperature</param>
    /// <returns>The calculated millivolts</returns>
    protected override double ConversionEquation(RangeCoefficients coefficients, double temperature)
    {
      int index;
      // A temperature outside both reference pieces returns 0.0 rather than throwing.
      if (!TemperatureInReferenceRange(temperature, out index))
        return 0.0;

      // Find the Type B millivolts
      double voltage = ReferenceEquation(this.referenceCoefficients[index], temperature);

      // Find the offset millivolts
      double offset = this.DeviationFunction(coefficients, temperature);

      // Calculate the total measured millivolts
      return voltage + offset;
    }

    /// <summary>
    /// Cold Junction calculation function
    /// </summary>
    /// <param name="coefficients">The conversion coefficients</param>
    /// <param name="temperature">The cold junction temperature</param>
    /// <returns></returns>
    protected override double ColdJunctionEquation(RangeCoefficients coefficients, double temperature)
    {
      // This uses the same power series and 0.001 scaling as ReferenceEquation. ToMeasurement
      // passes it a reference piece.
      double value = 0.0;

      double power = 1.0;
      for (int count = 0; count < coefficients.CoefficientCount; count++)
      {
        value += (coefficients[count] * power);
        power *= temperature;
      }

      return value * 0.001;
    }

    /// <summary>
    /// Converts a voltage to a temperature
    /// </summary>
    /// <param name="measurement">The measurement to use</param>
    /// <returns>The converted temperature</returns>
    public override double ToTemperature(double measurement)
    {
      // If a specific cold junction is set, add this back on before finding the temperature
      if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
      {
        // A cold junction within 0.001 of zero counts as none, and nothing is added.
        int index;
        TemperatureInRange(this.coldJunctionTemperature, out index);
        RangeCoefficients coefficients = this.rangeCoefficients[index];

        double voltage = this.ConversionEquation(coefficients, this.coldJunctionTemperature);

        measurement += voltage;
      }

      // Find which range the conversion is in
      int measurementIndex;
      // Bisection calls ConversionEquation at each trial temperature, which chooses its own
      // reference piece, so one search may cross the 630.615 boundary.
      MeasurementInRange(measurement, out measurementIndex);
      RangeCoefficients measurementCoefficients = this.rangeCoefficients[measurementIndex];

      // Use bisection to find the value (the conversion is not quite linear!)
      return TemperatureConversion.Bisection(ConversionEquation, measurementCoefficients, measurement, 
                                             minimumTemperature, maximumTemperature, conversionAccuracy);
    }

    /// <summary>
    /// Converts a temperature to a measurement
    /// </summary>
    /// <param name="temperature">The temperature to convert</param>
    /// <returns>The equivalent measurement</returns>
    public override double ToMeasurement(double temperature)
    {
      // Find which range the temperature is in
      int temperatureIndex;
      TemperatureInRange(temperature, out temperatureIndex);
      RangeCoefficients temperatureCoefficients = this.rangeCoefficients[temperatureIndex];

      // Convert to the millivolt equivalent
      double voltage = this.ConversionEquation(temperatureCoefficients, temperature);

      // The cold junction voltage is only removed when the cold junction lies in a reference
      // piece. Otherwise the result is NaN, not an uncorrected voltage.
      if (Math.Abs(this.coldJunctionTemperature) >= 0.001)
      {
        // Subtract cold junction voltage
        int coldJunctionIndex;
        if (TemperatureInReferenceRange(this.coldJunctionTemperature, out coldJunctionIndex))
        {
          RangeCoefficients coldJunctionCoefficients = this.referenceCoefficients[coldJunctionIndex];
          double value = ColdJunctionEquation(coldJunctionCoefficients, coldJunctionTemperature);
          voltage -= value;
        }
        else
        {
          return double.NaN;
        }
      }

      return voltage;
    }
  }
}
