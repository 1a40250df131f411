/*
 * Tests that the motor card manager turns Evberex answers into card state and sends register, stop
 * and firmware-update frames. The update tests run the manager against a CSimMotorCard that
 * answers every sent frame at once inside the send event, optionally altered by a Corrupt
 * function. The tests write temporary Intel HEX files as the firmware. Since xUnit makes a new
 * instance for each test, m_Manager and m_Sent start empty every time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CardSimulator;
using Xunit;

namespace ObviVik.Tests
{
    public class MotorCardTests
    {
        private const int Begin = (int)EModbusDataPos.DataBegin;

        private CHwMotorCardManager m_Manager = new CHwMotorCardManager();
        private List<CEvberex485Message> m_Sent = new List<CEvberex485Message>();

        [Fact]
        public void AnswersChangeWhatTheFormReads()
        {
            List<CHwMotorCard> Changed = new List<CHwMotorCard>();
            m_Manager.IOValueChanged += Changed.Add;
            // The detection answer carries the version, shown as "2.5.9".
            Assert.Equal(ECardManagerMsgResult.NewCardDetected, m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorDeskaOK, 1, 2, 5, 9)));
            CHwMotorCard Card = m_Manager.GetCard(1);
            Assert.Equal("2.5.9", Card.Version);

            // A state answer holds the move state, the alarm and the digital inputs byte, in that
            // order.
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorStav, 1, (byte)EMotorCardMoveStates.GoRight, (byte)EMotorCardAlarms.OverTemp, 0x21));
            Assert.Equal(EMotorCardMoveStates.GoRight, Card.MoveState);
            Assert.Equal(EMotorCardAlarms.OverTemp, Card.Alarm);
            Assert.Equal(0x21, Card.DigitalInputs);

            byte[] Value = BitConverter.GetBytes(-123456);
            // A register answer with 0 as the first byte, then the register and the value low byte
            // first, sets the card's read value and its last read register.
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorExtended, 1, 0, (byte)EMotorCardEvberexRegisters.RegMove_Position, Value[0], Value[1], Value[2], Value[3]));
            Assert.Equal(-123456, Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegMove_Position));
            Assert.Equal(EMotorCardEvberexRegisters.RegMove_Position, Card.LastReadedRegister);
            // After detection, the state answer and the register answer, the test expects exactly
            // two change events.
            Assert.Equal(2, Changed.Count);

            // an acknowledge and another card's state change nothing shown
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorACK, 1));
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorStav, 2, 1, 1, 1));
            Assert.Equal(2, Changed.Count);
            // The single periodic request for the card is the state request.
            Assert.Equal(ECardCommands.comMotorStav, Assert.Single(m_Manager.GetPeriodicalEvberexMessages()).Command);
        }

        [Fact]
        public void RegisterAnswersInARowAreEachSeenWithTheirOwnRegister()
        {
            List<CHwMotorCard> Changed = new List<CHwMotorCard>();
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorDeskaOK, 1, 1, 0, 0));
            m_Manager.IOValueChanged += Changed.Add;
            EMotorCardEvberexRegisters[] Regs = { EMotorCardEvberexRegisters.RegCalibrationStep_MaxSpeed,
                EMotorCardEvberexRegisters.RegCalibrationStep_MinSpeed, EMotorCardEvberexRegisters.RegCalibrationStep_Acceleration };
            foreach (EMotorCardEvberexRegisters Reg in Regs)
            {
                // Each answer carries its own register number as the value, so a value can be
                // matched back to its register.
                m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorExtended, 1, 0, (byte)Reg, (byte)Reg, 0, 0, 0));
            }

            // as the window reads them later, on its own thread
            Assert.Equal(Regs, Changed.Select(Card => Card.LastReadedRegister).ToArray());
            Assert.All(Changed, Card => Assert.Equal((int)Card.LastReadedRegister, Card.GetReadedRegisterValue(Card.LastReadedRegister)));
        }

        [Fact]
        public void RequestsOfTheCardSendTheirFrames()
        {
            m_Manager.SetCards(new List<CHwCardObj> { new CHwMotorCard(3) });
            m_Manager.EvberexMessageSend += m_Sent.Add;
            CHwMotorCard Card = m_Manager.GetCard(3);

            Card.WriteRegister(EMotorCardEvberexRegisters.RegMove_SpeedRPM, 0x01020304);
            Card.ReadRegister(EMotorCardEvberexRegisters.RegState_TempPCB);
            Card.SendMovingStop();

            Assert.Equal(new[] { ECardCommands.comMotorExtended, ECardCommands.comMotorExtended, ECardCommands.comMotorStop }, m_Sent.Select(Msg => Msg.Command).ToArray());
            Assert.All(m_Sent, Msg => Assert.Equal(3, Msg.Address));
            // A write frame starts with 1, then the register, then the value low byte first, so
            // 0x01020304 becomes 4, 3, 2, 1.
            Assert.Equal(new byte[] { 1, (byte)EMotorCardEvberexRegisters.RegMove_SpeedRPM, 4, 3, 2, 1 }, m_Sent[0].Data.Skip(Begin).Take(6));
            // A read frame starts with 0, then the register.
            Assert.Equal(new byte[] { 0, (byte)EMotorCardEvberexRegisters.RegState_TempPCB }, m_Sent[1].Data.Skip(Begin).Take(2));
        }

        /// <summary>
        /// Firmware filling the start of the first page, with a record at each of the further addresses.
        /// </summary>
        private static string WriteFirmware(params int[] FurtherAddresses)
        {
            // Eight 16-byte records cover 0x00 to 0x7F, and each record's fourth byte holds its
            // own address so that records differ from one another.
            List<string> Lines = new List<string>();
            for (int Address = 0; Address < 0x80; Address += 16)
            {
                Lines.Add(TestHelpers.HexLine(Address, 0, 1, 2, (byte)Address, 0, 4, 5, 6, 0, 7, 8, 9, 0, 10, 11, 12, 0));
            }
            Lines.AddRange(FurtherAddresses.Select(Address => TestHelpers.HexLine(Address, 0, 1, 2, 3, 0)));
            // Record type 1 is the Intel HEX end-of-file record.
            Lines.Add(TestHelpers.HexLine(0, 1));
            string Path = System.IO.Path.GetTempFileName();
            File.WriteAllLines(Path, Lines);
            return Path;
        }

        /// <summary>
        /// Runs a firmware update against the card stand-in, answering at once; Corrupt may change its answers.
        /// Given several firmwares, updates them one after another; m_Sent keeps the requests of the last.
        /// </summary>
        private Evberex485UpdateInfo RunUpdate(Func<CEvberex485Message, CEvberex485Message, CEvberex485Message> Corrupt, out int MaxProgress, params string[] Firmwares)
        {
            CSimMotorCard Card = new CSimMotorCard(1);
            Evberex485UpdateInfo Finished = new Evberex485UpdateInfo();
            ManualResetEvent Done = new ManualResetEvent(false);
            int Progress = 0;
            m_Manager.EvberexMessageSend += Request =>
            {
                m_Sent.Add(Request);
                // The simulated card answers right away, and null means it gives no answer to that
                // request.
                CEvberex485Message Answer = Card.Answer(Request);
                if (Answer != null)
                {
                    m_Manager.NewEvberexMessage(Corrupt(Request, Answer));
                }
            };
            // Keeps the largest progress reported, since events may come in any order.
            m_Manager.FirmUpdateProgressChanged += Info => Progress = Math.Max(Progress, Info.ProgressPercent);
            m_Manager.FirmUpdateFinished += Info => { Finished = Info; Done.Set(); };

            // With no firmware given, one made by WriteFirmware with no further records is used.
            foreach (string Firmware in Firmwares.Length > 0 ? Firmwares : new[] { WriteFirmware() })
            {
                // Clearing m_Sent on each pass is why it holds only the requests of the last
                // update.
                m_Sent.Clear();
                Done.Reset();
                Assert.Equal(IntelHexParseResult.ParseDone, m_Manager.StartFirmwareUpdate(Firmware, 1));
                Assert.Equal(1, m_Manager.GetUpdatingCardAddress());
                // Waits up to 30 s for the finish event, then 200 ms more before the next start
                // and before the check below that no card is updating.
                Assert.True(Done.WaitOne(30000));
                Thread.Sleep(200);
            }
            MaxProgress = Progress;
            Assert.Equal(0, m_Manager.GetUpdatingCardAddress());
            return Finished;
        }

        [Fact]
        public void FirmwareUpdateWritesAndVerifiesThePages()
        {
            int Progress;
            Evberex485UpdateInfo Info = RunUpdate((Request, Answer) => Answer, out Progress);
            Assert.Equal(EEvberexUpdateResult.None, Info.UpdateResult);
            Assert.Equal(1, Info.CardAddress);
            // The largest progress reported must reach 1000.
            Assert.True(Progress >= 1000);
            Assert.Equal("1.2.3", m_Manager.GetCard(1).Version);
        }

        [Fact]
        public void SecondFirmwareUpdateWritesOnlyTheNewFilesPages()
        {
            int Progress;
            Evberex485UpdateInfo Info = RunUpdate((Request, Answer) => Answer, out Progress, WriteFirmware(0x1000), WriteFirmware());
            Assert.Equal(EEvberexUpdateResult.None, Info.UpdateResult);
            // The second file has no record at 0x1000, and exactly one control frame with first
            // byte 3 is expected, so nothing of the first file's extra page is written again.
            Assert.Single(m_Sent, Msg => Msg.Command == ECardCommands.comMotorBootLoaderControl && Msg.Data[Begin] == 3);
        }

        [Fact]
        public void FirmwareUpdateOfARecordInsideAPageWritesThePageAtItsStart()
        {
            int Progress;
            // 0x1100 lies an eighth into the third page, which starts at 0x1000 (0x800 for the card)
            Evberex485UpdateInfo Info = RunUpdate((Request, Answer) => Answer, out Progress, WriteFirmware(0x1100));
            Assert.Equal(EEvberexUpdateResult.None, Info.UpdateResult);
            // The control frame carries 3 and then the page's card address 0x000800, low byte
            // first, rather than 0x1100.
            Assert.Contains(m_Sent, Msg => Msg.Command == ECardCommands.comMotorBootLoaderControl && Msg.Data.Skip(Begin).Take(4).SequenceEqual(new byte[] { 3, 0, 0x08, 0 }));
        }

        [Fact]
        public void FirmwareUpdateFailsOnAWrongReadBack()
        {
            int Progress;
            Evberex485UpdateInfo Info = RunUpdate((Request, Answer) =>
            {
                // The requests taken as read-backs here are data requests with first byte 2 and 16
                // in the seventh payload byte; their answers are swapped for a frame with the
                // wrong content.
                bool ReadBack = Request.Command == ECardCommands.comMotorBootLoaderData && Request.Data[Begin] == 2 && Request.Data[Begin + 6] == 16;
                return ReadBack ? TestHelpers.Frame(Answer.Command, Answer.Address, 0xEE) : Answer;
            }, out Progress);
            Assert.Equal(EEvberexUpdateResult.VerifyFail, Info.UpdateResult);
        }

        [Fact]
        public void FirmwareUpdateOfAMissingFileDoesNotStart()
        {
            Assert.Equal(IntelHexParseResult.ParseErrorFileCannotOpen, m_Manager.StartFirmwareUpdate("/nonexistent/firmware.hex", 1));
            // A file that cannot be opened leaves no card marked as updating.
            Assert.Equal(0, m_Manager.GetUpdatingCardAddress());
        }

        [Fact]
        public void FormOpensOnADetectedCardAndFollowsItsAnswers()
        {
            m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorDeskaOK, 1, 1, 2, 3));
            m_Manager.EvberexMessageSend += m_Sent.Add;
            using (HwMotorCardForm Form = new HwMotorCardForm(m_Manager, 1))
            {
                Form.Show();
                m_Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorStav, 1, (byte)EMotorCardMoveStates.StoppedHome, 0, 1));
                System.Windows.Forms.Control State = Form.Controls.Find("labelState", true)[0];
                // The state answer arrives on the window asynchronously, so the test polls the
                // label.
                Assert.True(TestHelpers.WaitFor(() => State.Text.EndsWith("Stopped at home")));

                System.Windows.Forms.Control Speed = Form.Controls.Find("trackBarSpeed", true)[0];
                ((System.Windows.Forms.TrackBar)Speed).Value = 150;
                CEvberex485Message Write = m_Sent.Last(Msg => Msg.Data[Begin + 1] == (byte)EMotorCardEvberexRegisters.RegMove_SpeedRPM);
                // Slider value 150 writes a speed of 15000 to the speed register, 100 times the
                // slider value.
                Assert.Equal(15000, BitConverter.ToInt32(Write.Data, Begin + 2));

                // a decimal value that a float holds just below itself
                ((System.Windows.Forms.MaskedTextBox)Form.Controls.Find("maskedTextBoxSpeed", true)[0]).Text = "0002.10";
                Write = m_Sent.Last(Msg => Msg.Data[Begin + 1] == (byte)EMotorCardEvberexRegisters.RegMove_SpeedRPM);
                // 2.10 as a float is 2.0999999…, so 100 times it is just below 210; the test
                // expects 210 and not 209.
                Assert.Equal(210, BitConverter.ToInt32(Write.Data, Begin + 2));
            }
        }
    }
}
