#region

using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Win32;

#endregion

namespace BatteryBar.Utilities.Batteries {
    /// <summary>
    ///     The base for creating an estimate
    /// </summary>
    [Serializable]
    [XmlRoot("TimeEstimate")]
    internal abstract class TimeEstimateBase : TimeEstimate, IXmlSerializable {
        /// <summary>
        ///     Occurs when the underlying data for this estimate has changed
        /// </summary>
        private EventHandler DataChanged;

        /// <summary>
        ///     The data collected for each percentage
        /// </summary>
        protected PercentTime[] _percents;

        /// <summary>
        ///     A cache for how long it would take for the percentage to go from full to empty with this battery
        /// </summary>
        protected int _cachedTimeRemaining;

        /// <summary>
        ///     A cache for how long it would take this estimate to fully recharge/drain
        /// </summary>
        protected int _cachedFullRuntime;

        /// <summary>
        ///     The current position of this estimate
        /// </summary>
        protected int _position;

        /// <summary>
        ///     The last position of this estimate
        /// </summary>
        protected int _lastPosition;

        /// <summary>
        ///     The number of tests that have been done
        /// </summary>
        protected uint _count;

        /// <summary>
        ///     The scheme name associated with this estimate
        /// </summary>
        protected ItemIdentity _schemeName;

        /// <summary>
        ///     The status source
        /// </summary>
        private BatteryMonitor _statusSource;

        /// <summary>
        ///     The soft minimum percentage
        /// </summary>
        private byte _softMinimumPercent;

        /// <summary>
        ///     The scheme for this estimate
        /// </summary>
        private ItemIdentity _scheme;

        /// <summary>
        ///     Initializes this estimate
        /// </summary>
        public TimeEstimateBase() {
            //Initialize
            _percents = new PercentTime[101];
            // Every slot from 0 through 100 is filled, so the indexing code below can assume
            // non-null entries.
            for (var i = 0; i < _percents.Length; i += 1) {
                _percents[i] = new PercentTime();
            }
            _cachedTimeRemaining = 0;
            _cachedFullRuntime = 0;
            _count = 0;
            // -1 marks "no position yet"; UpdateEstimate records no interval until a real position
            // exists.
            _position = - 1;
            _lastPosition = -1;
            SetSoftMinimumPercent(Setting.SoftMinimumPercent);
        }

        /// <summary>
        ///     Adds a handler that is called when the underlying data for this estimate has changed
        /// </summary>
        /// <param name="value"></param>
        public void AddDataChangedHandler(EventHandler value) {
            // Lock-free add: the combine is retried with CompareExchange until no other thread has
            // replaced the delegate in the meantime.
            EventHandler handler = DataChanged;
            EventHandler assumed;
            do {
                assumed = handler;
                EventHandler combined = (EventHandler) Delegate.Combine(assumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref DataChanged, combined, assumed);
            } while (handler != assumed);
        }

        /// <summary>
        ///     Removes a handler that is called when the underlying data for this estimate has changed
        /// </summary>
        /// <param name="value"></param>
        public void RemoveDataChangedHandler(EventHandler value) {
            EventHandler handler = DataChanged;
            EventHandler assumed;
            do {
                assumed = handler;
                EventHandler removed = (EventHandler) Delegate.Remove(assumed, value);
                handler = System.Threading.Interlocked.CompareExchange(ref DataChanged, removed, assumed);
            } while (handler != assumed);
        }

        /// <summary>
        ///     Gets the status source for this estimate
        /// </summary>
        public BatteryMonitor GetBatteryStatusSource() {
            return _statusSource;
        }

        /// <summary>
        ///     Sets the status source for this estimate
        /// </summary>
        /// <param name="value"></param>
        public void SetBatteryStatusSource(BatteryMonitor value) {
            _statusSource = value;
        }

        /// <summary>
        ///     Gets the battery status used to get information about this battery and its charge
        /// </summary>
        protected BatteryUpdateStatus GetCurrentBatteryStatus() {
            // Without a monitor a default status is returned, so callers read a zero percent
            // instead of failing.
            return GetBatteryStatusSource() != null ? GetBatteryStatusSource().Status : default(BatteryUpdateStatus);
        }

        /// <summary>
        ///     Gets the minimum percentage that will be used for estimation
        /// </summary>
        public Byte GetSoftMinimumPercent() {
            return _softMinimumPercent;
        }

        /// <summary>
        ///     Sets the minimum percentage that will be used for estimation
        /// </summary>
        /// <param name="value"></param>
        public void SetSoftMinimumPercent(Byte value) {
            _softMinimumPercent = value;
        }

        /// <summary>
        ///     Gets the current position of this estimate
        /// </summary>
        public Int32 GetPosition() {
            return _position;
        }

        /// <summary>
        ///     Gets the number of updates recorded by this estimate
        /// </summary>
        public UInt32 GetUpdateCount() {
            return _count;
        }

        /// <summary>
        ///     Gets the scheme for this estimate
        /// </summary>
        public ItemIdentity GetScheme() {
            return _scheme;
        }

        /// <summary>
        ///     Sets the scheme for this estimate
        /// </summary>
        /// <param name="value"></param>
        public void SetScheme(ItemIdentity value) {
            _scheme = value;
        }

        /// <summary>
        ///     Gets the time remaining for this estimate
        /// </summary>
        public abstract int EstimateTimeRemaining();

        /// <summary>
        ///     Resets the estimate
        /// </summary>
        public void ResetEstimates() {
            _cachedTimeRemaining = 0;
            _cachedFullRuntime = 0;
            _lastPosition = -1;
            _position = - 1;
            // Only the timestamps are cleared. The averages and counts stay, so learned
            // per-percent timings survive a reset.
            foreach (var percent in _percents) {
                if (percent != null) {
                    percent.LastTimeChange = null;
                }
            }
        }

        /// <summary>
        ///     Records the time taken by the current percentage of the battery
        /// </summary>
        public virtual void UpdateEstimate() {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);
            int percentCharge, percentAdjust, i, j;

            BatteryUpdateStatus status = GetCurrentBatteryStatus();

            percentCharge = status.Percent.ToWholeNumber();

            // Work is done only when the whole-number percent differs from the stored position.
            if (percentCharge != _position) {
                DebugLog.Log(DebugLog.LogLevel.Debug, string.Format(ResourceStrings.DebugPercentPositionChangeText, percentCharge, _position));
                if (_position >= 0) {
                    percentAdjust = percentCharge - _position;
                    DebugLog.Log(DebugLog.LogLevel.Debug, string.Format(ResourceStrings.DebugPercentAdjustmentText, percentAdjust));
                    // A jump of two may be a reading that flickers between neighbours. If the raw
                    // value is at least .85 into its percent, it is treated as a single step and
                    // re-rounded.
                    if (Math.Abs(percentAdjust) == 2) {
                        //Some batteries can flash between two numbers, 98 to 99, for instance. In this instance we flip/flop around. To fix this, we see what the percent is like before we round it to a whole number.  Zero is being treated here as approaching the previous position (when _activePosition is 0 (or 1) and percentCharge is 100)
                        status = GetCurrentBatteryStatus();

                        Double percentile = status.Percent.Percentage;

                        if ((percentile - Math.Truncate(GetCurrentBatteryStatus().Percent.Percentage)) >= .85) {
                            percentAdjust = 1;
                            status = GetCurrentBatteryStatus();
                            percentCharge = (int) Math.Floor(Math.Round(status.Percent.Percentage, 0, MidpointRounding.AwayFromZero));
                        }
                    }
                    // For a multi-percent jump, the elapsed time since the last change is credited
                    // to one percent, and the skipped percents get 0 s samples.
                    if (Math.Abs(percentAdjust) > 1) {
                        /* If, for some reason we skipped a position, fill in the positions we missed with 0 */
                        double? gap;

                        if (_percents[_position].LastTimeChange != null) {
                            DebugLog.Log(DebugLog.LogLevel.Debug, ResourceStrings.PercentPositionTimeChangeText, _position, (DateTime) _percents[_position].LastTimeChange);
                            gap = (DateTime.Now - (DateTime) _percents[_position].LastTimeChange).TotalSeconds;
                        }
                        else {
                            gap = null;
                        }
                        DebugLog.Log(DebugLog.LogLevel.Info, ResourceStrings.DebugMissingPercentSkipper, _position, percentCharge);
                        if (percentAdjust > 0) {
                            status = GetCurrentBatteryStatus();
                            // Skipped percents are filled in while the battery is on mains power.
                            if ((status.PowerState & BatteryStatusPowerState.Online) == BatteryStatusPowerState.Online) {
                                _percents[_position + 1].PercentChanged(gap);
                                DebugLog.Log(DebugLog.LogLevel.Info, ResourceStrings.DebugPercentPositionTimeText, _position + 1, gap, _percents[_position + 1].AverageTime);
                                // The loop runs until it passes percentCharge, so it depends on
                                // percentCharge being above _position + 1 here.
                                for (j = _position + 2; j != percentCharge + 1; j++) {
                                    _percents[j].PercentChanged(0d);
                                    DebugLog.Log(DebugLog.LogLevel.Info, ResourceStrings.DebugPercentPosition0TimeText, j, _percents[j].AverageTime);
                                }
                            }
                        }
                        else if (percentAdjust < 0) {
                            status = GetCurrentBatteryStatus();
                            if (status.SimplePowerState == BatteryStatusPowerState.Discharging) {
                                // Walks downward from the old position to just above the new one,
                                // zero-filling each percent, then credits the gap to the new
                                // percent.
                                for (i = _position - 1; i != percentCharge; i--) {
                                    _percents[i].PercentChanged(0d);
                                    DebugLog.Log(DebugLog.LogLevel.Info, ResourceStrings.DebugPercentPosition0TimeText, i, _percents[i].AverageTime);
                                }
                                _percents[percentCharge].PercentChanged(gap);
                                DebugLog.Log(DebugLog.LogLevel.Info, ResourceStrings.DebugPercentPositionTimeText, percentCharge, gap, _percents[percentCharge].AverageTime);
                            }
                        }
                    }
                    else if (Math.Abs(percentAdjust) == 1) {
                        DebugLog.Log(DebugLog.LogLevel.Debug, ResourceStrings.PercentPositionTimeChangeText, _position, _percents[_position].LastTimeChange ?? new DateTime());
                        //we didn't skip a position, but we may have missed one
                        _percents[percentCharge].PercentChanged(_percents[_position].LastTimeChange);
                        DebugLog.Log(DebugLog.LogLevel.Info, ResourceStrings.DebugPercentPositionTimeText, percentCharge, _percents[percentCharge].LastValueAdded, _percents[percentCharge].AverageTime);
                    }
                    // Invalidates the cached full runtime, because a new sample was just added.
                    _cachedFullRuntime = 0;
                    _count += 1;
                    OnDataChanged();
                }
            }

            // A 0% reading is stored as -1, so the next change will not measure an interval that
            // starts from zero.
            _position = (percentCharge > 0 ? percentCharge : - 1);

            if (_position != _lastPosition) {
                DebugLog.Log(DebugLog.LogLevel.Debug, ResourceStrings.DebugPercentChangeTaken, _lastPosition, _position);
                // The cache is cleared on every position change, which forces
                // EstimateTimeRemaining to recompute.
                _cachedTimeRemaining = 0;
                _lastPosition = _position;
            }
        }

        /// <summary>
        ///     Returns that estimated time of a percent, based on the averages of the closest percentages
        /// </summary>
        /// <param name="percent"></param>
        protected double GetNeighborAverageTime(int percent) {
            // Takes up to five recorded percents above and up to five below, then averages the two
            // means. Percent 0 is never used below. The result is 0 when there is no data at all.
            int nearPercents = 0;
            Double totalNearPercents = 0;

            int backPercents = 0;

            Double totalBackPercents = 0;

            Double result = 0;

            //Get recharge percents
            for (int i = percent + 1; i < _percents.Length; ++i) {
                if (_percents[i].AverageTime > 0) {
                    nearPercents += 1;
                    totalNearPercents += _percents[i].AverageTime;
                }
                if (nearPercents >= 5)
                    break;
            }

            if (nearPercents > 0)
                result = totalNearPercents / nearPercents;

            //Get Discharge Percents
            for (int i = percent - 1; i > 0; --i) {
                if (_percents[i].AverageTime > 0) {
                    backPercents += 1;
                    totalBackPercents += _percents[i].AverageTime;
                }
                if (backPercents >= 5)
                    break;
            }
            if (backPercents > 0) {
                //Average the two together
                if (result > 0)
                    result = (result + totalBackPercents / backPercents) / 2;
                else
                    result = totalBackPercents / backPercents;
            }

            return result;
        }

        /// <summary>
        ///     Gets the number of samples recorded for the specified percentage
        /// </summary>
        /// <param name="i"></param>
        public virtual int GetSampleCount(int i) {
            return _percents[i].Count;
        }

        /// <summary>
        ///     Gets the estimated time to the specified percentage of this estimate
        /// </summary>
        /// <param name="percent"></param>
        public double GetAverageTime(int percent) {
            double result = 0;
            // Percents with samples use their own average, in whole seconds. Those
            // without fall back to their neighbours.
            if (_percents[percent].Count > 0)
                result += _percents[percent].AverageTime;
            else
                result += GetNeighborAverageTime(percent);
            return result;
        }

        #region Debug

        /// <summary>
        ///     Gives off a data changed message to anyone lissening
        /// </summary>
        protected virtual void OnDataChanged() {
            if (DataChanged != null) {
                DataChanged(this, new EventArgs());
            }
        }

        #endregion Debug

        #region Xml Serialization

        /// <summary>
        ///     This method is actually unused, so just return a null value
        /// </summary>
        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        ///     Reads an estimate information from a Xml format
        /// </summary>
        /// <param name="reader">The reader to use</param>
        public void ReadXml(XmlReader reader) {
            // Loading discards existing data and starts from 101 empty slots.
            _percents = new PercentTime[101];
            for (var i = 0; i < _percents.Length; i += 1) {
                _percents[i] = new PercentTime();
            }
            _position = -1;
            if (reader.MoveToContent() == XmlNodeType.Element && (reader.LocalName == "TimeEstimate" || reader.LocalName == "DischargeTimeEstimate")) {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None) {
                    if (reader.NodeType == XmlNodeType.Element && (reader.Name == "PercentSegment") && reader.HasAttributes) {
                        int percentSegment = 0;
                        UInt16 totalValue = 0, numberOfOccurences = 0;
                        try {
                            percentSegment = Convert.ToInt32(reader.GetAttribute("position"));
                            // Out-of-range positions are skipped silently so they cannot index
                            // outside the array.
                            if (percentSegment >= 0 && percentSegment <= 100) {
                                totalValue = Convert.ToUInt16(reader.GetAttribute("totalValue"));
                                numberOfOccurences = Convert.ToUInt16(reader.GetAttribute("numberOfOccurences"));
                                _percents[percentSegment].LoadData(totalValue, numberOfOccurences);
                                _count += 1;
                            }
                        }
                        catch (Exception ex) {
                            if ((percentSegment > 0) && (percentSegment < 100)) {
                                // A failed parse for positions 1 through 99 leaves that slot empty.
                                _percents[percentSegment] = new PercentTime();
                            }
                            DebugLog.LogException(DebugLog.LogLevel.Error, ex);
                        }
                    }
                }
                if (reader.NodeType != XmlNodeType.None)
                    reader.ReadEndElement();
            }
        }

        /// <summary>
        ///     Writes the estimate information to an xml format
        /// </summary>
        /// <param name="writer">The writer to use</param>
        public void WriteXml(XmlWriter writer) {
            for (var i = 0; i < _percents.Length; i += 1) {
                try {
                    if (_percents[i].Count > 0) {
                        writer.WriteStartElement("PercentSegment");
                        writer.WriteAttributeString("position", i.ToString());
                        // The "totalValue" attribute holds the average, and ReadXml passes it back
                        // into LoadData together with the count.
                        writer.WriteAttributeString("totalValue", _percents[i].AverageTime.ToString());
                        writer.WriteAttributeString("numberOfOccurences", _percents[i].Count.ToString());
                        writer.WriteEndElement();
                    }
                }
                catch (Exception ex) {
                    DebugLog.Log(DebugLog.LogLevel.Critical, "Percent exception processing for " + i + "\r\n");
                    DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
                    // If an element was left open by the failure, it is closed so the writer stays
                    // well-formed for the following segments.
                    if (writer.WriteState == WriteState.Element)
                        writer.WriteEndElement();
                }
            }
        }

        #endregion Xml Serialization
    }
}
