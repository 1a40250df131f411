/*
 * Runs a request/response exchange over a serial RS-485 port at 38400 baud, 8 data bits and two
 * stop bits, with one thread for sending and one for receiving. SendMessage queues requests. The
 * sending thread writes the head of the queue and waits up to a second for an acknowledgement,
 * resending until the message reports its attempt limit; it then drops the message and raises
 * MessageNoResponse. The receive thread gathers bytes until they form a frame with a valid CRC,
 * removes the answered head and wakes the sender. All shared state is guarded by locking
 * m_SerialPort, and the threads start only once OpenPort has opened the port.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace ObviVik
{
    class CModbus485Protocol : IDisposable
    {
        #region events

        /// <summary>
        /// Raised on the receive and sending threads, outside the lock, with the card type found by
        /// GetCardTypeByMessage.
        /// </summary>
        public event Action<ECardTypes, CModbus485Message> MessageReceived;
        public event Action<ECardTypes, CModbus485Message> MessageNoResponse;
        /// <summary>
        /// Gets the bytes gathered when more than 256 arrived without a valid CRC or when a read
        /// threw.
        /// </summary>
        public event Action<CModbus485Message> MessageWrongResponse;
        #endregion

        #region Threads
        private Thread m_ReceiveThread;
        /// <summary>
        /// Loop conditions for the two threads; KillThreads clears them before setting the wait
        /// events, so a woken thread sees the change and exits.
        /// </summary>
        private Boolean m_ReceiveThreadRunning;
        /// <summary>
        /// Signalled by DataReceivedHandler; the receive loop also wakes on a 10 or 50 ms timeout,
        /// so bytes are polled even without the event.
        /// </summary>
        private AutoResetEvent m_ReceiveThreadWaitEvn;

        private Thread m_SendingThread;
        private Boolean m_SendingThreadRunning;
        /// <summary>
        /// Wakes an idle sending thread when the queue goes from empty to one message.
        /// </summary>
        private AutoResetEvent m_SendingThreadWaitEvn;
        /// <summary>
        /// Set when a valid response arrives, ending the sender's wait of up to 1000 ms early.
        /// </summary>
        private AutoResetEvent m_SendingThreadWaitAckEvn;

        #endregion

        /// <summary>
        /// True from a successful write until a valid frame answers it or the message is dropped; a
        /// valid frame received while it is false removes nothing from the queue.
        /// </summary>
        private Boolean m_WaitForRequestResponse;
        private SerialPort m_SerialPort;
        /// <summary>
        /// The head is the message in flight: it stays queued while being resent and is removed
        /// only by ResponseToRequest_UnSafe or NoResponseToRequest_UnSafe.
        /// </summary>
        private Queue<CModbus485Message> m_OutputMsgBuffer;
        /// <summary>
        /// Card type per slave address, learned from ReportSlaveId replies.
        /// </summary>
        private SortedDictionary<int, ECardTypes> m_CardTypes;

        public CModbus485Protocol()
        {
            m_SerialPort = new SerialPort();
            m_SerialPort.DataBits = 8;
            // These timeouts bound how long ReadByte or Write can block while the lock is held.
            m_SerialPort.ReadTimeout = 200;
            m_SerialPort.WriteTimeout = 200;
            m_SerialPort.BaudRate = 38400;
            m_SerialPort.StopBits = StopBits.Two;
            // DataReceived runs on a thread-pool thread; the handler only signals the receive
            // thread, which does the reading under the lock.
            m_SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
            m_SerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(ErrorReceivedHandler);
            m_OutputMsgBuffer = new Queue<CModbus485Message>();
            m_CardTypes = new SortedDictionary<int, ECardTypes>();

            m_ReceiveThreadRunning = false;
            m_ReceiveThreadWaitEvn = new AutoResetEvent(false);
            m_SendingThreadRunning = false;
            m_SendingThreadWaitEvn = new AutoResetEvent(false);
            m_SendingThreadWaitAckEvn = new AutoResetEvent(false);
            m_WaitForRequestResponse = false;
        }

        private void ErrorReceivedHandler(object sender, SerialErrorReceivedEventArgs e)
        {
            lock (m_SerialPort)
            {
                Console.WriteLine("CModbus485Protocol::Receive error handled ({0})", e.EventType.ToString());
            }
        }

        ~CModbus485Protocol()
        {
            Dispose();
        }

        /// <summary>
        /// Threads are stopped first, so neither is using the port or waiting on the events when
        /// they are closed and disposed.
        /// </summary>
        public void Dispose()
        {
            KillThreads();
            lock (m_SerialPort)
            {
                m_SerialPort.Close();
            }
            m_ReceiveThreadWaitEvn.Dispose();
            m_SendingThreadWaitEvn.Dispose();
            m_SendingThreadWaitAckEvn.Dispose();
        }

        /// <summary>
        /// Join waits for each thread to leave its loop. Both sender events are set because the
        /// sending thread may be blocked on either one.
        /// </summary>
        private void KillThreads()
        {
            if (m_SendingThreadRunning)
            {
                m_SendingThreadRunning = false;
                m_SendingThreadWaitEvn.Set();
                m_SendingThreadWaitAckEvn.Set();
                m_SendingThread.Join();
            }
            if (m_ReceiveThreadRunning)
            {
                m_ReceiveThreadRunning = false;
                m_ReceiveThreadWaitEvn.Set();
                m_ReceiveThread.Join();
            }
        }

        /// <summary>
        /// Leaves exactly one fresh pair of threads: any running ones are joined first. The queue,
        /// the pending-response flag and the port buffers are then cleared, so messages queued
        /// before the port opened are discarded. The new threads block on the lock until this
        /// method releases it.
        /// </summary>
        private void Restart()
        {
            KillThreads();
            lock (m_SerialPort)
            {
                m_WaitForRequestResponse = false;
                m_OutputMsgBuffer.Clear();
                if (m_SerialPort.IsOpen)
                {
                    m_SerialPort.DiscardInBuffer();
                    m_SerialPort.DiscardOutBuffer();
                }

                m_ReceiveThreadRunning = true;
                m_ReceiveThread = new Thread(ReadReceivedDataThread);
                m_ReceiveThread.Name = "Modbus485Protocol - Receive";
                m_ReceiveThread.Start();
                m_SendingThreadRunning = true;
                m_SendingThread = new Thread(SendingDataThread);
                m_SendingThread.Name = "Modbus485Protocol - Sending";
                m_SendingThread.Start();
            }
        }

        /// <summary>
        /// Only a ReportSlaveId reply whose byte at MaxCardPort says Digital yields DigitalIO,
        /// which is then stored for that address. Any other message gets the type stored earlier
        /// for its address, or Unknown. Example: once address 5 reports Digital, a later reply from
        /// 5 with another function code also returns DigitalIO.
        /// </summary>
        private ECardTypes GetCardTypeByMessage(CModbus485Message Message)
        {
            ECardTypes CardType = ECardTypes.Unknown;

            if (Message != null)
            {
                switch (Message.FunctionCode)
                {
                    case EModbusOPCode.ReportSlaveId:
                        // The length check keeps the index inside the message data.
                        if (Message.Data.Length > (int)EModbusDataPos.MaxCardPort)
                        {
                            EModbusCardPort CardPort = (EModbusCardPort)Message.Data[(int)EModbusDataPos.MaxCardPort];
                            if (CardPort == EModbusCardPort.Digital)
                            {
                                CardType = ECardTypes.DigitalIO;
                            }
                        }
                        break;
                    default:
                        break;
                }
                // Called from the receive and the sending thread
                lock (m_SerialPort)
                {
                    if (CardType != ECardTypes.Unknown)
                    {
                        m_CardTypes[Message.Address] = CardType;
                    }
                    else if (m_CardTypes.ContainsKey(Message.Address))
                    {
                        CardType = m_CardTypes[Message.Address];
                    }
                }
            }

            return CardType;
        }

        /// <summary>
        /// Like the other _UnSafe methods, called only with m_SerialPort locked. Returns false for
        /// a null message, null data or a closed port; a Write timeout throws to the caller.
        /// </summary>
        private bool WriteData_UnSafe(CModbus485Message Message)
        {
            Boolean DataWrited = false;

            if (Message != null)
            {
                if (m_SerialPort.IsOpen)
                {
                    if (Message.Data != null)
                    {
                        m_SerialPort.Write(Message.Data, 0, Message.Data.Length);
                        // Set only after Write returns, so a throwing write leaves no response
                        // expected.
                        m_WaitForRequestResponse = true;
                        DataWrited = true;
                    }
                }
                else
                {
                    Console.WriteLine("MODBUS: Port {0} is closed!", m_SerialPort.PortName);
                }
            }
            return DataWrited;
        }

        /// <summary>
        /// Removes the head unconditionally, so the queue must not be empty. It does not signal the
        /// ack event because the sending thread itself is the caller.
        /// </summary>
        private void NoResponseToRequest_UnSafe()
        {
            m_OutputMsgBuffer.Dequeue();
            m_WaitForRequestResponse = false;
        }

        private void ResponseToRequest_UnSafe()
        {
            // Keeps a valid frame that arrives while no request is pending from removing the head.
            if (m_WaitForRequestResponse)
            {
                m_OutputMsgBuffer.Dequeue();
                m_SendingThreadWaitAckEvn.Set();
                m_WaitForRequestResponse = false;
            }
        }

        private void SendMessageInternal(CModbus485Message Message)
        {
            lock (m_SerialPort)
            {
                if (Message != null)
                {
                    m_OutputMsgBuffer.Enqueue(Message);

                    // Signalling only on the first message is enough: with more queued, the sender
                    // is already busy and moves on to the next head after each removal.
                    if (m_OutputMsgBuffer.Count == 1)
                    {
                        m_SendingThreadWaitEvn.Set();
                    }
                }
            }
        }

        public void SendMessage(CModbus485Message Message)
        {
            SendMessageInternal(Message);
        }

        public int GetOutMessageCount()
        {
            int MsgCount = 0;

            lock (m_SerialPort)
            {
                MsgCount = m_OutputMsgBuffer.Count;
            }

            return MsgCount;
        }

        #region SerialPort control
        /// <summary>
        /// Returns true if the port was already open, without restarting the threads. Restart is
        /// called after the lock is released because KillThreads joins threads that need that lock
        /// and would otherwise wait forever.
        /// </summary>
        public bool OpenPort(String Name, out Exception Except)
        {
            bool PortOpened = false;
            Exception Result = null;

            Boolean ThreadsStartNeeded = false;

            lock (m_SerialPort)
            {
                if (!m_SerialPort.IsOpen)
                {
                    try
                    {
                        m_SerialPort.PortName = Name;
                        m_SerialPort.Open();

                        if (m_SerialPort.IsOpen)
                        {
                            PortOpened = true;
                            ThreadsStartNeeded = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Result = e;
                    }
                }
                else
                {
                    PortOpened = true;
                }
            }

            if (ThreadsStartNeeded)
            {
                Restart();
            }

            Except = Result;
            return PortOpened;
        }

        /// <summary>
        /// Only closes the port; the threads keep running. The receive loop then skips reading, and
        /// the sender, finding the port closed, leaves the head queued and waits for the next
        /// SendMessage signal.
        /// </summary>
        public bool ClosePort(out Exception Except)
        {
            bool PortClosed = false;
            Exception Result = null;

            lock (m_SerialPort)
            {
                try
                {
                    m_SerialPort.Close();
                    PortClosed = true;
                }
                catch (Exception e)
                {
                    Result = e;
                }
            }

            Except = Result;
            return PortClosed;
        }

        public bool IsOpen()
        {
            lock (m_SerialPort)
            {
                return m_SerialPort.IsOpen;
            }
        }
        #endregion

        #region Receive
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            if (sender != null)
            {
                m_ReceiveThreadWaitEvn.Set();
            }
        }

        /// <summary>
        /// Reads one byte at a time and after each byte tries the whole gathered buffer as a frame,
        /// accepting it when CheckCrc passes. Unmatched bytes stay in InputData across passes, so a
        /// reply split over two DataReceived events is matched once its last byte arrives.
        /// InputData is cleared on a match, on a read error, or when it grows past 256 bytes.
        /// </summary>
        private void ReadReceivedDataThread()
        {
            Queue<byte> InputData = new Queue<byte>();
            int WaitTime;

            Boolean ValidMessage = false;
            CModbus485Message Message = null;

            InputData.Clear();
            while (m_ReceiveThreadRunning)
            {
                Message = null;
                ValidMessage = false;

                // Polls every 10 ms while idle and waits 50 ms after a frame or an error; bytes
                // after a matched frame stay in the port for the next pass.
                WaitTime = 10;
                lock (m_SerialPort)
                {
                    if (m_SerialPort.IsOpen)
                    {
                        while (m_SerialPort.BytesToRead > 0)
                        {
                            try
                            {
                                InputData.Enqueue((Byte)m_SerialPort.ReadByte());

                                Message = new CModbus485Message(InputData.ToArray());

                                if (Message.CheckCrc())
                                {
                                    InputData.Clear();
                                    ValidMessage = true;
                                    // Removes the answered request and wakes the sender while the
                                    // lock is still held.
                                    ResponseToRequest_UnSafe();

                                    WaitTime = 50;
                                    break;
                                }
                                ValidMessage = false;
                                Message = null;
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("EXCEPTION CModbus485Protocol::ReadReceivedDataThread - {0}", e.Message);
                                // On a read error the rest of the port input is discarded and the
                                // partial bytes are reported as a wrong response.
                                m_SerialPort.DiscardInBuffer();
                                Message = new CModbus485Message(InputData.ToArray());
                                InputData.Clear();

                                WaitTime = 50;
                                break;
                            }

                            // No valid frame within 257 bytes: they are dropped from the port
                            // buffer and reported as a wrong response.
                            if (InputData.Count > 256)
                            {
                                Console.WriteLine("CModbus485Protocol::CRC error", InputData.Count);
                                m_SerialPort.DiscardInBuffer();

                                Message = new CModbus485Message(InputData.ToArray());
                                InputData.Clear();

                                WaitTime = 50;
                                break;
                            }
                        }
                    }
                }

                // Events fire after the lock is released, so handlers don't hold up the sending
                // thread; GetCardTypeByMessage takes the lock itself.
                if (Message != null)
                {
                    if (ValidMessage)
                    {
                        if (this.MessageReceived != null)
                        {
                            this.MessageReceived.Invoke(GetCardTypeByMessage(Message), Message);
                        }
                    }
                    else
                    {
                        if (this.MessageWrongResponse != null)
                        {
                            this.MessageWrongResponse.Invoke(Message);
                        }
                    }
                }

                m_ReceiveThreadWaitEvn.WaitOne(WaitTime);
            }
        }
        #endregion

        #region Send
        /// <summary>
        /// Each pass handles the queue head. Once IsAttemptSendMax is true the head is dropped and
        /// reported; otherwise it is written, its counter is incremented and the thread waits up to
        /// 1000 ms for the ack. The receive thread, not this one, removes an answered head; if the
        /// ack comes after 300 ms, the wait ends then and the next pass sends the next head.
        /// </summary>
        private void SendingDataThread()
        {
            Boolean UnsafeWriteResult = false, MessageFailSend = false;
            CModbus485Message NoResponseMsg = null;
            int WaitTime = 100;

            while (m_SendingThreadRunning)
            {
                UnsafeWriteResult = false;
                MessageFailSend = false;
                NoResponseMsg = null;
                lock (m_SerialPort)
                {
                    if (m_OutputMsgBuffer.Count > 0)
                    {
                        if (m_OutputMsgBuffer.First().IsAttemptSendMax())
                        {
                            MessageFailSend = true;
                        }
                        else
                        {
                            try
                            {
                                UnsafeWriteResult = WriteData_UnSafe(m_OutputMsgBuffer.First());
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("EXCEPTION CModbus485Protocol::SendingDataThread - {0}", e.Message);
                                // A failed write uses up an attempt as well: tried again after the wait, given up after the last one
                                UnsafeWriteResult = true;
                            }
                        }
                        if (UnsafeWriteResult)
                        {
                            m_OutputMsgBuffer.First().IncrementSendedCounter();
                        }
                        else if(MessageFailSend)
                        {
                            // Captured before the dequeue so it can still be reported after the
                            // lock is released.
                            NoResponseMsg = m_OutputMsgBuffer.First();
                            NoResponseToRequest_UnSafe();
                        }
                    }
                }

                if (UnsafeWriteResult || MessageFailSend)
                {
                    if (MessageFailSend)
                    {
                        if (this.MessageNoResponse != null)
                        {
                            this.MessageNoResponse.Invoke(GetCardTypeByMessage(NoResponseMsg), NoResponseMsg);
                        }
                        // A short pause after a drop lets the next queued message go out promptly.
                        WaitTime = 10;
                    }
                    else
                    {
                        WaitTime = 1000;
                    }
                    m_SendingThreadWaitAckEvn.WaitOne(WaitTime);
                }
                else
                {
                    // Nothing was sent this pass (queue empty or port closed): block until
                    // SendMessageInternal or KillThreads signals.
                    m_SendingThreadWaitEvn.WaitOne();
                }
            }
        }
        #endregion
    }
}
