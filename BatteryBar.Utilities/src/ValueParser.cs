using System;

/// <summary>
/// Parses comma- or semicolon-separated integers from theme values.
/// </summary>
internal static class ValueParser
{
    /// <summary>
    /// Converts an Alpha,Red,Green,Blue semi-colon and/or comma separated string to a Color instance.
    /// Alpha is optional, so Red,Green,Blue is acceptable
    /// </summary>
    /// <param name="colorString"></param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentOutOfRangeException">If the string does not contain 3 or 4 values</exception>
    public static System.Drawing.Color ParseColor(string colorString)
    {
        if (string.IsNullOrEmpty(colorString))
        {
            throw new ArgumentNullException("colorString");
        }

       // Both separators may be mixed, so "255;10,20,30" splits into four parts.
       string[] stringArray = colorString.Split(new char[] { ',', ';' });
       
       // The color string must be 3 or 4 colors in length
       if (stringArray.Length > 4 || stringArray.Length < 3)
       {
           throw new ArgumentOutOfRangeException("colorString");
       }

       // Declare an array to hold the color components
       int[] colorComponents = new int[4];
       
       // If there are only 3 components, the 4th component, Opacity/Alpha, will default
       // to 255
       colorComponents[0] = (stringArray.Length == 4 
           ? Convert.ToInt32(stringArray[0].Trim())
           : 255);

       // Starting at index 1 shifts red, green and blue past the alpha slot when only three values
       // are given.
       int i = (stringArray.Length == 4 ? 0 : 1);
       foreach (string str in stringArray)
       {
           colorComponents[i++] = Convert.ToInt32(str.Trim());
       }
       // FromArgb throws ArgumentException when any component is outside 0 to 255. A non-numeric
       // part fails earlier in Convert.ToInt32 with FormatException.
       return System.Drawing.Color.FromArgb(colorComponents[0], colorComponents[1], colorComponents[2], colorComponents[3]);
    }

    public static System.Windows.Forms.Padding ParsePadding(string paddingString)
    {
        if (string.IsNullOrEmpty(paddingString))
        {
            throw new ArgumentNullException("paddingString");
        }

        string[] stringArray = paddingString.Split(new char[] { ',', ';' });

        // Determine how many *padding* strings were given
        if (stringArray.Length == 1)
        {
            return new System.Windows.Forms.Padding(Convert.ToInt32(stringArray[0].Trim()));
        }

        // The padding string must be 3 or 4 values in length
        if (stringArray.Length > 4 || stringArray.Length < 3)
        {
            throw new ArgumentOutOfRangeException("paddingString");
        }

        // Declare an array to hold the padding components
        int[] paddingComponents = new int[4];

        // Convert the strings into the respective integer values
        for (int i = 0; i < stringArray.Length; i++)
        {
            paddingComponents[i] = Convert.ToInt32(stringArray[i].Trim());
        }
        // Values are taken in the order left, top, right, bottom, the order of the Padding
        // constructor.
        return new System.Windows.Forms.Padding(paddingComponents[0], paddingComponents[1], paddingComponents[2], paddingComponents[3]);
    }

}
