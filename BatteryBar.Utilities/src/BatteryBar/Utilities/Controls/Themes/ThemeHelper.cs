using System;
using System.Drawing;
using System.Windows.Forms;

namespace BatteryBar.Utilities.Controls.Themes
{
    internal static class ThemeHelper
    {
        /* 
           COLORS are represented as either "A, R, G, B" or "R, G, B" delimited by a comma or a semi-colon
           if the alpha is missing, it is assumed to be 255 (opaque)
         */
        public static Color ColorFromString(string colorValue)
        {
            if (string.IsNullOrEmpty(colorValue))
            {
                throw new ArgumentNullException("Parameter is not valid!");
            }
            // Both ',' and ';' delimit, so "255;0,0" is split into three parts. An empty part such
            // as "255,,0" makes Convert.ToInt32 throw FormatException.
            string[] colorSplits = colorValue.Split(new[] { ',', ';' });
            // up to (A, R, G, B)
            // but no more!
            if (colorSplits.Length > 4 || colorSplits.Length < 3)
            {
                throw new ArgumentOutOfRangeException("Parameter is not valid!");
            }
            int alpha = (colorSplits.Length == 4)
                            ? Convert.ToInt32(colorSplits[0].Trim())
                            : 255;
            // With three parts, writing starts at index 1 so the R, G, B values land after the
            // default alpha. With four parts, index 0 is written again with the same alpha.
            int offSet = (colorSplits.Length == 4) ? 0 : 1;

            int[] colorArray = new[] { alpha, default(int), default(int), default(int) };
            foreach (string colorSplit in colorSplits)
            {
                colorArray[offSet++] = Convert.ToInt32(colorSplit.Trim());
            }
            // Color.FromArgb throws ArgumentException if any component is outside 0..255, e.g.
            // "300,0,0".
            return Color.FromArgb(colorArray[0], colorArray[1], colorArray[2], colorArray[3]);
        }

        /*
         PADDINGS are represented as either "left; top; right; bottom" or "left, top, right, bottom" delimited by a comma or a semi-colon
         if the left/top/right/bottom are the same, writing the value once is enough.         
         */
        public static Padding PaddingFromString(string paddingValue)
        {
            if (string.IsNullOrEmpty(paddingValue))
            {
                throw new ArgumentNullException("Parameter is not valid!");
            }
            string[] paddingSplits = paddingValue.Split(new[] { ',', ';' });
            // if it is single element, all four paddings will be equal     
            if (paddingSplits.Length == 1)
            {
                return new Padding(Convert.ToInt32(paddingSplits[0].Trim()));
            }
            // Two values are rejected. Three values are read as left, top, right and leave bottom
            // at 0, e.g. "1,2,3" gives Padding(1, 2, 3, 0).
            if (paddingSplits.Length > 4 || paddingSplits.Length < 3)
            {
                throw new ArgumentOutOfRangeException("Parameter is not valid!");
            }
            int[] paddingArray = new[] { default(int), default(int), default(int), default(int) };
            int i = 0;

            // The loop runs at least once, which is only safe because at least three parts are
            // guaranteed here.
            do
            {
                paddingArray[i] = Convert.ToInt32(paddingSplits[i++].Trim());
            } while (i < paddingSplits.Length);
            return new Padding(paddingArray[0], paddingArray[1], paddingArray[2], paddingArray[3]);
        }
    }
}
