/*
 * Runs a request/response exchange over a serial port. Callers queue messages with SendMessage. A
 * sending thread writes the head of the queue and waits for an answer, while a receive thread
 * builds incoming bytes into fixed-length frames, checks their CRC and reports them through
 * events. The queue head is the request in flight: it leaves the queue when a valid frame arrives
 * while an answer is awaited, or when its send attempts run out. The queue, the awaiting flag and
 * all port calls are guarded by locking m_SerialPort, and neither thread exists until OpenPort
 * succeeds, since only Restart starts them.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace ObviVik
{
    /// <summary>
    /// Owns the port, the two worker threads and the three wait handles; Dispose releases them all,
    /// and the finalizer calls Dispose too.
    /// </summary>
    class CEvberex485Protocol : IDisposable
    {
        /// <summary>
        /// A new thread object is created on each Restart; KillThreads joins the previous one
        /// first.
        /// </summary>
        private Thread m_ReceiveThread;
		/// <summary>
		/// Loop condition of ReadReceivedDataThread; KillThreads clears it, then wakes and joins
		/// the thread.
		/// </summary>
		private bool m_ReceiveThreadRunning;
        /// <summary>
        /// Set by DataReceivedHandler so the receive loop reads at once instead of finishing its 10
        /// ms wait.
        /// </summary>
        private EventWaitHandle m_ReceiveThreadWaitEvn;

        private Thread m_SendingThread;
        private bool m_SendingThreadRunning;
        /// <summary>
        /// Signalled when a message lands in an empty queue; with nothing to do, the sending thread
        /// waits on it with no timeout.
        /// </summary>
        private EventWaitHandle m_SendingThreadWaitEvn;
        /// <summary>
        /// Ends the sending thread's timed wait after a write early: ResponseToRequest_UnSafe sets
        /// it when an answer arrives, and KillThreads sets it to stop the thread.
        /// </summary>
        private EventWaitHandle m_SendingThreadWaitAckEvn;
        /// <summary>
        /// True from a successful write until the answer arrives, the attempts run out or Restart
        /// clears it; a valid frame removes the queue head only while this is true.
        /// </summary>
        private bool m_WaitForRequestResponse;

        /// <summary>
        /// Besides being the port, this object is the lock for the queue, m_WaitForRequestResponse
        /// and every port call made by both threads and by the public methods.
        /// </summary>
        private SerialPort m_SerialPort;
        /// <summary>
        /// FIFO of outgoing messages; the first one is written again and again until it is answered
        /// or out of attempts, and only then are later messages sent.
        /// </summary>
        private Queue<CEvberex485Message> m_OutputMsgBuffer;

		/// <summary>
		/// Raised on the receive thread for each frame whose CRC passes, with the card type looked
		/// up from its command.
		/// </summary>
		public event Action<ECardTypes, CEvberex485Message> MessageReceived;
        /// <summary>
        /// Raised on the sending thread when the queue head is dropped after its last attempt.
        /// </summary>
        public event Action<ECardTypes, CEvberex485Message> MessageNoResponse;
		/// <summary>
		/// Raised on the receive thread with a frame whose CRC failed, at most once per read pass.
		/// </summary>
		public event Action<CEvberex485Message> MessageWrongResponse;

        public CEvberex485Protocol()
        {
            // The port is configured here but not opened, and no thread runs yet; OpenPort opens
            // it and starts both threads.
            m_SerialPort = new SerialPort();
            m_SerialPort.BaudRate = 9600;
            m_SerialPort.DataBits = 8;
            // Timeout 500 ms
            m_SerialPort.ReadTimeout = 500;
            m_SerialPort.WriteTimeout = 500;
            // Register event received
            m_SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);
            // Create queue
            m_OutputMsgBuffer = new Queue<CEvberex485Message>();

            // ThreadControls.
            m_ReceiveThreadRunning = false;
			// Auto-reset events: each Set releases one WaitOne and then resets, and a Set made
			// while no thread waits stays pending until the next wait.
			m_ReceiveThreadWaitEvn = new AutoResetEvent(false);
            m_SendingThreadRunning = false;
            m_SendingThreadWaitEvn = new AutoResetEvent(false);
            m_SendingThreadWaitAckEvn = new AutoResetEvent(false);

            m_WaitForRequestResponse = false;
        }

        ~CEvberex485Protocol()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            // The threads are stopped before the port closes, so neither is inside a port call
            // when Close runs.
            KillThreads();
            lock (m_SerialPort)
            {
                m_SerialPort.Close();
            }
            // The wait handles are disposed last, after the threads that wait on them have been
            // joined.
            m_ReceiveThreadWaitEvn.Dispose();
            m_SendingThreadWaitEvn.Dispose();
            m_SendingThreadWaitAckEvn.Dispose();
        }


        private void KillThreads()
		{
            // Both events are set because the sending thread may be in either wait: the untimed
            // one on an empty queue, or the timed one after a write.
            if (m_SendingThreadRunning)
            {
                m_SendingThreadRunning = false;
                m_SendingThreadWaitEvn.Set();
                m_SendingThreadWaitAckEvn.Set();
                // Join 
                m_SendingThread.Join();
            }
            if (m_ReceiveThreadRunning)
            {
                m_ReceiveThreadRunning = false;
                m_ReceiveThreadWaitEvn.Set();
                // Join 
                m_ReceiveThread.Join();
            }
		}
		
		/// <summary>
		/// Called by OpenPort after the port opens. It stops any old threads, drops queued messages
		/// and stale port bytes, then starts fresh threads.
		/// </summary>
		private void Restart()
		{
            KillThreads();

            // The new threads start inside this lock but cannot enter their own lock blocks until
            // it is released, so the first thing they see is the cleared state.
            lock(m_SerialPort)
            {
                m_WaitForRequestResponse = false;
                // Clear OUT-messages queue
                m_OutputMsgBuffer.Clear();
                // Discards all received and transmitted
                if (m_SerialPort.IsOpen)
                {
                    // Discard data received by the serial port.
                    m_SerialPort.DiscardInBuffer();
                    // Discard data transmitted by the serial port.
                    m_SerialPort.DiscardOutBuffer();   
                }
                m_ReceiveThreadRunning = true;
                m_ReceiveThread = new System.Threading.Thread(this.ReadReceivedDataThread);
                m_ReceiveThread.Name = "Evberex485Procotol - Receive";
                m_ReceiveThread.Start();
                m_SendingThreadRunning = true;
                m_SendingThread = new System.Threading.Thread(this.SendingDataThread);
                m_SendingThread.Name = "Evberex485Procotol - Sending";
                m_SendingThread.Start();
            }
		}
		
        /// <summary>
        /// Maps a command to the card type it belongs to. Any command not listed, including a value
        /// outside the enum, gives ECardTypes.Unknown. Both events that carry a card type get it
        /// from this method, using the message's Command.
        /// </summary>
        public ECardTypes GetCardTypeByCommand(ECardCommands Command)
		{
			ECardTypes cardType = ECardTypes.Unknown;
			switch(Command)
			{
			    case ECardCommands.comTermoclankyDetekceDesky:
			    case ECardCommands.comTermoclankyDeskaOK:
			    case ECardCommands.comTermoclankyACK:
			    case ECardCommands.comTermoclankyCteniTC1TC2:
			    case ECardCommands.comTermoclankyCteniTC3TC4:
			    case ECardCommands.comTermoclankyCteniTC5TC6:
			    case ECardCommands.comTermoclankyCteniTC7TC8:
			    case ECardCommands.comTermoclankyCteniTC9TC10:
			    case ECardCommands.comTermoclankyCteniTC11TC12:
			    case ECardCommands.comTermoclankyCteniDatDiagnostiky:
			    case ECardCommands.comTermoclankyZapisOffsetPT100:
			    case ECardCommands.comTermoclankyZapisPomerPT100R100:
			    case ECardCommands.comTermoclankyZapisNapetiDolni:
			    case ECardCommands.comTermoclankyZapisNapetiHorni:
			    case ECardCommands.comTermoclankyZapisDataADCDolni:
			    case ECardCommands.comTermoclankyZapisDataADCHorni:
			    case ECardCommands.comTermoclankyZapisZadanaTeplotaPT100:
				case ECardCommands.comTermoclankyCteniOffsetPT100:
				case ECardCommands.comTermoclankyCteniPomerPT100R100:
				case ECardCommands.comTermoclankyCteniNapetiDolni:
				case ECardCommands.comTermoclankyCteniNapetiHorni:
				case ECardCommands.comTermoclankyCteniDataADCDolni:
				case ECardCommands.comTermoclankyCteniDataADCHorni:
				case ECardCommands.comTermoclankyCteniZadanaTeplotaPT100:
                case ECardCommands.comTermoclankyNulovaniKalibracnichDatModulu:
                    cardType = ECardTypes.TcAmplifier;
                    break;

                case ECardCommands.comPadloDetekceDesky:
				case ECardCommands.comPadloDeskaOK:
				case ECardCommands.comPadloACK:
				case ECardCommands.comPadloCteniStavu:
				case ECardCommands.comPadloStavLoad:
				case ECardCommands.comPadloStavUnload:
				case ECardCommands.comPadloStavSpojka:
                case ECardCommands.comPadloStavRychlost:
                case ECardCommands.comPadloBlokaceManualModu:
                case ECardCommands.comLoaderKalibraceReadWrite:
                case ECardCommands.comLoaderReset:
                case ECardCommands.comLoaderBootLoaderControl:
                case ECardCommands.comLoaderBootLoaderData:
                    cardType = ECardTypes.Loader;
				    break;

				case ECardCommands.comDigitalDetekceDesky:
				case ECardCommands.comDigitalDeskaOK:
				case ECardCommands.comDigitalACK:
				case ECardCommands.comDigitalCteniVstupu:
				case ECardCommands.comDigitalZapisVystupu:
                case ECardCommands.comDigitalNastavPlasma:
                    cardType = ECardTypes.DigitalIO;
                    break;

				case ECardCommands.comAnalogDetekceDesky:
				case ECardCommands.comAnalogDeskaOK:
				case ECardCommands.comAnalogACK:
				case ECardCommands.comAnalogCteniVstupu1az4:
				case ECardCommands.comAnalogCteniVstupu5az8:
				case ECardCommands.comAnalogZapisVystupu1az4:
				case ECardCommands.comAnalogZapisVystupu5az8:
                case ECardCommands.comAnalogCteniKalibracnichHodnotVstupu:
                case ECardCommands.comAnalogCteniKalHodnotVystupu1:
                case ECardCommands.comAnalogCteniKalHodnotVystupu2:
                case ECardCommands.comAnalogCteniKalHodnotVystupu3:
                case ECardCommands.comAnalogCteniKalHodnotVystupu4:
                case ECardCommands.comAnalogCteniKalHodnotVystupu5:
                case ECardCommands.comAnalogCteniKalHodnotVystupu6:
                case ECardCommands.comAnalogCteniKalHodnotVystupu7:
                case ECardCommands.comAnalogCteniKalHodnotVystupu8:
                case ECardCommands.comAnalogZapisKalIn0V:
                case ECardCommands.comAnalogZapisKalIn5V:
                case ECardCommands.comAnalogZapisKalIn10V:
                case ECardCommands.comAnalogZapisKalOut0V:
                case ECardCommands.comAnalogZapisKalOut5V:
                case ECardCommands.comAnalogZapisKalOut10V:
				case ECardCommands.comAnalogZapisKonfiguraceVystupu:
				case ECardCommands.comAnalogZapisKonfiguraceVstupu:
                    cardType = ECardTypes.AnalogIO;
                    break;

                case ECardCommands.comDigitalSysDetekceDesky:
				case ECardCommands.comDigitalSysDeskaOK:
				case ECardCommands.comDigitalSysACK:
				case ECardCommands.comDigitalSysCteniVstupu:
				case ECardCommands.comDigitalSysZapisVystupu:
                case ECardCommands.comDigitalSysZapisPWMRegulace:
                    cardType = ECardTypes.DigitalIOSys;
                    break;

                case ECardCommands.comProtectDetekceDesky:
				case ECardCommands.comProtectDeskaOK:
				case ECardCommands.comProtectACK:
				case ECardCommands.comProtectCteniStavu:
				case ECardCommands.comProtectPotvrzeniObsluhy:
                    cardType = ECardTypes.Protect;
                    break;

                case ECardCommands.comMotorDetekceDesky:
				case ECardCommands.comMotorDeskaOK:
				case ECardCommands.comMotorACK:
				case ECardCommands.comMotorNastav:
				case ECardCommands.comMotorSpojka:
				case ECardCommands.comMotorStop:
				case ECardCommands.comMotorStav:
                case ECardCommands.comMotorExtended:
                case ECardCommands.comMotorReset:
                case ECardCommands.comMotorBootLoaderControl:
                case ECardCommands.comMotorBootLoaderData:
                    cardType = ECardTypes.MotorController;
                    break;

                case ECardCommands.comSoftLandingDetekceDesky:
				case ECardCommands.comSoftLandingDeskaOK:
				case ECardCommands.comSoftLandingACK:
				case ECardCommands.comSoftLandingNastav:
                case ECardCommands.comSoftLandingBlockManual:
                case ECardCommands.comSoftLandingStop:
				case ECardCommands.comSoftLandingStav:
                case ECardCommands.comSoftLandingStav2:
                    cardType = ECardTypes.SoftLanding;
				    break;

				case ECardCommands.comLoaderBDetekceDesky:
				case ECardCommands.comLoaderBDeskaOK:
				case ECardCommands.comLoaderBACK:
				case ECardCommands.comLoaderBCteniStavu:
				case ECardCommands.comLoaderBNastav:
                    cardType = ECardTypes.LoaderB;
                    break;

                case ECardCommands.comFlowCompDetekceDesky:
                case ECardCommands.comFlowCompDeskaOK:
                case ECardCommands.comFlowCompACK:
                case ECardCommands.comFlowCompCteniPrutoku12:
                case ECardCommands.comFlowCompCteniPrutoku34:
                case ECardCommands.comFlowCompNastavUrovenComparace:
				case ECardCommands.comFlowCompCtiUrovenComparace:
                case ECardCommands.comFlowCompReset:
				case ECardCommands.comFlowCompBootLoaderControl:
				case ECardCommands.comFlowCompBootLoaderData:

                    cardType = ECardTypes.FlowComparator;
                    break;

                case ECardCommands.comOCBDetekceDesky:
                case ECardCommands.comOCBDeskaOK:
                case ECardCommands.comOCBACK:
                case ECardCommands.comOCBReset:
                case ECardCommands.comOCBBootLoaderControl:
                case ECardCommands.comOCBBootLoaderData:
                case ECardCommands.comOCBReadWrite:
                    cardType = ECardTypes.OCB;
                    break;

                case ECardCommands.comGenDetekce:
                case ECardCommands.comGenOK:
                case ECardCommands.comGenACK:
                case ECardCommands.comGenExtend:
                case ECardCommands.comGenReset:
                case ECardCommands.comGenBootLoaderControl:
                case ECardCommands.comGenBootLoaderData:
                    cardType = ECardTypes.Generator;
                    break;

                case ECardCommands.comDigitalODetection:
				case ECardCommands.comDigitalOOk:
				case ECardCommands.comDigitalOAck:
				case ECardCommands.comDigitalOWrite:
				case ECardCommands.comDigitalOReadErr:
				case ECardCommands.comDigitalOReset:
				case ECardCommands.comDigitalOBootLoaderControl:
                case ECardCommands.comDigitalOBootLoaderData:
                    cardType = ECardTypes.DigitalO;
                    break;

            }
            return cardType;
		}

        /// <summary>
        /// Writes the whole frame of Message in one call and marks an answer as awaited. It returns
        /// false and writes nothing when the message or its Data is null or the port is closed. An
        /// exception from Write is passed to the caller, which must hold the lock on m_SerialPort.
        /// </summary>
        private bool WriteData_UnSafe(CEvberex485Message Message)
		{
			bool bRet = false;
			// Port has open?
			if (Message != null && m_SerialPort.IsOpen && Message.Data != null)
			{
                // Write All byte of message (BYTE ARRAY)
                m_SerialPort.Write(Message.Data, 0, Message.Data.Length);
                // Set on every write, including repeats of the same head, so the next valid frame
                // counts as its answer.
                m_WaitForRequestResponse = true;
                bRet = true;
	        }
        	return bRet;
		}
	
	    // 
	    // Unsafe - volana uvnitr zamceneho bloku !!!
	    // 
        private void NoResponseToRequest_UnSafe()
        {
            // dequeue
            m_OutputMsgBuffer.Dequeue();
            // With the flag cleared, a frame that arrives before the next write removes nothing
            // from the queue.
            m_WaitForRequestResponse = false;
        }
		
	    // 
	    // Unsafe - volana uvnitr zamceneho bloku !!!
	    // 
        private void ResponseToRequest_UnSafe()
		{
            // Neni to "LOG" zprava (ta se odesila bez potvrzeni)?
            if (m_WaitForRequestResponse)
            {
                // dequeue
                m_OutputMsgBuffer.Dequeue();
                // Wakes the sending thread before its 100 ms wait ends, so the next queued message
                // goes out without delay.
                m_SendingThreadWaitAckEvn.Set();
                m_WaitForRequestResponse = false;
            }
		}

		/// <summary>
		/// Queues the message under the lock; a null message is ignored. The sending thread is
		/// signalled only when the queue goes from empty to one, because an empty queue sends it to
		/// its untimed wait. With messages already queued, it is in a timed wait and loops on its
		/// own.
		/// </summary>
		private void SendMessageInternal(CEvberex485Message Message)
		{
            lock (m_SerialPort)
            {
                if (Message != null)
                {
                    // Only enqueue
                    m_OutputMsgBuffer.Enqueue(Message);

                    // Vzbudit pokud byla fronta prazdna
                    if (m_OutputMsgBuffer.Count == 1)
                    {
                        m_SendingThreadWaitEvn.Set();
                    }
                }
            }
		}

        // Verejne volana z jineho vlakna !!! 
        public void SendMessage(CEvberex485Message Message)
		{
		    // Callable from any thread. The message is written later by the sending thread, and
		    // this call does not wait for the answer.
		    SendMessageInternal(Message);
		}
		
		public int GetOutMessageCount()
		{
			int count;
            lock (m_SerialPort)
            {
                // The count includes the message at the head that is still waiting for its answer.
                count = m_OutputMsgBuffer.Count;
            }
            return count;
		}
		
		/// <summary>
		/// Opens the named port and starts the worker threads. It returns true if the port is open
		/// afterwards, including when it already was; in that case Name is ignored and the threads
		/// are not restarted. If opening fails, it returns false with the exception in Except.
		/// </summary>
		public bool OpenPort(string Name, out Exception Except)
		{
			bool bRet = false;
			Except = null;
			bool needRestart = false;
			lock(m_SerialPort)
			{
				if (!m_SerialPort.IsOpen)
				{
					try
					{
                        m_SerialPort.PortName = Name;
                        // Open port
                        m_SerialPort.Open();
                        // Success ?
                        if (m_SerialPort.IsOpen)
						{
							bRet = true;
							needRestart = true;
                        }
                    }
                    catch (Exception e)
					{
						// Except
						Except = e;
                    }
                }
                else
				{
                    // Port is open, so exit
                    bRet = true;
				}
			}
			// Thread restart
			if (needRestart)
			{
				// Called after the lock is released: KillThreads joins threads that take the same
				// lock, and joining while holding it would wait forever.
				Restart();
			}
			return bRet;
		}

        /// <summary>
        /// Closes the port but leaves the threads running and the queue as it is; both threads skip
        /// their port work while IsOpen is false. A later OpenPort restarts them and empties the
        /// queue.
        /// </summary>
        public bool ClosePort(out Exception Except)
        {
            bool bRet = false;
            // Initial
            Except = null;
            lock (m_SerialPort)
            {
                try
                {
                    m_SerialPort.Close();

                    bRet = true;
                }
                catch (Exception e)
                {
                    Except = e;
                }
            }
            return bRet;
        }

        public bool IsOpen()
		{
            lock (m_SerialPort)
            {
                return m_SerialPort.IsOpen;
            }
		}
		
        /// <summary>
        /// Runs on the port's event thread and only wakes the receive thread; all reading happens
        /// there, under the lock.
        /// </summary>
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
		{
			if (sender != null)
			{
                m_ReceiveThreadWaitEvn.Set();
			}
		}
		
		//
		// Metoda bezi v RECEIVE THREADU 
		//
        private void ReadReceivedDataThread()
		{
            int length = 0;
            // Holds bytes between passes, so a frame split across several reads is completed
            // later. It never grows past MessageLength, because a full window is either cleared or
            // shortened by one.
            Queue<byte> fillArray = new Queue<byte>();
            // Reused buffer that each full window is copied into before a message is built from
            // it.
            byte[] messageArray = new byte[CEvberex485Message.MessageLength];
			
			bool isGoodResponse = false;
			CEvberex485Message responseMessage = null;

            fillArray.Clear();

            // Working
            while (m_ReceiveThreadRunning)
			{
				responseMessage = null;
				isGoodResponse = false;

                lock (m_SerialPort)
                {
                    if (m_SerialPort.IsOpen)
                    {
                        // Only bytes already in the port's buffer are read, so each ReadByte finds
                        // a byte waiting.
                        length = m_SerialPort.BytesToRead;
                        // Data received ?
                        if (length > 0)
                        {
                            // Read data byte by byte
                            for (int i = 0; i < length; i++)
                            {
                                // Read byte from serial port buffer
                                try
                                {
                                    fillArray.Enqueue((byte)m_SerialPort.ReadByte());
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("EXCEPTION CEvberex485Protocol::ReadReceivedDataThread - {0}", e.Message);
                                    // PORT EXCEPTION - MUSIME VYCISTIT BUFFER
                                    m_SerialPort.DiscardInBuffer();
                                    // Setting length to 0 ends the for loop after this pass, since
                                    // the bytes it counted were discarded.
                                    length = 0;
                                }

                                // We have full array
                                if (fillArray.Count == messageArray.Length)
                                {
                                    // Copy to another array
                                    fillArray.CopyTo(messageArray, 0);

                                    // Create new message
                                    responseMessage = new CEvberex485Message(messageArray);

                                    // Check CRC
                                    if (responseMessage.CheckCrc())
                                    {
                                        // A valid frame empties the window, so the bytes read
                                        // after it start the next frame.
                                        fillArray.Clear();
                                        // ohlasit!!!
                                        ResponseToRequest_UnSafe();
                                        isGoodResponse = true;
                                        // Reported before the next frame is read: the rest stays in the port's buffer
                                        break;
                                    }
                                    else
                                    {
                                        // On a CRC failure the oldest byte is dropped and the
                                        // window slides by one. This is how the loop finds a frame
                                        // boundary: with one stray byte before a valid frame, the
                                        // first check fails, the stray byte goes, and the next
                                        // byte read completes the real frame.
                                        isGoodResponse = false;
                                        // Posun ve fronte
                                        fillArray.Dequeue();
                                        Console.Write("EVBEREX-ELLELOR RS485 protocol - CRC FAIL...  {0}\n", responseMessage);
                                    }
                                } // end of CRC count check
                            } // end of for
                        }
                    }
                }

                // Events are raised outside the lock, so handlers do not hold up the sending
                // thread or callers of SendMessage. Each pass reports at most one message: the
                // valid frame if one was found, otherwise the last window that failed the CRC.
                if (responseMessage != null)
                {
                    // Success response
                    if (isGoodResponse)
                    {
                        // Dobre - SEND 
                        if (MessageReceived != null)
                        {
                            // Volat na udalosti
                            MessageReceived(GetCardTypeByCommand(responseMessage.Command), responseMessage);
                        }
                    }
                    else
                    {
                        // Bad - RECEIVED
                        if (MessageWrongResponse != null)
                        {
                            // Volat na udalosti
                            MessageWrongResponse(responseMessage);
                        }
                    }// end of if isGoodResponse									
                } // end of if
                
                // Waiting
                m_ReceiveThreadWaitEvn.WaitOne(10);

            } // end of while
		}


        
        //
        // Metoda bezi v SENDING THREADU 
        // PRI ODESLANI MUSI BYT ZAMCENA SERIOVA BRANA !!!
        //
        private void SendingDataThread()
        {
            bool bSuccess = false;
            bool bNoResponse = false;
            CEvberex485Message noResponseMsg = null;
            // How long the thread waits before its next pass: 100 ms after a write for the answer
            // to arrive, 10 ms after a drop so the next message follows soon.
            int wakeupTime_ms = 100;

            // Each pass does one of three things: it writes the queue head once, drops the head
            // after its last attempt, or sleeps until something is queued.
            while (m_SendingThreadRunning)
			{
                // initial
                bSuccess = false;
                bNoResponse = false;
                noResponseMsg = null;

                // Data are port
                lock (m_SerialPort)
                {
                    // Some message ????
                    if (m_OutputMsgBuffer.Count > 0)
                    {
                        if (m_OutputMsgBuffer.First().IsAttemptSendMax())
                        {
                            // Dosli pokusy na poslani zpravy
                            bNoResponse = true;
                        }
                        else
                        {
                            // ziskame prvni zpravu z fronty - ALE NEODSTRASUJEME 
                            // pocet pokusu se zvysuje V FUNKCI 

                            try
                            {
                                // WRITE DATA !!!!!!!!!
                                bSuccess = WriteData_UnSafe(m_OutputMsgBuffer.First());
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("EXCEPTION CEvberex485Protocol::SendingDataThread - {0}", ex.Message);
                                // A failed write uses up an attempt as well: tried again after the wait, given up after the last one
                                bSuccess = true;
                            }
                        }
                    }

                    if (bSuccess)
                    {
                        // Counted while the lock is still held, so the receive thread cannot have
                        // removed this head yet. An unanswered message is written about every 100
                        // ms until IsAttemptSendMax reports the limit.
                        m_OutputMsgBuffer.First().IncrementSendedCounter();
                    }
                    else if (bNoResponse)
                    {
                        // Kept so the event can still pass the message after it has left the
                        // queue.
                        noResponseMsg = m_OutputMsgBuffer.First();
                        NoResponseToRequest_UnSafe();
                    }
                } // end of lock


                if (bSuccess || bNoResponse)
                {
                    // pokud je neco v bufferu ke zpracovani -> spime jen mensi dobu
                    if (bNoResponse)
                    {
                        // Event
                        if (MessageNoResponse != null)
                        {
                            // Volat na udalosti
                            MessageNoResponse(GetCardTypeByCommand(noResponseMsg.Command), noResponseMsg);
                        }
                        wakeupTime_ms = 10;
                    }
                    else
                    {
                        wakeupTime_ms = 100;
                    }
                    // Ended early when ResponseToRequest_UnSafe signals an answer; on timeout the
                    // loop writes the same head again.
                    m_SendingThreadWaitAckEvn.WaitOne(wakeupTime_ms);
                }
                else
                {
                    // Reached when the queue is empty, or when WriteData_UnSafe returned false
                    // without throwing. Only SendMessageInternal on an empty queue or KillThreads
                    // ends this wait.
                    m_SendingThreadWaitEvn.WaitOne();
                }
            }
        }
    }
}
