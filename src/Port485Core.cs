using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;

namespace ObviVik
{
  /// <summary>
  /// Wraps the EVBEREX and MODBUS layers, of which only the one named by m_ActualProtocol is used.
  /// In Master mode a background thread sends detection and periodical messages. m_PortLock guards
  /// the ports, lists and flags. The response handlers take only m_MsgLogLock, which guards
  /// m_PeriodMsgSended and the log writes they make.
  /// </summary>
  class Port485Core : IDisposable
  {
    private bool m_Disposed;

    /// <summary>
    ///  Event about new response from EVBEREX.
    /// </summary>
    public event Action<ECardTypes, CEvberex485Message> MessageEvberexReceived;

    /// <summary>
    ///  Event about response from EVBEREX cards without response.
    /// </summary>
    public event Action<ECardTypes, CEvberex485Message> MessageEvberexNoResponse;

    /// <summary>
    ///  Even about new response from MODBUS
    /// </summary>
    public event Action<ECardTypes, CModbus485Message> MessageModbusReceived;

    /// <summary>
    ///  Event about response from MODBUS cards without response.
    /// </summary>
    public event Action<ECardTypes, CModbus485Message> MessageModbusNoResponse;



    /// <summary>
    ///  EVBEREX serial port layer.
    /// </summary>
    private CEvberex485Protocol m_Evberex485Port;

    /// <summary>
    ///  MODBUS serial port layer.
    /// </summary>
    private CModbus485Protocol m_Modbus485Port;

    /// <summary>
    /// Actual used protocol protocol.
    /// </summary>
    private ESerialProtocol m_ActualProtocol;

    /// <summary>
    /// Actual application mode.
    /// </summary>
    private EAppMode m_ActualAppMode;

    /// <summary>
    /// Thread, which sends periodical messages.
    /// </summary>
    private System.Threading.Thread m_PeriodSendThread;

    /// <summary>
    /// Thread's run flag.
    /// </summary>
    private bool m_PeriodSendThreadRunning;

    /// <summary>
    /// EVBEREX LS1019 messages, which sends periodicaly.
    /// </summary>
    private List<CEvberex485Message> m_PeriodicalEvberexMessages;

    /// <summary>
    /// EVBEREX LS1019 messages, which sends when it's detection.
    /// </summary>
    private List<CEvberex485Message> m_DetetectionEvberexMessages;

    /// <summary>
    /// MODBUS messages, which sends periodicaly.
    /// </summary>
    private List<CModbus485Message> m_PeriodicalModbusMessages;

    /// <summary>
    /// MODBUS messages, which sends when it's detection.
    /// </summary>
    private List<CModbus485Message> m_DetetectionModbusMessages;

    /// <summary>
    /// HashSet which holds periodical EVBEREX messages with disable sending flag.
    /// </summary>
    HashSet<CCardKey> m_DisabledPeriodicalEvberexSend;

    /// <summary>
    /// Flag, which signalize at we waiting for response from last sended message.
    /// </summary>
    private bool m_PeriodMsgSended;

    /// <summary>
    /// Event for quil out thread if port is closed.
    /// </summary>
    private EventWaitHandle m_PeriodSendThreadWaitEvn;

    /// <summary>
    /// Flag, which signalize that program is in detection deviece mode.
    /// </summary>
    private bool m_IsDetection;

    /// <summary>
    /// Flag, which signalize that program is in detection deviece mode.
    /// </summary>
    public bool IsDetection
    {
      get
      {
        lock (m_PortLock)
        {
          return m_IsDetection;
        }
      }
      private set
      {
        lock (m_PortLock)
        {
          m_IsDetection = value;
        }
      }
    }


    /// <summary>
    /// Object for port access synchronization.
    /// </summary>
    private object m_PortLock;

    /// <summary>
    /// Serial communication log.
    /// </summary>
    private ISerialMsgLog m_MsgLog;

    /// <summary>
    /// Lock object for serial communication log.
    /// </summary>
    private object m_MsgLogLock;

    /// <summary>
    /// Class constructor
    /// </summary>
    public Port485Core()
    {
      m_Disposed = false;
      m_IsDetection = false;
      m_PortLock = new object();

      // MsgLog
      m_MsgLogLock = new object();
      m_MsgLog = null;

      // Evberex
      m_Evberex485Port = new CEvberex485Protocol();
      m_Evberex485Port.MessageReceived += this.EventHandler_NewEvberexMessage;
      m_Evberex485Port.MessageNoResponse += this.EventHandler_NoResponseEvberexMessage;
      m_Evberex485Port.MessageWrongResponse += this.EventHandler_WrongResponseEvberexResponse;

      // Modbus
      m_Modbus485Port = new CModbus485Protocol();
      m_Modbus485Port.MessageReceived += this.EventHandler_NewModbusMessage;
      m_Modbus485Port.MessageNoResponse += this.EventHandler_NoResponseModbusMessage;
      m_Modbus485Port.MessageWrongResponse += this.EventHandler_WrongResponseModbusResponse;

      // actual used protocol protocol
      m_ActualProtocol = ESerialProtocol.None;

      // actual management mode
      m_ActualAppMode = EAppMode.Listening;

      // periodically sending thread
      m_PeriodicalEvberexMessages = new List<CEvberex485Message>();
      m_DetetectionEvberexMessages = new List<CEvberex485Message>();
      m_PeriodicalModbusMessages = new List<CModbus485Message>();
      m_DetetectionModbusMessages = new List<CModbus485Message>();
      m_DisabledPeriodicalEvberexSend = new HashSet<CCardKey>();
      m_PeriodSendThreadRunning = false;
      // AutoResetEvent: one Set wakes a single WaitOne and then resets. A Set made while nobody
      // waits is kept until the next wait.
      m_PeriodSendThreadWaitEvn = new AutoResetEvent(false);
      m_PeriodMsgSended = false;
    }

    /// <summary>
    /// Class destructor.
    /// </summary>
    ~Port485Core()
    {
      // Dispose does not call GC.SuppressFinalize, so this also runs after an explicit Dispose.
      // The m_Disposed check then keeps the layers from being disposed twice.
      Dispose();
    }

    /// <summary>
    /// Dispose all elements. Dispose methods is not called by me, because I need to call it when thread is finished.
    /// </summary>
    public void Dispose()
    {
      lock (m_PortLock)
      {
        // The thread is not joined here. It ends on its next check of the run flag, which Set
        // makes happen at once instead of after the sleep.
        if (m_PeriodSendThreadRunning == true)
        {
          m_PeriodSendThreadRunning = false;
          m_PeriodSendThreadWaitEvn.Set();
        }

        if (m_Disposed == false)
        {
          m_Evberex485Port.Dispose();
          m_Modbus485Port.Dispose();
        }
      }

      m_Disposed = true;
    }

    /// <summary>
    /// Set whole communication log.
    /// </summary>
    /// <param name="Log">Whole communication log object.</param>
    public void SetMessageLog(ISerialMsgLog Log)
    {
      lock (m_PortLock)
      {
        m_MsgLog = Log;
      }
    }

    /// <summary>
    /// Close all opened ports.
    /// </summary>
    public void ClosePorts()
    {
      lock (m_PortLock)
      {
        CloseAllPort_UnSafe();

        // Resetting to None makes the next OpenPort see a change, so it closes again and starts a
        // fresh sending thread.
        m_ActualProtocol = ESerialProtocol.None;
      }
    }

    /// <summary>
    /// Unsafe closing all ports
    /// </summary>
    private void CloseAllPort_UnSafe()
    {
      m_PeriodSendThreadRunning = false;
      m_PeriodSendThreadWaitEvn.Set();
      // The caller must hold m_PortLock exactly once. Monitor.Exit releases one level only, so a
      // nested hold would keep the thread blocked and Join would never return.
      if (m_PeriodSendThread != null)
      {
        // The thread may be waiting for the port lock held here: release it while the thread ends
        Monitor.Exit(m_PortLock);
        m_PeriodSendThread.Join();
        Monitor.Enter(m_PortLock);
      }

      // A new sending thread must not start in the middle of a detection round.
      m_IsDetection = false;

      Exception ex;
      // Both layers are closed whatever the active protocol. Any close error is discarded.
      m_Evberex485Port.ClosePort(out ex);
      m_Modbus485Port.ClosePort(out ex);
    }

    /// <summary>
    /// Open selected port
    /// </summary>
    /// <param name="PortName">Port name</param>
    /// <param name="Protocol">Port type</param>
    /// <param name="Mode">Open port porpose</param>
    /// <param name="Except">Place for returning exception</param>
    /// <returns>Flag, if port is oppened</returns>
    public bool OpenPort(string PortName, ESerialProtocol Protocol, EAppMode Mode, out Exception Except)
    {
      bool IsOpened = false;

      lock (m_PortLock)
      {
        Except = null;

        // Check if port protocol is changed and close port if needed
        if ((m_ActualProtocol != Protocol) || (m_ActualAppMode != Mode))
        {
          CloseAllPort_UnSafe();

          // Open thread for periodical message sending
          if (Mode == EAppMode.Master)
          {
            switch (Protocol)
            {
              case ESerialProtocol.EVBEREX:
                // The flag must be true before Start, or the thread's first loop check could see
                // false and end at once.
                m_PeriodSendThreadRunning = true;
                m_PeriodSendThread = new Thread(this.PeriodicalEvberexMessageSend);
                m_PeriodSendThread.Start();
                m_PeriodSendThread.Name = "Port485Core - PeriodSend";
                break;

              case ESerialProtocol.MODBUS:
                m_PeriodSendThreadRunning = true;
                m_PeriodSendThread = new Thread(this.PeriodicalModbusMessageSend);
                m_PeriodSendThread.Start();
                m_PeriodSendThread.Name = "Port485Core - PeriodSend";
                break;
            }
          }
        }

        // Set new parametrs
        m_ActualAppMode = Mode;
        m_ActualProtocol = Protocol;

        // Open proper port
        switch (m_ActualProtocol)
        {
          case ESerialProtocol.MODBUS:
            IsOpened = m_Modbus485Port.OpenPort(PortName, out Except);
            break;

          case ESerialProtocol.EVBEREX:
            IsOpened = m_Evberex485Port.OpenPort(PortName, out Except);
            break;
        }
      }

      return IsOpened;
    }

    /// <summary>
    /// True if port is opened.
    /// </summary>
    /// <returns></returns>
    public bool IsPortOpened()
    {
      bool IsOpened = false;

      lock (m_PortLock)
      {
        switch (m_ActualProtocol)
        {
          case ESerialProtocol.MODBUS:
            IsOpened = m_Modbus485Port.IsOpen();
            break;

          case ESerialProtocol.EVBEREX:
            IsOpened = m_Evberex485Port.IsOpen();
            break;
        }
      }

      return IsOpened;
    }

    /// <summary>
    /// Set evberex messages which will send periodical.
    /// </summary>
    /// <param name="MsgList">List of messages.</param>
    public void SetPeriodicalEvberexMessages(List<CEvberex485Message> MsgList)
    {
      lock (m_PortLock)
      {
        // A null list is ignored and the previous list stays. The list is kept by reference, so
        // the caller's later changes are seen by the sending thread.
        if (MsgList != null)
        {
          m_PeriodicalEvberexMessages = MsgList;
        }
      }
    }

    /// <summary>
    /// Set evberex messages which will send periodical.
    /// </summary>
    /// <param name="MsgList"></param>
    public void SetDetectionEvberexMessages(List<CEvberex485Message> MsgList)
    {
      lock (m_PortLock)
      {
        if (MsgList != null)
        {
          m_DetetectionEvberexMessages = MsgList;
        }
      }
    }

    /// <summary>
    /// Set modbus messages which will send periodical.
    /// </summary>
    /// <param name="MsgList">List of messages.</param>
    public void SetPeriodicalModbusMessages(List<CModbus485Message> MsgList)
    {
      lock (m_PortLock)
      {
        if (MsgList != null)
        {
          m_PeriodicalModbusMessages = MsgList;
        }
      }
    }

    /// <summary>
    /// Set modbus messages which will send periodical.
    /// </summary>
    /// <param name="MsgList">List of messages.</param>
    public void SetDetectionModbusMessages(List<CModbus485Message> MsgList)
    {
      lock (m_PortLock)
      {
        if (MsgList != null)
        {
          m_DetetectionModbusMessages = MsgList;
        }
      }
    }

    /// <summary>
    /// Disable sending of periodical messages of selected card.
    /// </summary>
    /// <param name="Card">Card type</param>
    /// <param name="Address">Card address</param>
    public void DisablePeriodicalEvberexSending(ECardTypes Card, byte Address)
    {
      lock (m_PortLock)
      {
        // Adding a key twice or removing an absent one changes nothing. The key must compare equal
        // to the one the EVBEREX loop builds from GetCardTypeByCommand and the message address.
        // MODBUS periodical messages are never filtered.
        CCardKey Key = new CCardKey(Card, Address);
        m_DisabledPeriodicalEvberexSend.Add(Key);
      }
    }

    /// <summary>
    /// Enable sending of periodical messages of selected card.
    /// </summary>
    /// <param name="Card">Card type</param>
    /// <param name="Address">Card address</param>
    public void EnablePeriodicalEvberexSending(ECardTypes Card, byte Address)
    {
      lock (m_PortLock)
      {
        CCardKey Key = new CCardKey(Card, Address);
        m_DisabledPeriodicalEvberexSend.Remove(Key);
      }
    }

    /// <summary>
    /// New message received event passing.
    /// </summary>
    /// <param name="Card">Card type</param>
    /// <param name="Message">Received message</param>
    private void EventHandler_NewEvberexMessage(ECardTypes Card, CEvberex485Message Message)
    {
      lock (m_MsgLogLock)
      {
        if (m_MsgLog != null)
        {
          // The flag set by the periodical loop decides whether the reply is logged as a status
          // reply or as a reply to a request. It is cleared after any outcome, so the next reply
          // counts as a request reply.
          if (m_PeriodMsgSended == true)
          {
            m_MsgLog.LogResponseStatusMessage(Message.ToString(), false);
          }
          else
          {
            m_MsgLog.LogResponseRequestMessage(Message.ToString(), false);
          }
        }
        m_PeriodMsgSended = false;
      }

      // The sending thread is woken early, so it can send the next message, only when a handler is
      // subscribed. Otherwise it waits out its sleep.
      if (this.MessageEvberexReceived != null)
      {
        MessageEvberexReceived(Card, Message);
        // kick out thread if found
        m_PeriodSendThreadWaitEvn.Set();
      }
    }

    /// <summary>
    /// No response EVBEREX event passing.
    /// </summary>
    /// <param name="Card">Card, on which switch message was sended</param>
    /// <param name="Message">Sended message</param>
    private void EventHandler_NoResponseEvberexMessage(ECardTypes Card, CEvberex485Message Message)
    {
      // No log entry is written for a missing response, only the flag is cleared.
      lock (m_MsgLogLock)
      {
        m_PeriodMsgSended = false;
      }

      if (this.MessageEvberexNoResponse != null)
      {
        MessageEvberexNoResponse(Card, Message);
      }
    }

    /// <summary>
    /// Wrong response EVBEREX event passing.
    /// </summary>
    /// <param name="Message">Received message</param>
    private void EventHandler_WrongResponseEvberexResponse(CEvberex485Message Message)
    {
      // A wrong response is logged with the error flag and is not passed to any event.
      lock (m_MsgLogLock)
      {
        if (m_MsgLog != null)
        {
          if (m_PeriodMsgSended == true)
          {
            m_MsgLog.LogResponseStatusMessage(Message.ToString(), true);
          }
          else
          {
            m_MsgLog.LogResponseRequestMessage(Message.ToString(), true);
          }
        }
        m_PeriodMsgSended = false;
      }
    }

    /// <summary>
    /// New message received event passing.
    /// </summary>
    /// <param name="CardType">Card type</param>
    /// <param name="Message">Received message</param>
    private void EventHandler_NewModbusMessage(ECardTypes CardType, CModbus485Message Message)
    {
      lock (m_MsgLogLock)
      {
        if (m_MsgLog != null)
        {
          if (m_PeriodMsgSended == true)
          {
            m_MsgLog.LogResponseStatusMessage(Message.ToString(), false);
          }
          else
          {
            m_MsgLog.LogResponseRequestMessage(Message.ToString(), false);
          }
        }
        m_PeriodMsgSended = false;
      }

      if (this.MessageModbusReceived != null)
      {
        MessageModbusReceived(CardType, Message);
        // kick out thread if found
        m_PeriodSendThreadWaitEvn.Set();
      }
    }

    /// <summary>
    /// No response MODBUS event passing.
    /// </summary>
    /// <param name="CardType">Card on which switch message was sended</param>
    /// <param name="Message">Sended message</param>
    private void EventHandler_NoResponseModbusMessage(ECardTypes CardType, CModbus485Message Message)
    {
      lock (m_MsgLogLock)
      {
        m_PeriodMsgSended = false;
      }

      if (this.MessageModbusNoResponse != null)
      {
        MessageModbusNoResponse(CardType, Message);
      }
    }

    /// <summary>
    /// Wrong response MODBUS event passing.
    /// </summary>
    /// <param name="Message">Received message</param>
    private void EventHandler_WrongResponseModbusResponse(CModbus485Message Message)
    {
      lock (m_MsgLogLock)
      {
        if (m_MsgLog != null)
        {
          if (m_PeriodMsgSended == true)
          {
            m_MsgLog.LogResponseStatusMessage(Message.ToString(), true);
          }
          else
          {
            m_MsgLog.LogResponseRequestMessage(Message.ToString(), true);
          }
        }
        m_PeriodMsgSended = false;
      }
    }

    /// <summary>
    /// Interface for realise sending Modbus messages in secure mode with all tests implemented.
    /// </summary>
    /// <param name="Message">Modbus message</param>
    public void SendMessage(CModbus485Message Message)
    {
      lock (m_PortLock)
      {
        // The message is dropped without notice unless MODBUS is the active protocol in Master
        // mode.
        if ((m_ActualProtocol == ESerialProtocol.MODBUS) && (m_ActualAppMode == EAppMode.Master))
        {
          if (m_MsgLog != null)
          {
            m_MsgLog.LogSendRequestMessage(Message.ToString());
          }
          m_Modbus485Port.SendMessage(Message);
        }
      }
    }

    /// <summary>
    /// Interface for realise sending EVBEREX messages in secure mode with all tests implemented.
    /// </summary>
    /// <param name="Message">EVBEREX message</param>
    public void SendMessage(CEvberex485Message Message)
    {
      lock (m_PortLock)
      {
        // The message is dropped without notice unless EVBEREX is the active protocol in Master
        // mode.
        if ((m_ActualProtocol == ESerialProtocol.EVBEREX) && (m_ActualAppMode == EAppMode.Master))
        {
          if (m_MsgLog != null)
          {
            m_MsgLog.LogSendRequestMessage(Message.ToString());
          }
          m_Evberex485Port.SendMessage(Message);
        }
      }
    }

    /// <summary>
    /// Function for sending all EVBEREX messages there were set to sent. It waits for sending message to port:
    /// which is setted to thread waiting event and kick when is port closing request.
    /// </summary>
    private void PeriodicalEvberexMessageSend()
    {
      int Ind = 0;
      int Ind2 = 0;
      // The sleep stays 500 ms only until the first pass that sends, or finds the out queue empty.
      // After that every wait is 100 ms, or shorter when woken.
      int SleepTime = 500;

      while (m_PeriodSendThreadRunning == true)
      {
        lock (m_PortLock)
        {
          // Detection sends one message per pass without looking at the out queue or the disabled
          // cards. Example: three detection messages go out over three passes, then detection ends
          // with Ind2 back at 0. These sends leave m_PeriodMsgSended unset, so their replies are
          // logged as request replies.
          if (m_IsDetection == true)
          {
            if (m_DetetectionEvberexMessages.Count > 0)
            {
              // The list may have been replaced by a shorter one since the last pass.
              if (Ind2 >= m_DetetectionEvberexMessages.Count)
              {
                Ind2 = 0;
              }

              if (m_MsgLog != null)
              {
                m_MsgLog.LogSendStatusMessage(m_DetetectionEvberexMessages[Ind2].ToString());
              }
              m_DetetectionEvberexMessages[Ind2].SetAsNotSended();
              m_Evberex485Port.SendMessage(m_DetetectionEvberexMessages[Ind2]);

              Ind2++;
              if (Ind2 >= m_DetetectionEvberexMessages.Count)
              {
                Ind2 = 0;
                m_IsDetection = false;
              }              
            }
            else
            {
              m_IsDetection = false;
            }
            SleepTime = 100;
          }
          else
          {
            // A periodical message is added only to an empty out queue. Messages already queued go
            // first, and at most one periodical message waits at a time.
            if (m_Evberex485Port.GetOutMessageCount() == 0)
            {
              // do periodical messages
              if (m_PeriodicalEvberexMessages.Count > 0)
              {
                // Ind advances before use, so with three messages the order is 1, 2, 0, 1… A
                // single message is always index 0.
                Ind++;
                if (Ind >= m_PeriodicalEvberexMessages.Count)
                {
                  Ind = 0;
                }

                // create key of card
                CEvberex485Message Msg = m_PeriodicalEvberexMessages[Ind];
                CCardKey Key = new CCardKey(m_Evberex485Port.GetCardTypeByCommand(Msg.Command), Msg.Address);

                // A disabled card is skipped, but Ind has already moved on, so this pass sends
                // nothing.
                if (m_DisabledPeriodicalEvberexSend.Contains(Key) == false)
                {
                  // The lock order is m_PortLock, then m_MsgLogLock. The handlers take only the
                  // inner lock, and any new nesting must keep this order.
                  lock (m_MsgLogLock)
                  {
                    if (m_MsgLog != null)
                    {
                      m_MsgLog.LogSendStatusMessage(Msg.ToString());
                    }
                    m_PeriodMsgSended = true;
                  }
                  Msg.SetAsNotSended();
                  m_Evberex485Port.SendMessage(Msg);
                }
              }

              // The next detection round always starts at the first message.
              Ind2 = 0;
              SleepTime = 100;
            }
          }
        }
        // The wait is outside the lock so that handlers and callers can take it meanwhile. It ends
        // early on a response or on a close request.
        m_PeriodSendThreadWaitEvn.WaitOne(SleepTime);
      }
    }

    /// <summary>
    /// Function for sending all MODBUS messages there were set to sent. It waits for sending message to port
    /// which is setted to thread waiting event and kick when is port closing request.
    /// </summary>
    private void PeriodicalModbusMessageSend()
    {
      int Ind = 0;
      int Ind2 = 0;
      int SleepTime = 500;

      while (m_PeriodSendThreadRunning == true)
      {
        lock (m_PortLock)
        {
          // Same rules as the EVBEREX loop, without the disabled-card check.
          if (m_IsDetection == true)
          {
            if (m_DetetectionModbusMessages.Count > 0)
            {
              if (Ind2 >= m_DetetectionModbusMessages.Count)
              {
                Ind2 = 0;
              }
              if (m_MsgLog != null)
              {
                m_MsgLog.LogSendStatusMessage(m_DetetectionModbusMessages[Ind2].ToString());
              }
              m_DetetectionModbusMessages[Ind2].SetAsNotSended();
              m_Modbus485Port.SendMessage(m_DetetectionModbusMessages[Ind2]);

              Ind2++;
              if (Ind2 >= m_DetetectionModbusMessages.Count)
              {
                Ind2 = 0;
                m_IsDetection = false;
              }
            }
            else
            {
              m_IsDetection = false;
            }
            SleepTime = 100;
          }
          else
          {
            if (m_Modbus485Port.GetOutMessageCount() == 0)
            {
              // do periodical messages
              if (m_PeriodicalModbusMessages.Count > 0)
              {
                // Ind advances before use: with three messages the order is 1, 2, 0, 1…
                Ind++;
                if (Ind >= m_PeriodicalModbusMessages.Count)
                {
                  Ind = 0;
                }
                lock (m_MsgLogLock)
                {
                  if (m_MsgLog != null)
                  {
                    m_MsgLog.LogSendStatusMessage(m_PeriodicalModbusMessages[Ind].ToString());
                  }
                  m_PeriodMsgSended = true;
                }

                m_PeriodicalModbusMessages[Ind].SetAsNotSended();
                m_Modbus485Port.SendMessage(m_PeriodicalModbusMessages[Ind]);
              }
              SleepTime = 100;
            }
          }
        }
        m_PeriodSendThreadWaitEvn.WaitOne(SleepTime);
      }
    }

    /// <summary>
    /// Method who interface for detection device.
    /// </summary>
    public void StartDetection()
    {
      lock (m_PortLock)
      {
        // Ignored outside Master mode. Only a running sending thread clears the flag again, after
        // one pass through the detection list.
        if (m_ActualAppMode == EAppMode.Master)
        {
          m_IsDetection = true;
        }
      }
    }

    /// <summary>
    /// Method who returns all available serial port names in list.
    /// </summary>
    public List<string> GetPortsNameList()
    {
      List<string> Ports = new List<string>();

      // A snapshot of the names at the time of the call. The list is empty when the system reports
      // no ports.
      Ports.AddRange(SerialPort.GetPortNames());

      return Ports;
    }
  }
}
