using System;
using System.Linq;

namespace ObviVik
{
    /// <summary>
    /// Digital I/O card: its input and output lines.
    /// </summary>
    public class CHwDigitalIOCard : CHwCardObj
    {
        private CHwDigitalInOutPin[] m_InPins;
        private CHwDigitalInOutPin[] m_OutPins;

        public uint InputsCount
        {
            get { return (uint)m_InPins.Length; }
        }

        public uint OutputsCount
        {
            get { return (uint)m_OutPins.Length; }
        }

        public CHwDigitalIOCard(byte Address, uint InputsCount, uint OutputsCount)
            : base(ECardTypes.DigitalIO, Address)
        {
            m_InPins = new CHwDigitalInOutPin[InputsCount];
            for (uint i = 0; i < InputsCount; i++)
            {
                // Input lines get no card, so setting their State never sends anything. Output
                // lines get this card, so a user change writes the outputs.
                m_InPins[i] = new CHwDigitalInOutPin(null, i);
            }
            m_OutPins = new CHwDigitalInOutPin[OutputsCount];
            for (uint i = 0; i < OutputsCount; i++)
            {
                m_OutPins[i] = new CHwDigitalInOutPin(this, i);
            }
        }

        public CHwDigitalInOutPin GetInPin(UInt32 Index)
        {
            // An index out of range gives null rather than an exception.
            return (Index < m_InPins.Length) ? m_InPins[Index] : null;
        }

        public CHwDigitalInOutPin GetOutPin(UInt32 Index)
        {
            return (Index < m_OutPins.Length) ? m_OutPins[Index] : null;
        }

        /// <summary>
        /// Sets the input lines from answered bits, line i in bit (i % 8) of byte Offset + i / 8.
        /// </summary>
        internal void UpdateInputs(byte[] Bits, int Offset)
        {
            UpdatePins(m_InPins, Bits, Offset);
        }

        /// <summary>
        /// Sets the output lines from answered bits, as UpdateInputs.
        /// </summary>
        internal void UpdateOutputs(byte[] Bits, int Offset)
        {
            UpdatePins(m_OutPins, Bits, Offset);
        }

        private static void UpdatePins(CHwDigitalInOutPin[] Pins, byte[] Bits, int Offset)
        {
            for (int i = 0; i < Pins.Length && (Offset + i / 8) < Bits.Length; i++)
            {
                Pins[i].UpdateState(((Bits[Offset + i / 8] >> (i % 8)) & 1) == 1);
            }
        }

        /// <summary>
        /// Writes the outputs after the user changed one: over EVBEREX all output bits, over MODBUS the changed coil.
        /// </summary>
        internal void WriteOutputs(CHwDigitalInOutPin Changed)
        {
            // Four bytes hold 32 lines, so outputs from index 32 upward are left out of the
            // EVBEREX write.
            byte[] Bits = new byte[4];
            foreach (CHwDigitalInOutPin Pin in m_OutPins.Where(Pin => Pin.State && Pin.Index < 32))
            {
                Bits[Pin.Index / 8] |= (byte)(1 << (int)(Pin.Index % 8));
            }
            // Both frames go out on every change, because the card holds nothing that tells which
            // bus it is on.
            SendEvberexMessage(ECardCommands.comDigitalZapisVystupu, Bits);
            // MODBUS single-coil write: coil address high byte, then low byte, then FF 00 for on
            // or 00 00 for off. For example, output 5 switched on gives 00 05 FF 00.
            SendModbusMessage(EModbusOPCode.WriteSingleCoils,
                new byte[] { (byte)(Changed.Index >> 8), (byte)Changed.Index, (byte)(Changed.State ? 0xFF : 0x00), 0x00 });
        }
    }
}
