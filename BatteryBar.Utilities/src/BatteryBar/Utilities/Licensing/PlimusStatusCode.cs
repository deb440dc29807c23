namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Unknown is 0, so a default or unset status reads as Unknown. Success is 8 rather than 0, so
    /// callers must compare against Success instead of testing for zero. The numbers are explicit,
    /// so renumbering changes what any integer cast here means.
    /// </summary>
    public enum PlimusStatusCode
    {
        /// <summary>
        /// An unknown error has occurred
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The key specified does not exist in the databse
        /// </summary>
        Error_InvalidKey = 1,

        /// <summary>
        /// The product associated with the key is invalud
        /// </summary>
        Error_InvalidProduct = 2,

        /// <summary>
        /// The key specified has expired
        /// </summary>
        Error_ExpiredKey = 3,

        /// <summary>
        /// The key specified is locked to another machine
        /// </summary>
        Error_InvalidMachine = 4,

        /// <summary>
        /// An invalid action has occurred (such as a deactivate or check before activate, or press "Later" more than the trial days until trial expires, etc)
        /// </summary>
        Error_InvalidAction = 5,

        /// <summary>
        /// This key has been activated too many times
        /// </summary>
        Error_MaxCount = 6,

        /// <summary>
        /// The key specified is not valid because x min days from x passed
        /// </summary>
        Error_MinDays = 7,

        /// <summary>
        /// This activation was a success
        /// </summary>
        Success = 8
    }
}
