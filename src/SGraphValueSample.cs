using System;

namespace ObviVik
{
    /// <summary>
    /// Current value of one card value, by the value's id.
    /// </summary>
    public struct SGraphValueSample
    {
        public Int32 Id;
        public Int32 Value;

        /// <summary>
        /// default(SGraphValueSample) has Id 0 and Value 0.
        /// </summary>
        public SGraphValueSample(Int32 ValueId, Int32 CurrentValue)
        {
            Id = ValueId;
            Value = CurrentValue;
        }
    }
}
