using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ObviVik.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void EvberexFrameCarriesItsCrcAndFailsWithOneByteChanged()
        {
            CEvberex485Message Message = new CEvberex485Message(ECardCommands.comMotorExtended, 3, new byte[] { 1, 2, 3, 4 });
            Assert.Equal(new byte[] { 3, (byte)ECardCommands.comMotorExtended, 1, 2, 3, 4 }, Message.Data.Take(6));
            Assert.True(new CEvberex485Message(Message.Data).CheckCrc());

            byte[] Changed = (byte[])Message.Data.Clone();
            Changed[5] ^= 0x10;
            CEvberex485Message Received = new CEvberex485Message(Changed);
            Assert.False(Received.CheckCrc());
            Assert.Equal(ECardCommands.comMotorExtended, Received.Command);
        }

        [Fact]
        public void ModbusFrameCarriesTheKnownCrcLowByteFirst()
        {
            CModbus485Message Message = new CModbus485Message(EModbusOPCode.ReadOutputs, 1, new byte[] { 0, 0, 0, 10 }, 0);
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 10, 0xC5, 0xCD }, Message.Data);
            Assert.True(new CModbus485Message(Message.Data).CheckCrc());

            byte[] Changed = (byte[])Message.Data.Clone();
            Changed[3] = 1;
            Assert.False(new CModbus485Message(Changed).CheckCrc());
        }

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
            IntelHexParseResult Result = Load(Loader,
                TestHelpers.HexLine(0, 4, 0x00, 0x01),
                TestHelpers.HexLine(0x0010, 0, 0xAA, 0xBB),
                TestHelpers.HexLine(0x0000, 0, 0x11, 0x22, 0x33),
                TestHelpers.HexLine(0, 1));

            Assert.Equal(IntelHexParseResult.ParseDone, Result);
            Assert.Equal(2, Loader.GetRecordsCount());
            Assert.Equal(0x10000, Loader.GetNextRecord().StartAddress);
            IntelHexDataRecord Second = Loader.GetNextRecord();
            Assert.Equal(0x10010, Second.StartAddress);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, Second.Data);
            Assert.Null(Loader.GetNextRecord());
        }

        [Fact]
        public void IntelHexLoaderRefusesBadFiles()
        {
            string BadChecksum = TestHelpers.HexLine(0, 0, 0x11, 0x22).Substring(0, 13) + "00";
            Assert.Equal(IntelHexParseResult.ParseErrorCrc, Load(new IntelHexLoader(), BadChecksum, TestHelpers.HexLine(0, 1)));
            Assert.Equal(IntelHexParseResult.ParseErrorFormat, Load(new IntelHexLoader(), TestHelpers.HexLine(0, 7, 0x11), TestHelpers.HexLine(0, 1)));
            Assert.Equal(IntelHexParseResult.ParseNotFinished, Load(new IntelHexLoader(), TestHelpers.HexLine(0, 0, 0x11)));
            Assert.Equal(IntelHexParseResult.ParseErrorFileCannotOpen, new IntelHexLoader().Load("/nonexistent/firmware.hex"));
        }
    }
}
