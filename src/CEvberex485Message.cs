/*
 * Builds and parses fixed-size RS-485 frames of MessageLength bytes. An outgoing frame gets the
 * address, the command code and an optional payload, then a CRC-16 over every byte in front of the
 * CRC field. An incoming buffer is wrapped as is, and its command and address are read out.
 * CheckCrc recomputes the checksum to validate a frame, and the send counter with IsAttemptSendMax
 * tells a sender when a message has used up its allowed repeats.
 */
using System;
using System.Text;

namespace ObviVik
{
    public class CEvberex485Message
    {
        private UInt32 m_SendedCounter;
        private UInt32 m_MaxRepeat;


        /// <summary>
        /// Whole frame length, CRC included; the CRC routines and the parsing in the buffer
        /// constructor act only on buffers of exactly this size.
        /// </summary>
        public static UInt32 MessageLength = 12;
        public ECardCommands Command { get; private set; }
        public Byte Address { get; private set; }

        public Byte[] Data { get; private set; }


        public CEvberex485Message(ECardCommands Cmd, Byte Addr)
            : this(Cmd, Addr, null)
        {
        }

        public CEvberex485Message(ECardCommands Cmd, Byte Addr, Byte[] MsgData)
            : this(Cmd, Addr, MsgData, 0)
        {
        }

        public CEvberex485Message(ECardCommands Cmd, Byte Addr, Byte[] MsgData, UInt32 MsgMaxRepeat)
        {
            Command = Cmd;
            Address = Addr;
            m_SendedCounter = 0;
            m_MaxRepeat = MsgMaxRepeat;
            Data = new byte[MessageLength];
            Array.Clear(Data, 0, Data.Length);

            if (MsgData != null)
            {
                // A payload must be shorter than MessageLength - 1 bytes, so under 11 for 12; a
                // longer one is ignored and the data area stays zero.
                if (MsgData.Length < (MessageLength - 1)) // without CRC
                {
                    MsgData.CopyTo(Data, (int)EModbusDataPos.DataBegin);
                }
            }
            // Written after the payload copy, so these two bytes take precedence over any payload
            // bytes at the same positions, and before the CRC, so the checksum covers them.
            Data[(int)EModbusDataPos.Address] = Address;
            Data[(int)EModbusDataPos.FuncCode] = (byte)Command;

            byte[] CRC = GetCRC16(Data);
            if (CRC != null)
            {
                if (CRC.Length == (int)EModbusDataPos.CrcLength)
                {
                    Data[MessageLength - (int)EModbusDataPos.CrcHight] = CRC[0];
                    Data[MessageLength - (int)EModbusDataPos.CrcLow] = CRC[1];
                }
            }
        }

        /// <summary>
        /// Wraps a received buffer by reference, without copying it. Command and address are parsed
        /// only when the length is exactly MessageLength; otherwise they stay comFirst and 0. A
        /// null buffer leaves Data null, which CheckCrc and ToString handle.
        /// </summary>
        public CEvberex485Message(byte[] Buffer)
        {
            m_SendedCounter = 0;
            m_MaxRepeat = 0;
            Command = ECardCommands.comFirst;
            Address = 0;

            try
            {
                if (Buffer != null)
                {
                    Data = Buffer;

                    if (Buffer.Length == MessageLength)
                    {
                        Command = (ECardCommands)Buffer[(int)EModbusDataPos.FuncCode];
                        Address = Buffer[(int)EModbusDataPos.Address];
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("EXCEPTION CEvberex485Message::CEvberex485Message - {0}", e.Message);
            }
        }

        public void IncrementSendedCounter()
        {
            m_SendedCounter++;
        }

        /// <summary>
        /// The count must be strictly above the limit, so a message allows m_MaxRepeat + 1 sends:
        /// with a limit of 2, counts 0, 1 and 2 still pass and the check turns true at 3; the
        /// constructors without a limit allow one send.
        /// </summary>
        public Boolean IsAttemptSendMax()
        {
            if (m_SendedCounter > m_MaxRepeat)
            {
                return true;
            }
            return false;
        }

        public void SetAsNotSended()
        {
            m_SendedCounter = 0;
        }

        /// <summary>
        /// Bitwise CRC-16 with the reflected polynomial 0xA001 and a start value of 0, fed each
        /// byte low bit first over all bytes except the trailing CRC field. Index 0 of the result
        /// is the high byte. For a buffer of the wrong length it returns a zeroed pair without
        /// computing anything.
        /// </summary>
        private byte[] GetCRC16(byte[] Data)
        {
            UInt32 CRC16 = 0;
            byte[] ResultByte = new Byte[(int)EModbusDataPos.CrcLength];

            if (Data != null)
            {
                if (Data.Length == MessageLength)
                {
                    UInt32 CurUInt;
                    for (int i = 0; i < (MessageLength - (int)EModbusDataPos.CrcLength); ++i)
                    {
                        CurUInt = Data[i];
                        for (int j = 0; j <= 7; ++j)
                        {
                            if (((CurUInt ^ CRC16) & 0x01) == 0x01)
                            {
                                CRC16 >>= 1;
                                // XOR binds tighter than OR; the shifted value has bit 15 clear
                                // and 0xA001 sets it, so the OR with 0x8000 leaves the result
                                // unchanged.
                                CRC16 = CRC16 ^ 0xA001 | 0x8000;
                            }
                            else
                            {
                                CRC16 >>= 1;
                            }
                            CurUInt >>= 1;
                        }
                    }

                    ResultByte[1] = (byte)(CRC16 & 0x00FF);
                    ResultByte[0] = (byte)((CRC16 >> 8) & 0x00FF);
                }
            }
            return ResultByte;
        }

        /// <summary>
        /// True only when Data has exactly MessageLength bytes and both stored CRC bytes match a
        /// fresh computation over the bytes before them.
        /// </summary>
        public Boolean CheckCrc()
        {
            Boolean CrcIsValid = false;

            if (Data != null)
            {
                if (Data.Length == MessageLength)
                {
                    byte[] CRC = GetCRC16(Data);
                    if (CRC[0] == Data[MessageLength - (int)EModbusDataPos.CrcHight])
                    {
                        if (CRC[1] == Data[MessageLength - (int)EModbusDataPos.CrcLow])
                        {
                            CrcIsValid = true;
                        }
                    }
                }
            }
            return CrcIsValid;
        }

        public override string ToString()
        {
            if (Data != null)
            {
                // Each byte becomes a 5-character entry such as "0x1F " (trailing space included),
                // so 6 characters per byte is enough capacity.
                StringBuilder Result = new StringBuilder((int)MessageLength * 6);
                Result.Clear();

                for (int i = 0; i < Data.Length; ++i)
                {
                    Result.Append("0x");
                    Result.Append(Data[i].ToString("X2"));
                    Result.Append(" ");
                }

                return Result.ToString();
            }
            else
            {
                return "Message data are null";
            }
        }
    }
}
