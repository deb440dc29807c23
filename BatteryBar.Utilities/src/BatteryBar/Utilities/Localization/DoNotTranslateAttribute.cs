using System;

namespace BatteryBar.Utilities.Localization
{
    /// <summary>
    /// Marks a Translate text that is built from other texts and so has no translation of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DoNotTranslateAttribute : Attribute
    {
    }
}
