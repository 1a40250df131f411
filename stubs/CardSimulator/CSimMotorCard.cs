// Stand-in for a motor controller card on the RS485 line, as CHwMotorCard reads it: it keeps its registers, moves
// at once to a written position, and has a bootloader that keeps the written flash pages.
using System;
using System.Collections.Generic;
using ObviVik;

namespace CardSimulator
{
    public class CSimMotorCard
    {
        private const int PageSize = 1536;
        private const int Begin = (int)EModbusDataPos.DataBegin;

        private Int32[] m_Registers = new Int32[(int)EMotorCardEvberexRegisters.RegLast];
        private EMotorCardMoveStates m_MoveState = EMotorCardMoveStates.Stopped;
        private bool m_Bootloader;
        private Dictionary<int, byte[]> m_Pages = new Dictionary<int, byte[]>();
        private byte[] m_WritePage;
        private int m_WriteOffset;

        public byte Address { get; private set; }

        public CSimMotorCard(byte CardAddress)
        {
            Address = CardAddress;
        }

        private CEvberex485Message Reply(ECardCommands Command, params byte[] Data)
        {
            return new CEvberex485Message(Command, Address, Data);
        }

        /// <summary>
        /// The card's answer to a request, null when the request is not for it.
        /// </summary>
        public CEvberex485Message Answer(CEvberex485Message Request)
        {
            byte[] Data = new byte[8];
            Array.Copy(Request.Data, Begin, Data, 0, 8);
            if (Request.Address != Address)
            {
                return null;
            }

            switch (Request.Command)
            {
                case ECardCommands.comMotorDetekceDesky:
                    return m_Bootloader ? Reply(ECardCommands.comMotorDeskaOK, 0, 0, 0) : Reply(ECardCommands.comMotorDeskaOK, 1, 2, 3);

                case ECardCommands.comMotorStav:
                    return Reply(ECardCommands.comMotorStav, (byte)m_MoveState, 0, (byte)(m_Registers[(int)EMotorCardEvberexRegisters.RegState_Outputs] & 0x3F));

                case ECardCommands.comMotorExtended:
                    if (Data[1] >= m_Registers.Length)
                    {
                        return null;
                    }
                    if (Data[0] == 1)
                    {
                        WriteRegister((EMotorCardEvberexRegisters)Data[1], BitConverter.ToInt32(Data, 2));
                    }
                    BitConverter.GetBytes(m_Registers[Data[1]]).CopyTo(Data, 2);
                    return Reply(ECardCommands.comMotorExtended, Data);

                case ECardCommands.comMotorStop:
                    m_MoveState = EMotorCardMoveStates.StoppedCommand;
                    return Reply(ECardCommands.comMotorACK);

                case ECardCommands.comMotorReset:
                    m_Bootloader = true;
                    return Reply(ECardCommands.comMotorACK);

                case ECardCommands.comMotorBootLoaderControl:
                    return m_Bootloader ? BootloaderControl(Data) : null;

                case ECardCommands.comMotorBootLoaderData:
                    return m_Bootloader ? BootloaderData(Data) : null;
            }
            return null;
        }

        private void WriteRegister(EMotorCardEvberexRegisters Reg, Int32 Value)
        {
            m_Registers[(int)Reg] = Value;
            if (Reg == EMotorCardEvberexRegisters.RegMove_Position)
            {
                // the move is done at once: home on the go-home command, else on the position
                bool Home = (m_Registers[(int)EMotorCardEvberexRegisters.RegMove_SpecialCmd] == 0x10);
                m_MoveState = Home ? EMotorCardMoveStates.StoppedHome : EMotorCardMoveStates.StoppedOnPosition;
            }
        }

        private static int PageAddress(byte[] Data)
        {
            return (Data[1] << 16) | (Data[2] << 8) | Data[3];
        }

        private CEvberex485Message BootloaderControl(byte[] Data)
        {
            switch (Data[0])
            {
                case 3:
                    m_WritePage = new byte[PageSize];
                    m_Pages[PageAddress(Data)] = m_WritePage;
                    m_WriteOffset = 0;
                    break;
                case 2:
                    m_WritePage = null;
                    break;
                case 8:
                    m_Bootloader = false;
                    break;
            }
            return Reply(ECardCommands.comMotorACK);
        }

        private CEvberex485Message BootloaderData(byte[] Data)
        {
            if (m_WritePage != null)
            {
                Array.Copy(Data, 0, m_WritePage, m_WriteOffset, Math.Min(8, PageSize - m_WriteOffset));
                m_WriteOffset += 8;
                return Reply(ECardCommands.comMotorACK);
            }
            byte[] Page;
            byte[] Answer = new byte[8];
            int Offset = (Data[5] << 8) | Data[6];
            if (Data[0] == 2 && m_Pages.TryGetValue(PageAddress(Data), out Page) && Offset + 8 <= PageSize)
            {
                Array.Copy(Page, Offset, Answer, 0, 8);
            }
            return Reply(ECardCommands.comMotorACK, Answer);
        }
    }
}
