/*
 * Tests the Evberex and Modbus frames and their CRCs, the serial protocol classes on a socat
 * pseudo-terminal pair, the closing of Port485Core, and the Intel HEX loader. The port tests need
 * socat installed, and they kill it in finally blocks. The loader tests write lines from
 * TestHelpers.HexLine to temporary files through the Load helper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace ObviVik.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void EvberexFrameCarriesItsCrcAndFailsWithOneByteChanged()
        {
            CEvberex485Message Message = new CEvberex485Message(ECardCommands.comMotorExtended, 3, new byte[] { 1, 2, 3, 4 });
            // An Evberex frame starts with the address, then the command, then the payload.
            Assert.Equal(new byte[] { 3, (byte)ECardCommands.comMotorExtended, 1, 2, 3, 4 }, Message.Data.Take(6));
            Assert.True(new CEvberex485Message(Message.Data).CheckCrc());

            byte[] Changed = (byte[])Message.Data.Clone();
            // Flips one bit of the fourth payload byte; the CRC must catch it, while the command
            // byte still parses.
            Changed[5] ^= 0x10;
            CEvberex485Message Received = new CEvberex485Message(Changed);
            Assert.False(Received.CheckCrc());
            Assert.Equal(ECardCommands.comMotorExtended, Received.Command);
        }

        [Fact]
        public void ModbusFrameCarriesTheKnownCrcLowByteFirst()
        {
            CModbus485Message Message = new CModbus485Message(EModbusOPCode.ReadOutputs, 1, new byte[] { 0, 0, 0, 10 }, 0);
            // Standard Modbus layout: slave 1, function 3, start 0, count 10, then the CRC with
            // its low byte first.
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 10, 0xC5, 0xCD }, Message.Data);
            Assert.True(new CModbus485Message(Message.Data).CheckCrc());

            byte[] Changed = (byte[])Message.Data.Clone();
            // Altering one byte of the start address makes the CRC fail.
            Changed[3] = 1;
            Assert.False(new CModbus485Message(Changed).CheckCrc());
        }

        [Fact]
        public void BothProtocolsGoOnSendingAfterWritesTimeOut()
        {
            // socat passes the port's bytes to a second pseudo-terminal that nobody opens
            string Port = Path.Combine(TestHelpers.NewConfigFolder(), "line");
            Process Socat = Process.Start(new ProcessStartInfo("socat", String.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={0}-far", Port)) { UseShellExecute = false });
            CEvberex485Protocol Evberex = new CEvberex485Protocol();
            CModbus485Protocol Modbus = new CModbus485Protocol();
            // The filler writes to the same pseudo-terminal, and no one reads the far end.
            SerialPort Filler = new SerialPort(Port) { WriteTimeout = 500 };
            try
            {
                Assert.True(TestHelpers.WaitFor(() => File.Exists(Port), 5000));
                Exception Except;
                Assert.True(Evberex.OpenPort(Port, out Except));
                Assert.True(Modbus.OpenPort(Port, out Except));
                int NoResponse = 0;
                Evberex.MessageNoResponse += (Card, Message) => Interlocked.Increment(ref NoResponse);
                Modbus.MessageNoResponse += (Card, Message) => Interlocked.Increment(ref NoResponse);
                Filler.Open();
                // Writes until a write times out, so the line's buffer is full and the protocols'
                // own writes time out too.
                Assert.Throws<TimeoutException>(new Action(() => { while (true) Filler.Write(new byte[4096], 0, 4096); }));

                // each write times out: the message is dropped after its attempts and the next one goes out
                Evberex.SendMessage(new CEvberex485Message(ECardCommands.comMotorStav, 1));
                Evberex.SendMessage(new CEvberex485Message(ECardCommands.comMotorStav, 2));
                Modbus.SendMessage(new CModbus485Message(EModbusOPCode.ReadOutputs, 1, new byte[] { 0, 0, 0, 1 }, 0));
                Modbus.SendMessage(new CModbus485Message(EModbusOPCode.ReadOutputs, 2, new byte[] { 0, 0, 0, 1 }, 0));
                // Each of the four messages must be given up and reported, which shows that a
                // timed-out write does not stop the later messages from going out.
                Assert.True(TestHelpers.WaitFor(() => NoResponse == 4), NoResponse + " of 4 messages given up");
            }
            finally
            {
                Evberex.Dispose();
                Modbus.Dispose();
                Filler.Close();
                Socat.Kill();
            }
        }

        [Fact]
        public void EvberexReportsEachOfTheFramesReadTogether()
        {
            string Port = Path.Combine(TestHelpers.NewConfigFolder(), "line");
            Process Socat = Process.Start(new ProcessStartInfo("socat", String.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={0}-far", Port)) { UseShellExecute = false });
            CEvberex485Protocol Evberex = new CEvberex485Protocol();
            // Plays the cards on the far end of the socat pair.
            SerialPort Cards = new SerialPort(Port + "-far");
            try
            {
                Assert.True(TestHelpers.WaitFor(() => File.Exists(Port) && File.Exists(Port + "-far"), 5000));
                Exception Except;
                Assert.True(Evberex.OpenPort(Port, out Except));
                int Received = 0;
                Evberex.MessageReceived += (Card, Message) => Interlocked.Increment(ref Received);
                Cards.Open();

                // two answers on the line at once
                byte[] Answers = TestHelpers.Frame(ECardCommands.comMotorDeskaOK, 1, 1, 2, 3).Data.Concat(TestHelpers.Frame(ECardCommands.comDigitalDeskaOK, 2, 1, 0, 7, 16, 16).Data).ToArray();
                Cards.Write(Answers, 0, Answers.Length);
                // Both frames must be reported, not only the first one in the buffer.
                Assert.True(TestHelpers.WaitFor(() => Received == 2, 5000), Received + " of 2 answers reported");
            }
            finally
            {
                Evberex.Dispose();
                Cards.Close();
                Socat.Kill();
            }
        }

        [Fact]
        public void ClosingThePortEndsTheSendingThreadThatWaitsForTheLock()
        {
            Port485Core Core = new Port485Core();
            Exception Except;
            // the master's sending thread starts even though the port can't be opened
            Assert.False(Core.OpenPort("/nonexistent/port", ESerialProtocol.EVBEREX, EAppMode.Master, out Except));
            // Reflection reaches the private lock and the close method, to rebuild the order
            // ClosePorts uses.
            object PortLock = typeof(Port485Core).GetField("m_PortLock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Core);
            MethodInfo CloseAllPort = typeof(Port485Core).GetMethod("CloseAllPort_UnSafe", BindingFlags.NonPublic | BindingFlags.Instance);
            Thread Closing = new Thread(() =>
            {
                // as ClosePorts does, while the thread wakes (every 100 ms) and waits for the lock
                lock (PortLock)
                {
                    Thread.Sleep(300);
                    CloseAllPort.Invoke(Core, null);
                }
            });
            Closing.Start();
            // Closing while holding m_PortLock must finish within 5 s, even though the sending
            // thread has woken during the 300 ms and is blocked on that lock.
            Assert.True(Closing.Join(5000), "closing the port hangs");
        }

        /// <summary>
        /// Writes the lines to a new temporary file and returns the loader's result for it.
        /// </summary>
        private static IntelHexParseResult Load(IntelHexLoader Loader, params string[] Lines)
        {
            string Path = System.IO.Path.GetTempFileName();
            File.WriteAllLines(Path, Lines);
            return Loader.Load(Path);
        }

        [Fact]
        public void IntelHexLoaderPlacesTheRecordsAtTheirAddresses()
        {
            IntelHexLoader Loader = new IntelHexLoader();
            // Record type 4 with 0x00 0x01 sets the upper address to 0x0001, so the data records
            // that follow sit at 0x10000 plus their offset.
            IntelHexParseResult Result = Load(Loader,
                TestHelpers.HexLine(0, 4, 0x00, 0x01),
                TestHelpers.HexLine(0x0010, 0, 0xAA, 0xBB),
                TestHelpers.HexLine(0x0000, 0, 0x11, 0x22, 0x33),
                TestHelpers.HexLine(0, 1));

            Assert.Equal(IntelHexParseResult.ParseDone, Result);
            Assert.Equal(2, Loader.GetRecordsCount());
            // The loader hands out records by ascending address: the record at 0x0000 comes first,
            // although the file lists 0x0010 first.
            Assert.Equal(0x10000, Loader.GetNextRecord().StartAddress);
            IntelHexDataRecord Second = Loader.GetNextRecord();
            Assert.Equal(0x10010, Second.StartAddress);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, Second.Data);
            // After the last record the loader returns null.
            Assert.Null(Loader.GetNextRecord());
        }

        [Fact]
        public void IntelHexLoaderRefusesBadFiles()
        {
            // Keeps the 13 characters up to the end of the data, then puts 00 in place of the true
            // checksum; for this line the true checksum is 0xCB, since the bytes sum to 0x35.
            string BadChecksum = TestHelpers.HexLine(0, 0, 0x11, 0x22).Substring(0, 13) + "00";
            Assert.Equal(IntelHexParseResult.ParseErrorCrc, Load(new IntelHexLoader(), BadChecksum, TestHelpers.HexLine(0, 1)));
            // Intel HEX defines record types 0 to 5 only, so type 7 is a format error.
            Assert.Equal(IntelHexParseResult.ParseErrorFormat, Load(new IntelHexLoader(), TestHelpers.HexLine(0, 7, 0x11), TestHelpers.HexLine(0, 1)));
            Assert.Equal(IntelHexParseResult.ParseErrorFormat, Load(new IntelHexLoader(), TestHelpers.HexLine(0, 0, 0x11, 0x22).Replace("1122", "1X22"), TestHelpers.HexLine(0, 1)));
            // A file without an end-of-file record is not finished.
            Assert.Equal(IntelHexParseResult.ParseNotFinished, Load(new IntelHexLoader(), TestHelpers.HexLine(0, 0, 0x11)));
            Assert.Equal(IntelHexParseResult.ParseErrorFileCannotOpen, new IntelHexLoader().Load("/nonexistent/firmware.hex"));
        }
    }
}
