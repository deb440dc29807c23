namespace BatteryBar.Utilities
{
    /// <summary>
    /// Text the XML writers use.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Every character that XML 1.0 does not allow (tab, line feed and carriage return are
        /// the only control characters it allows).
        /// </summary>
        public const string regex_filter_XML_Invalid = @"[^\u0009\u000A\u000D\u0020-\uD7FF\uE000-\uFFFD\uD800-\uDBFF\uDC00-\uDFFF]";

        public const string XML_UTF8Encoding = "utf-8";

        /// <summary>
        /// Replacement for what cannot be encoded: nothing, so it is removed.
        /// </summary>
        public const string EncoderReplacementRemove = "";
    }

    /// <summary>
    /// Formats of the estimates' log lines and messages.
    /// </summary>
    internal static class ResourceStrings
    {
        public const string DebugPercentPositionChangeText = "Percent {0} differs from position {1}";
        public const string DebugPercentAdjustmentText = "Percent adjustment {0}";
        public const string PercentPositionTimeChangeText = "Position {0} last changed at {1}";
        public const string DebugMissingPercentSkipper = "Percents skipped between {0} and {1}";
        public const string DebugPercentPositionTimeText = "Position {0} took {1} s, average now {2} s";
        public const string DebugPercentPosition0TimeText = "Position {0} filled with 0 s, average now {1} s";
        public const string DebugPercentChangeTaken = "Position moved from {0} to {1}";
        public const string DebugRechargeThreshold = "Recharge from {0} at {1}: actual {2}, predicted {3}, ratio {4}";
        public const string DebugRechargeThresholdTotal = "Recharge from {0}: scale {1}";
        public const string DebugRemainingChargePercentText = "Charging at {0}%, {1} minutes to full";
        public const string CircularBuffer_CapacityMustBeGreaterThanZeroException = "The capacity must be greater than zero.";
    }

    internal static class NumberFormats
    {
        public const string NumberAsLongInt = "0.000";
    }

    internal static class TimeEstimates
    {
        public const string FileName = "TimeEstimates.xml";
    }

    /// <summary>
    /// Messages of the theme reader.
    /// </summary>
    internal static class Res
    {
        public static string GetString(string name)
        {
            return name == "Exception_ReadingFromXml" ? "The theme could not be read from its XML." : name;
        }
    }

    internal static class Program
    {
        public static string GetApplicationName()
        {
            return "BatteryBar";
        }
    }

    /// <summary>
    /// Stand-in for a text routine whose name the code hides. It exists only so its caller
    /// compiles: it decodes nothing and gives empty text.
    /// </summary>
    internal static class TextHelper
    {
        public static string ajb(string text)
        {
            return string.Empty;
        }
    }
}
