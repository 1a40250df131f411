using System;

namespace ObviVik
{
    /// <summary>
    /// Card on the RS485 bus. A card sends its requests through its manager.
    /// </summary>
    public class CHwCardObj
    {
        /// <summary>
        /// Type and address are fixed at construction, since the manager keys its cards by address.
        /// </summary>
        public ECardTypes CardType { get; private set; }
        public byte Address { get; private set; }

        /// <summary>
        /// Firmware version "major.minor.build" as the card answered its detection, empty until then.
        /// </summary>
        public string Version { get; internal set; }

        /// <summary>
        /// The manager subscribes to these when it adds the card. Until then, the card's requests
        /// are dropped.
        /// </summary>
        internal event Action<CEvberex485Message> EvberexMessageSend;
        internal event Action<CModbus485Message> ModbusMessageSend;

        public CHwCardObj(ECardTypes Type, byte CardAddress)
        {
            CardType = Type;
            Address = CardAddress;
            Version = "";
        }

        protected void SendEvberexMessage(ECardCommands Command, byte[] Data)
        {
            // The frame carries this card's own address, so requests always go to it.
            if (EvberexMessageSend != null)
            {
                EvberexMessageSend(new CEvberex485Message(Command, Address, Data));
            }
        }

        protected void SendModbusMessage(EModbusOPCode Code, byte[] Data)
        {
            if (ModbusMessageSend != null)
            {
                ModbusMessageSend(new CModbus485Message(Code, Address, Data, 0));
            }
        }
    }
}
