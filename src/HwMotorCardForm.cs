/*
 * Drives a window for one motor controller card, chosen by bus address. It polls live registers on
 * two timers, shows the answers, sends motion and output commands, edits and writes calibration
 * registers, and runs firmware updates from a HEX file. Reads and writes go through the card
 * object from CHwMotorCardManager. Answers come back through the manager's IOValueChanged event
 * into UpdateDataWindow, which moves the work onto the UI thread when the event is raised
 * elsewhere. Firmware events store a snapshot in m_UpdateInfo, and FirmwareUpdateProgress redraws
 * the update tab from it. m_Lock guards the state that manager events and UI handlers share, and
 * the constructor must call InitializeComponent before it builds the calibration table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace ObviVik
{
    public partial class HwMotorCardForm : Form
    {
        /// <summary>
        /// Set by the Disposed handler. UpdateDataWindow and FirmwareUpdateProgress check it under
        /// m_Lock and drop any event or re-posted call that arrives after the form is gone.
        /// </summary>
        private bool m_Disposed;
        /// <summary>
        /// Guards m_Address, m_UpdateInfo, m_CheckCalibrWrite and m_CalibrWriteResponseTimer, which
        /// both manager events and UI handlers touch. A C# lock is reentrant, so
        /// EventHandler_ValueChanged can call UpdateDataWindow while it already holds the lock.
        /// </summary>
        private Object m_Lock;
        /// <summary>
        /// Signature used to re-post UpdateDataWindow onto the UI thread through BeginInvoke.
        /// </summary>
        private delegate void UpdateScreenDelegate(CHwMotorCard Card);
        private CHwMotorCardManager m_CardManager;
        private ResourceManager m_LangManager;
        /// <summary>
        /// Bus address of the card the window shows now. The combo box can switch it, and every
        /// read, every write and every event filter uses it.
        /// </summary>
        private byte m_Address;
        /// <summary>
        /// Latest firmware update snapshot from the manager. Clear in the constructor gives the
        /// starting state before any event arrives.
        /// </summary>
        private Evberex485UpdateInfo m_UpdateInfo;
        /// <summary>
        /// Snapshot drawn by the previous FirmwareUpdateProgress pass. It is compared with
        /// m_UpdateInfo so that a log line is added only when the page, step or result actually
        /// changes.
        /// </summary>
        private Evberex485UpdateInfo m_LastUpdateInfo;
        /// <summary>
        /// Parameterless signature for re-posting FirmwareUpdateProgress. The re-posted call reads
        /// m_UpdateInfo when it runs, so it shows whatever snapshot is current at that moment.
        /// </summary>
        private delegate void FirmwareUpdateProgressDelegate();
        /// <summary>
        /// Fixed table of the calibration registers and their boxes. The Read and Save buttons walk
        /// it in order.
        /// </summary>
        private List<CHwMotorCardCalibrRegister> m_CalibrRegisters;
        /// <summary>
        /// Null when no calibration save is pending. After Save it holds a copy of
        /// m_CalibrRegisters, and each read answer removes its register. Whatever is left when
        /// timer1000 closes the window is reported as not saved.
        /// </summary>
        private List<CHwMotorCardCalibrRegister> m_CheckCalibrWrite;
        /// <summary>
        /// Counts timer1000 ticks since the last check. Save resets it to 0, so the check runs on
        /// the third tick after the click.
        /// </summary>
        private Int32 m_CalibrWriteResponseTimer;

        /// <summary>
        /// Pairs one calibration register with the masked box that edits it.
        /// </summary>
        private class CHwMotorCardCalibrRegister
        {
            public MaskedTextBox TextBox{get; private set;}
            public EMotorCardEvberexRegisters Register { get; private set; }
            /// <summary>
            /// ValidatingType set here decides how ValidateText parses the box. It also decides
            /// whether WriteRegisterFromTextBox takes the integer path or the scaled float path. A
            /// null box is stored without a type.
            /// </summary>
            public CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters Reg, MaskedTextBox MaskTextBox, Type MaskedEditType)
            {
                Register = Reg;
                TextBox = MaskTextBox;
                if (TextBox != null)
                {
                    TextBox.ValidatingType = MaskedEditType;
                }
            }
        }

        //-------------------------------------------------------
        public HwMotorCardForm(CHwMotorCardManager Manager, Byte CardAddress)
        {
            // Localized UI strings. Enum names such as alarms, move states, parse results and
            // register names are used here as keys. ResourceManager.GetString returns null for a
            // missing key, which string concatenation turns into empty text.
            m_LangManager = new ResourceManager("ObviVik.Resources.Lang", System.Reflection.Assembly.GetExecutingAssembly());
            m_CardManager = Manager;
            m_Address = CardAddress;
            m_Lock = new Object();
            m_Disposed = false;
            // The Disposed handler unhooks the manager events, so the manager stops calling into a
            // form that no longer exists.
            this.Disposed += EventHandler_Dispose;
            m_CalibrRegisters = new List<CHwMotorCardCalibrRegister>();
            m_CheckCalibrWrite = null;
            m_CalibrWriteResponseTimer = 0;

            // Must run before the table below is built. The masked boxes are created here, and
            // building the table earlier would store null boxes with no ValidatingType.
            InitializeComponent();

            // Power and temperature thresholds are parsed as plain integers.
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_24V, maskedTextBoxPower24, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_0V, maskedTextBoxPower0, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_FanTemp, maskedTextBoxFanTemp, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_ShutDownTemp, maskedTextBoxShutdownTemp, typeof(Int32)));

            // Steps per revolution is an integer. Stepper speeds and acceleration are floats, and
            // the read path divides them by 100.
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationStep_StepsPerRev, maskedTextBoxStepsPerRev, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationStep_MaxSpeed, maskedTextBoxMaxSpeed, typeof(float)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationStep_MinSpeed, maskedTextBoxMinSpeed, typeof(float)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationStep_Acceleration, maskedTextBoxAccelerationCalibr, typeof(float)));

            // DC limits and tacho voltages are integers. The three PID constants are floats, and
            // the read path divides them by 1000.
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_PulsPerRev, maskedTextBoxPulsePerRevDC, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_MaxSpeed, maskedTextBoxMaxSpeedDC, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_MinSpeed, maskedTextBoxMinSpeedDC, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_MaxRPM, maskedTextBoxMaxRPMDC, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_Acceleration, maskedTextBoxAccelerationCalibrDC, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_TachoVoltageMax, maskedTextBoxTachoMax, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_TachoVoltageMin, maskedTextBoxTachoMin, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_TachoVoltageZero, maskedTextBoxTachoZero, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_PConst, maskedTextBoxPConst, typeof(float)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_IConst, maskedTextBoxIConst, typeof(float)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibrationDC_DConst, maskedTextBoxDConst, typeof(float)));

            // Wafer corrections and the sensor value are parsed as integers.
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_WaferPhiCorectionBox, maskedTextBoxWaferPhiCorrectionBox, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_WaferPhiCorectionBoat, maskedTextBoxWaferPhiCorrectionBoat, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_WaferREdgeBackCorection, maskedTextBoxWaferEdgeBackCorrection, typeof(Int32)));
            m_CalibrRegisters.Add(new CHwMotorCardCalibrRegister(EMotorCardEvberexRegisters.RegCalibration_WaferPhiSensor, maskedTextBoxWaferPhiSensor, typeof(Int32)));

            // The motion boxes are not in the calibration table, so their parse types are set
            // directly. Speed and acceleration use the scaled float path, and position is sent as
            // a whole number.
            maskedTextBoxSpeed.ValidatingType = typeof(float);
            maskedTextBoxAcceleration.ValidatingType = typeof(float);
            maskedTextBoxPosition.ValidatingType = typeof(Int32);
            // Fills the address list and the title, and disables the panels for a zero-version
            // card. This runs before the manager events are hooked, so no handler can reach the
            // form while it is half built.
            PrepareWindow_UnSafe(CardAddress);
            m_CardManager.IOValueChanged += EventHandler_ValueChanged;
            m_CardManager.FirmUpdateFinished += EventHandler_FirmUpdateFinished;
            m_CardManager.FirmUpdateProgressChanged += EventHandler_FirmUpdateProgressChanged;
            // Starts from an empty snapshot and draws the update tab once, so its enabled state
            // and progress are set before the first progress event.
            m_UpdateInfo.Clear();
            FirmwareUpdateProgress();
        }

        //-------------------------------------------------------
        private void EventHandler_FirmUpdateProgressChanged(Evberex485UpdateInfo Info)
        {
            // Only the snapshot is stored under the lock. FirmwareUpdateProgress does the drawing,
            // takes the lock itself and moves to the UI thread if needed.
            lock (m_Lock)
            {
                m_UpdateInfo = Info;
            }
            FirmwareUpdateProgress();
        }

        //-------------------------------------------------------
        private void EventHandler_FirmUpdateFinished(Evberex485UpdateInfo Info)
        {
            // The address is copied under the lock, so the comparison below uses the card shown
            // when the event arrived even if the combo box switches cards afterwards.
            Int32 card;
            lock (m_Lock)
            {
                m_UpdateInfo = Info;
                card = m_Address;
            }
            FirmwareUpdateProgress();
            // Events for other cards still redraw the tab but show no dialog. Results other than
            // these four cases, Interupted among them, show no dialog here. FirmwareUpdateProgress
            // writes Interupted into the log list instead.
            if (card == Info.CardAddress)
            {
                switch (m_UpdateInfo.UpdateResult)
                {
                    // None is the success result and gets the information icon. The three failures
                    // below get the error icon.
                    case EEvberexUpdateResult.None:
                        MessageBox.Show(this, m_LangManager.GetString("UpdateSuccessfullyCompleted"),
                            m_LangManager.GetString("FirmwareUpdate"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case EEvberexUpdateResult.CardNoResponse:
                        MessageBox.Show(this, m_LangManager.GetString("CardNoResponse"),
                            m_LangManager.GetString("FirmwareUpdate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case EEvberexUpdateResult.CardIsNotInBootloader:
                        MessageBox.Show(this, m_LangManager.GetString("CardIsNotInBootloader"),
                            m_LangManager.GetString("FirmwareUpdate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case EEvberexUpdateResult.VerifyFail:
                        MessageBox.Show(this, m_LangManager.GetString("VerificationFailed"),
                            m_LangManager.GetString("FirmwareUpdate"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
            }
        }

        //-------------------------------------------------------
        private void EventHandler_ValueChanged(CHwMotorCard Card)
        {
            lock (m_Lock)
            {
                // Events from every card on the manager arrive here, so anything from another
                // address is ignored.
                if (Card.Address == m_Address)
                {
                    if (m_CheckCalibrWrite != null)
                    {
                        // After Save, any answer for a register counts as confirmation and removes
                        // that register from the pending list.
                        m_CheckCalibrWrite.RemoveAll(val => val.Register == Card.LastReadedRegister);
                    }
                    // Called with m_Lock held. The lock inside UpdateDataWindow simply re-enters
                    // it.
                    UpdateDataWindow(Card);
                }
            }
        }

        //-------------------------------------------------------
        private void EventHandler_Dispose(object sender, EventArgs e)
        {
            // Done under the lock, so once m_Disposed is true no redraw that checks it can run
            // against disposed controls.
            lock (m_Lock)
            {
                m_Disposed = true;
                m_CardManager.IOValueChanged -= EventHandler_ValueChanged;
                m_CardManager.FirmUpdateFinished -= EventHandler_FirmUpdateFinished;
                m_CardManager.FirmUpdateProgressChanged -= EventHandler_FirmUpdateProgressChanged;
                m_LangManager.ReleaseAllResources();
            }
        }

        //-------------------------------------------------------
        private void PrepareWindow_UnSafe(Byte Address)
        {
            // A null card, such as an address the manager does not know, leaves the form
            // unchanged, m_Address included.
            CHwMotorCard card = m_CardManager.GetCard(Address);
            if (card != null)
            {
                m_Address = Address;
                labelName.Text = m_LangManager.GetString(ECardTypes.MotorController.ToString()) + ", " +
                                 m_LangManager.GetString("Address") + ": " + card.Address;
                comboAddresses.Items.Clear();
                List<CHwMotorCard> cards = m_CardManager.GetCardsList();
                if (cards != null)
                {
                    for (Int32 i = 0; i < cards.Count; i++)
                    {
                        // Items hold the card addresses in the manager's order. Selecting Address
                        // afterwards keeps the combo in step after a switch.
                        comboAddresses.Items.Add(cards[i].Address);
                    }
                    comboAddresses.SelectedItem = Address;
                }

                // Progress arrives on a 0 to 1000 scale, since the label divides it by 10 to get a
                // percent. A step of 1 is therefore a tenth of a percent.
                progressBar.Maximum = 1000;
                progressBar.Step = 1;
                progressBar.Value = 0;

                // A version such as "1.2" has three characters and is checked against "0.0".
                // Longer strings such as "1.2.3" are checked against "0.0.0".
                String zeroVersion = "0.0";
                if (card.Version.Length > 3)
                {
                    zeroVersion = "0.0.0";
                }
                // This method only disables these panels and never enables them again;
                // UpdateDataWindow does that once data for the card arrives. Reads and writes
                // refuse a card whose version contains "0.0.0", so no polls go out for such a
                // card.
                if (card.Version.Contains(zeroVersion))
                {
                    groupBoxControl.Enabled = false;
                    groupBoxState.Enabled = false;
                    tabPageCalibration.Enabled = false;
                }
            }
        }

        //-------------------------------------------------------
        private void FirmwareUpdateProgress()
        {
            lock (m_Lock)
            {
                if (!m_Disposed)
                {
                    // BeginInvoke is used, not Invoke, because callers may hold m_Lock. A blocking
                    // Invoke would wait for a UI thread that could itself be waiting for that
                    // lock. The return leaves all drawing to the re-posted call.
                    if (progressBar.InvokeRequired)
                    {
                        progressBar.BeginInvoke(new FirmwareUpdateProgressDelegate(FirmwareUpdateProgress));
                        return;
                    }
                    // The tab is drawn when the update belongs to this card or when nothing is
                    // running, so a finished update on another card still leaves the tab usable.
                    // An update running on another card sends the method to the else branch, which
                    // disables and empties the tab.
                    if (m_UpdateInfo.CardAddress == m_Address || !m_UpdateInfo.IsRunning)
                    {
                        tabPageFirmwareUpdate.Enabled = true;
                        // A value above the bar's maximum of 1000 would make the Value setter
                        // throw. The bar therefore keeps its old value while the label still shows
                        // the number.
                        if (m_UpdateInfo.ProgressPercent <= progressBar.Maximum)
                        {
                            progressBar.Value = m_UpdateInfo.ProgressPercent;
                            progressBar.Show();
                        }
                        // Integer division truncates, so 456 shows as "45%" and 1000 as "100%".
                        labelFirmUpdateProgress.Text = (m_UpdateInfo.ProgressPercent / 10).ToString() + "%";
                        // Comparing with the previous snapshot stops repeated events for the same
                        // page and step from adding duplicate lines. The newest line always goes
                        // on top.
                        if (m_UpdateInfo.CurrentPageAddres != m_LastUpdateInfo.CurrentPageAddres ||
                            m_UpdateInfo.Step != m_LastUpdateInfo.Step)
                        {
                            switch (m_UpdateInfo.Step)
                            {
                                case EUpdateStep.DataWrite:
                                case EUpdateStep.DataWriteWaitAck:
                                    // The page address is printed in hex with at least two digits,
                                    // so page 26 appears as "0x1A".
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("WritingDataToPage") + " 0x" +
                                                                       m_UpdateInfo.CurrentPageAddres.ToString("X2"));
                                    break;
                                case EUpdateStep.DataRead:
                                case EUpdateStep.DataReadWaitAck:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("ReadingDataFromPage") + " 0x" +
                                                                       m_UpdateInfo.CurrentPageAddres.ToString("X2"));
                                    break;
                                case EUpdateStep.ResetToBootloader:
                                case EUpdateStep.CheckBootloader:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("SwitchToBootloaderMode"));
                                    break;
                                case EUpdateStep.CheckBootloaderWaitAck:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("BootloaderModeChecking"));
                                    break;
                                case EUpdateStep.ResetToApp:
                                case EUpdateStep.CheckAppWaitAck:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("ApplicationStart"));
                                    break;
                            }
                        }
                        // Only these three results add a line here. Success and VerifyFail are
                        // reported by the dialog in EventHandler_FirmUpdateFinished.
                        if (m_UpdateInfo.UpdateResult != m_LastUpdateInfo.UpdateResult)
                        {
                            switch (m_UpdateInfo.UpdateResult)
                            {
                                case EEvberexUpdateResult.CardNoResponse:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("CardNoResponse"));
                                    break;
                                case EEvberexUpdateResult.CardIsNotInBootloader:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("CardIsNotInBootloader"));
                                    break;
                                case EEvberexUpdateResult.Interupted:
                                    listBoxUpdateEvent.Items.Insert(0, m_LangManager.GetString("UpdateInterrupted"));
                                    break;
                            }
                        }
                        // While an update runs, the motion, state and calibration panels are
                        // disabled as well. The else branch does not re-enable them;
                        // UpdateDataWindow does once fresh data arrives.
                        if (m_UpdateInfo.IsRunning)
                        {
                            buttonFilePath.Enabled = false;
                            buttonStartUpdate.Enabled = false;
                            buttonStopUpdate.Enabled = true;
                            groupBoxControl.Enabled = false;
                            groupBoxState.Enabled = false;
                            tabPageCalibration.Enabled = false;
                        }
                        else
                        {
                            buttonFilePath.Enabled = true;
                            buttonStartUpdate.Enabled = true;
                            buttonStopUpdate.Enabled = false;
                        }
                        m_LastUpdateInfo = m_UpdateInfo;
                    }
                    else
                    {
                        // Another card is being updated, so this card's tab is disabled, emptied
                        // and its bar reset to 0.
                        tabPageFirmwareUpdate.Enabled = false;
                        labelFirmUpdateProgress.Text = " ";
                        listBoxUpdateEvent.Items.Clear();
                        progressBar.Value = 0;
                        progressBar.Show();
                    }
                }
            }
        }

        //-------------------------------------------------------
        private void UpdateCalibrationRegister_UnSafe(CHwMotorCard Card, EMotorCardEvberexRegisters Reg, MaskedTextBox TextBox)
        {
            // Only the register the card answered last is copied. An edit typed into any other
            // calibration box therefore survives the steady stream of updates caused by the
            // polling timers.
            if (Card != null && TextBox != null && Card.LastReadedRegister == Reg)
            {
                InsertRegisterToMaskTextBox_UnSafe(Card, Reg, TextBox);
            }
        }

        //-------------------------------------------------------
        private void InsertRegisterToMaskTextBox_UnSafe(CHwMotorCard Card, EMotorCardEvberexRegisters Reg, MaskedTextBox TextBox)
        {
            if (Card != null && TextBox != null)
            {
                float data;
                data = Card.GetReadedRegisterValue(Reg);

                // Stepper speeds and acceleration arrive in hundredths, and PID constants in
                // thousandths. A raw 1250 shows as 12.5 for a stepper speed and as 1.25 for P. All
                // other registers, including the live inputs copied by the Insert buttons, are
                // shown unscaled.
                switch(Reg)
                {
                    case EMotorCardEvberexRegisters.RegCalibrationStep_MaxSpeed:
                    case EMotorCardEvberexRegisters.RegCalibrationStep_MinSpeed:
                    case EMotorCardEvberexRegisters.RegCalibrationStep_Acceleration:
                        data = data / 100.0f;
                        break;
                    case EMotorCardEvberexRegisters.RegCalibrationDC_PConst:
                    case EMotorCardEvberexRegisters.RegCalibrationDC_IConst:
                    case EMotorCardEvberexRegisters.RegCalibrationDC_DConst:
                        data = data / 1000.0f;
                        break;
                    default:
                        break;
                }
                // The box's mask doubles as the number format, so with a mask of "0000.00" the
                // value 12.5 becomes "0012.50". White marks a value that came from the card;
                // WriteRegisterFromTextBox uses yellow for sent and red for rejected.
                TextBox.Text = data.ToString(TextBox.Mask);
                TextBox.BackColor = Color.White;
            }
        }

        //-------------------------------------------------------
        private void UpdateDataWindow(CHwMotorCard Card)
        {
            lock (m_Lock)
            {
                if (!m_Disposed)
                {
                    // labelName stands in for the thread check, because every control belongs to
                    // the same form thread.
                    if (labelName.InvokeRequired)
                    {
                        // The call is re-posted with the same card and returns at once. The
                        // re-posted run takes the lock again on the UI thread and reads the card's
                        // values at that point.
                        labelName.BeginInvoke(new UpdateScreenDelegate(UpdateDataWindow), new Object[] { Card });
                        return;
                    }

                    if (Card != null)
                    {
                        float data = 0;
                        // Temperature is stored in tenths, so raw 253 shows as "25.3 °C". The
                        // voltage below uses the same scale and then appends the raw PowerInput
                        // reading.
                        data = Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegState_TempPCB);
                        data /= 10.0f;
                        labelTemperature.Text = m_LangManager.GetString("Temperature");
                        labelTemperature.Text += ": " + data.ToString("0.0") + " °C";

                        data = Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegState_PowerMeas);
                        data /= 10.0f;
                        labelVoltage.Text = m_LangManager.GetString("Voltage");
                        labelVoltage.Text += ": " + data.ToString("0.0") + " V, AD: ";
                        labelVoltage.Text += Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegState_PowerInput).ToString();

                        labelVoltageTacho.Text = m_LangManager.GetString("TachoInput");
                        labelVoltageTacho.Text += ": " + Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegState_TachoInput).ToString();

                        // Speed is stored in hundredths, so raw 12345 shows as "123.45 RPM".
                        data = Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegMove_SpeedRPM);
                        data /= 100.0f;
                        labelSpeed.Text = m_LangManager.GetString("Speed");
                        labelSpeed.Text += ": " + data.ToString("0.00") + " RPM";

                        data = Card.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegMove_Position);
                        labelPosition.Text = m_LangManager.GetString("Position");
                        labelPosition.Text += ": " + data.ToString();

                        // Move state and alarm names are used as resource keys. NoneErr is shown
                        // in green and every other alarm in red.
                        labelState.Text = m_LangManager.GetString("Move") + ": " + m_LangManager.GetString(Card.MoveState.ToString());
                        if (Card.Alarm == EMotorCardAlarms.NoneErr)
                        {
                            labelAlarm.ForeColor = Color.Green;
                        }
                        else
                        {
                            labelAlarm.ForeColor = Color.Red;
                        }
                        labelAlarm.Text = m_LangManager.GetString("Alarm") + ": " + m_LangManager.GetString(Card.Alarm.ToString());

                        // Walks the single bits 1, 2, 4, 8, 16 and 32 for inputs 1 to 6; after 32
                        // the shift gives 64 and the loop ends. With DigitalInputs 0x05, inputs 1
                        // and 3 are checked and highlighted and the others are cleared.
                        for (byte i = 1; i <= 32; i <<= 1)
                        {
                            CheckBox check = null;
                            switch (i)
                            {
                                case 1:
                                    check = checkBoxInput1;
                                    break;
                                case 2:
                                    check = checkBoxInput2;
                                    break;
                                case 4:
                                    check = checkBoxInput3;
                                    break;
                                case 8:
                                    check = checkBoxInput4;
                                    break;
                                case 16:
                                    check = checkBoxInput5;
                                    break;
                                case 32:
                                    check = checkBoxInput6;
                                    break;
                            }
                            if (check != null)
                            {
                                if ((Card.DigitalInputs & i) == i)
                                {
                                    check.Checked = true;
                                    check.BackColor = Color.LightGreen;
                                }
                                else
                                {
                                    check.Checked = false;
                                    check.BackColor = SystemColors.Control;
                                }
                            }
                        }

                        // Each call fills its box only if this update answered that register.
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_24V, maskedTextBoxPower24);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_0V, maskedTextBoxPower0);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_FanTemp, maskedTextBoxFanTemp);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_ShutDownTemp, maskedTextBoxShutdownTemp);

                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationStep_StepsPerRev, maskedTextBoxStepsPerRev);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationStep_MaxSpeed, maskedTextBoxMaxSpeed);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationStep_MinSpeed, maskedTextBoxMinSpeed);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationStep_Acceleration, maskedTextBoxAccelerationCalibr);

                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_PulsPerRev, maskedTextBoxPulsePerRevDC);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_MaxSpeed, maskedTextBoxMaxSpeedDC);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_MinSpeed, maskedTextBoxMinSpeedDC);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_MaxRPM, maskedTextBoxMaxRPMDC);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_Acceleration, maskedTextBoxAccelerationCalibrDC);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_TachoVoltageMax, maskedTextBoxTachoMax);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_TachoVoltageMin, maskedTextBoxTachoMin);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_TachoVoltageZero, maskedTextBoxTachoZero);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_PConst, maskedTextBoxPConst);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_IConst, maskedTextBoxIConst);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibrationDC_DConst, maskedTextBoxDConst);

                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_WaferPhiCorectionBoat, maskedTextBoxWaferPhiCorrectionBoat);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_WaferPhiCorectionBox, maskedTextBoxWaferPhiCorrectionBox);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_WaferPhiSensor, maskedTextBoxWaferPhiSensor);
                        UpdateCalibrationRegister_UnSafe(Card, EMotorCardEvberexRegisters.RegCalibration_WaferREdgeBackCorection, maskedTextBoxWaferEdgeBackCorrection);

                        // Panels come back only when no calibration check is pending and no update
                        // is running on this card. This is the single place that re-enables what
                        // Save, PrepareWindow_UnSafe or a firmware update disabled.
                        if (m_CheckCalibrWrite == null)
                        {
                            if (!m_UpdateInfo.IsRunning || m_UpdateInfo.CardAddress != m_Address)
                            {
                                buttonSaveCalibration.Enabled = true;
                                buttonReadCalibration.Enabled = true;
                                groupBoxControl.Enabled = true;
                                groupBoxState.Enabled = true;
                                tabPageCalibration.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        //-------------------------------------------------------
        private void comboAddresses_SelectionChangeCommitted(object sender, EventArgs e)
        {
            lock (m_Lock)
            {
                // Points the whole form at the chosen card. The redraw that follows decides
                // whether the update tab belongs to it.
                PrepareWindow_UnSafe((Byte)comboAddresses.SelectedItem);
            }
            FirmwareUpdateProgress();
        }

        //-------------------------------------------------------
        private void timer1000_Tick(object sender, EventArgs e)
        {
            String strFailWriteRegMessage = null;
            String strAllCalSuccessfullyWritten = null;

            lock (m_Lock)
            {
                // After Save sets the counter to 0, ticks take it to 1 and then to 2. On the third
                // tick the value 2 passes this test, the pending check is resolved and the counter
                // restarts at 1. Results are therefore judged two to three seconds after the
                // click. With no save pending the counter just cycles.
                if (m_CalibrWriteResponseTimer > 1)
                {
                    if (m_CheckCalibrWrite != null)
                    {
                        // Registers still listed got no answer within the window. A box that
                        // failed validation was never written, so its register stays here unless
                        // some other read answered it. Each register is listed by its localized
                        // name.
                        if (m_CheckCalibrWrite.Count > 0)
                        {
                            strFailWriteRegMessage = m_LangManager.GetString("SomeRegistersWasNotSaved") + "\n";
                            for (Int32 i = 0; i < m_CheckCalibrWrite.Count; i++)
                            {
                                strFailWriteRegMessage += "  - " + m_LangManager.GetString(m_CheckCalibrWrite[i].Register.ToString()) + "\n";
                            }
                            m_CheckCalibrWrite.Clear();
                        }
                        else
                        {
                            strAllCalSuccessfullyWritten = m_LangManager.GetString("AllCalibrationRegistersSaved");
                        }
                        // Null ends the pending state, which lets the next UpdateDataWindow
                        // re-enable the calibration buttons.
                        m_CheckCalibrWrite = null;
                    }
                    m_CalibrWriteResponseTimer = 0;
                }
                m_CalibrWriteResponseTimer++;
            }

            // The messages are built under the lock and shown after it is released. A modal box
            // therefore never holds m_Lock while manager events wait for it.
            if (strFailWriteRegMessage != null)
            {
                MessageBox.Show(strFailWriteRegMessage, m_LangManager.GetString("Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (strAllCalSuccessfullyWritten != null)
            {
                MessageBox.Show(strAllCalSuccessfullyWritten, m_LangManager.GetString("Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            //Отправляем запросы на перечитывание нестабильных регистров
            ReadRegisterFromCard(EMotorCardEvberexRegisters.RegState_PowerMeas);
            // The new values appear only when the card answers and IOValueChanged runs
            // UpdateDataWindow.
            ReadRegisterFromCard(EMotorCardEvberexRegisters.RegMove_SpeedRPM);
            ReadRegisterFromCard(EMotorCardEvberexRegisters.RegMove_Position);
        }

        //-------------------------------------------------------
        private void timer3000_Tick(object sender, EventArgs e)
        {
            // Slower readings are polled every three seconds. The Insert buttons copy PowerInput
            // and TachoInput, so they take the last value read here.
            ReadRegisterFromCard(EMotorCardEvberexRegisters.RegState_TempPCB);
            ReadRegisterFromCard(EMotorCardEvberexRegisters.RegState_PowerInput);
            ReadRegisterFromCard(EMotorCardEvberexRegisters.RegState_TachoInput);
        }

        //-------------------------------------------------------
        private void buttonFilePath_Click(object sender, EventArgs e)
        {
            // The current path seeds the dialog. The chosen file reaches the text box through
            // openFileDialog_FileOk, not through the result of ShowDialog.
            openFileDialog.FileName = textBoxFilePath.Text;
            openFileDialog.Filter = "HEX file (*.hex)|*.hex";
            openFileDialog.ShowDialog();
        }

        //-------------------------------------------------------
        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            OpenFileDialog dialog = sender as OpenFileDialog;
            if (sender != null)
            {
                textBoxFilePath.Text = dialog.FileName;
            }
        }

        //-------------------------------------------------------
        private void buttonStartUpdate_Click(object sender, EventArgs e)
        {
            IntelHexParseResult result;
            if (
                MessageBox.Show(m_LangManager.GetString("StartUpdateFirmware"), m_LangManager.GetString("FirmwareUpdate"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                lock (m_Lock)
                {
                    // Any result other than ParseDone is shown using its enum name as the resource
                    // key. Progress and completion then come back through the manager's update
                    // events.
                    result = m_CardManager.StartFirmwareUpdate(textBoxFilePath.Text, m_Address);
                }
                if (result != IntelHexParseResult.ParseDone)
                {
                    MessageBox.Show(m_LangManager.GetString(result.ToString()), m_LangManager.GetString("FirmwareUpdate"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        //-------------------------------------------------------
        private void buttonStopUpdate_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(m_LangManager.GetString("StopUpdateFirmware"), m_LangManager.GetString("FirmwareUpdate"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                lock (m_Lock)
                {
                    m_CardManager.StopFirmwareUpdate();
                }
            }
        }

        //-------------------------------------------------------
        private void WriteRegisterToCard(EMotorCardEvberexRegisters Reg, Int32 Data)
        {
            // Every write requires the card to exist and its version not to contain "0.0.0".
            // Otherwise the value is dropped without notice.
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    const String zeroVersion = "0.0.0";
                    if (!card.Version.Contains(zeroVersion))
                    {
                        card.WriteRegister(Reg, Data);
                    }
                }
            }
        }

        //-------------------------------------------------------
        // MaskedTextBox.ValidateText is not implemented on Mono: the text parsed as the box's ValidatingType, null when it isn't one.
        private static Object ValidateText(MaskedTextBox TextBox)
        {
            try
            {
                // Any failure returns null, whether the text does not parse or the box's
                // ValidatingType is null. Callers therefore need only a null test.
                return TypeDescriptor.GetConverter(TextBox.ValidatingType).ConvertFromString(TextBox.Text);
            }
            catch (Exception)
            {
                return null;
            }
        }

        //-------------------------------------------------------
        private void WriteRegisterFromTextBox(MaskedTextBox TextBox, EMotorCardEvberexRegisters Reg)
        {
            float dataF = 0;
            Int32 dataD = 0;

            if (TextBox != null)
            {
                // The text is parsed twice, once to test it and once to convert it.
                if (ValidateText(TextBox) != null)
                {
                    // Integers go out as typed, and the box turns yellow to mean sent but not yet
                    // read back. InsertRegisterToMaskTextBox_UnSafe turns it white when an answer
                    // arrives.
                    if (TextBox.ValidatingType == typeof(Int32))
                    {
                        dataD = (Int32)(ValidateText(TextBox));
                        WriteRegisterToCard(Reg, dataD);
                        TextBox.BackColor = Color.Yellow;
                    }
                    if (TextBox.ValidatingType == typeof(float))
                    {
                        dataF = (float)ValidateText(TextBox);
                        String[] maskValues;
                        // The float is scaled by ten to the power of the number of mask characters
                        // after the first '.'. A mask of "0000.00" gives 100, so 12.34 is sent as
                        // 1234. A mask with no '.' sends nothing and leaves the colour unchanged.
                        maskValues = TextBox.Mask.Split(new Char[] { '.' });
                        if (maskValues != null && maskValues.Length > 1)
                        {
                            Int32 multipler = 1;
                            for (Int32 i = 0; i < maskValues[1].Length; i++)
                            {
                                multipler *= 10;
                            }
                            // Math.Round rounds halves to even by default. The read side divides
                            // by a fixed 100 or 1000, so a value read back matches what was typed
                            // only when the mask has that many decimals.
                            dataD = (Int32)Math.Round(dataF * multipler);
                            WriteRegisterToCard(Reg, dataD);
                            TextBox.BackColor = Color.Yellow;
                        }
                    }
                }
                else
                {
                    // Red marks text that does not parse as the box's type, and nothing is sent.
                    TextBox.BackColor = Color.Red;
                }
            }
        }

        //-------------------------------------------------------
        private void ReadRegisterFromCard(EMotorCardEvberexRegisters Reg)
        {
            lock (m_Lock)
            {
                // No reads go out while the manager is updating this card's firmware, and none go
                // to a card whose version contains "0.0.0".
                if (m_CardManager.GetUpdatingCardAddress() != m_Address)
                {
                    CHwMotorCard card = m_CardManager.GetCard(m_Address);
                    if (card != null)
                    {
                        const String zeroVersion = "0.0.0";
                        if (!card.Version.Contains(zeroVersion))
                        {
                            card.ReadRegister(Reg);
                        }
                    }
                }
            }
        }

        //-------------------------------------------------------
        private void maskedTextBoxSpeed_TextChanged(object sender, EventArgs e)
        {
            // Every valid edit, including text set by the trackbar, is sent to the card at once
            // rather than on a button press.
            if (ValidateText(maskedTextBoxSpeed) != null)
            {
                WriteRegisterFromTextBox(maskedTextBoxSpeed, EMotorCardEvberexRegisters.RegMove_SpeedRPM);
            }
        }

        //-------------------------------------------------------
        private void maskedTextBoxAcceleration_TextChanged(object sender, EventArgs e)
        {
            // Acceleration follows the same immediate-send path as speed.
            if (ValidateText(maskedTextBoxAcceleration) != null)
            {
                WriteRegisterFromTextBox(maskedTextBoxAcceleration, EMotorCardEvberexRegisters.RegMove_Acceleration);
            }
        }

        //-------------------------------------------------------
        private void maskedTextBoxPosition_TextChanged(object sender, EventArgs e)
        {
        }

        //-------------------------------------------------------
        private void buttonGoHome_Click(object sender, EventArgs e)
        {
            // The command is written before the position, in the same order as the other move
            // buttons. The position is written directly, without a text box.
            WriteRegisterToCard(EMotorCardEvberexRegisters.RegMove_SpecialCmd, 0x10);     // Команда на перемещение домой
            WriteRegisterToCard(EMotorCardEvberexRegisters.RegMove_Position, 0);          // Координата 0.
        }

        //-------------------------------------------------------
        private void buttonStop_Click(object sender, EventArgs e)
        {
            // Uses the same checks as WriteRegisterToCard, but the stop goes through the card's
            // SendMovingStop call instead of a register write.
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    const String zeroVersion = "0.0.0";
                    if (!card.Version.Contains(zeroVersion))
                    {
                        card.SendMovingStop();
                    }
                }
            }
        }

        //-------------------------------------------------------
        private void buttonGoToPos_Click(object sender, EventArgs e)
        {
            // Invalid position text sends neither register, so the command never goes out without
            // a target.
            if (ValidateText(maskedTextBoxPosition) != null)
            {
                WriteRegisterToCard(EMotorCardEvberexRegisters.RegMove_SpecialCmd, 0x00);         // Команда на перемещение абсолютной координаты.
                // The position box is typed Int32, so the value is sent unscaled.
                WriteRegisterFromTextBox(maskedTextBoxPosition, EMotorCardEvberexRegisters.RegMove_Position);        // Координата
            }
        }

        //-------------------------------------------------------
        private void buttonGoInfinity_Click(object sender, EventArgs e)
        {
            WriteRegisterToCard(EMotorCardEvberexRegisters.RegMove_SpecialCmd, 0x00);         // Команда на перемещение абсолютной координаты.
            // The position is the fixed value 0xFFFFFF, sent through the same absolute-move
            // command.
            WriteRegisterToCard(EMotorCardEvberexRegisters.RegMove_Position, 0xFFFFFF);       // Координата
        }

        //-------------------------------------------------------
        private void checkBoxOutput_CheckedChanged(object sender, EventArgs e)
        {
            // Output 1 is bit 0 and output 2 is bit 8 of one register.
            const UInt16 Output1Bit = 0x0001;
            const UInt16 Output2Bit = 0x0100;

            // Both boxes share this handler, and the register is rebuilt from both every time, so
            // toggling one never clears the other. Output 1 on and output 2 off gives 0x0001; both
            // on gives 0x0101.
            UInt16 data = 0;
            data |= checkBoxOutput1.Checked ? Output1Bit : (UInt16)0;
            data |= checkBoxOutput2.Checked ? Output2Bit : (UInt16)0;

            WriteRegisterToCard(EMotorCardEvberexRegisters.RegState_Outputs, data);
            CheckBox checkBox;
            checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                if (checkBox.Checked)
                {
                    checkBox.BackColor = Color.LightGreen;
                }
                else
                {
                    checkBox.BackColor = SystemColors.Control;
                }
            }
        }

        //-------------------------------------------------------
        private void checkBoxClutch_CheckedChanged(object sender, EventArgs e)
        {
            // A checked box writes 0 and an unchecked box writes 1.
            WriteRegisterToCard(EMotorCardEvberexRegisters.RegMove_Clutch, checkBoxClutch.Checked ? 0 : 1);
        }

        //-------------------------------------------------------
        private void trackBarSpeed_ValueChanged(object sender, EventArgs e)
        {
            // The trackbar runs from 0 to 2000, so a value of 150 becomes "0150.00". Setting Text
            // fires maskedTextBoxSpeed_TextChanged, which sends the value to the card.
            float data = trackBarSpeed.Value;
            maskedTextBoxSpeed.Text = data.ToString("0000.00");
        }

        //-------------------------------------------------------
        private void trackBarAcceleration_ValueChanged(object sender, EventArgs e)
        {
            // Acceleration follows the same path through maskedTextBoxAcceleration_TextChanged.
            float data = trackBarAcceleration.Value;
            maskedTextBoxAcceleration.Text = data.ToString("0000.00");
        }

        //-------------------------------------------------------
        private void buttonReadCalibration_Click(object sender, EventArgs e)
        {
            // Each answer fills its box through UpdateCalibrationRegister_UnSafe as it arrives.
            // Reads are skipped while this card's firmware is being updated.
            for (Int32 i = 0; i < m_CalibrRegisters.Count; i++)
            {
                ReadRegisterFromCard(m_CalibrRegisters[i].Register);
            }
        }

        //-------------------------------------------------------
        private void buttonSaveCalibration_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(m_LangManager.GetString("SaveCalibrationDataToCard"), m_LangManager.GetString("MotorController"),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                lock (m_Lock)
                {
                    // A copy is taken, so removing confirmed registers never shrinks the master
                    // table. Resetting the counter gives the check a full window starting now.
                    m_CheckCalibrWrite = m_CalibrRegisters.ToList();
                    m_CalibrWriteResponseTimer = 0;
                }

                // Writes run outside m_Lock, and each WriteRegisterToCard takes the lock per
                // register. A box that fails validation turns red and is not written, but its
                // register stays in the pending copy.
                for (Int32 i = 0; i < m_CalibrRegisters.Count; i++)
                {
                    WriteRegisterFromTextBox(m_CalibrRegisters[i].TextBox, m_CalibrRegisters[i].Register);
                }
                // These stay disabled until timer1000 resolves the check and a later
                // UpdateDataWindow sees m_CheckCalibrWrite as null.
                buttonSaveCalibration.Enabled = false;
                buttonReadCalibration.Enabled = false;
                groupBoxControl.Enabled = false;
            }
        }

        //-------------------------------------------------------
        private void buttonInsertPower24_Click(object sender, EventArgs e)
        {
            // Copies the last PowerInput reading into the 24 V box unscaled and turns the box
            // white. Nothing is written to the card until Save.
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    InsertRegisterToMaskTextBox_UnSafe(card, EMotorCardEvberexRegisters.RegState_PowerInput, maskedTextBoxPower24);
                }
            }
        }

        //-------------------------------------------------------
        private void buttonInserPower0_Click(object sender, EventArgs e)
        {
            // Works like the 24 V button, but fills the 0 V box.
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    InsertRegisterToMaskTextBox_UnSafe(card, EMotorCardEvberexRegisters.RegState_PowerInput, maskedTextBoxPower0);
                }
            }
        }

        //-------------------------------------------------------
        private void buttonInsertTachoMax_Click(object sender, EventArgs e)
        {
            // Copies the last TachoInput reading into the tacho maximum box. The Min and Zero
            // buttons below do the same for their boxes, and nothing reaches the card until Save.
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    InsertRegisterToMaskTextBox_UnSafe(card, EMotorCardEvberexRegisters.RegState_TachoInput, maskedTextBoxTachoMax);
                }
            }
        }

        //-------------------------------------------------------
        private void buttonInsertTachoMin_Click(object sender, EventArgs e)
        {
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    InsertRegisterToMaskTextBox_UnSafe(card, EMotorCardEvberexRegisters.RegState_TachoInput, maskedTextBoxTachoMin);
                }
            }
        }

        //-------------------------------------------------------
        private void buttonInsetTachoZero_Click(object sender, EventArgs e)
        {
            lock (m_Lock)
            {
                CHwMotorCard card = m_CardManager.GetCard(m_Address);
                if (card != null)
                {
                    InsertRegisterToMaskTextBox_UnSafe(card, EMotorCardEvberexRegisters.RegState_TachoInput, maskedTextBoxTachoZero);
                }
            }
        }
    }
}
