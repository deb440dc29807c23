/*
 * Holds a mutable pair of single-precision X and Y coordinates.
 */
using System;

namespace BatteryBar.Utilities {
    internal sealed class FloatPoint {
        public Single X;
        public Single Y;
        public FloatPoint(Single x, Single y) {
            this.X = x;
            this.Y = y;
        }
    }
}
