/*
 * Static helpers for the arithmetic mean and the sample standard deviation of a List<double>. The
 * whole-list CalculateMean passes the full range to the ranged overload, which checks the bounds
 * before summing. CalculateStatistics works on the trailing window of the list and turns any NaN
 * into NaN results.
 */
using System;
using System.Collections.Generic;

namespace Garribex.MilliK.Calculation
{
    public class Statistics
    {
        public static double CalculateMean(List<double> data)
        {
            // Uses the whole list as the region, so a list with fewer than two items throws.
            return CalculateMean(data, 0, data.Count);
        }

        public static double CalculateMean(
            List<double> data,
            int startIndex,
            int length
            )
        {
            if (startIndex < 0)
                throw new ApplicationException("The start index must be positive");

            if (startIndex + length > data.Count)
                throw new ApplicationException("The end of the selected region " +
                                                "lies outside the data array.");

            if (length < 2)
                throw new ApplicationException("The number of points for " +
                                                "calculating the mean must be at least two.");

            double yMean = 0;

            // There is no NaN check here, so a single NaN in the region makes the mean NaN.
            for (int i = startIndex; i < startIndex + length; i++)
                yMean += data[i];

            yMean /= length;

            return yMean;
        }

        public static void CalculateStatistics(
            List<double> data,
            int length,
            out double mean,
            out double stdDev
            )
        {
            // The window is clamped to the list. With Count 10 and length 4, startIndex is 6 and
            // length2 is 4. With length 20, startIndex is 0 and length2 is 10.
            int startIndex = Math.Max(0, data.Count - length);
            int length2 = data.Count - startIndex;

            if (startIndex < 0)
            {
                throw new ApplicationException("The start index must be positive");
            }

            if (length2 < 2)
            {
                throw new ApplicationException("The number of points for calculating the mean must be at least two.");
            }

            mean = 0;

            for (int i = startIndex; i < startIndex + length2; i++)
            {
                // The first NaN sets both outputs to NaN and returns before the deviation pass.
                if (double.IsNaN(data[i]))
                {
                    mean = Double.NaN;
                    stdDev = Double.NaN;
                    return;
                }

                mean += data[i];
            }

            mean /= length2;

            stdDev = 0;

            for (int i = startIndex; i < startIndex + length2; i++)
            {
                double diff = data[i] - mean;
                stdDev += diff * diff;
            }

            // Dividing by n−1 gives the sample standard deviation. The check on length2 keeps this
            // divisor at one or more.
            stdDev /= (length2 - 1);

            stdDev = Math.Sqrt(stdDev);
        }
    }
}
