/*
 * Handles the digital I/O cards for both protocols. It parses answers into card line states,
 * builds the detection and periodic read requests, and maps each line to a graph value id. The two
 * answer handlers parse under m_Lock. After releasing it they raise IOValueChanged for the card
 * whose state was answered. Their result is NewCardDetected or CardDetectionAck only for detection
 * answers, and None otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviVik
{
    /// <summary>
    /// Digital I/O cards over EVBEREX and MODBUS.
    /// </summary>
    public class CHwDigitalIOManager : CHwCardManager<CHwDigitalIOCard>
    {
        /// <summary>
        /// Value ids of the outputs start here; the inputs' start at 0.
        /// </summary>
        private const Int32 OutputValueId = 0x100;

        /// <summary>
        /// DigitalIO becomes the type part of each card key given to the graph collector.
        /// </summary>
        public CHwDigitalIOManager()
            : base(ECardTypes.DigitalIO)
        {
        }

        /// <summary>
        /// EVBEREX answer of a digital I/O card.
        /// </summary>
        public ECardManagerMsgResult NewEvberexMessage(CEvberex485Message Message)
        {
            ECardManagerMsgResult Result = ECardManagerMsgResult.None;
            CHwDigitalIOCard Card = null;
            byte[] Data = Message.Data;
            // Offset of the data in an EVBEREX answer.
            const int Begin = (int)EModbusDataPos.DataBegin;

            lock (m_Lock)
            {
                switch (Message.Command)
                {
                    case ECardCommands.comDigitalDeskaOK:
                        // Line counts are read from Begin+3 and Begin+4. The whole Data is passed
                        // so that CardDetected_UnSafe can read the version from Begin to Begin+2.
                        Result = CardDetected_UnSafe(new CHwDigitalIOCard(Message.Address, Data[Begin + 3], Data[Begin + 4]), Data);
                        break;

                    case ECardCommands.comDigitalCteniVstupu:
                        // A state answer holds input bits from Begin and output bits from Begin+4,
                        // four bytes each. For example, 12 inputs use bits 0 to 7 of byte Begin
                        // and bits 0 to 3 of byte Begin+1.
                        Card = GetCard(Message.Address);
                        if (Card != null)
                        {
                            Card.UpdateInputs(Data, Begin);
                            Card.UpdateOutputs(Data, Begin + 4);
                        }
                        break;
                }
            }

            // Card is still null for a detection answer or an unknown address, so only a state
            // update of a known card raises the event.
            RaiseIOValueChanged(Card);
            return Result;
        }

        /// <summary>
        /// MODBUS answer of a digital I/O card; requests of another master don't match the answers' lengths.
        /// </summary>
        public ECardManagerMsgResult NewModbusMessage(CModbus485Message Message)
        {
            ECardManagerMsgResult Result = ECardManagerMsgResult.None;
            CHwDigitalIOCard Card = null;
            byte[] Data = Message.Data;

            lock (m_Lock)
            {
                switch (Message.FunctionCode)
                {
                    case EModbusOPCode.ReportSlaveId:
                        // The slave id answer must be 10 bytes with a byte count of 5 and the
                        // digital port type at Data[5]. The input and output counts are in bytes 6
                        // and 7, and no version is given.
                        if (Data.Length == 10 && Data[2] == 5 && Data[(int)EModbusDataPos.MaxCardPort] == (byte)EModbusCardPort.Digital)
                        {
                            Result = CardDetected_UnSafe(new CHwDigitalIOCard(Message.Address, Data[6], Data[7]), null);
                        }
                        break;

                    case EModbusOPCode.ReadInputs:
                    case EModbusOPCode.ReadCoils:
                        Card = GetCard(Message.Address);
                        // Data[2] is the byte count, and the frame is address, function code,
                        // count, data and two CRC bytes. So 16 inputs give a count of 2 and a
                        // length of 7, with bits from offset 3.
                        if (Card != null && Data.Length == Data[2] + 5)
                        {
                            if (Message.FunctionCode == EModbusOPCode.ReadInputs)
                            {
                                Card.UpdateInputs(Data, 3);
                            }
                            else
                            {
                                Card.UpdateOutputs(Data, 3);
                            }
                        }
                        break;

                    case EModbusOPCode.WriteSingleCoils:
                        Card = GetCard(Message.Address);
                        // The echo is 8 bytes: address, function code, coil address in bytes 2 and
                        // 3, value, then CRC. A coil past the card's outputs gives a null pin.
                        CHwDigitalInOutPin Pin = (Card != null && Data.Length == 8) ? Card.GetOutPin((UInt32)((Data[2] << 8) | Data[3])) : null;
                        if (Pin != null)
                        {
                            // 0xFF in the value's high byte means on; any other value means off.
                            Pin.UpdateState(Data[4] == 0xFF);
                        }
                        break;
                }
            }

            RaiseIOValueChanged(Card);
            return Result;
        }

        public List<CEvberex485Message> GetDetectionEvberexMessages()
        {
            return GetDetectionMessages(Address => new CEvberex485Message(ECardCommands.comDigitalDetekceDesky, Address));
        }

        public List<CModbus485Message> GetDetectionModbusMessages()
        {
            // The MODBUS detection request carries no data.
            return GetDetectionMessages(Address => new CModbus485Message(EModbusOPCode.ReportSlaveId, Address, null, 0));
        }

        public List<CEvberex485Message> GetPeriodicalEvberexMessages()
        {
            // One read per known card; its answer carries both inputs and outputs.
            return GetCardsList().Select(Card => new CEvberex485Message(ECardCommands.comDigitalCteniVstupu, Card.Address)).ToList();
        }

        /// <summary>
        /// Reads of all inputs and all coils of each card.
        /// </summary>
        public List<CModbus485Message> GetPeriodicalModbusMessages()
        {
            List<CModbus485Message> Messages = new List<CModbus485Message>();
            foreach (CHwDigitalIOCard Card in GetCardsList())
            {
                // Start address 0 and a quantity equal to the line count, high byte first. For
                // example, 12 inputs give { 0, 0, 0, 12 }.
                Messages.Add(new CModbus485Message(EModbusOPCode.ReadInputs, Card.Address,
                    new byte[] { 0, 0, (byte)(Card.InputsCount >> 8), (byte)Card.InputsCount }, 0));
                Messages.Add(new CModbus485Message(EModbusOPCode.ReadCoils, Card.Address,
                    new byte[] { 0, 0, (byte)(Card.OutputsCount >> 8), (byte)Card.OutputsCount }, 0));
            }
            return Messages;
        }

        public override String GetValueNameBaseById(Int32 Id)
        {
            // Ids below 0x100 are inputs.
            return (Id < OutputValueId) ? "Input" : "Output";
        }

        public override String GetValueNameExtById(Int32 Id)
        {
            // One-based line number within its group: id 2 gives "3" and id 0x103 gives "4".
            return ((Id % OutputValueId) + 1).ToString();
        }

        /// <summary>
        /// One sample per line, 1 for on and 0 for off. Inputs use ids 0 to n-1 and outputs use
        /// 0x100 + i.
        /// </summary>
        protected override List<SGraphValueSample> GetCardDataSample_UnSafe(CHwDigitalIOCard Card)
        {
            List<SGraphValueSample> Samples = new List<SGraphValueSample>();
            for (UInt32 i = 0; i < Card.InputsCount; i++)
            {
                Samples.Add(new SGraphValueSample((Int32)i, Card.GetInPin(i).State ? 1 : 0));
            }
            for (UInt32 i = 0; i < Card.OutputsCount; i++)
            {
                Samples.Add(new SGraphValueSample(OutputValueId + (Int32)i, Card.GetOutPin(i).State ? 1 : 0));
            }
            return Samples;
        }
    }
}
