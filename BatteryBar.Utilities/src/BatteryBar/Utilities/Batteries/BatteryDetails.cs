/*
 * Holds a battery's fixed details copied from a BatteryInformation record and works out a wear
 * figure from them. The constructor sends each value through the property setters, so any capacity
 * above 1,000,000 is stored as 0 and the chemistry text passes through TextHelper.ajb. BatteryWear
 * reads both capacity getters, so it is non-zero only when a valid designed capacity exceeds the
 * full-charge capacity.
 */
namespace BatteryBar.Utilities.Batteries
{
    using BatteryBar.Utilities.Win32;

    public struct BatteryDetails
    {
        private string chemistry;
        private uint designedCapacity;
        private uint fullChargedCapacity;
        private uint cycleCount;
        private uint lowBatteryLevel;
        private uint criticalBatteryLevel;
        public BatteryDetails(BatteryInformation info)
        {
            // Clearing the struct first assigns every backing field, which the struct constructor
            // needs before it may call the property setters below.
            this = new BatteryDetails();
            this.Chemistry = info.Chemistry;
            this.DesignedCapacity = info.DesignedCapacity;
            this.FullChargedCapacity = info.FullChargedCapacity;
            this.CycleCount = info.CycleCount;
            // DefaultAlert1 supplies the low level and DefaultAlert2 the critical level.
            this.LowBatteryLevel = info.DefaultAlert1;
            this.CriticalBatteryLevel = info.DefaultAlert2;
        }
        public string Chemistry
        {
            get
            {
                return this.chemistry;
            }
            set
            {
                this.chemistry = value;
                this.chemistry = TextHelper.ajb(this.chemistry);
            }
        }
        public uint DesignedCapacity
        {
            get
            {
                // A stored value of 0 (unknown or clamped) is replaced by FullChargedCapacity, and
                // so is one not above it, so the result is never below FullChargedCapacity; e.g.
                // stored 40000 with full 45000 yields 45000.
                if (this.designedCapacity > 0 && this.designedCapacity > this.FullChargedCapacity)
                {
                    return designedCapacity;
                }
                return FullChargedCapacity;
            }
            set
            {
                // Readings above 1,000,000 are treated as invalid and stored as 0.
                if (value > 1000000)
                {
                    value = 0;
                }
                this.designedCapacity = value;
            }
        }
        public uint FullChargedCapacity
        {
            get
            {
                return this.fullChargedCapacity;
            }
            set
            {
                if (value > 1000000)
                {
                    value = 0;
                }
                this.fullChargedCapacity = value;
            } 
        }
        public Percent BatteryWear
        {
            get
            {
                // The DesignedCapacity getter never returns less than FullChargedCapacity, so this
                // branch runs only when the stored designed capacity exceeds a non-zero
                // full-charge one; e.g. 50000 and 45000 give Percent(5000, 50000).
                if (this.DesignedCapacity > 0 && this.FullChargedCapacity > 0 && this.FullChargedCapacity < this.DesignedCapacity)
                {
                    return new Percent(DesignedCapacity - FullChargedCapacity, DesignedCapacity);
                }
                return new Percent(0);
            }
        }
        public uint CycleCount
        {
            get
            {
                return this.cycleCount;
            }
            set
            {
                this.cycleCount = value;
            }
        }
        public uint LowBatteryLevel
        {
            get
            {
                return this.lowBatteryLevel;
            }
            set
            {
                this.lowBatteryLevel = value;
            }
        }
        public uint CriticalBatteryLevel
        {
            get
            {
                return this.criticalBatteryLevel;
            }
            set
            {
                this.criticalBatteryLevel = value;
            }
        }
    }
}
