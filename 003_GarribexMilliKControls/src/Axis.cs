/*
 * Builds the major and minor tick marks for one chart axis from a value range and the pixel length
 * available to draw it. The constructor turns a wanted gap of 50 pixels into a spacing in axis
 * units and snaps it to 1, 2 or 5 times a power of ten through OptimalSpacing. It then lists
 * labelled major ticks at multiples of that spacing, followed by unlabelled minor ticks at half
 * that spacing. With rounded set, the ticks reach outward to enclose the range and minimum and
 * maximum widen to the outer major ticks. Otherwise the ticks stay inside the range.
 */
using System;
using System.Collections.Generic;
namespace Garribex.MilliKControls
{
    public class Axis
    {
        /// <summary>
        /// The constructor fills this with major ticks in ascending order first, then appends the
        /// minor ticks in ascending order.
        /// </summary>
        private List<AxisTick> ticks;
        private double minimum;
        private double maximum;
        /// <summary>
        /// Set from the arguments, then recomputed when rounding widens minimum and maximum.
        /// </summary>
        private double range;
        private double majorTickIncrement;
        private double minorTickIncrement;
        private bool rounded;

        public double Range { get { return range; } }
        public double Minimum { get { return minimum; } }
        public double Maximum { get { return maximum; } }
        public bool Rounded { get { return rounded; } }
        public List<AxisTick> Ticks { get { return ticks; } }

        public bool RangeContains(double value)
        {
            return value >= minimum && value <= maximum;
        }

        public Axis(double min, double max, string format, long axisWidth, bool rounded, double scaleFactor)
        {
            // how far (in pixels) apart the lines on the axis need to be
            ticks = new List<AxisTick>();
            // Wanted distance in pixels between major ticks.
            double originalAxisTickIncrement = 50;
            minimum = min;
            maximum = max;
            range = maximum - minimum;
            this.rounded = rounded;

            // how far (in axis measurements) apart the lines on the axis can be
            double axisScaleFactor = scaleFactor * axisWidth / range;
            // Example: width 500, scaleFactor 0.8, range 0 to 60 gives 6.67 pixels per unit, so 50
            // pixels is 7.5 units; OptimalSpacing turns that into 5.
            double originalSpacing = originalAxisTickIncrement / axisScaleFactor;

            // work out the optimal spacing (in axis measurements) based on a rounded-off
            // exponential value
            majorTickIncrement = OptimalSpacing(originalSpacing);
            minorTickIncrement = majorTickIncrement / 2;

            // Rounded takes the multiples just outside the range and exact takes those just
            // inside. Example: min 3, max 58, increment 5 gives ticks 0 to 12 (0 to 60) when
            // rounded and 1 to 11 (5 to 55) when exact.
            long firstTick = rounded ? (long)(Math.Floor(minimum / majorTickIncrement)) : (long)(Math.Ceiling(minimum / majorTickIncrement));
            long finalTick = rounded ? (long)(Math.Ceiling(maximum / majorTickIncrement)) : (long)(Math.Floor(maximum / majorTickIncrement));
            long numberOfTicks = (finalTick - firstTick) + 1;

            // if there were not enough ticks, reexamine the axis
            if (numberOfTicks == 2)
            {
                // Two ticks give too sparse an axis, so the spacing becomes one fifth. Example: 0
                // to 10 rounded with increment 10 gives ticks 0 and 1; with increment 2 it gives 0
                // to 5.
                majorTickIncrement /= 5;
                minorTickIncrement = majorTickIncrement / 2;
                firstTick = rounded ? (long)(Math.Floor(minimum / majorTickIncrement)) : (long)(Math.Ceiling(minimum / majorTickIncrement));
                finalTick = rounded ? (long)(Math.Ceiling(maximum / majorTickIncrement)) : (long)(Math.Floor(maximum / majorTickIncrement));
            }

            // in case the ticks got inverted...
            if (firstTick > finalTick)
            {
                long temp = finalTick;
                finalTick = firstTick;
                firstTick = temp;
            }

            // or worst case, we still have two... and that's because it falls on a multiple that MOD == 0
            if (firstTick == finalTick)
            {
                firstTick--;
                finalTick++;
            }

            for (long tickIndex = firstTick; tickIndex <= finalTick; tickIndex++)
            {
                double tickValue = tickIndex * majorTickIncrement;
                AxisTick tick = new AxisTick();
                tick.Type = TickType.Major;
                tick.Value = tickValue;
                tick.Label = tickValue.ToString(format);
                ticks.Add(tick);
            }

            if (rounded)
            {
                // Snaps the range to the outer major ticks, so the minor ticks below and the drawn
                // scale use the widened range.
                minimum = ticks[0].Value;
                maximum = ticks[ticks.Count - 1].Value;
                range = maximum - minimum;
            }

            firstTick = rounded ? (long)(Math.Floor(minimum / minorTickIncrement)) : (long)(Math.Ceiling(minimum / minorTickIncrement));
            finalTick = rounded ? (long)(Math.Ceiling(maximum / minorTickIncrement)) : (long)(Math.Floor(maximum / minorTickIncrement));
            for (long tickIndex = firstTick; tickIndex <= finalTick; tickIndex++)
            {
                double tickValue = tickIndex * minorTickIncrement;
                // make sure there is no overwriting of major ticks
                if (ticks.Find(o => Math.Abs(o.Value - tickValue) < 0.000001) == null)
                {
                    AxisTick tick = new AxisTick();
                    tick.Type = TickType.Minor;
                    tick.Value = tickValue;
                    ticks.Add(tick);
                }
            }

        }

        /// <summary>
        /// See http://dana.loa.nrao.edu/nsg/memos/80.html
        /// </summary>
        private double OptimalSpacing(double idealSpacing)
        {
            double[] factors = { 1, 2, 5 };
            // power is the largest power of ten not above idealSpacing. Example: 37 gives 10, and
            // the candidates 10, 20 and 50 differ by 27, 17 and 13, so 50 is chosen.
            double power = Math.Pow(10, Math.Floor(Math.Log10(idealSpacing)));
            double f;
            double diff;
            // Starts above any candidate's distance, because idealSpacing is below 10 times power,
            // so the first factor always sets a value.
            double minDistance = 100 * power;
            double smallestMinDistance = 0;
            double smallestFactor = 100;
            foreach (double factor in factors)
            {
                f = (double)factor;
                diff = Math.Abs(idealSpacing - (f * power));
                if (diff < minDistance)
                {
                    minDistance = diff;
                    smallestMinDistance = f * power;
                }
                // Ends as 1 for this factor list.
                if (f < smallestFactor)
                {
                    smallestFactor = f;
                }
            }
            // Also tries the next decade. Example: 8 gives power 1, where 5 is off by 3 but 10 is
            // off by 2, so 10 is returned.
            if (Math.Abs(idealSpacing - (10 * smallestFactor * power)) < Math.Abs(idealSpacing - smallestMinDistance))
            {
                smallestMinDistance = 10 * smallestFactor * power;
            }
            return smallestMinDistance;
        }
    }
}
