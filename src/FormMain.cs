/*
 * Joins the serial port with the card managers and shows the cards and the port traffic. The
 * constructor loads the configuration, wires the port's receive events to the managers and the
 * managers' send events to the port, and seeds the managers with the saved cards. Each answer is
 * passed to the manager of its card type. A detection result calls CardsChanged, which gives the
 * port fresh detection and periodic message lists and refreshes the card list on the UI thread.
 * Port log calls only buffer lines under a lock, and a 250 ms UI timer moves them into the
 * console. Closing the port saves the known cards in the configuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace ObviVik
{
    /// <summary>
    /// Main window: the serial port, the cards on the bus and the serial console. It joins the port with the card managers.
    /// </summary>
    public class FormMain : Form, ISerialMsgLog
    {
        /// <summary>
        /// Lines kept in the serial console.
        /// </summary>
        private const int MaxConsoleLines = 500;

        /// <summary>
        /// Holds the saved port settings and cards. It is saved when the port opens successfully
        /// and whenever it is closed.
        /// </summary>
        private CUserConfig m_Config;
        private Port485Core m_Port;
        private CHwDigitalIOManager m_DigitalIOManager;
        private CHwMotorCardManager m_MotorCardManager;
        private CGraphDataCollector m_GraphCollector;
        private ResourceManager m_LangManager;
        /// <summary>
        /// Lines logged by the port and not yet shown. The list itself is the lock object.
        /// </summary>
        private List<string> m_ConsoleLines;
        private Timer timerConsole;

        internal ComboBox comboPortName;
        internal ComboBox comboProtocol;
        internal ComboBox comboMode;
        internal Button buttonOpenPort;
        internal Button buttonDetect;
        internal Button buttonGraph;
        internal Label labelStatus;
        internal ListView listViewCards;
        internal ListBox listBoxConsole;

        public FormMain()
        {
            // Created before InitializeComponent, because building the controls reads their texts
            // from it.
            m_LangManager = new ResourceManager("ObviVik.Resources.Lang", Assembly.GetExecutingAssembly());
            m_ConsoleLines = new List<string>();
            InitializeComponent();

            m_Config = new CUserConfig();
            m_Config.Load();

            m_Port = new Port485Core();
            m_Port.SetMessageLog(this);
            m_DigitalIOManager = new CHwDigitalIOManager();
            m_MotorCardManager = new CHwMotorCardManager();
            // The collector starts sampling both managers as soon as it is constructed.
            m_GraphCollector = new CGraphDataCollector(new List<ICardDataCollecting> { m_DigitalIOManager, m_MotorCardManager });

            m_Port.MessageEvberexReceived += this.EventHandler_EvberexReceived;
            m_Port.MessageModbusReceived += this.EventHandler_ModbusReceived;
            // Requests of the cards go straight from the managers to the port.
            m_DigitalIOManager.EvberexMessageSend += m_Port.SendMessage;
            m_DigitalIOManager.ModbusMessageSend += m_Port.SendMessage;
            // Only the EVBEREX sends of the motor manager are wired.
            m_MotorCardManager.EvberexMessageSend += m_Port.SendMessage;
            // no periodical requests to a card while its firmware is updated
            m_MotorCardManager.FirmUpdateProgressChanged += Info => m_Port.DisablePeriodicalEvberexSending(ECardTypes.MotorController, Info.CardAddress);
            m_MotorCardManager.FirmUpdateFinished += Info => m_Port.EnablePeriodicalEvberexSending(ECardTypes.MotorController, Info.CardAddress);

            // Each manager takes the cards of its own type from a fresh copy of the saved list.
            m_DigitalIOManager.SetCards(m_Config.GetCopyCardsOnBusList());
            m_MotorCardManager.SetCards(m_Config.GetCopyCardsOnBusList());

            // Union drops port names that are both present and in the history.
            comboPortName.Items.AddRange(m_Port.GetPortsNameList().Union(m_Config.GetCopyPortNameHistoryList()).ToArray());
            comboPortName.Text = m_Config.PortName;
            comboProtocol.SelectedItem = m_Config.Protocol;
            comboMode.SelectedItem = m_Config.AppMode;
            // No handle exists yet at this point, so CardsChanged fills the card list directly.
            CardsChanged();
            UpdatePortState();
        }

        /// <summary>
        /// Builds the controls. Changing the mode re-evaluates which controls are enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboPortName = new ComboBox();
            this.comboProtocol = new ComboBox();
            this.comboMode = new ComboBox();
            this.buttonOpenPort = new Button();
            this.buttonDetect = new Button();
            this.buttonGraph = new Button();
            this.labelStatus = new Label();
            this.listViewCards = new ListView();
            this.listBoxConsole = new ListBox();
            this.timerConsole = new Timer();
            Label labelPortName = new Label();
            GroupBox groupBoxConsole = new GroupBox();
            this.SuspendLayout();

            labelPortName.Text = m_LangManager.GetString("PortName");
            labelPortName.Location = new Point(10, 14);
            labelPortName.Size = new Size(80, 20);
            this.comboPortName.Location = new Point(90, 10);
            this.comboPortName.Size = new Size(150, 21);
            this.comboProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboProtocol.Items.AddRange(new object[] { ESerialProtocol.EVBEREX, ESerialProtocol.MODBUS });
            this.comboProtocol.Location = new Point(250, 10);
            this.comboProtocol.Size = new Size(100, 21);
            this.comboMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboMode.Items.AddRange(new object[] { EAppMode.Listening, EAppMode.Master });
            this.comboMode.Location = new Point(360, 10);
            this.comboMode.Size = new Size(100, 21);
            this.comboMode.SelectedIndexChanged += new EventHandler(this.EventHandler_PortSettingChanged);
            this.buttonOpenPort.Location = new Point(470, 8);
            this.buttonOpenPort.Size = new Size(100, 25);
            this.buttonOpenPort.Click += new EventHandler(this.buttonOpenPort_Click);
            this.buttonDetect.Text = m_LangManager.GetString("DetectCards");
            this.buttonDetect.Location = new Point(580, 8);
            this.buttonDetect.Size = new Size(100, 25);
            this.buttonDetect.Click += new EventHandler(this.buttonDetect_Click);
            this.buttonGraph.Text = m_LangManager.GetString("Graph");
            this.buttonGraph.Location = new Point(690, 8);
            this.buttonGraph.Size = new Size(100, 25);
            this.buttonGraph.Click += new EventHandler(this.buttonGraph_Click);
            this.labelStatus.Location = new Point(10, 40);
            this.labelStatus.Size = new Size(780, 20);

            this.listViewCards.View = View.Details;
            this.listViewCards.FullRowSelect = true;
            this.listViewCards.MultiSelect = false;
            this.listViewCards.Columns.Add(m_LangManager.GetString("CardType"), 250);
            this.listViewCards.Columns.Add(m_LangManager.GetString("Address"), 100);
            this.listViewCards.Columns.Add(m_LangManager.GetString("Version"), 100);
            this.listViewCards.Location = new Point(10, 65);
            this.listViewCards.Size = new Size(780, 160);
            this.listViewCards.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewCards.DoubleClick += new EventHandler(this.listViewCards_DoubleClick);

            groupBoxConsole.Text = m_LangManager.GetString("SerialConsole");
            groupBoxConsole.Location = new Point(10, 235);
            groupBoxConsole.Size = new Size(780, 320);
            groupBoxConsole.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listBoxConsole.Dock = DockStyle.Fill;
            this.listBoxConsole.Font = new Font(FontFamily.GenericMonospace, 8f);
            this.listBoxConsole.IntegralHeight = false;
            groupBoxConsole.Controls.Add(this.listBoxConsole);
            this.timerConsole.Interval = 250;
            this.timerConsole.Tick += new EventHandler(this.timerConsole_Tick);
            this.timerConsole.Enabled = true;

            this.ClientSize = new Size(800, 565);
            this.Controls.AddRange(new Control[] { labelPortName, this.comboPortName, this.comboProtocol, this.comboMode, this.buttonOpenPort,
                                                   this.buttonDetect, this.buttonGraph, this.labelStatus, this.listViewCards, groupBoxConsole });
            this.Text = "EasyCard";
            this.FormClosed += new FormClosedEventHandler(this.EventHandler_FormClosed);
            this.ResumeLayout(false);
        }

        private void EventHandler_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The console timer is stopped first, and ClosePort saves the cards before the port is
            // disposed.
            timerConsole.Enabled = false;
            ClosePort();
            m_Port.Dispose();
        }

        private void EventHandler_EvberexReceived(ECardTypes Card, CEvberex485Message Message)
        {
            ECardManagerMsgResult Result = ECardManagerMsgResult.None;
            // Answers of other card types are ignored.
            switch (Card)
            {
                case ECardTypes.DigitalIO:
                    Result = m_DigitalIOManager.NewEvberexMessage(Message);
                    break;
                case ECardTypes.MotorController:
                    Result = m_MotorCardManager.NewEvberexMessage(Message);
                    break;
            }
            // Only detection answers give a result other than None, so only they refresh the
            // port's lists and the card view.
            if (Result != ECardManagerMsgResult.None)
            {
                CardsChanged();
            }
        }

        private void EventHandler_ModbusReceived(ECardTypes Card, CModbus485Message Message)
        {
            // Only digital I/O cards are handled over MODBUS.
            if (Card == ECardTypes.DigitalIO && m_DigitalIOManager.NewModbusMessage(Message) != ECardManagerMsgResult.None)
            {
                CardsChanged();
            }
        }

        /// <summary>
        /// Hands the managers' detection and periodical messages to the port and lists the cards.
        /// </summary>
        private void CardsChanged()
        {
            // Lists are concatenated with digital I/O first and motor second. The MODBUS lists
            // come from the digital I/O manager alone.
            m_Port.SetDetectionEvberexMessages(m_DigitalIOManager.GetDetectionEvberexMessages().Concat(m_MotorCardManager.GetDetectionEvberexMessages()).ToList());
            m_Port.SetPeriodicalEvberexMessages(m_DigitalIOManager.GetPeriodicalEvberexMessages().Concat(m_MotorCardManager.GetPeriodicalEvberexMessages()).ToList());
            m_Port.SetDetectionModbusMessages(m_DigitalIOManager.GetDetectionModbusMessages());
            m_Port.SetPeriodicalModbusMessages(m_DigitalIOManager.GetPeriodicalModbusMessages());
            // After the handle exists, the update is posted with BeginInvoke to run on the UI
            // thread.
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(UpdateCardList));
            }
            else
            {
                UpdateCardList();
            }
        }

        private List<CHwCardObj> GetCards()
        {
            // Digital I/O cards come first, each manager's cards in address order.
            return m_DigitalIOManager.GetCardsList().Cast<CHwCardObj>().Concat(m_MotorCardManager.GetCardsList()).ToList();
        }

        /// <summary>
        /// Lists the cards; a list of the same cards only takes their versions, so that its selection stays.
        /// </summary>
        private void UpdateCardList()
        {
            List<CHwCardObj> Cards = GetCards();
            // Compares the card objects held in the items' Tags by reference. When they are the
            // same cards in the same order, the items and their selection are kept.
            if (!Cards.SequenceEqual(listViewCards.Items.Cast<ListViewItem>().Select(Item => Item.Tag)))
            {
                listViewCards.Items.Clear();
                foreach (CHwCardObj Card in Cards)
                {
                    // The type's resource text is looked up by enum name, with a generic text when
                    // it has none.
                    string TypeName = m_LangManager.GetString(Card.CardType.ToString()) ?? m_LangManager.GetString("UnknownCard");
                    ListViewItem Item = new ListViewItem(new string[] { TypeName, Card.Address.ToString(), "" });
                    Item.Tag = Card;
                    listViewCards.Items.Add(Item);
                }
            }
            foreach (ListViewItem Item in listViewCards.Items)
            {
                // Only a changed version text is written.
                if (Item.SubItems[2].Text != ((CHwCardObj)Item.Tag).Version)
                {
                    Item.SubItems[2].Text = ((CHwCardObj)Item.Tag).Version;
                }
            }
        }

        private void UpdatePortState()
        {
            bool Opened = m_Port.IsPortOpened();
            buttonOpenPort.Text = m_LangManager.GetString(Opened ? "ClosePort" : "OpenPort");
            // Detection is offered only with the port open in Master mode. The port settings can
            // be edited only while it is closed.
            buttonDetect.Enabled = Opened && (EAppMode)comboMode.SelectedItem == EAppMode.Master;
            comboPortName.Enabled = !Opened;
            comboProtocol.Enabled = !Opened;
            comboMode.Enabled = !Opened;
        }

        private void EventHandler_PortSettingChanged(object sender, EventArgs e)
        {
            UpdatePortState();
        }

        private void ClosePort()
        {
            try
            {
                // A failure to close is shown, but the cards and the configuration are still
                // saved.
                m_Port.ClosePorts();
            }
            catch (Exception Ex)
            {
                labelStatus.Text = m_LangManager.GetString("CanNotClosePort") + ": " + Ex.Message;
            }
            m_Config.SetCardOnBusList(GetCards());
            m_Config.Save();
        }

        private void buttonOpenPort_Click(object sender, EventArgs e)
        {
            if (m_Port.IsPortOpened())
            {
                labelStatus.Text = "";
                ClosePort();
            }
            else
            {
                string PortName = comboPortName.Text;
                Exception Except;
                labelStatus.Text = m_LangManager.GetString("OpeningPort") + " " + PortName;
                // Paints the status text before OpenPort runs on the UI thread.
                labelStatus.Refresh();
                // On failure Except may be null, and then the port name is shown instead.
                if (m_Port.OpenPort(PortName, (ESerialProtocol)comboProtocol.SelectedItem, (EAppMode)comboMode.SelectedItem, out Except))
                {
                    labelStatus.Text = PortName + " " + m_LangManager.GetString("opened");
                    // A port name is added to the history and the combo box only the first time it
                    // opens.
                    List<string> History = m_Config.GetCopyPortNameHistoryList();
                    if (!History.Contains(PortName))
                    {
                        History.Add(PortName);
                        if (!comboPortName.Items.Contains(PortName))
                        {
                            comboPortName.Items.Add(PortName);
                        }
                    }
                    m_Config.SetPortNameHistoryList(History);
                    m_Config.PortName = PortName;
                    m_Config.Protocol = (ESerialProtocol)comboProtocol.SelectedItem;
                    m_Config.AppMode = (EAppMode)comboMode.SelectedItem;
                    m_Config.Save();
                }
                else
                {
                    labelStatus.Text = m_LangManager.GetString("CanNotOpenPort") + ": " + ((Except != null) ? Except.Message : PortName);
                }
            }
            UpdatePortState();
        }

        private void buttonDetect_Click(object sender, EventArgs e)
        {
            m_Port.StartDetection();
        }

        private void buttonGraph_Click(object sender, EventArgs e)
        {
            new FormGraph(m_GraphCollector).Show(this);
        }

        private void listViewCards_DoubleClick(object sender, EventArgs e)
        {
            // Each item's Tag holds its card object, as set in UpdateCardList.
            CHwCardObj Card = (listViewCards.SelectedItems.Count > 0) ? listViewCards.SelectedItems[0].Tag as CHwCardObj : null;
            if (Card != null)
            {
                switch (Card.CardType)
                {
                    case ECardTypes.DigitalIO:
                        new HwDigitalIOCardForm(m_DigitalIOManager, Card.Address).Show(this);
                        break;
                    case ECardTypes.MotorController:
                        new HwMotorCardForm(m_MotorCardManager, Card.Address).Show(this);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds a line to the serial console; the port calls it from its threads.
        /// </summary>
        private void LogLine(string Line)
        {
            // Called from the port's threads, so it only appends under the lock that the tick also
            // takes.
            lock (m_ConsoleLines)
            {
                // Lines look like "14:03:07.250  TX  ..." with millisecond time.
                m_ConsoleLines.Add(DateTime.Now.ToString("HH:mm:ss.fff") + "  " + Line);
            }
        }

        /// <summary>
        /// Shows the lines logged since the last tick, at once.
        /// </summary>
        private void timerConsole_Tick(object sender, EventArgs e)
        {
            string[] Lines;
            lock (m_ConsoleLines)
            {
                // Takes the buffered lines and empties the buffer under the lock; the list box is
                // changed outside it.
                Lines = m_ConsoleLines.ToArray();
                m_ConsoleLines.Clear();
            }
            if (Lines.Length > 0)
            {
                listBoxConsole.BeginUpdate();
                listBoxConsole.Items.AddRange(Lines);
                // Removes the oldest lines until MaxConsoleLines are left.
                while (listBoxConsole.Items.Count > MaxConsoleLines)
                {
                    listBoxConsole.Items.RemoveAt(0);
                }
                // Scrolls to the newest line.
                listBoxConsole.TopIndex = listBoxConsole.Items.Count - 1;
                listBoxConsole.EndUpdate();
            }
        }

        public void LogSendRequestMessage(string Msg)
        {
            // "TX" marks a sent request and "TX~" a sent status message.
            LogLine("TX  " + Msg);
        }

        public void LogSendStatusMessage(string Msg)
        {
            LogLine("TX~ " + Msg);
        }

        public void LogResponseRequestMessage(string Msg, bool ErrorFlag)
        {
            // "RX!" marks an answer with an error, for both requests and status messages.
            LogLine((ErrorFlag ? "RX! " : "RX  ") + Msg);
        }

        public void LogResponseStatusMessage(string Msg, bool ErrorFlag)
        {
            LogLine((ErrorFlag ? "RX! " : "RX~ ") + Msg);
        }
    }
}
