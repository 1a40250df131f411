// Stand-in for a digital I/O card on the RS485 line, as CHwDigitalIOCard reads it: its outputs are wired back to its inputs.
using System;
using ObviVik;

namespace CardSimulator
{
    public class CSimDigitalIOCard
    {
        private const byte LinesCount = 16;
        private const int Begin = (int)EModbusDataPos.DataBegin;

        private UInt32 m_Outputs;

        public byte Address { get; private set; }

        public CSimDigitalIOCard(byte CardAddress)
        {
            Address = CardAddress;
        }

        public CEvberex485Message Answer(CEvberex485Message Request)
        {
            if (Request.Address != Address)
            {
                return null;
            }
            switch (Request.Command)
            {
                case ECardCommands.comDigitalDetekceDesky:
                    return new CEvberex485Message(ECardCommands.comDigitalDeskaOK, Address, new byte[] { 1, 0, 7, LinesCount, LinesCount });

                case ECardCommands.comDigitalCteniVstupu:
                    byte[] Bits = new byte[8];
                    BitConverter.GetBytes(m_Outputs).CopyTo(Bits, 0);
                    BitConverter.GetBytes(m_Outputs).CopyTo(Bits, 4);
                    return new CEvberex485Message(ECardCommands.comDigitalCteniVstupu, Address, Bits);

                case ECardCommands.comDigitalZapisVystupu:
                    m_Outputs = BitConverter.ToUInt32(Request.Data, Begin) & 0xFFFF;
                    return new CEvberex485Message(ECardCommands.comDigitalACK, Address);
            }
            return null;
        }

        public CModbus485Message Answer(CModbus485Message Request)
        {
            byte[] Data = Request.Data;
            if (Request.Address != Address)
            {
                return null;
            }
            // Function codes not handled here get no answer, whereas a MODBUS slave sends an
            // illegal-function exception response.
            switch (Request.FunctionCode)
            {
                case EModbusOPCode.ReportSlaveId:
                    return new CModbus485Message(EModbusOPCode.ReportSlaveId, Address,
                        new byte[] { 5, (byte)EModbusCardType.PLCInOut, 0xFF, (byte)EModbusCardPort.Digital, LinesCount, LinesCount }, 0);

                case EModbusOPCode.ReadInputs:
                case EModbusOPCode.ReadCoils:
                    int Start = (Data[2] << 8) | Data[3];
                    int Count = Math.Min((Data[4] << 8) | Data[5], LinesCount - Start);
                    byte[] Bits = new byte[1 + (Count + 7) / 8];
                    Bits[0] = (byte)(Bits.Length - 1);
                    for (int i = 0; i < Count; i++)
                    {
                        Bits[1 + i / 8] |= (byte)(((m_Outputs >> (Start + i)) & 1) << (i % 8));
                    }
                    return new CModbus485Message(Request.FunctionCode, Address, Bits, 0);

                case EModbusOPCode.WriteSingleCoils:
                    int Coil = (Data[2] << 8) | Data[3];
                    // Only the value's high byte is read: 0xFF sets the coil and anything else
                    // clears it, whereas MODBUS accepts only 0xFF00 or 0x0000 and answers other
                    // values with an exception.
                    m_Outputs = (Data[4] == 0xFF) ? (m_Outputs | (1u << Coil)) : (m_Outputs & ~(1u << Coil));
                    return new CModbus485Message(Request.FunctionCode, Address, new byte[] { Data[2], Data[3], Data[4], Data[5] }, 0);
            }
            return null;
        }
    }
}
