// Stand-in for the RS485 cards of the machine, which this machine lacks: on one end of a pseudo-terminal
// pair it answers as a motor controller and a digital I/O card, over EVBEREX or MODBUS.
// With --poll it also plays another master that polls the cards, for the program's Listening mode.
//
// CardSimulator.exe --line /dev/pts/N [--protocol EVBEREX|MODBUS] [--motor 1] [--digital 2] [--poll]
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ObviVik;

namespace CardSimulator
{
    public static class Program
    {
        /// <summary>
        /// A pause this long between bytes ends a frame.
        /// </summary>
        private const int FrameGap_ms = 20;

        private static object m_WriteLock = new object();
        private static FileStream m_Writer;
        private static CSimMotorCard m_Motor;
        private static CSimDigitalIOCard m_Digital;
        private static ESerialProtocol m_Protocol = ESerialProtocol.EVBEREX;

        public static int Main(string[] Args)
        {
            string Line = null;
            bool Poll = false;
            byte MotorAddress = 1, DigitalAddress = 2;
            for (int i = 0; i < Args.Length; i++)
            {
                switch (Args[i])
                {
                    case "--line": Line = Args[++i]; break;
                    case "--protocol": m_Protocol = (ESerialProtocol)Enum.Parse(typeof(ESerialProtocol), Args[++i]); break;
                    case "--motor": MotorAddress = Byte.Parse(Args[++i]); break;
                    case "--digital": DigitalAddress = Byte.Parse(Args[++i]); break;
                    case "--poll": Poll = true; break;
                }
            }
            if (Line == null)
            {
                Console.Error.WriteLine("usage: CardSimulator.exe --line /dev/pts/N [--protocol EVBEREX|MODBUS] [--motor 1] [--digital 2] [--poll]");
                return 2;
            }

            m_Motor = new CSimMotorCard(MotorAddress);
            m_Digital = new CSimDigitalIOCard(DigitalAddress);
            m_Writer = new FileStream(Line, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            using (FileStream Reader = new FileStream(Line, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            {
                Console.WriteLine("Cards on {0} over {1}: motor controller {2}, digital I/O card {3}", Line, m_Protocol, MotorAddress, DigitalAddress);
                if (Poll)
                {
                    new Thread(PollCards) { IsBackground = true }.Start();
                }
                ReadRequests(Reader);
            }
            return 0;
        }

        private static void ReadRequests(FileStream Reader)
        {
            List<byte> Frame = new List<byte>();
            byte[] Chunk = new byte[256];
            DateTime LastByte = DateTime.Now;
            int Count;
            while ((Count = Reader.Read(Chunk, 0, Chunk.Length)) > 0)
            {
                if ((DateTime.Now - LastByte).TotalMilliseconds > FrameGap_ms)
                {
                    Frame.Clear();
                }
                LastByte = DateTime.Now;
                for (int i = 0; i < Count; i++)
                {
                    Frame.Add(Chunk[i]);
                    if (m_Protocol == ESerialProtocol.EVBEREX)
                    {
                        if (Frame.Count > CEvberex485Message.MessageLength)
                        {
                            Frame.RemoveAt(0);
                        }
                        CEvberex485Message Request = new CEvberex485Message(Frame.ToArray());
                        if (Frame.Count == CEvberex485Message.MessageLength && Request.CheckCrc())
                        {
                            Frame.Clear();
                            Send(AnswerEvberex(Request));
                        }
                    }
                    else
                    {
                        CModbus485Message Request = new CModbus485Message(Frame.ToArray());
                        // MODBUS RTU ends a frame on a silence of 3.5 character times, but here a
                        // frame ends as soon as at least four gathered bytes pass the CRC check,
                        // and a gap over FrameGap_ms only drops the bytes gathered before it.
                        if (Frame.Count >= 4 && Request.CheckCrc())
                        {
                            Frame.Clear();
                            Send(m_Digital.Answer(Request));
                        }
                    }
                }
            }
        }

        private static CEvberex485Message AnswerEvberex(CEvberex485Message Request)
        {
            return m_Motor.Answer(Request) ?? m_Digital.Answer(Request);
        }

        private static void Send(CEvberex485Message Message)
        {
            if (Message != null)
            {
                Write(Message.Data);
            }
        }

        private static void Send(CModbus485Message Message)
        {
            if (Message != null)
            {
                Write(Message.Data);
            }
        }

        private static void Write(byte[] Data)
        {
            lock (m_WriteLock)
            {
                m_Writer.Write(Data, 0, Data.Length);
                m_Writer.Flush();
            }
            Thread.Sleep(FrameGap_ms);
        }

        /// <summary>
        /// Another master on the line: it asks the cards for their detection and state, again and again; the cards answer.
        /// </summary>
        private static void PollCards()
        {
            CEvberex485Message[] Evberex =
            {
                new CEvberex485Message(ECardCommands.comMotorDetekceDesky, m_Motor.Address),
                new CEvberex485Message(ECardCommands.comMotorStav, m_Motor.Address),
                new CEvberex485Message(ECardCommands.comDigitalDetekceDesky, m_Digital.Address),
                new CEvberex485Message(ECardCommands.comDigitalCteniVstupu, m_Digital.Address),
            };
            CModbus485Message[] Modbus =
            {
                new CModbus485Message(EModbusOPCode.ReportSlaveId, m_Digital.Address, null, 0),
                new CModbus485Message(EModbusOPCode.ReadInputs, m_Digital.Address, new byte[] { 0, 0, 0, 16 }, 0),
                new CModbus485Message(EModbusOPCode.ReadCoils, m_Digital.Address, new byte[] { 0, 0, 0, 16 }, 0),
            };
            while (true)
            {
                if (m_Protocol == ESerialProtocol.EVBEREX)
                {
                    foreach (CEvberex485Message Request in Evberex)
                    {
                        Send(Request);
                        Send(AnswerEvberex(Request));
                    }
                }
                else
                {
                    foreach (CModbus485Message Request in Modbus)
                    {
                        Send(Request);
                        Send(m_Digital.Answer(Request));
                    }
                }
                Thread.Sleep(300);
            }
        }
    }
}
