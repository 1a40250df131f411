using System;

namespace ObviVik
{
    /// <summary>
    /// Motor controller card: its state, its registers as last answered, and its requests.
    /// </summary>
    public class CHwMotorCard : CHwCardObj
    {
        private Int32[] m_Registers;

        public EMotorCardEvberexRegisters LastReadedRegister { get; private set; }
        public EMotorCardMoveStates MoveState { get; private set; }
        public EMotorCardAlarms Alarm { get; private set; }

        /// <summary>
        /// Digital inputs, input 1 in bit 0.
        /// </summary>
        public byte DigitalInputs { get; private set; }

        public CHwMotorCard(byte Address)
            : base(ECardTypes.MotorController, Address)
        {
            // One slot per register below RegLast, each 0 until an answer fills it.
            m_Registers = new Int32[(int)EMotorCardEvberexRegisters.RegLast];
        }

        /// <summary>
        /// Copy of the card as its last answer left it, for a window that shows the answer later.
        /// </summary>
        internal CHwMotorCard GetSnapshot()
        {
            // MemberwiseClone would share the register array, so the array is cloned as well.
            // Later answers then leave the snapshot unchanged.
            CHwMotorCard Snapshot = (CHwMotorCard)MemberwiseClone();
            Snapshot.m_Registers = (Int32[])m_Registers.Clone();
            return Snapshot;
        }

        public Int32 GetReadedRegisterValue(EMotorCardEvberexRegisters Reg)
        {
            return m_Registers[(int)Reg];
        }

        public void ReadRegister(EMotorCardEvberexRegisters Reg)
        {
            // Byte 0 is 0 here, and WriteRegister sends 1. Byte 1 is the register number.
            SendEvberexMessage(ECardCommands.comMotorExtended, new byte[] { 0, (byte)Reg });
        }

        public void WriteRegister(EMotorCardEvberexRegisters Reg, Int32 Value)
        {
            byte[] Data = new byte[6];
            Data[0] = 1;
            Data[1] = (byte)Reg;
            // Machine byte order, which NewMessage reads back with BitConverter as well. For
            // example, 1000 gives E8 03 00 00 on a little-endian machine.
            BitConverter.GetBytes(Value).CopyTo(Data, 2);
            SendEvberexMessage(ECardCommands.comMotorExtended, Data);
        }

        public void SendMovingStop()
        {
            SendEvberexMessage(ECardCommands.comMotorStop, null);
        }

        /// <summary>
        /// Takes the card's answer; true when it changed what the card shows.
        /// </summary>
        internal bool NewMessage(CEvberex485Message Message)
        {
            const int Begin = (int)EModbusDataPos.DataBegin;
            byte[] Data = Message.Data;

            switch (Message.Command)
            {
                case ECardCommands.comMotorStav:
                    // The casts do not check range, so an unnamed value stays as its number.
                    MoveState = (EMotorCardMoveStates)Data[Begin];
                    Alarm = (EMotorCardAlarms)Data[Begin + 1];
                    DigitalInputs = Data[Begin + 2];
                    return true;

                case ECardCommands.comMotorExtended:
                    // The register number is at Begin + 1 and its value in the four bytes from
                    // Begin + 2. A number at or past RegLast is ignored and returns false.
                    if (Data[Begin + 1] < m_Registers.Length)
                    {
                        m_Registers[Data[Begin + 1]] = BitConverter.ToInt32(Data, Begin + 2);
                        LastReadedRegister = (EMotorCardEvberexRegisters)Data[Begin + 1];
                        return true;
                    }
                    break;
            }
            // Other commands change nothing shown, so no change is reported.
            return false;
        }
    }
}
