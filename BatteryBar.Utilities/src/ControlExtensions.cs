/*
 * Disables child controls recursively: containers are descended into rather than disabled
 * themselves, and each other child has its Enabled property set to false through reflection.
 */
using System.Windows.Forms;

internal static class ControlExtensions
{
    public static void DisableControlTree(this Control control)
    {
        foreach (Control c in control.Controls)
        {
            if (c is IContainerControl)
            {
                DisableControlTree(c);
                continue;
            }
            System.Reflection.PropertyInfo prop = c.GetType().GetProperty("Enabled");
            if (prop != null)
            {
                prop.SetValue(c, false, null);
            }
        }
    }
}
