/*
 * Tests that the digital I/O card manager builds cards from Evberex and Modbus answers and writes
 * output changes as frames of both protocols. They also cover the card window that shows those
 * lines. Each test drives the manager directly with frames from TestHelpers or the local Modbus
 * helper. It watches the manager's change and send events through the lists the constructor hooks
 * up, so a test can assert both what the card holds and what went out on the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObviVik.Tests
{
    public class DigitalIOTests
    {
        /// <summary>
        /// Offset of the first payload byte in a frame's Data; the Evberex checks below use it as
        /// well as the Modbus ones.
        /// </summary>
        private const int Begin = (int)EModbusDataPos.DataBegin;

        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test starts with an
        /// empty manager and empty capture lists.
        /// </summary>
        private CHwDigitalIOManager m_Manager = new CHwDigitalIOManager();
        private List<CHwDigitalIOCard> m_Changed = new List<CHwDigitalIOCard>();
        private List<CEvberex485Message> m_SentEvberex = new List<CEvberex485Message>();
        private List<CModbus485Message> m_SentModbus = new List<CModbus485Message>();

        public DigitalIOTests()
        {
            // From here on every change event and every outgoing frame of either protocol lands in
            // a list the tests can inspect.
            m_Manager.IOValueChanged += m_Changed.Add;
            m_Manager.EvberexMessageSend += m_SentEvberex.Add;
            m_Manager.ModbusMessageSend += m_SentModbus.Add;
        }

        /// <summary>
        /// Builds the frame from its parts, then rebuilds it from the raw bytes alone, so the
        /// manager gets a message made the way one read off the line would be.
        /// </summary>
        private static CModbus485Message Modbus(EModbusOPCode Code, byte Address, params byte[] Data)
        {
            return new CModbus485Message(new CModbus485Message(Code, Address, Data, 0).Data);
        }

        [Fact]
        public void DetectionAnswerAddsTheCardOnceWithItsLinesAndVersion()
        {
            CEvberex485Message Answer = TestHelpers.Frame(ECardCommands.comDigitalDeskaOK, 4, 1, 2, 3, 12, 8);
            // The second, identical answer must only acknowledge the card already known and must
            // not add a second one.
            Assert.Equal(ECardManagerMsgResult.NewCardDetected, m_Manager.NewEvberexMessage(Answer));
            Assert.Equal(ECardManagerMsgResult.CardDetectionAck, m_Manager.NewEvberexMessage(Answer));

            CHwDigitalIOCard Card = Assert.Single(m_Manager.GetCardsList());
            Assert.Equal(4, Card.Address);
            Assert.Equal(12u, Card.InputsCount);
            Assert.Equal(8u, Card.OutputsCount);
            Assert.Equal("1.2.3", Card.Version);
            // With 12 inputs the pins run 0 to 11, so pin 12 does not exist and comes back as
            // null.
            Assert.Null(Card.GetInPin(12));
            Assert.Equal(4, Assert.Single(m_Manager.GetPeriodicalEvberexMessages()).Address);
            Assert.Equal(16, m_Manager.GetDetectionEvberexMessages().Count);
        }

        [Fact]
        public void EvberexAnswerSetsInputsAndOutputsAndOnlyOfItsCard()
        {
            m_Manager.SetCards(new List<CHwCardObj> { new CHwDigitalIOCard(2, 16, 16), new CHwMotorCard(3) });

            // Traced through the asserts: 0x05 sets inputs 0 and 2, 0x80 in the second byte sets
            // input 15, and 0x02 in the fifth byte sets output 1.
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comDigitalCteniVstupu, 2, 0x05, 0x80, 0, 0, 0x02));
            CHwDigitalIOCard Card = Assert.Single(m_Changed);
            Assert.True(Card.GetInPin(0).State);
            Assert.False(Card.GetInPin(1).State);
            Assert.True(Card.GetInPin(2).State);
            Assert.True(Card.GetInPin(15).State);
            Assert.True(Card.GetOutPin(1).State);

            // Neither frame belongs to the digital card: address 7 is not on the bus, and the
            // motor state command at address 2 is not a digital answer.
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comDigitalCteniVstupu, 7, 0xFF, 0xFF));
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorStav, 2, 0xFF, 0xFF));
            Assert.Single(m_Changed);
            // Input 1 keeps its old state, so the stray frames changed no line.
            Assert.False(Card.GetInPin(1).State);
        }

        [Fact]
        public void ModbusAnswersDetectAndSetLinesAndRequestsOfAnotherMasterAreNotAnswers()
        {
            // A report-slave-id answer for address 5 describing a PLCInOut card with a digital
            // port and 16 lines each way creates the card.
            Assert.Equal(ECardManagerMsgResult.NewCardDetected, m_Manager.NewModbusMessage(
                Modbus(EModbusOPCode.ReportSlaveId, 5, 5, (byte)EModbusCardType.PLCInOut, 0xFF, (byte)EModbusCardPort.Digital, 16, 16)));
            // A report-slave-id frame with no payload describes nothing and must not create a
            // card.
            Assert.Equal(ECardManagerMsgResult.None, m_Manager.NewModbusMessage(Modbus(EModbusOPCode.ReportSlaveId, 6)));
            CHwDigitalIOCard Card = m_Manager.GetCard(5);
            // The one detected card gets two periodic Modbus requests.
            Assert.Equal(2, m_Manager.GetPeriodicalModbusMessages().Count);

            // Byte count 2, then 0x09 sets inputs 0 and 3, and 0x01 in the second byte sets input
            // 8.
            m_Manager.NewModbusMessage(Modbus(EModbusOPCode.ReadInputs, 5, 2, 0x09, 0x01));
            Assert.Same(Card, Assert.Single(m_Changed));
            Assert.True(Card.GetInPin(0).State);
            Assert.True(Card.GetInPin(3).State);
            Assert.True(Card.GetInPin(8).State);
            Assert.False(Card.GetInPin(1).State);

            // the request of another master: start 0, count 16
            m_Manager.NewModbusMessage(Modbus(EModbusOPCode.ReadInputs, 5, 0, 0, 0, 16));
            // Input 0 stays set, so the four bytes were not read as a new input state.
            Assert.True(Card.GetInPin(0).State);

            // Coil byte 0x04 sets output 2.
            m_Manager.NewModbusMessage(Modbus(EModbusOPCode.ReadCoils, 5, 1, 0x04));
            Assert.True(Card.GetOutPin(2).State);
            // A write-single-coil echo for coil 2 with value 0x0000 clears that output.
            m_Manager.NewModbusMessage(Modbus(EModbusOPCode.WriteSingleCoils, 5, 0, 2, 0, 0));
            Assert.False(Card.GetOutPin(2).State);
            // Handling answers never triggers a send of its own.
            Assert.Empty(m_SentModbus);
        }

        [Fact]
        public void CheckingAnOutputSendsTheWriteFrameOfEachProtocol()
        {
            m_Manager.SetCards(new List<CHwCardObj> { new CHwDigitalIOCard(2, 16, 16) });
            CHwDigitalIOCard Card = m_Manager.GetCard(2);
            // Setting output 0 first and clearing the lists leaves only the frames of the later
            // change to check.
            Card.GetOutPin(0).State = true;
            m_SentEvberex.Clear();
            m_SentModbus.Clear();

            Card.GetOutPin(9).State = true;
            CEvberex485Message Evberex = Assert.Single(m_SentEvberex);
            Assert.Equal(ECardCommands.comDigitalZapisVystupu, Evberex.Command);
            Assert.Equal(2, Evberex.Address);
            // The Evberex write carries the whole output state: 0x01 still holds output 0, and
            // 0x02 in the second byte is output 9.
            Assert.Equal(new byte[] { 0x01, 0x02, 0, 0 }, Evberex.Data.Skip(Begin).Take(4));
            CModbus485Message Modbus = Assert.Single(m_SentModbus);
            // The Modbus frame is a standard write single coil (function 5) to slave 2, coil 9,
            // with 0xFF00 meaning on.
            Assert.Equal(new byte[] { 2, 5, 0, 9, 0xFF, 0 }, Modbus.Data.Take(6));
            Assert.True(Modbus.CheckCrc());

            // the same state again writes nothing
            Card.GetOutPin(9).State = true;
            // Setting a pin to the state it already has sends no further frame.
            Assert.Single(m_SentEvberex);
        }

        [Fact]
        public void FormShowsTheCardAndItsOutputCheckBoxesWrite()
        {
            m_Manager.SetCards(new List<CHwCardObj> { new CHwDigitalIOCard(2, 16, 8) });
            using (HwDigitalIOCardForm Form = new HwDigitalIOCardForm(m_Manager, 2))
            {
                Form.Show();
                m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comDigitalCteniVstupu, 2, 0x01));
                GroupBox Inputs = (GroupBox)Form.Controls.Find("groupBoxInputs", false)[0];
                GroupBox Outputs = (GroupBox)Form.Controls.Find("groupBoxOutputs", false)[0];
                // Inputs reach the window asynchronously, so the test polls until the first box
                // shows input 0 set.
                Assert.True(TestHelpers.WaitFor(() => ((CheckBox)Inputs.Controls[0]).Checked));
                Assert.Equal(16, Inputs.Controls.Count);
                // All 16 input boxes must fit inside the group, and the group must fit inside the
                // window.
                Assert.True(Inputs.Bottom <= Form.ClientSize.Height && Inputs.Controls[15].Bottom <= Inputs.Height);

                ((CheckBox)Outputs.Controls[7]).Checked = true;
                // Box 7 of the outputs maps to bit 7 of the first output byte, and checking it
                // sends exactly one frame.
                Assert.Equal(0x80, Assert.Single(m_SentEvberex).Data[Begin]);
            }
        }

        [Fact]
        public void FormOfAnInputOnlyCardSetsItsBoxesOnItsOwnThreadAndDisposesThemForAnotherCard()
        {
            m_Manager.SetCards(new List<CHwCardObj> { new CHwDigitalIOCard(2, 16, 0), new CHwDigitalIOCard(3, 8, 8) });
            using (HwDigitalIOCardForm Form = new HwDigitalIOCardForm(m_Manager, 2))
            {
                Form.Show();
                CheckBox Input = (CheckBox)Form.Controls.Find("groupBoxInputs", false)[0].Controls[0];
                int ChangedOn = 0;
                // Records the thread on which the box actually changes, to compare with the
                // window's thread.
                Input.CheckedChanged += (Sender, Args) => ChangedOn = Thread.CurrentThread.ManagedThreadId;
                // the answer comes on the port's thread
                Thread Line = new Thread(() => m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comDigitalCteniVstupu, 2, 0x01)));
                Line.Start();
                // Joining makes sure the answer has been handled before the test waits for the
                // box.
                Line.Join();
                Assert.True(TestHelpers.WaitFor(() => Input.Checked));
                // The change must have been marshalled onto the test thread that owns the window,
                // not run on the sending thread.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, ChangedOn);

                ComboBox Addresses = (ComboBox)Form.Controls.Find("comboAddresses", false)[0];
                Addresses.SelectedItem = (byte)3;
                // Setting SelectedItem from code does not raise SelectionChangeCommitted in
                // WinForms, so the private handler is called by reflection.
                typeof(HwDigitalIOCardForm).GetMethod("comboAddresses_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { Addresses, EventArgs.Empty });
                // Switching to card 3 must dispose the boxes that were built for card 2.
                Assert.True(Input.IsDisposed);
            }
        }
    }
}
