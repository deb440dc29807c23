using System;
using System.Security.Cryptography;
using System.Management;


namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Used to hold trial contract.
    /// </summary>
    public class TrialStatus
    {
        //How many days remaining until trial contract is up
        private int? m_DaysRemaining = null;

        //What state the contract is in
        private TrialStates m_TrialState = TrialStates.Unknown;

        //When the trial contract ends
        private DateTime? m_TrialDate = null;

        /// <summary>
        /// Initialize a new blank TrialContract
        /// </summary>
        public TrialStatus()
        {
            TrialState = TrialStates.Unknown;
            TrialDate = null;
            DaysRemaining = null;
        }

        /// <summary>
        /// Initialize a new TrialContract
        /// </summary>
        /// <param name="status">Copy status from remote service</param>
        public TrialStatus(MelneLin.TrialStatus status)
        {
            DaysRemaining = status.DaysRemaining;
            // Parsing ignores case but throws if the remote status is null or names no TrialStates
            // member.
            TrialState = (TrialStates)Enum.Parse(typeof(TrialStates), status.Status, true);
            TrialDate = status.Date;
        }

        /// <summary>
        /// Initialize a new TrialContract.
        /// </summary>
        /// <param name="state">State of the contract.</param>
        /// <param name="date">Date of the contract.</param>
        /// <param name="days">Days allowed in trial.</param>
        public TrialStatus(TrialStates state, DateTime? date, int? days)
        {
            TrialState = state;
            TrialDate = date;
            DaysRemaining = days;
        }

        /// <summary>
        /// Gets and sets the state of the contract.
        /// </summary>
        public TrialStates TrialState
        {
            get
            {
                return m_TrialState;
            }
            set
            {
                m_TrialState = value;
            }
        }

        /// <summary>
        /// Gets and sets the trial date
        /// </summary>
        public DateTime? TrialDate
        {
            get
            {
                return m_TrialDate;
            }
            set
            {
                m_TrialDate = value;
            }
        }

        /// <summary>
        /// Gets and sets days remaining in contract.
        /// </summary>
        public int? DaysRemaining
        {
            get
            {
                int sysResults = 30;
                if (this.TrialDate.HasValue)
                {
                    // DateDiff with DateInterval.Day counts calendar midnights crossed, not whole
                    // 24-hour spans, so the time of day is ignored. A start date 10 days ago gives
                    // 30 - 10 = 20. Past day 30 the result goes negative, and a future date gives
                    // more than 30.
                    sysResults = 30 - (int)Convert.ToInt32(Microsoft.VisualBasic.DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Day, this.TrialDate.GetValueOrDefault(), DateTime.Now));
                }
                if (m_DaysRemaining.HasValue)
                {
                    if (this.TrialDate.HasValue)
                    {
                        // With both values present the lower one wins, so a remote 25 against a
                        // local 20 reports 20.
                        return Math.Min(m_DaysRemaining.GetValueOrDefault(), sysResults);
                    }
                }
                if (m_DaysRemaining.HasValue)
                {
                    return m_DaysRemaining;
                }
                // Without a stored count this never returns null, even after setting null.
                return sysResults;
            }
            set
            {
                m_DaysRemaining = value;
            }
        }
    }
}
