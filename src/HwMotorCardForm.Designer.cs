namespace ObviVik
{
    partial class HwMotorCardForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HwMotorCardForm));
            this.comboAddresses = new System.Windows.Forms.ComboBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonStopUpdate = new System.Windows.Forms.Button();
            this.listBoxUpdateEvent = new System.Windows.Forms.ListBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonStartUpdate = new System.Windows.Forms.Button();
            this.buttonFilePath = new System.Windows.Forms.Button();
            this.textBoxFilePath = new System.Windows.Forms.TextBox();
            this.groupBoxState = new System.Windows.Forms.GroupBox();
            this.labelAlarm = new System.Windows.Forms.Label();
            this.labelState = new System.Windows.Forms.Label();
            this.labelInputs = new System.Windows.Forms.Label();
            this.checkBoxInput6 = new System.Windows.Forms.CheckBox();
            this.checkBoxInput5 = new System.Windows.Forms.CheckBox();
            this.checkBoxInput4 = new System.Windows.Forms.CheckBox();
            this.checkBoxInput3 = new System.Windows.Forms.CheckBox();
            this.checkBoxInput2 = new System.Windows.Forms.CheckBox();
            this.checkBoxInput1 = new System.Windows.Forms.CheckBox();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelPosition = new System.Windows.Forms.Label();
            this.labelVoltageTacho = new System.Windows.Forms.Label();
            this.labelTemperature = new System.Windows.Forms.Label();
            this.labelVoltage = new System.Windows.Forms.Label();
            this.timer3000 = new System.Windows.Forms.Timer(this.components);
            this.timer1000 = new System.Windows.Forms.Timer(this.components);
            this.checkBoxOutput1 = new System.Windows.Forms.CheckBox();
            this.checkBoxClutch = new System.Windows.Forms.CheckBox();
            this.groupBoxControl = new System.Windows.Forms.GroupBox();
            this.checkBoxOutput2 = new System.Windows.Forms.CheckBox();
            this.buttonStop = new System.Windows.Forms.Button();
            this.labelPositionStp = new System.Windows.Forms.Label();
            this.trackBarAcceleration = new System.Windows.Forms.TrackBar();
            this.trackBarSpeed = new System.Windows.Forms.TrackBar();
            this.labelAcceleration = new System.Windows.Forms.Label();
            this.labelSpeedStp = new System.Windows.Forms.Label();
            this.maskedTextBoxAcceleration = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxSpeed = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxPosition = new System.Windows.Forms.MaskedTextBox();
            this.buttonGoToPos = new System.Windows.Forms.Button();
            this.buttonGoInfinity = new System.Windows.Forms.Button();
            this.buttonGoHome = new System.Windows.Forms.Button();
            this.tabControlCalibration = new System.Windows.Forms.TabControl();
            this.tabPageCalibration = new System.Windows.Forms.TabPage();
            this.groupBoxVTRParam = new System.Windows.Forms.GroupBox();
            this.labelWaferPhiSensor = new System.Windows.Forms.Label();
            this.labelWaferEdgeBackCorrection = new System.Windows.Forms.Label();
            this.maskedTextBoxWaferPhiSensor = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxWaferEdgeBackCorrection = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxWaferPhiCorrectionBox = new System.Windows.Forms.MaskedTextBox();
            this.labelWaferPhiCorrectionBoat = new System.Windows.Forms.Label();
            this.labelWaferPhiCorrectionBox = new System.Windows.Forms.Label();
            this.maskedTextBoxWaferPhiCorrectionBoat = new System.Windows.Forms.MaskedTextBox();
            this.buttonSaveCalibration = new System.Windows.Forms.Button();
            this.buttonReadCalibration = new System.Windows.Forms.Button();
            this.groupBoxDCParam = new System.Windows.Forms.GroupBox();
            this.labelDConst = new System.Windows.Forms.Label();
            this.maskedTextBoxDConst = new System.Windows.Forms.MaskedTextBox();
            this.labelIConst = new System.Windows.Forms.Label();
            this.maskedTextBoxIConst = new System.Windows.Forms.MaskedTextBox();
            this.buttonInsetTachoZero = new System.Windows.Forms.Button();
            this.labelTachoZero = new System.Windows.Forms.Label();
            this.maskedTextBoxTachoZero = new System.Windows.Forms.MaskedTextBox();
            this.buttonInsertTachoMin = new System.Windows.Forms.Button();
            this.labelTachoMin = new System.Windows.Forms.Label();
            this.maskedTextBoxTachoMin = new System.Windows.Forms.MaskedTextBox();
            this.buttonInsertTachoMax = new System.Windows.Forms.Button();
            this.labelTachoMax = new System.Windows.Forms.Label();
            this.maskedTextBoxTachoMax = new System.Windows.Forms.MaskedTextBox();
            this.labelPConst = new System.Windows.Forms.Label();
            this.maskedTextBoxPConst = new System.Windows.Forms.MaskedTextBox();
            this.labelAccelerationCalibrDC = new System.Windows.Forms.Label();
            this.maskedTextBoxAccelerationCalibrDC = new System.Windows.Forms.MaskedTextBox();
            this.labelPulsePerRev = new System.Windows.Forms.Label();
            this.labelMaxRPM = new System.Windows.Forms.Label();
            this.maskedTextBoxPulsePerRevDC = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxMaxRPMDC = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxMaxSpeedDC = new System.Windows.Forms.MaskedTextBox();
            this.labelMinSpeedDC = new System.Windows.Forms.Label();
            this.labelMaxSpeedDC = new System.Windows.Forms.Label();
            this.maskedTextBoxMinSpeedDC = new System.Windows.Forms.MaskedTextBox();
            this.groupBoxStepperParam = new System.Windows.Forms.GroupBox();
            this.labelStepsPerRev = new System.Windows.Forms.Label();
            this.labelAccelerationCalibr = new System.Windows.Forms.Label();
            this.maskedTextBoxStepsPerRev = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxAccelerationCalibr = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxMaxSpeed = new System.Windows.Forms.MaskedTextBox();
            this.labelMinSpeed = new System.Windows.Forms.Label();
            this.labelMaxSpeed = new System.Windows.Forms.Label();
            this.maskedTextBoxMinSpeed = new System.Windows.Forms.MaskedTextBox();
            this.groupBoxPCBParam = new System.Windows.Forms.GroupBox();
            this.buttonInserPower0 = new System.Windows.Forms.Button();
            this.buttonInsertPower24 = new System.Windows.Forms.Button();
            this.labelPower24V = new System.Windows.Forms.Label();
            this.labelShutdownTemp = new System.Windows.Forms.Label();
            this.maskedTextBoxPower24 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxShutdownTemp = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxPower0 = new System.Windows.Forms.MaskedTextBox();
            this.labelFanTemp = new System.Windows.Forms.Label();
            this.labelPower0V = new System.Windows.Forms.Label();
            this.maskedTextBoxFanTemp = new System.Windows.Forms.MaskedTextBox();
            this.tabPageFirmwareUpdate = new System.Windows.Forms.TabPage();
            this.labelFirmUpdateProgress = new System.Windows.Forms.Label();
            this.groupBoxState.SuspendLayout();
            this.groupBoxControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAcceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).BeginInit();
            this.tabControlCalibration.SuspendLayout();
            this.tabPageCalibration.SuspendLayout();
            this.groupBoxVTRParam.SuspendLayout();
            this.groupBoxDCParam.SuspendLayout();
            this.groupBoxStepperParam.SuspendLayout();
            this.groupBoxPCBParam.SuspendLayout();
            this.tabPageFirmwareUpdate.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboAddresses
            // 
            resources.ApplyResources(this.comboAddresses, "comboAddresses");
            this.comboAddresses.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAddresses.FormattingEnabled = true;
            this.comboAddresses.Name = "comboAddresses";
            this.comboAddresses.SelectionChangeCommitted += new System.EventHandler(this.comboAddresses_SelectionChangeCommitted);
            // 
            // labelAddress
            // 
            resources.ApplyResources(this.labelAddress, "labelAddress");
            this.labelAddress.Name = "labelAddress";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // buttonStopUpdate
            // 
            resources.ApplyResources(this.buttonStopUpdate, "buttonStopUpdate");
            this.buttonStopUpdate.Name = "buttonStopUpdate";
            this.buttonStopUpdate.UseVisualStyleBackColor = true;
            this.buttonStopUpdate.Click += new System.EventHandler(this.buttonStopUpdate_Click);
            // 
            // listBoxUpdateEvent
            // 
            resources.ApplyResources(this.listBoxUpdateEvent, "listBoxUpdateEvent");
            this.listBoxUpdateEvent.FormattingEnabled = true;
            this.listBoxUpdateEvent.Name = "listBoxUpdateEvent";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // buttonStartUpdate
            // 
            resources.ApplyResources(this.buttonStartUpdate, "buttonStartUpdate");
            this.buttonStartUpdate.Name = "buttonStartUpdate";
            this.buttonStartUpdate.UseVisualStyleBackColor = true;
            this.buttonStartUpdate.Click += new System.EventHandler(this.buttonStartUpdate_Click);
            // 
            // buttonFilePath
            // 
            resources.ApplyResources(this.buttonFilePath, "buttonFilePath");
            this.buttonFilePath.Name = "buttonFilePath";
            this.buttonFilePath.UseVisualStyleBackColor = true;
            this.buttonFilePath.Click += new System.EventHandler(this.buttonFilePath_Click);
            // 
            // textBoxFilePath
            // 
            resources.ApplyResources(this.textBoxFilePath, "textBoxFilePath");
            this.textBoxFilePath.Name = "textBoxFilePath";
            // 
            // groupBoxState
            // 
            resources.ApplyResources(this.groupBoxState, "groupBoxState");
            this.groupBoxState.Controls.Add(this.labelAlarm);
            this.groupBoxState.Controls.Add(this.labelState);
            this.groupBoxState.Controls.Add(this.labelInputs);
            this.groupBoxState.Controls.Add(this.checkBoxInput6);
            this.groupBoxState.Controls.Add(this.checkBoxInput5);
            this.groupBoxState.Controls.Add(this.checkBoxInput4);
            this.groupBoxState.Controls.Add(this.checkBoxInput3);
            this.groupBoxState.Controls.Add(this.checkBoxInput2);
            this.groupBoxState.Controls.Add(this.checkBoxInput1);
            this.groupBoxState.Controls.Add(this.labelSpeed);
            this.groupBoxState.Controls.Add(this.labelPosition);
            this.groupBoxState.Controls.Add(this.labelVoltageTacho);
            this.groupBoxState.Controls.Add(this.labelTemperature);
            this.groupBoxState.Controls.Add(this.labelVoltage);
            this.groupBoxState.Name = "groupBoxState";
            this.groupBoxState.TabStop = false;
            // 
            // labelAlarm
            // 
            resources.ApplyResources(this.labelAlarm, "labelAlarm");
            this.labelAlarm.Name = "labelAlarm";
            // 
            // labelState
            // 
            resources.ApplyResources(this.labelState, "labelState");
            this.labelState.Name = "labelState";
            // 
            // labelInputs
            // 
            resources.ApplyResources(this.labelInputs, "labelInputs");
            this.labelInputs.Name = "labelInputs";
            // 
            // checkBoxInput6
            // 
            resources.ApplyResources(this.checkBoxInput6, "checkBoxInput6");
            this.checkBoxInput6.AutoCheck = false;
            this.checkBoxInput6.Name = "checkBoxInput6";
            this.checkBoxInput6.UseVisualStyleBackColor = true;
            // 
            // checkBoxInput5
            // 
            resources.ApplyResources(this.checkBoxInput5, "checkBoxInput5");
            this.checkBoxInput5.AutoCheck = false;
            this.checkBoxInput5.Name = "checkBoxInput5";
            this.checkBoxInput5.UseVisualStyleBackColor = true;
            // 
            // checkBoxInput4
            // 
            resources.ApplyResources(this.checkBoxInput4, "checkBoxInput4");
            this.checkBoxInput4.AutoCheck = false;
            this.checkBoxInput4.Name = "checkBoxInput4";
            this.checkBoxInput4.UseVisualStyleBackColor = true;
            // 
            // checkBoxInput3
            // 
            resources.ApplyResources(this.checkBoxInput3, "checkBoxInput3");
            this.checkBoxInput3.AutoCheck = false;
            this.checkBoxInput3.Name = "checkBoxInput3";
            this.checkBoxInput3.UseVisualStyleBackColor = true;
            // 
            // checkBoxInput2
            // 
            resources.ApplyResources(this.checkBoxInput2, "checkBoxInput2");
            this.checkBoxInput2.AutoCheck = false;
            this.checkBoxInput2.Name = "checkBoxInput2";
            this.checkBoxInput2.UseVisualStyleBackColor = true;
            // 
            // checkBoxInput1
            // 
            resources.ApplyResources(this.checkBoxInput1, "checkBoxInput1");
            this.checkBoxInput1.AutoCheck = false;
            this.checkBoxInput1.Name = "checkBoxInput1";
            this.checkBoxInput1.UseVisualStyleBackColor = true;
            // 
            // labelSpeed
            // 
            resources.ApplyResources(this.labelSpeed, "labelSpeed");
            this.labelSpeed.Name = "labelSpeed";
            // 
            // labelPosition
            // 
            resources.ApplyResources(this.labelPosition, "labelPosition");
            this.labelPosition.Name = "labelPosition";
            // 
            // labelVoltageTacho
            // 
            resources.ApplyResources(this.labelVoltageTacho, "labelVoltageTacho");
            this.labelVoltageTacho.Name = "labelVoltageTacho";
            // 
            // labelTemperature
            // 
            resources.ApplyResources(this.labelTemperature, "labelTemperature");
            this.labelTemperature.Name = "labelTemperature";
            // 
            // labelVoltage
            // 
            resources.ApplyResources(this.labelVoltage, "labelVoltage");
            this.labelVoltage.Name = "labelVoltage";
            // 
            // timer3000
            // 
            this.timer3000.Enabled = true;
            this.timer3000.Interval = 3000;
            this.timer3000.Tick += new System.EventHandler(this.timer3000_Tick);
            // 
            // timer1000
            // 
            this.timer1000.Enabled = true;
            this.timer1000.Interval = 1000;
            this.timer1000.Tick += new System.EventHandler(this.timer1000_Tick);
            // 
            // checkBoxOutput1
            // 
            resources.ApplyResources(this.checkBoxOutput1, "checkBoxOutput1");
            this.checkBoxOutput1.Name = "checkBoxOutput1";
            this.checkBoxOutput1.UseVisualStyleBackColor = true;
            this.checkBoxOutput1.CheckedChanged += new System.EventHandler(this.checkBoxOutput_CheckedChanged);
            // 
            // checkBoxClutch
            // 
            resources.ApplyResources(this.checkBoxClutch, "checkBoxClutch");
            this.checkBoxClutch.Name = "checkBoxClutch";
            this.checkBoxClutch.UseVisualStyleBackColor = true;
            this.checkBoxClutch.CheckedChanged += new System.EventHandler(this.checkBoxClutch_CheckedChanged);
            // 
            // groupBoxControl
            // 
            resources.ApplyResources(this.groupBoxControl, "groupBoxControl");
            this.groupBoxControl.Controls.Add(this.checkBoxOutput2);
            this.groupBoxControl.Controls.Add(this.buttonStop);
            this.groupBoxControl.Controls.Add(this.labelPositionStp);
            this.groupBoxControl.Controls.Add(this.trackBarAcceleration);
            this.groupBoxControl.Controls.Add(this.trackBarSpeed);
            this.groupBoxControl.Controls.Add(this.labelAcceleration);
            this.groupBoxControl.Controls.Add(this.labelSpeedStp);
            this.groupBoxControl.Controls.Add(this.maskedTextBoxAcceleration);
            this.groupBoxControl.Controls.Add(this.maskedTextBoxSpeed);
            this.groupBoxControl.Controls.Add(this.maskedTextBoxPosition);
            this.groupBoxControl.Controls.Add(this.buttonGoToPos);
            this.groupBoxControl.Controls.Add(this.buttonGoInfinity);
            this.groupBoxControl.Controls.Add(this.buttonGoHome);
            this.groupBoxControl.Controls.Add(this.checkBoxClutch);
            this.groupBoxControl.Controls.Add(this.checkBoxOutput1);
            this.groupBoxControl.Name = "groupBoxControl";
            this.groupBoxControl.TabStop = false;
            // 
            // checkBoxOutput2
            // 
            resources.ApplyResources(this.checkBoxOutput2, "checkBoxOutput2");
            this.checkBoxOutput2.Name = "checkBoxOutput2";
            this.checkBoxOutput2.UseVisualStyleBackColor = true;
            this.checkBoxOutput2.CheckedChanged += new System.EventHandler(this.checkBoxOutput_CheckedChanged);
            // 
            // buttonStop
            // 
            resources.ApplyResources(this.buttonStop, "buttonStop");
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // labelPositionStp
            // 
            resources.ApplyResources(this.labelPositionStp, "labelPositionStp");
            this.labelPositionStp.Name = "labelPositionStp";
            // 
            // trackBarAcceleration
            // 
            resources.ApplyResources(this.trackBarAcceleration, "trackBarAcceleration");
            this.trackBarAcceleration.Maximum = 2000;
            this.trackBarAcceleration.Name = "trackBarAcceleration";
            this.trackBarAcceleration.TickFrequency = 10;
            this.trackBarAcceleration.ValueChanged += new System.EventHandler(this.trackBarAcceleration_ValueChanged);
            // 
            // trackBarSpeed
            // 
            resources.ApplyResources(this.trackBarSpeed, "trackBarSpeed");
            this.trackBarSpeed.Maximum = 2000;
            this.trackBarSpeed.Name = "trackBarSpeed";
            this.trackBarSpeed.TickFrequency = 10;
            this.trackBarSpeed.ValueChanged += new System.EventHandler(this.trackBarSpeed_ValueChanged);
            // 
            // labelAcceleration
            // 
            resources.ApplyResources(this.labelAcceleration, "labelAcceleration");
            this.labelAcceleration.Name = "labelAcceleration";
            // 
            // labelSpeedStp
            // 
            resources.ApplyResources(this.labelSpeedStp, "labelSpeedStp");
            this.labelSpeedStp.Name = "labelSpeedStp";
            // 
            // maskedTextBoxAcceleration
            // 
            resources.ApplyResources(this.maskedTextBoxAcceleration, "maskedTextBoxAcceleration");
            this.maskedTextBoxAcceleration.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxAcceleration.Name = "maskedTextBoxAcceleration";
            this.maskedTextBoxAcceleration.TextChanged += new System.EventHandler(this.maskedTextBoxAcceleration_TextChanged);
            // 
            // maskedTextBoxSpeed
            // 
            resources.ApplyResources(this.maskedTextBoxSpeed, "maskedTextBoxSpeed");
            this.maskedTextBoxSpeed.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxSpeed.Name = "maskedTextBoxSpeed";
            this.maskedTextBoxSpeed.TextChanged += new System.EventHandler(this.maskedTextBoxSpeed_TextChanged);
            // 
            // maskedTextBoxPosition
            // 
            resources.ApplyResources(this.maskedTextBoxPosition, "maskedTextBoxPosition");
            this.maskedTextBoxPosition.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxPosition.Name = "maskedTextBoxPosition";
            this.maskedTextBoxPosition.TextChanged += new System.EventHandler(this.maskedTextBoxPosition_TextChanged);
            // 
            // buttonGoToPos
            // 
            resources.ApplyResources(this.buttonGoToPos, "buttonGoToPos");
            this.buttonGoToPos.Name = "buttonGoToPos";
            this.buttonGoToPos.UseVisualStyleBackColor = true;
            this.buttonGoToPos.Click += new System.EventHandler(this.buttonGoToPos_Click);
            // 
            // buttonGoInfinity
            // 
            resources.ApplyResources(this.buttonGoInfinity, "buttonGoInfinity");
            this.buttonGoInfinity.Name = "buttonGoInfinity";
            this.buttonGoInfinity.UseVisualStyleBackColor = true;
            this.buttonGoInfinity.Click += new System.EventHandler(this.buttonGoInfinity_Click);
            // 
            // buttonGoHome
            // 
            resources.ApplyResources(this.buttonGoHome, "buttonGoHome");
            this.buttonGoHome.Name = "buttonGoHome";
            this.buttonGoHome.UseVisualStyleBackColor = true;
            this.buttonGoHome.Click += new System.EventHandler(this.buttonGoHome_Click);
            // 
            // tabControlCalibration
            // 
            resources.ApplyResources(this.tabControlCalibration, "tabControlCalibration");
            this.tabControlCalibration.Controls.Add(this.tabPageCalibration);
            this.tabControlCalibration.Controls.Add(this.tabPageFirmwareUpdate);
            this.tabControlCalibration.Name = "tabControlCalibration";
            this.tabControlCalibration.SelectedIndex = 0;
            // 
            // tabPageCalibration
            // 
            resources.ApplyResources(this.tabPageCalibration, "tabPageCalibration");
            this.tabPageCalibration.Controls.Add(this.groupBoxVTRParam);
            this.tabPageCalibration.Controls.Add(this.buttonSaveCalibration);
            this.tabPageCalibration.Controls.Add(this.buttonReadCalibration);
            this.tabPageCalibration.Controls.Add(this.groupBoxDCParam);
            this.tabPageCalibration.Controls.Add(this.groupBoxStepperParam);
            this.tabPageCalibration.Controls.Add(this.groupBoxPCBParam);
            this.tabPageCalibration.Name = "tabPageCalibration";
            this.tabPageCalibration.UseVisualStyleBackColor = true;
            // 
            // groupBoxVTRParam
            // 
            resources.ApplyResources(this.groupBoxVTRParam, "groupBoxVTRParam");
            this.groupBoxVTRParam.Controls.Add(this.labelWaferPhiSensor);
            this.groupBoxVTRParam.Controls.Add(this.labelWaferEdgeBackCorrection);
            this.groupBoxVTRParam.Controls.Add(this.maskedTextBoxWaferPhiSensor);
            this.groupBoxVTRParam.Controls.Add(this.maskedTextBoxWaferEdgeBackCorrection);
            this.groupBoxVTRParam.Controls.Add(this.maskedTextBoxWaferPhiCorrectionBox);
            this.groupBoxVTRParam.Controls.Add(this.labelWaferPhiCorrectionBoat);
            this.groupBoxVTRParam.Controls.Add(this.labelWaferPhiCorrectionBox);
            this.groupBoxVTRParam.Controls.Add(this.maskedTextBoxWaferPhiCorrectionBoat);
            this.groupBoxVTRParam.Name = "groupBoxVTRParam";
            this.groupBoxVTRParam.TabStop = false;
            // 
            // labelWaferPhiSensor
            // 
            resources.ApplyResources(this.labelWaferPhiSensor, "labelWaferPhiSensor");
            this.labelWaferPhiSensor.Name = "labelWaferPhiSensor";
            // 
            // labelWaferEdgeBackCorrection
            // 
            resources.ApplyResources(this.labelWaferEdgeBackCorrection, "labelWaferEdgeBackCorrection");
            this.labelWaferEdgeBackCorrection.Name = "labelWaferEdgeBackCorrection";
            // 
            // maskedTextBoxWaferPhiSensor
            // 
            resources.ApplyResources(this.maskedTextBoxWaferPhiSensor, "maskedTextBoxWaferPhiSensor");
            this.maskedTextBoxWaferPhiSensor.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxWaferPhiSensor.Name = "maskedTextBoxWaferPhiSensor";
            // 
            // maskedTextBoxWaferEdgeBackCorrection
            // 
            resources.ApplyResources(this.maskedTextBoxWaferEdgeBackCorrection, "maskedTextBoxWaferEdgeBackCorrection");
            this.maskedTextBoxWaferEdgeBackCorrection.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxWaferEdgeBackCorrection.Name = "maskedTextBoxWaferEdgeBackCorrection";
            // 
            // maskedTextBoxWaferPhiCorrectionBox
            // 
            resources.ApplyResources(this.maskedTextBoxWaferPhiCorrectionBox, "maskedTextBoxWaferPhiCorrectionBox");
            this.maskedTextBoxWaferPhiCorrectionBox.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxWaferPhiCorrectionBox.Name = "maskedTextBoxWaferPhiCorrectionBox";
            // 
            // labelWaferPhiCorrectionBoat
            // 
            resources.ApplyResources(this.labelWaferPhiCorrectionBoat, "labelWaferPhiCorrectionBoat");
            this.labelWaferPhiCorrectionBoat.Name = "labelWaferPhiCorrectionBoat";
            // 
            // labelWaferPhiCorrectionBox
            // 
            resources.ApplyResources(this.labelWaferPhiCorrectionBox, "labelWaferPhiCorrectionBox");
            this.labelWaferPhiCorrectionBox.Name = "labelWaferPhiCorrectionBox";
            // 
            // maskedTextBoxWaferPhiCorrectionBoat
            // 
            resources.ApplyResources(this.maskedTextBoxWaferPhiCorrectionBoat, "maskedTextBoxWaferPhiCorrectionBoat");
            this.maskedTextBoxWaferPhiCorrectionBoat.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxWaferPhiCorrectionBoat.Name = "maskedTextBoxWaferPhiCorrectionBoat";
            // 
            // buttonSaveCalibration
            // 
            resources.ApplyResources(this.buttonSaveCalibration, "buttonSaveCalibration");
            this.buttonSaveCalibration.Name = "buttonSaveCalibration";
            this.buttonSaveCalibration.UseVisualStyleBackColor = true;
            this.buttonSaveCalibration.Click += new System.EventHandler(this.buttonSaveCalibration_Click);
            // 
            // buttonReadCalibration
            // 
            resources.ApplyResources(this.buttonReadCalibration, "buttonReadCalibration");
            this.buttonReadCalibration.Name = "buttonReadCalibration";
            this.buttonReadCalibration.UseVisualStyleBackColor = true;
            this.buttonReadCalibration.Click += new System.EventHandler(this.buttonReadCalibration_Click);
            // 
            // groupBoxDCParam
            // 
            resources.ApplyResources(this.groupBoxDCParam, "groupBoxDCParam");
            this.groupBoxDCParam.Controls.Add(this.labelDConst);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxDConst);
            this.groupBoxDCParam.Controls.Add(this.labelIConst);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxIConst);
            this.groupBoxDCParam.Controls.Add(this.buttonInsetTachoZero);
            this.groupBoxDCParam.Controls.Add(this.labelTachoZero);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxTachoZero);
            this.groupBoxDCParam.Controls.Add(this.buttonInsertTachoMin);
            this.groupBoxDCParam.Controls.Add(this.labelTachoMin);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxTachoMin);
            this.groupBoxDCParam.Controls.Add(this.buttonInsertTachoMax);
            this.groupBoxDCParam.Controls.Add(this.labelTachoMax);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxTachoMax);
            this.groupBoxDCParam.Controls.Add(this.labelPConst);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxPConst);
            this.groupBoxDCParam.Controls.Add(this.labelAccelerationCalibrDC);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxAccelerationCalibrDC);
            this.groupBoxDCParam.Controls.Add(this.labelPulsePerRev);
            this.groupBoxDCParam.Controls.Add(this.labelMaxRPM);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxPulsePerRevDC);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxMaxRPMDC);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxMaxSpeedDC);
            this.groupBoxDCParam.Controls.Add(this.labelMinSpeedDC);
            this.groupBoxDCParam.Controls.Add(this.labelMaxSpeedDC);
            this.groupBoxDCParam.Controls.Add(this.maskedTextBoxMinSpeedDC);
            this.groupBoxDCParam.Name = "groupBoxDCParam";
            this.groupBoxDCParam.TabStop = false;
            // 
            // labelDConst
            // 
            resources.ApplyResources(this.labelDConst, "labelDConst");
            this.labelDConst.Name = "labelDConst";
            // 
            // maskedTextBoxDConst
            // 
            resources.ApplyResources(this.maskedTextBoxDConst, "maskedTextBoxDConst");
            this.maskedTextBoxDConst.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxDConst.Name = "maskedTextBoxDConst";
            // 
            // labelIConst
            // 
            resources.ApplyResources(this.labelIConst, "labelIConst");
            this.labelIConst.Name = "labelIConst";
            // 
            // maskedTextBoxIConst
            // 
            resources.ApplyResources(this.maskedTextBoxIConst, "maskedTextBoxIConst");
            this.maskedTextBoxIConst.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxIConst.Name = "maskedTextBoxIConst";
            // 
            // buttonInsetTachoZero
            // 
            resources.ApplyResources(this.buttonInsetTachoZero, "buttonInsetTachoZero");
            this.buttonInsetTachoZero.Name = "buttonInsetTachoZero";
            this.buttonInsetTachoZero.UseVisualStyleBackColor = true;
            this.buttonInsetTachoZero.Click += new System.EventHandler(this.buttonInsetTachoZero_Click);
            // 
            // labelTachoZero
            // 
            resources.ApplyResources(this.labelTachoZero, "labelTachoZero");
            this.labelTachoZero.Name = "labelTachoZero";
            // 
            // maskedTextBoxTachoZero
            // 
            resources.ApplyResources(this.maskedTextBoxTachoZero, "maskedTextBoxTachoZero");
            this.maskedTextBoxTachoZero.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxTachoZero.Name = "maskedTextBoxTachoZero";
            // 
            // buttonInsertTachoMin
            // 
            resources.ApplyResources(this.buttonInsertTachoMin, "buttonInsertTachoMin");
            this.buttonInsertTachoMin.Name = "buttonInsertTachoMin";
            this.buttonInsertTachoMin.UseVisualStyleBackColor = true;
            this.buttonInsertTachoMin.Click += new System.EventHandler(this.buttonInsertTachoMin_Click);
            // 
            // labelTachoMin
            // 
            resources.ApplyResources(this.labelTachoMin, "labelTachoMin");
            this.labelTachoMin.Name = "labelTachoMin";
            // 
            // maskedTextBoxTachoMin
            // 
            resources.ApplyResources(this.maskedTextBoxTachoMin, "maskedTextBoxTachoMin");
            this.maskedTextBoxTachoMin.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxTachoMin.Name = "maskedTextBoxTachoMin";
            // 
            // buttonInsertTachoMax
            // 
            resources.ApplyResources(this.buttonInsertTachoMax, "buttonInsertTachoMax");
            this.buttonInsertTachoMax.Name = "buttonInsertTachoMax";
            this.buttonInsertTachoMax.UseVisualStyleBackColor = true;
            this.buttonInsertTachoMax.Click += new System.EventHandler(this.buttonInsertTachoMax_Click);
            // 
            // labelTachoMax
            // 
            resources.ApplyResources(this.labelTachoMax, "labelTachoMax");
            this.labelTachoMax.Name = "labelTachoMax";
            // 
            // maskedTextBoxTachoMax
            // 
            resources.ApplyResources(this.maskedTextBoxTachoMax, "maskedTextBoxTachoMax");
            this.maskedTextBoxTachoMax.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxTachoMax.Name = "maskedTextBoxTachoMax";
            // 
            // labelPConst
            // 
            resources.ApplyResources(this.labelPConst, "labelPConst");
            this.labelPConst.Name = "labelPConst";
            // 
            // maskedTextBoxPConst
            // 
            resources.ApplyResources(this.maskedTextBoxPConst, "maskedTextBoxPConst");
            this.maskedTextBoxPConst.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxPConst.Name = "maskedTextBoxPConst";
            // 
            // labelAccelerationCalibrDC
            // 
            resources.ApplyResources(this.labelAccelerationCalibrDC, "labelAccelerationCalibrDC");
            this.labelAccelerationCalibrDC.Name = "labelAccelerationCalibrDC";
            // 
            // maskedTextBoxAccelerationCalibrDC
            // 
            resources.ApplyResources(this.maskedTextBoxAccelerationCalibrDC, "maskedTextBoxAccelerationCalibrDC");
            this.maskedTextBoxAccelerationCalibrDC.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxAccelerationCalibrDC.Name = "maskedTextBoxAccelerationCalibrDC";
            // 
            // labelPulsePerRev
            // 
            resources.ApplyResources(this.labelPulsePerRev, "labelPulsePerRev");
            this.labelPulsePerRev.Name = "labelPulsePerRev";
            // 
            // labelMaxRPM
            // 
            resources.ApplyResources(this.labelMaxRPM, "labelMaxRPM");
            this.labelMaxRPM.Name = "labelMaxRPM";
            // 
            // maskedTextBoxPulsePerRevDC
            // 
            resources.ApplyResources(this.maskedTextBoxPulsePerRevDC, "maskedTextBoxPulsePerRevDC");
            this.maskedTextBoxPulsePerRevDC.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxPulsePerRevDC.Name = "maskedTextBoxPulsePerRevDC";
            // 
            // maskedTextBoxMaxRPMDC
            // 
            resources.ApplyResources(this.maskedTextBoxMaxRPMDC, "maskedTextBoxMaxRPMDC");
            this.maskedTextBoxMaxRPMDC.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxMaxRPMDC.Name = "maskedTextBoxMaxRPMDC";
            // 
            // maskedTextBoxMaxSpeedDC
            // 
            resources.ApplyResources(this.maskedTextBoxMaxSpeedDC, "maskedTextBoxMaxSpeedDC");
            this.maskedTextBoxMaxSpeedDC.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxMaxSpeedDC.Name = "maskedTextBoxMaxSpeedDC";
            // 
            // labelMinSpeedDC
            // 
            resources.ApplyResources(this.labelMinSpeedDC, "labelMinSpeedDC");
            this.labelMinSpeedDC.Name = "labelMinSpeedDC";
            // 
            // labelMaxSpeedDC
            // 
            resources.ApplyResources(this.labelMaxSpeedDC, "labelMaxSpeedDC");
            this.labelMaxSpeedDC.Name = "labelMaxSpeedDC";
            // 
            // maskedTextBoxMinSpeedDC
            // 
            resources.ApplyResources(this.maskedTextBoxMinSpeedDC, "maskedTextBoxMinSpeedDC");
            this.maskedTextBoxMinSpeedDC.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxMinSpeedDC.Name = "maskedTextBoxMinSpeedDC";
            // 
            // groupBoxStepperParam
            // 
            resources.ApplyResources(this.groupBoxStepperParam, "groupBoxStepperParam");
            this.groupBoxStepperParam.Controls.Add(this.labelStepsPerRev);
            this.groupBoxStepperParam.Controls.Add(this.labelAccelerationCalibr);
            this.groupBoxStepperParam.Controls.Add(this.maskedTextBoxStepsPerRev);
            this.groupBoxStepperParam.Controls.Add(this.maskedTextBoxAccelerationCalibr);
            this.groupBoxStepperParam.Controls.Add(this.maskedTextBoxMaxSpeed);
            this.groupBoxStepperParam.Controls.Add(this.labelMinSpeed);
            this.groupBoxStepperParam.Controls.Add(this.labelMaxSpeed);
            this.groupBoxStepperParam.Controls.Add(this.maskedTextBoxMinSpeed);
            this.groupBoxStepperParam.Name = "groupBoxStepperParam";
            this.groupBoxStepperParam.TabStop = false;
            // 
            // labelStepsPerRev
            // 
            resources.ApplyResources(this.labelStepsPerRev, "labelStepsPerRev");
            this.labelStepsPerRev.Name = "labelStepsPerRev";
            // 
            // labelAccelerationCalibr
            // 
            resources.ApplyResources(this.labelAccelerationCalibr, "labelAccelerationCalibr");
            this.labelAccelerationCalibr.Name = "labelAccelerationCalibr";
            // 
            // maskedTextBoxStepsPerRev
            // 
            resources.ApplyResources(this.maskedTextBoxStepsPerRev, "maskedTextBoxStepsPerRev");
            this.maskedTextBoxStepsPerRev.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxStepsPerRev.Name = "maskedTextBoxStepsPerRev";
            // 
            // maskedTextBoxAccelerationCalibr
            // 
            resources.ApplyResources(this.maskedTextBoxAccelerationCalibr, "maskedTextBoxAccelerationCalibr");
            this.maskedTextBoxAccelerationCalibr.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxAccelerationCalibr.Name = "maskedTextBoxAccelerationCalibr";
            // 
            // maskedTextBoxMaxSpeed
            // 
            resources.ApplyResources(this.maskedTextBoxMaxSpeed, "maskedTextBoxMaxSpeed");
            this.maskedTextBoxMaxSpeed.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxMaxSpeed.Name = "maskedTextBoxMaxSpeed";
            // 
            // labelMinSpeed
            // 
            resources.ApplyResources(this.labelMinSpeed, "labelMinSpeed");
            this.labelMinSpeed.Name = "labelMinSpeed";
            // 
            // labelMaxSpeed
            // 
            resources.ApplyResources(this.labelMaxSpeed, "labelMaxSpeed");
            this.labelMaxSpeed.Name = "labelMaxSpeed";
            // 
            // maskedTextBoxMinSpeed
            // 
            resources.ApplyResources(this.maskedTextBoxMinSpeed, "maskedTextBoxMinSpeed");
            this.maskedTextBoxMinSpeed.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxMinSpeed.Name = "maskedTextBoxMinSpeed";
            // 
            // groupBoxPCBParam
            // 
            resources.ApplyResources(this.groupBoxPCBParam, "groupBoxPCBParam");
            this.groupBoxPCBParam.Controls.Add(this.buttonInserPower0);
            this.groupBoxPCBParam.Controls.Add(this.buttonInsertPower24);
            this.groupBoxPCBParam.Controls.Add(this.labelPower24V);
            this.groupBoxPCBParam.Controls.Add(this.labelShutdownTemp);
            this.groupBoxPCBParam.Controls.Add(this.maskedTextBoxPower24);
            this.groupBoxPCBParam.Controls.Add(this.maskedTextBoxShutdownTemp);
            this.groupBoxPCBParam.Controls.Add(this.maskedTextBoxPower0);
            this.groupBoxPCBParam.Controls.Add(this.labelFanTemp);
            this.groupBoxPCBParam.Controls.Add(this.labelPower0V);
            this.groupBoxPCBParam.Controls.Add(this.maskedTextBoxFanTemp);
            this.groupBoxPCBParam.Name = "groupBoxPCBParam";
            this.groupBoxPCBParam.TabStop = false;
            // 
            // buttonInserPower0
            // 
            resources.ApplyResources(this.buttonInserPower0, "buttonInserPower0");
            this.buttonInserPower0.Name = "buttonInserPower0";
            this.buttonInserPower0.UseVisualStyleBackColor = true;
            this.buttonInserPower0.Click += new System.EventHandler(this.buttonInserPower0_Click);
            // 
            // buttonInsertPower24
            // 
            resources.ApplyResources(this.buttonInsertPower24, "buttonInsertPower24");
            this.buttonInsertPower24.Name = "buttonInsertPower24";
            this.buttonInsertPower24.UseVisualStyleBackColor = true;
            this.buttonInsertPower24.Click += new System.EventHandler(this.buttonInsertPower24_Click);
            // 
            // labelPower24V
            // 
            resources.ApplyResources(this.labelPower24V, "labelPower24V");
            this.labelPower24V.Name = "labelPower24V";
            // 
            // labelShutdownTemp
            // 
            resources.ApplyResources(this.labelShutdownTemp, "labelShutdownTemp");
            this.labelShutdownTemp.Name = "labelShutdownTemp";
            // 
            // maskedTextBoxPower24
            // 
            resources.ApplyResources(this.maskedTextBoxPower24, "maskedTextBoxPower24");
            this.maskedTextBoxPower24.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxPower24.Name = "maskedTextBoxPower24";
            // 
            // maskedTextBoxShutdownTemp
            // 
            resources.ApplyResources(this.maskedTextBoxShutdownTemp, "maskedTextBoxShutdownTemp");
            this.maskedTextBoxShutdownTemp.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxShutdownTemp.Name = "maskedTextBoxShutdownTemp";
            // 
            // maskedTextBoxPower0
            // 
            resources.ApplyResources(this.maskedTextBoxPower0, "maskedTextBoxPower0");
            this.maskedTextBoxPower0.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxPower0.Name = "maskedTextBoxPower0";
            // 
            // labelFanTemp
            // 
            resources.ApplyResources(this.labelFanTemp, "labelFanTemp");
            this.labelFanTemp.Name = "labelFanTemp";
            // 
            // labelPower0V
            // 
            resources.ApplyResources(this.labelPower0V, "labelPower0V");
            this.labelPower0V.Name = "labelPower0V";
            // 
            // maskedTextBoxFanTemp
            // 
            resources.ApplyResources(this.maskedTextBoxFanTemp, "maskedTextBoxFanTemp");
            this.maskedTextBoxFanTemp.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBoxFanTemp.Name = "maskedTextBoxFanTemp";
            // 
            // tabPageFirmwareUpdate
            // 
            resources.ApplyResources(this.tabPageFirmwareUpdate, "tabPageFirmwareUpdate");
            this.tabPageFirmwareUpdate.Controls.Add(this.labelFirmUpdateProgress);
            this.tabPageFirmwareUpdate.Controls.Add(this.buttonStopUpdate);
            this.tabPageFirmwareUpdate.Controls.Add(this.textBoxFilePath);
            this.tabPageFirmwareUpdate.Controls.Add(this.listBoxUpdateEvent);
            this.tabPageFirmwareUpdate.Controls.Add(this.buttonFilePath);
            this.tabPageFirmwareUpdate.Controls.Add(this.buttonStartUpdate);
            this.tabPageFirmwareUpdate.Controls.Add(this.progressBar);
            this.tabPageFirmwareUpdate.Name = "tabPageFirmwareUpdate";
            this.tabPageFirmwareUpdate.UseVisualStyleBackColor = true;
            // 
            // labelFirmUpdateProgress
            // 
            resources.ApplyResources(this.labelFirmUpdateProgress, "labelFirmUpdateProgress");
            this.labelFirmUpdateProgress.BackColor = System.Drawing.Color.LightGray;
            this.labelFirmUpdateProgress.Name = "labelFirmUpdateProgress";
            // 
            // HwMotorCardForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tabControlCalibration);
            this.Controls.Add(this.groupBoxControl);
            this.Controls.Add(this.groupBoxState);
            this.Controls.Add(this.comboAddresses);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "HwMotorCardForm";
            this.groupBoxState.ResumeLayout(false);
            this.groupBoxState.PerformLayout();
            this.groupBoxControl.ResumeLayout(false);
            this.groupBoxControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarAcceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSpeed)).EndInit();
            this.tabControlCalibration.ResumeLayout(false);
            this.tabPageCalibration.ResumeLayout(false);
            this.groupBoxVTRParam.ResumeLayout(false);
            this.groupBoxVTRParam.PerformLayout();
            this.groupBoxDCParam.ResumeLayout(false);
            this.groupBoxDCParam.PerformLayout();
            this.groupBoxStepperParam.ResumeLayout(false);
            this.groupBoxStepperParam.PerformLayout();
            this.groupBoxPCBParam.ResumeLayout(false);
            this.groupBoxPCBParam.PerformLayout();
            this.tabPageFirmwareUpdate.ResumeLayout(false);
            this.tabPageFirmwareUpdate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox comboAddresses;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonFilePath;
        private System.Windows.Forms.TextBox textBoxFilePath;
        private System.Windows.Forms.GroupBox groupBoxState;
        private System.Windows.Forms.Label labelTemperature;
        private System.Windows.Forms.Label labelVoltage;
        private System.Windows.Forms.Timer timer3000;
        private System.Windows.Forms.Timer timer1000;
        private System.Windows.Forms.Label labelVoltageTacho;
        private System.Windows.Forms.Button buttonStartUpdate;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.ListBox listBoxUpdateEvent;
        private System.Windows.Forms.Button buttonStopUpdate;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.Label labelPosition;
        private System.Windows.Forms.CheckBox checkBoxInput1;
        private System.Windows.Forms.CheckBox checkBoxClutch;
        private System.Windows.Forms.CheckBox checkBoxOutput1;
        private System.Windows.Forms.CheckBox checkBoxInput6;
        private System.Windows.Forms.CheckBox checkBoxInput5;
        private System.Windows.Forms.CheckBox checkBoxInput4;
        private System.Windows.Forms.CheckBox checkBoxInput3;
        private System.Windows.Forms.CheckBox checkBoxInput2;
        private System.Windows.Forms.GroupBox groupBoxControl;
        private System.Windows.Forms.Label labelAcceleration;
        private System.Windows.Forms.Label labelSpeedStp;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxAcceleration;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxSpeed;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPosition;
        private System.Windows.Forms.Button buttonGoToPos;
        private System.Windows.Forms.Button buttonGoInfinity;
        private System.Windows.Forms.Button buttonGoHome;
        private System.Windows.Forms.TrackBar trackBarSpeed;
        private System.Windows.Forms.Label labelPositionStp;
        private System.Windows.Forms.TrackBar trackBarAcceleration;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label labelInputs;
        private System.Windows.Forms.Label labelState;
        private System.Windows.Forms.Label labelAlarm;
        private System.Windows.Forms.CheckBox checkBoxOutput2;
        private System.Windows.Forms.TabControl tabControlCalibration;
        private System.Windows.Forms.TabPage tabPageCalibration;
        private System.Windows.Forms.TabPage tabPageFirmwareUpdate;
        private System.Windows.Forms.Label labelFirmUpdateProgress;
        private System.Windows.Forms.Label labelShutdownTemp;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxShutdownTemp;
        private System.Windows.Forms.Label labelFanTemp;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxFanTemp;
        private System.Windows.Forms.Label labelPower0V;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPower0;
        private System.Windows.Forms.Label labelPower24V;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPower24;
        private System.Windows.Forms.GroupBox groupBoxStepperParam;
        private System.Windows.Forms.Label labelStepsPerRev;
        private System.Windows.Forms.Label labelAccelerationCalibr;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxStepsPerRev;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxAccelerationCalibr;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxMaxSpeed;
        private System.Windows.Forms.Label labelMinSpeed;
        private System.Windows.Forms.Label labelMaxSpeed;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxMinSpeed;
        private System.Windows.Forms.GroupBox groupBoxPCBParam;
        private System.Windows.Forms.GroupBox groupBoxDCParam;
        private System.Windows.Forms.Label labelPulsePerRev;
        private System.Windows.Forms.Label labelMaxRPM;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPulsePerRevDC;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxMaxRPMDC;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxMaxSpeedDC;
        private System.Windows.Forms.Label labelMinSpeedDC;
        private System.Windows.Forms.Label labelMaxSpeedDC;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxMinSpeedDC;
        private System.Windows.Forms.Button buttonInsertTachoMax;
        private System.Windows.Forms.Label labelTachoMax;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxTachoMax;
        private System.Windows.Forms.Label labelPConst;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPConst;
        private System.Windows.Forms.Label labelAccelerationCalibrDC;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxAccelerationCalibrDC;
        private System.Windows.Forms.Button buttonInserPower0;
        private System.Windows.Forms.Button buttonInsertPower24;
        private System.Windows.Forms.Button buttonInsetTachoZero;
        private System.Windows.Forms.Label labelTachoZero;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxTachoZero;
        private System.Windows.Forms.Button buttonInsertTachoMin;
        private System.Windows.Forms.Label labelTachoMin;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxTachoMin;
        private System.Windows.Forms.Label labelDConst;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxDConst;
        private System.Windows.Forms.Label labelIConst;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxIConst;
        private System.Windows.Forms.Button buttonSaveCalibration;
        private System.Windows.Forms.Button buttonReadCalibration;
        private System.Windows.Forms.GroupBox groupBoxVTRParam;
        private System.Windows.Forms.Label labelWaferPhiSensor;
        private System.Windows.Forms.Label labelWaferEdgeBackCorrection;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxWaferPhiSensor;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxWaferEdgeBackCorrection;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxWaferPhiCorrectionBox;
        private System.Windows.Forms.Label labelWaferPhiCorrectionBoat;
        private System.Windows.Forms.Label labelWaferPhiCorrectionBox;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxWaferPhiCorrectionBoat;
    }
}
