/*
 * Estimates battery time from a table of 101 per-percent entries, one for each whole percent from
 * 0 to 100. UpdateStatus runs as readings arrive: it tracks the whole percent, fills gaps when a
 * reading skips percents, clears caches and raises DataChanged. TimeRemaining and FullLifetime sum
 * per-percent values through ToDischarge or ToCharge, and a slot without samples borrows its
 * neighbours' mean from Average. The remaining time is then scaled by GetAccuracy, which compares
 * past predictions with the time elapsed since recorded timestamps. The table round-trips through
 * XML as per-percent averages and counts.
 */
using System;
using BatteryBar.Utilities.Win32;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace BatteryBar.Utilities.Batteries
{
    [Serializable()]
    public class TimeEstimate : IXmlSerializable
    {
        /// <summary>
        /// Indexed by whole battery percent; the constructor and ReadXml fill all 101 slots.
        /// </summary>
        private PowerPercent[] _percents;
        /// <summary>
        /// Zero means not computed, for both caches, so a real result of zero is recomputed on each
        /// read.
        /// </summary>
        private uint _cachedTimeRemaining = 0;
        private uint _cachedFullLifetime = 0;
        /// <summary>
        /// -1 means no reading has been seen yet; _lastPosition is the percent the cached remaining
        /// time was computed for.
        /// </summary>
        private int _position = -1;
        private int _lastPosition = -1;
        /// <summary>
        /// Incremented once per whole-percent change in UpdateStatus and once per entry loaded by
        /// ReadXml.
        /// </summary>
        private uint _count = 0;

        public event EventHandler DataChanged;

        public TimeEstimate()
        {
            _percents = new PowerPercent[101];

            for (int i = 0; i < _percents.Length; i++)
            {
                _percents[i] = new PowerPercent();
            }

            _cachedTimeRemaining = 0;
            _cachedFullLifetime = 0;
            _count = 0;
            _position = -1;
            _lastPosition = -1;

            // Percents at or below this value are left out of discharge sums and accuracy
            // sampling.
            SoftMinimum = Settings.Setting.SoftMinimumPercent;
        }

        [XmlIgnore()]
        public BatteryStatus BatteryStatus { get; set; }

        BatteryUpdateStatus Status { get { return BatteryStatus != null ? BatteryStatus.Status : new BatteryUpdateStatus(); } }

        public byte SoftMinimum { get; set; }

        public int Position { get { return _position; } }
        public uint Count { get { return _count; } }
        public uint FullLifetime 
        { 
            get 
            {
                // Example: with SoftMinimum 5 this sums the values of slots 100 down to 6.
                if (_cachedFullLifetime == 0)
                    _cachedFullLifetime = (uint)ToDischarge(100);

                return _cachedFullLifetime;
            } 
        }

        public uint TimeRemaining
        {
            get
            {
                uint rtrn;

                try
                {
                    double percentage = (double)Status.Percent;
                    double val = _cachedTimeRemaining;
                    double secRemain = 0;

                    // On a read before any UpdateStatus, the base percent comes from the current
                    // reading, so 42.6 gives 42.
                    if (_lastPosition < 0) _lastPosition = (int)Math.Truncate(percentage);

                    if (Status.SimplePowerState == BatteryStatusPowerState.Discharging)
                    {
                        if (_cachedTimeRemaining == 0)
                        {
                            val = ToDischarge(_lastPosition);
                            double acc = Math.Abs(GetAccuracy(val));

                            // Dividing by the ratio from GetAccuracy shortens the estimate when
                            // past predictions ran ahead of real time: 6000 seconds with a ratio
                            // of 1.2 becomes 5000.
                            val /= acc;

                            _cachedTimeRemaining = (uint)val;
                        }
                        double partial = percentage - Math.Truncate(percentage);
                        // The fraction of the current percent adds its share of that slot: at
                        // 42.6, with slot 42 worth 300 seconds, 0.6 × 300 = 180 is added to the
                        // cached 5000, giving 5180.
                        val += GetDischargeValueForPercent((int)Math.Truncate(percentage))* partial;
                        secRemain = val;
                    }

                    if (Status.SimplePowerState == BatteryStatusPowerState.Charging)
                    {
                        if (_cachedTimeRemaining == 0)
                        {
                            // Charging sums the slots above the current percent, so 42 sums slots
                            // 43 to 100.
                            val = this.ToCharge(_lastPosition);
                            double acc = Math.Abs(GetAccuracy(val));

                            val /= acc;

                            _cachedTimeRemaining = (uint)Math.Abs(val);
                        }

                        double partial = percentage - Math.Truncate(percentage);
                        // While charging, the part of the current slot already passed is
                        // subtracted rather than added.
                        val -= GetDischargeValueForPercent((int)Math.Truncate(percentage)) * partial;
                        secRemain = val;
                    }

                    // Any other power state leaves secRemain at 0, so the result is 0, the same as
                    // after an exception.
                    rtrn = Convert.ToUInt32(Math.Abs(secRemain));
                }
                catch (Exception ex)
                {
                    DebugLog.Log(ex);
                    rtrn = 0;
                }

                return rtrn;
            }
        } // TimeRemaining

        /// <summary>
        /// Clears both caches and positions and resets each slot, so the next UpdateStatus only
        /// records a position, without filling gaps or raising DataChanged.
        /// </summary>
        public void ResetPosition()
        {
            _cachedTimeRemaining = 0;
            _cachedFullLifetime = 0;
            _lastPosition = -1;
            _position = -1;

            foreach(PowerPercent item in _percents)
            {
                if (item != null)
                    item.Reset(null);
            }
        } //ResetPosition

        /// <summary>
        /// The first call after construction or ResetPosition only records the position. When the
        /// whole percent moves by exactly one, the new slot takes the old slot's timestamp, and
        /// GetAccuracy skips such copies.
        /// </summary>
        public void UpdateStatus()
        {
            int lastPercentInt = (int)Math.Floor(Status.Percent.Percentage);

            if (lastPercentInt != _position && _position >= 0)
            {
                int diff = lastPercentInt - _position;

                // Example: falling from 50 to 47 sets slots 49 and 48 to 0 and gives slot 47 the
                // seconds since slot 50's timestamp, or null if slot 50 has none. Rising from 50
                // to 53 gives slot 51 the elapsed seconds and slots 52 and 53 zero.
                if (Math.Abs(diff) > 1) // Position gap between percentage change.... Set unset position
                {
                    // Try to load previous timestamp

                    DateTime? prevTimestamp = _percents[_position].TimeStamp;
                    double? calcLastTime = null;

                    if (prevTimestamp != null)
                        calcLastTime = DateTime.Now.Subtract(_percents[_position].TimeStamp.Value).TotalSeconds;

                    if (diff > 0)
                    {
                        _percents[_position + 1].DischargeUntilSeconds = calcLastTime;

                        for (int i = _position + 2; i != lastPercentInt + 1; i++)
                            _percents[i].DischargeUntilSeconds = 0;
                    }
                    else
                    {
                        for (int i = _position - 1; i != lastPercentInt; i--)
                            _percents[i].DischargeUntilSeconds = 0;

                        _percents[lastPercentInt].DischargeUntilSeconds = calcLastTime;
                    }

                }
                else if (Math.Abs(diff) == 1)
                {
                    // If diff 1, just put
                    _percents[lastPercentInt].TimeStamp = _percents[_position].TimeStamp;
                }

                //Reset caches
                _cachedFullLifetime = 0;
                _count++;

                OnDataChanged();
            }

            _position = lastPercentInt;

            // A new whole percent invalidates the cached remaining time, which belongs to
            // _lastPosition.
            if (_position != _lastPosition)
            {
                _cachedTimeRemaining = 0;
                _lastPosition = _position;
            }

        }

        /// <summary>
        /// Averages up to five nearest slots with data above and up to five below, stopping before
        /// slot 0, then averages the two means. Example: 50 and 60 above give 55, 40 below gives
        /// 40, and the result is 47.5. Returns 0 when no slot has data.
        /// </summary>
        public double Average(int percent)
        {
            double percForw = 0;
            double percForwardAvg = 0;
            double percBack = 0;
            double percBackAvg = 0;
            int count = 0;

            #region Discharge

            for (int i = percent + 1; i < _percents.Length; i++)
            {
                if (_percents[i].Average > 0)
                {
                    count++;
                    percForwardAvg += _percents[i].Average;
                }

                if (count >= 5)
                    break;
            }

            if (count > 0)
                percForw = percForwardAvg / count;

            #endregion

            #region Charge

            count = 0;

            for (int i = percent - 1; i > 0; i--)
            {
                if (_percents[i].Average > 0)
                {
                    count++;
                    percBackAvg += _percents[i].Average;
                }

                if (count >= 5)
                    break;
            }

            if (count > 0)
            {
                if (percForw > 0)
                    percForw = (percForw + (percBackAvg / count)) / 2d;
                else
                    percForw = percBackAvg / count;
            }

            #endregion 

            return percForw;
        }

        /// <summary>
        /// Sums from percent down to SoftMinimum + 1, so the given percent is included; the result
        /// is 0 when percent is at or below SoftMinimum.
        /// </summary>
        public double ToDischarge(int percent)
        {
            double calc = 0;

            for (int i = percent; i > 0 && i > SoftMinimum && i > 0; i--)
            {
                calc += GetDischargeValueForPercent(i);
            }

            return calc;
        }

        /// <summary>
        /// Unlike ToDischarge, leaves out the given percent and has no lower bound: it sums percent
        /// + 1 up to 100.
        /// </summary>
        public double ToCharge(int percent)
        {
            double calc = 0;

            for (int i = percent + 1; i < _percents.Length; i++)
            {
                calc += GetDischargeValueForPercent(i);
            }

            return calc;
        }

        /// <summary>
        /// Uses the slot's own average once it has samples, otherwise the neighbour interpolation
        /// from Average.
        /// </summary>
        private double GetDischargeValueForPercent(int percent)
        {
            double val = 0;

            if (_percents[percent].Count > 0)
                val += _percents[percent].Average;
            else
                val += Average(percent);

            return val;
        }

        /// <summary>
        /// Returns the mean ratio of predicted to observed seconds across recent timestamped slots,
        /// or 1 without enough samples; TimeRemaining divides by it.
        /// </summary>
        public double GetAccuracy(double timeRemaining)
        {
            TimeSpan rem = TimeSpan.FromSeconds(timeRemaining);
            TimeSpan next, diff, recorded;
            double actual = 0;
            double accuracy = 0;
            double counter = 0;

            int stop, k;
            BatteryUpdateStatus status = Status;

            if (status.SimplePowerState == BatteryStatusPowerState.Charging)
            {
                // Charging samples slots from up to 16 below the current percent; at 40 this
                // covers k = 24 to 38.
                stop = _lastPosition < 17 ? 1 : _lastPosition - 16;

                for (k = stop; k < _lastPosition - 1 && k < _percents.Length; k++)
                {
                    if (_percents[k] == null) continue;
                    if (_percents[k].TimeStamp == null) continue;
                    // A slot sharing its predecessor's timestamp was copied there by UpdateStatus
                    // and would repeat the same sample.
                    if (_percents[k-1].TimeStamp != null && _percents[k-1].TimeStamp == _percents[k].TimeStamp) continue;

                    next = TimeSpan.FromSeconds(ToCharge(k));
                    diff = next - rem;
                    recorded = DateTime.Now - _percents[k].TimeStamp.Value;

                    // Example: a predicted 1000 seconds between slot k and now, against 800
                    // seconds actually elapsed, gives 1.25; ratios of 3 or more are dropped.
                    actual = diff.TotalSeconds / recorded.TotalSeconds;
                    if (actual < 3)
                    {
                        accuracy += actual;
                        counter++;
                    }
                }

            } // charging
            else if (Status.SimplePowerState == BatteryStatusPowerState.Discharging)
            {
                // Discharging samples slots from up to 16 above; at 40 this covers k = 56 down to
                // 42, never at or below SoftMinimum.
                stop = _lastPosition > 83 ? 100 : _lastPosition + 16;

                for (k = stop; k > _lastPosition + 1 && k > SoftMinimum && k > 0; k--)
                {
                    if (_percents[k] == null) continue;
                    if (_percents[k].TimeStamp == null) continue;

                    // Timestamps are compared as default-format text, so two in the same second
                    // match; the k + 1 guard avoids index 101 when starting at 100.
                    if (k + 1 <= 100 && _percents[k + 1].TimeStamp != null && _percents[k + 1].TimeStamp.Value.ToString() == _percents[k].TimeStamp.Value.ToString()) continue;

                    next = TimeSpan.FromSeconds(ToDischarge(k));
                    diff = next - rem;
                    recorded = DateTime.Now - _percents[k].TimeStamp.Value;

                    actual = diff.TotalSeconds / recorded.TotalSeconds;
                    if (actual < 3)
                    {
                        accuracy += actual;
                        counter++;
                    }
                } // discharging

            }

            // More than three samples are required, so with three or fewer the estimate stays
            // unscaled.
            actual = counter > 3 ? accuracy / counter : 1;

            return actual;
        }

        protected virtual void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        } // GetSchema()

        /// <summary>
        /// Rebuilds every slot before reading, so entries missing from the XML stay empty; _count
        /// is added to, not cleared.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            _percents = new PowerPercent[101];

            for (int i = 0; i < _percents.Length; i++)
            {
                _percents[i] = new PowerPercent();
            }

            _position = -1;

            // Expects to sit on an element named Percents whose PowerPercent children carry
            // Percentage, Average and Count attributes, as WriteXml writes them.
            if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "Percents")
            {
                // Stops at the first end element, which is the closing Percents tag because the
                // children are empty elements.
                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None))
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "PowerPercent" && reader.HasAttributes)
                    {
                        int percentage = 0;
                        ushort average = 0;
                        ushort count = 0;

                        // A malformed attribute is logged, and for percentages 1 to 99 the slot is
                        // replaced by a fresh entry; a failed Percentage parse leaves percentage
                        // at 0 and changes nothing.
                        try
                        {
                            percentage = Convert.ToInt32(reader.GetAttribute("Percentage"));

                            if (percentage >= 0 && percentage <= 100)
                            {
                                average = Convert.ToUInt16(reader.GetAttribute("Average"));
                                count = Convert.ToUInt16(reader.GetAttribute("Count"));

                                _percents[percentage].SetData(average, count);

                                _count++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Remove corrupted value
                            if (percentage > 0 && percentage < 100)
                                _percents[percentage] = new PowerPercent();
                            DebugLog.Log(ex);
                        }
                    }
                }	

                // When Read hit the end of input, NodeType is None and there is no end tag to
                // consume.
                if (reader.NodeType != XmlNodeType.None)
                    reader.ReadEndElement();
            }
        } // ReadXml()

        /// <summary>
        /// Writes only slots with samples, as children of the element the serializer opens around
        /// this call.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            for (int i = 0; i < _percents.Length; i++)
            {
                try
                {
                    if (_percents[i].Count > 0)
                    {
                        writer.WriteStartElement("PowerPercent");
                        writer.WriteAttributeString("Percentage", i.ToString());
                        writer.WriteAttributeString("Average", _percents[i].Average.ToString());
                        writer.WriteAttributeString("Count", _percents[i].Count.ToString());

                        writer.WriteEndElement();
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Log(ex);

                    // If a failure leaves an element open, it is closed so the next entry is not
                    // nested inside it.
                    if (writer.WriteState == WriteState.Element)
                        writer.WriteEndElement();
                }
            }
        }
        #endregion
    }
}
