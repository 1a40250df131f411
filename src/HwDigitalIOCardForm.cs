using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Reflection;
namespace ObviVik
{
    /// <summary>
    /// Screen form to show all the input and output lines of a Digital-IO Card
    /// </summary>
    public class HwDigitalIOCardForm : Form
    {
        /// <summary>
        /// Holds if this instance been disposed
        /// </summary>
        bool m_Disposed = false;
        /// <summary>
        /// Used to lock the members
        /// </summary>
        object m_Lock;
        /// <summary>
        /// The manager object that holds the cards
        /// </summary>
        CHwDigitalIOManager m_CardManager;
        /// <summary>
        /// Holds an instance to the my language resource manager
        /// </summary>
        ResourceManager m_LangManager;
        /// <summary>
        /// Members to holds the check boxes that represent the card lines state
        /// </summary>
        List<CheckBox> m_InputStatesCheck = null, m_OutputStatesCheck = null;
        /// <summary>
        /// The current card address showing
        /// </summary>
        byte m_Address;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Label labelName;
        private Label labelAddress;
        private ComboBox comboAddresses;
        private GroupBox groupBoxInputs;
        private GroupBox groupBoxOutputs;

        public HwDigitalIOCardForm(CHwDigitalIOManager Manager, byte CardAddress)
        {
            // Prepare the resource manager
            m_LangManager = new ResourceManager("ObviVik.Resources.Lang", Assembly.GetExecutingAssembly());
            m_CardManager = Manager;
            m_InputStatesCheck = new List<CheckBox>();
            m_OutputStatesCheck = new List<CheckBox>();
            m_Lock = new object();
            m_Disposed = false;
            // Register the dispose event
            this.Disposed += new EventHandler(EventHandler_Dispose);
            // The controls must exist before the layout is built; IOValueChanged is subscribed
            // only afterwards, so no event arrives before the check boxes exist.
            InitializeComponent();
            // Prepare the state of the screen
            PrepareScreenLayout_UnSafe(CardAddress);
            // Register to get IO state changes so we could update the screen
            m_CardManager.IOValueChanged += new Action<CHwDigitalIOCard>(EventHandler_UpdateCardLayout);
        }
        /// <summary>
        /// Called when the instance of this form is disposed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventHandler_Dispose(object sender, EventArgs e)
        {
            // Under the lock, m_Disposed is set before the lists are cleared. An
            // UpdateScreenLayout already queued then sees it and does nothing.
            lock (m_Lock)
            {
                // The -= with a new delegate still removes the handler, because delegates with the
                // same target and method are equal.
                m_Disposed = true;
                // Remove our self from the manager
                m_CardManager.IOValueChanged -= new Action<CHwDigitalIOCard>(EventHandler_UpdateCardLayout);
                // Clear any resources of the language
                m_LangManager.ReleaseAllResources();
                m_InputStatesCheck.Clear();
                m_OutputStatesCheck.Clear();
            }
        }
        /// <summary>
        /// Prepares the screen layout by adding all card lines
        /// </summary>
        /// <param name="Address">The address of the card, the screen will be prepared based on the number of lines the card holds</param>
        private void PrepareScreenLayout_UnSafe(Byte Address)
        {
            // The address is stored even when no card has it; EventHandler_UpdateCardLayout
            // filters events by this value. The constructor calls this without the lock, the combo
            // handler calls it under m_Lock.
            m_Address = Address;
            // For an unknown address the screen is left unchanged.
            CHwDigitalIOCard Card = m_CardManager.GetCard(Address);
            if (Card != null)
            {
                // Set the card information text
                labelName.Text = m_LangManager.GetString(ECardTypes.DigitalIO.ToString()) + ", " + m_LangManager.GetString("Address") + ": " + Card.Address.ToString();
                // Update the address combo box
                comboAddresses.Items.Clear();
                List<CHwDigitalIOCard> CardsList = m_CardManager.GetCardsList();
                if (CardsList != null)
                {
                    for (int i = 0; i < CardsList.Count; i++)
                    {
                        // The items are boxed bytes, so setting SelectedItem to a byte matches
                        // them and the (Byte) cast in the combo handler holds.
                        comboAddresses.Items.Add(CardsList[i].Address);
                    }
                    // Select the current address
                    comboAddresses.SelectedItem = Address;
                }
                // Set the group title for inputs and outpust
                groupBoxInputs.Text = m_LangManager.GetString("DigitalInputs");
                groupBoxOutputs.Text = m_LangManager.GetString("DigitalOutputs");
                // Clear the list of the current states due to the selection the user has done from the address combo box
                m_InputStatesCheck.ForEach(chk => chk.Dispose());
                m_InputStatesCheck.Clear();
                // Clear any existing items from the group box
                groupBoxInputs.Controls.Clear();
                // The inputs are read-only for the user (AutoCheck false); only the card's pins
                // set them. Each line is 20 pixels below the last: input 3 (i = 2) sits at y = 60.
                for (int i = 0; i < Card.InputsCount; i++)
                {
                    // Create a new check box
                    CheckBox chk = new CheckBox();
                    // Last alligned text
                    chk.CheckAlign = ContentAlignment.MiddleRight;
                    // Set the position
                    chk.Location = new Point(10, 20 + (i * 20));
                    // Set the size
                    chk.Size = new System.Drawing.Size(120, 20);
                    // Back color
                    chk.BackColor = Color.FromKnownColor(KnownColor.Control);
                    // Set the caption
                    chk.Text = m_LangManager.GetString("Input") + " " + (i + 1).ToString();
                    // Disable auto check so we wouldn't bother our self with OnCheckedChanged event
                    chk.AutoCheck = false;
                    // Add the check box to the collection
                    m_InputStatesCheck.Add(chk);
                    // Add the check box to the group box
                    groupBoxInputs.Controls.Add(chk);
                }
                // Clear the list of the current states due to the selection the user has done from the address combo box
                m_OutputStatesCheck.ForEach(chk => chk.Dispose());
                m_OutputStatesCheck.Clear();
                // Clear any existing items from the group box
                groupBoxOutputs.Controls.Clear();
                // The outputs keep AutoCheck, so a click toggles the box and
                // EventHandler_OutCheckedChanged writes the new state to the pin.
                for (int i = 0; i < Card.OutputsCount; i++)
                {
                    // Create a new check box
                    CheckBox chk = new CheckBox();
                    // Last alligned text
                    chk.CheckAlign = ContentAlignment.MiddleRight;
                    // Set the position
                    chk.Location = new Point(10, 20 + (i * 20));
                    // Set the size
                    chk.Size = new System.Drawing.Size(120, 20);
                    // Back color
                    chk.BackColor = Color.FromKnownColor(KnownColor.Control);
                    // Set the caption
                    chk.Text = m_LangManager.GetString("Output") + " " + (i + 1).ToString();
                    // We need to enable the auto check here so we can controls the DO
                    chk.CheckedChanged += new EventHandler(EventHandler_OutCheckedChanged);
                    // With a null pin the Tag is null, so clicks on that box change nothing on the
                    // card.
                    CHwDigitalInOutPin Pin = Card.GetOutPin((UInt32)i);
                    chk.Tag = Pin;
                    if (Pin != null)
                    {
                        // The handler is already attached, so a true state raises CheckedChanged
                        // and writes the same value back to the pin.
                        chk.Checked = Pin.State;
                    }
                    // Add the check box to the collection
                    m_OutputStatesCheck.Add(chk);
                    // Add the check box to the group box
                    groupBoxOutputs.Controls.Add(chk);
                }
                // Update the IO screen state
                UpdateScreenLayout(Card);
            }
        }
        /// <summary>
        /// The delegate lets BeginInvoke call UpdateScreenLayout again on the UI thread.
        /// </summary>
        delegate void UpdateScreenDelegate(CHwDigitalIOCard Card);

        /// <summary>
        /// Used to update the screen with the new IO values
        /// </summary>
        /// <param name="Card"></param>
        private void UpdateScreenLayout(CHwDigitalIOCard Card)
        {
            // Monitor locks are reentrant, so the call from PrepareScreenLayout_UnSafe under the
            // combo handler's lock does not block.
            lock (m_Lock)
			{
				if (m_Disposed == false)
				{
					// BeginInvoke only queues the call and does not wait, so holding m_Lock here
					// cannot deadlock with the UI thread. The queued call takes the lock again and
					// checks m_Disposed again.
					if (this.InvokeRequired == true)
					{
						this.BeginInvoke(new UpdateScreenDelegate(UpdateScreenLayout), Card);
						return;
					}
                    if (Card != null)
                    {
                        // The loop runs over the boxes built for the shown card; a null pin leaves
                        // its box as it is but still recolours it.
                        for (int i = 0; i < m_OutputStatesCheck.Count; i++)
                        {
                            CHwDigitalInOutPin Pin = Card.GetOutPin((UInt32)i);
                            if (Pin != null)
                            {
                                // Setting Checked raises CheckedChanged, which writes the same
                                // state back to the pin.
                                m_OutputStatesCheck[i].Checked = Pin.State;
                            }
                            if (m_OutputStatesCheck[i].Checked == true)
                            {
                                m_OutputStatesCheck[i].BackColor = Color.LightGreen;
                            }
                            else
                            {
                                m_OutputStatesCheck[i].BackColor = Color.FromKnownColor(KnownColor.Control);
                            }
                        }
                        for (int i = 0; i < m_InputStatesCheck.Count; i++)
                        {
                            CHwDigitalInOutPin Pin = Card.GetInPin((UInt32)i);
                            if (Pin != null)
                            {
                                m_InputStatesCheck[i].Checked = Pin.State;
                            }
                            if (m_InputStatesCheck[i].Checked == true)
                            {
                                m_InputStatesCheck[i].BackColor = Color.LightGreen;
                            }
                            else
                            {
                                m_InputStatesCheck[i].BackColor = Color.FromKnownColor(KnownColor.Control);
                            }
                        }
                    }
				}
			}
        }
        /// <summary>
        /// Events for every card arrive here, possibly from other threads; only the shown address
        /// updates the screen.
        /// </summary>
        private void EventHandler_UpdateCardLayout(CHwDigitalIOCard Card)
        {
            if (Card.Address == m_Address)
            {
                UpdateScreenLayout(Card);
            }
        }
        /// <summary>
        /// This also runs when the code sets Checked from the card, not only on a user click.
        /// </summary>
        private void EventHandler_OutCheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk != null)
            {
                CHwDigitalInOutPin Pin = chk.Tag as CHwDigitalInOutPin;
                if (Pin != null)
                {
                    Pin.State = chk.Checked;
                }
            }
        }

        private void comboAddresses_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The lock keeps the rebuild apart from the dispose handler, which clears the same
            // lists.
            lock (m_Lock)
            {
                // If the action have been originated from here, just prepare
                PrepareScreenLayout_UnSafe((Byte)comboAddresses.SelectedItem);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HwDigitalIOCardForm));
            this.labelName = new Label();
            this.labelAddress = new Label();
            this.comboAddresses = new ComboBox();
            this.groupBoxInputs = new GroupBox();
            this.groupBoxOutputs = new GroupBox();
            this.SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // labelAddress
            // 
            resources.ApplyResources(this.labelAddress, "labelAddress");
            this.labelAddress.Name = "labelAddress";
            // 
            // comboAddresses
            // 
            resources.ApplyResources(this.comboAddresses, "comboAddresses");
            this.comboAddresses.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboAddresses.FormattingEnabled = true;
            this.comboAddresses.Name = "comboAddresses";
            this.comboAddresses.SelectionChangeCommitted += new EventHandler(this.comboAddresses_SelectionChangeCommitted);
            // 
            // groupBoxInputs
            // 
            resources.ApplyResources(this.groupBoxInputs, "groupBoxInputs");
            this.groupBoxInputs.Name = "groupBoxInputs";
            this.groupBoxInputs.TabStop = false;
            // 
            // groupBoxOutputs
            // 
            resources.ApplyResources(this.groupBoxOutputs, "groupBoxOutputs");
            this.groupBoxOutputs.Name = "groupBoxOutputs";
            this.groupBoxOutputs.TabStop = false;
            // 
            // HwDigitalIOCardForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxOutputs);
            this.Controls.Add(this.groupBoxInputs);
            this.Controls.Add(this.comboAddresses);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "HwDigitalIOCardForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
