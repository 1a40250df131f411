using System;

namespace ObviVik
{
    /// <summary>
    /// One input or output line of a digital I/O card.
    /// </summary>
    public class CHwDigitalInOutPin
    {
        /// <summary>
        /// Card of an output line, null for an input line.
        /// </summary>
        private CHwDigitalIOCard m_OutputCard;
        private bool m_State;

        internal UInt32 Index { get; private set; }

        /// <summary>
        /// Line state; setting an output line to a new state writes the card's outputs.
        /// </summary>
        public bool State
        {
            get
            {
                return m_State;
            }
            set
            {
                // Only a change writes. Setting the state a line already has sends nothing.
                if (m_State != value)
                {
                    m_State = value;
                    if (m_OutputCard != null)
                    {
                        // Called after m_State is set, so the written bits include the new state.
                        m_OutputCard.WriteOutputs(this);
                    }
                }
            }
        }

        internal CHwDigitalInOutPin(CHwDigitalIOCard OutputCard, UInt32 PinIndex)
        {
            m_OutputCard = OutputCard;
            Index = PinIndex;
        }

        /// <summary>
        /// State as the card answered it.
        /// </summary>
        internal void UpdateState(bool NewState)
        {
            // Goes around the setter, so a state taken from an answer is never written back to the
            // card.
            m_State = NewState;
        }
    }
}
