/*
 * Holds one tick of an Axis: its major or minor type, its value in axis units, and its text label,
 * which Axis sets only for major ticks.
 */
using System;

namespace Garribex.MilliKControls
{
    public class AxisTick
    {
        private TickType type;
        private double value;
        private string label;

        public AxisTick()
        {
        }

        public TickType Type
        {
            get { return type; }
            set { type = value; }
        }


        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }
    }
}
