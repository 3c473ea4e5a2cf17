using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.Messagebox;

namespace Ralnotec.Profiler
{
    public class frmOptionsTab : System.Windows.Forms.Form
    {
        private const double kDefaultWheelDiameterMm = 7.85;

        #region "Windows Form Designer generated code "

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.PictureBox imgOK;
        private System.Windows.Forms.PictureBox imgBack;
        private System.Windows.Forms.Label lblDeviceID;
        private System.Windows.Forms.Label txtDeviceID;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSensor;
        private System.Windows.Forms.TabPage tabPagePreferences;
        private System.Windows.Forms.TabPage tabPageAudio;
        private System.Windows.Forms.Panel pnlMachineType;
        private System.Windows.Forms.RadioButton rdoImperial;
        private System.Windows.Forms.RadioButton rdoMetric;
        private System.Windows.Forms.Label lblUnits;
        private System.Windows.Forms.CheckBox chkBeepOnScreenTap;
        private System.Windows.Forms.TabPage tabPageSensorInput;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdoFile;
        private System.Windows.Forms.RadioButton rdoSensor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSampleDelayMsec;
        private System.Windows.Forms.Label lblSampleDelayMsec;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblWheelDiameterUnits;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnWheelDiameter;
        private System.Windows.Forms.Label lblWheelDiameterInchesMm;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TabPage tabPageController;
        private System.Windows.Forms.Button btnSensorFirmwareUpdate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnSensorInactivityTimeout;
        private System.Windows.Forms.Label lblSecondsOfInactivity;
        private System.Windows.Forms.Label lblSensorPowerOffAfter;
        private System.Windows.Forms.Label lblModuleSerialNumber;
        private System.Windows.Forms.Label txtModuleSerialNumber;
        private System.Windows.Forms.Label txtHardwareVersion;
        private System.Windows.Forms.Label lblHardwareVersion;
        private System.Windows.Forms.Button btnRestart;
        private System.Windows.Forms.Button btnNumberOfSlots;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox btnSetSerial;
        private System.Windows.Forms.TabPage tabPageTest;
        private System.Windows.Forms.Label txtSoftwareVersion;
        private System.Windows.Forms.Label lblSoftwareVersion;
        private System.Windows.Forms.ListBox lstPowerStates;
        private System.Windows.Forms.Button btnSetState;

        /// <summary>
        /// Dispose overridden to clean up the component list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOptionsTab));
            this.imgOK = new System.Windows.Forms.PictureBox();
            this.imgBack = new System.Windows.Forms.PictureBox();
            this.lblDeviceID = new System.Windows.Forms.Label();
            this.txtDeviceID = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPagePreferences = new System.Windows.Forms.TabPage();
            this.pnlMachineType = new System.Windows.Forms.Panel();
            this.rdoImperial = new System.Windows.Forms.RadioButton();
            this.rdoMetric = new System.Windows.Forms.RadioButton();
            this.lblUnits = new System.Windows.Forms.Label();
            this.tabPageAudio = new System.Windows.Forms.TabPage();
            this.chkBeepOnScreenTap = new System.Windows.Forms.CheckBox();
            this.tabPageSensor = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnNumberOfSlots = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.btnSensorInactivityTimeout = new System.Windows.Forms.Button();
            this.lblSecondsOfInactivity = new System.Windows.Forms.Label();
            this.lblSensorPowerOffAfter = new System.Windows.Forms.Label();
            this.btnWheelDiameter = new System.Windows.Forms.Button();
            this.lblWheelDiameterInchesMm = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPageController = new System.Windows.Forms.TabPage();
            this.txtSoftwareVersion = new System.Windows.Forms.Label();
            this.lblSoftwareVersion = new System.Windows.Forms.Label();
            this.txtHardwareVersion = new System.Windows.Forms.Label();
            this.lblHardwareVersion = new System.Windows.Forms.Label();
            this.lblModuleSerialNumber = new System.Windows.Forms.Label();
            this.btnSetSerial = new System.Windows.Forms.PictureBox();
            this.btnRestart = new System.Windows.Forms.Button();
            this.btnSensorFirmwareUpdate = new System.Windows.Forms.Button();
            this.txtModuleSerialNumber = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tabPageSensorInput = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSampleDelayMsec = new System.Windows.Forms.Button();
            this.lblSampleDelayMsec = new System.Windows.Forms.Label();
            this.rdoFile = new System.Windows.Forms.RadioButton();
            this.rdoSensor = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPageTest = new System.Windows.Forms.TabPage();
            this.lblWheelDiameterUnits = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lstPowerStates = new System.Windows.Forms.ListBox();
            this.btnSetState = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tabPagePreferences.SuspendLayout();
            this.pnlMachineType.SuspendLayout();
            this.tabPageAudio.SuspendLayout();
            this.tabPageSensor.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPageController.SuspendLayout();
            this.tabPageSensorInput.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPageTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgOK
            // 
            this.imgOK.Image = ((System.Drawing.Image)(resources.GetObject("imgOK.Image")));
            this.imgOK.Location = new System.Drawing.Point(118, 245);
            this.imgOK.Name = "imgOK";
            this.imgOK.Size = new System.Drawing.Size(120, 50);
            this.imgOK.Click += new System.EventHandler(this.imgOK_Click);
            // 
            // imgBack
            // 
            this.imgBack.Image = ((System.Drawing.Image)(resources.GetObject("imgBack.Image")));
            this.imgBack.Location = new System.Drawing.Point(0, 245);
            this.imgBack.Name = "imgBack";
            this.imgBack.Size = new System.Drawing.Size(120, 50);
            this.imgBack.Click += new System.EventHandler(this.imgBack_Click);
            // 
            // lblDeviceID
            // 
            this.lblDeviceID.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.lblDeviceID.Location = new System.Drawing.Point(0, 0);
            this.lblDeviceID.Name = "lblDeviceID";
            this.lblDeviceID.Size = new System.Drawing.Size(174, 20);
            this.lblDeviceID.Text = "Device ID:";
            // 
            // txtDeviceID
            // 
            this.txtDeviceID.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.txtDeviceID.ForeColor = System.Drawing.Color.Blue;
            this.txtDeviceID.Location = new System.Drawing.Point(7, 20);
            this.txtDeviceID.Name = "txtDeviceID";
            this.txtDeviceID.Size = new System.Drawing.Size(224, 27);
            this.txtDeviceID.Text = "<Device ID>";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPagePreferences);
            this.tabControl.Controls.Add(this.tabPageAudio);
            this.tabControl.Controls.Add(this.tabPageSensor);
            this.tabControl.Controls.Add(this.tabPageController);
            this.tabControl.Controls.Add(this.tabPageSensorInput);
            this.tabControl.Controls.Add(this.tabPageTest);
            this.tabControl.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.tabControl.Location = new System.Drawing.Point(0, 50);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(240, 196);
            this.tabControl.TabIndex = 27;
            // 
            // tabPagePreferences
            // 
            this.tabPagePreferences.BackColor = System.Drawing.SystemColors.Window;
            this.tabPagePreferences.Controls.Add(this.pnlMachineType);
            this.tabPagePreferences.Location = new System.Drawing.Point(4, 33);
            this.tabPagePreferences.Name = "tabPagePreferences";
            this.tabPagePreferences.Size = new System.Drawing.Size(232, 159);
            this.tabPagePreferences.Text = "Preferences";
            // 
            // pnlMachineType
            // 
            this.pnlMachineType.BackColor = System.Drawing.SystemColors.Window;
            this.pnlMachineType.Controls.Add(this.rdoImperial);
            this.pnlMachineType.Controls.Add(this.rdoMetric);
            this.pnlMachineType.Controls.Add(this.lblUnits);
            this.pnlMachineType.Location = new System.Drawing.Point(-4, 0);
            this.pnlMachineType.Name = "pnlMachineType";
            this.pnlMachineType.Size = new System.Drawing.Size(238, 59);
            // 
            // rdoImperial
            // 
            this.rdoImperial.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.rdoImperial.Location = new System.Drawing.Point(118, 28);
            this.rdoImperial.Name = "rdoImperial";
            this.rdoImperial.Size = new System.Drawing.Size(106, 20);
            this.rdoImperial.TabIndex = 1;
            this.rdoImperial.TabStop = false;
            this.rdoImperial.Text = "Imperial";
            // 
            // rdoMetric
            // 
            this.rdoMetric.Checked = true;
            this.rdoMetric.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.rdoMetric.Location = new System.Drawing.Point(14, 28);
            this.rdoMetric.Name = "rdoMetric";
            this.rdoMetric.Size = new System.Drawing.Size(106, 20);
            this.rdoMetric.TabIndex = 0;
            this.rdoMetric.Text = "Metric";
            // 
            // lblUnits
            // 
            this.lblUnits.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblUnits.Location = new System.Drawing.Point(4, 5);
            this.lblUnits.Name = "lblUnits";
            this.lblUnits.Size = new System.Drawing.Size(231, 20);
            this.lblUnits.Text = "Units";
            // 
            // tabPageAudio
            // 
            this.tabPageAudio.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageAudio.Controls.Add(this.chkBeepOnScreenTap);
            this.tabPageAudio.Location = new System.Drawing.Point(4, 33);
            this.tabPageAudio.Name = "tabPageAudio";
            this.tabPageAudio.Size = new System.Drawing.Size(232, 159);
            this.tabPageAudio.Text = "Audio";
            // 
            // chkBeepOnScreenTap
            // 
            this.chkBeepOnScreenTap.Checked = true;
            this.chkBeepOnScreenTap.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBeepOnScreenTap.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.chkBeepOnScreenTap.Location = new System.Drawing.Point(3, 14);
            this.chkBeepOnScreenTap.Name = "chkBeepOnScreenTap";
            this.chkBeepOnScreenTap.Size = new System.Drawing.Size(224, 20);
            this.chkBeepOnScreenTap.TabIndex = 11;
            this.chkBeepOnScreenTap.Text = "Beep on each screen tap";
            // 
            // tabPageSensor
            // 
            this.tabPageSensor.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageSensor.Controls.Add(this.panel2);
            this.tabPageSensor.Location = new System.Drawing.Point(4, 33);
            this.tabPageSensor.Name = "tabPageSensor";
            this.tabPageSensor.Size = new System.Drawing.Size(232, 159);
            this.tabPageSensor.Text = "Sensor";
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.BackColor = System.Drawing.SystemColors.Window;
            this.panel2.Controls.Add(this.btnNumberOfSlots);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.btnSensorInactivityTimeout);
            this.panel2.Controls.Add(this.lblSecondsOfInactivity);
            this.panel2.Controls.Add(this.lblSensorPowerOffAfter);
            this.panel2.Controls.Add(this.btnWheelDiameter);
            this.panel2.Controls.Add(this.lblWheelDiameterInchesMm);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Location = new System.Drawing.Point(-4, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(238, 171);
            // 
            // btnNumberOfSlots
            // 
            this.btnNumberOfSlots.BackColor = System.Drawing.Color.OrangeRed;
            this.btnNumberOfSlots.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnNumberOfSlots.ForeColor = System.Drawing.Color.White;
            this.btnNumberOfSlots.Location = new System.Drawing.Point(107, 110);
            this.btnNumberOfSlots.Name = "btnNumberOfSlots";
            this.btnNumberOfSlots.Size = new System.Drawing.Size(73, 29);
            this.btnNumberOfSlots.TabIndex = 55;
            this.btnNumberOfSlots.Text = "12";
            this.btnNumberOfSlots.Visible = false;
            this.btnNumberOfSlots.Click += new System.EventHandler(this.bntNumberOfSlots_Click);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label5.Location = new System.Drawing.Point(4, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(116, 20);
            this.label5.Text = "No. Slots";
            this.label5.Visible = false;
            // 
            // btnSensorInactivityTimeout
            // 
            this.btnSensorInactivityTimeout.BackColor = System.Drawing.Color.OrangeRed;
            this.btnSensorInactivityTimeout.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnSensorInactivityTimeout.ForeColor = System.Drawing.Color.White;
            this.btnSensorInactivityTimeout.Location = new System.Drawing.Point(107, 68);
            this.btnSensorInactivityTimeout.Name = "btnSensorInactivityTimeout";
            this.btnSensorInactivityTimeout.Size = new System.Drawing.Size(73, 29);
            this.btnSensorInactivityTimeout.TabIndex = 48;
            this.btnSensorInactivityTimeout.Text = "60";
            this.btnSensorInactivityTimeout.Click += new System.EventHandler(this.btnSensorInactivityTimer_Click);
            // 
            // lblSecondsOfInactivity
            // 
            this.lblSecondsOfInactivity.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lblSecondsOfInactivity.Location = new System.Drawing.Point(185, 73);
            this.lblSecondsOfInactivity.Name = "lblSecondsOfInactivity";
            this.lblSecondsOfInactivity.Size = new System.Drawing.Size(48, 20);
            this.lblSecondsOfInactivity.Text = "sec";
            // 
            // lblSensorPowerOffAfter
            // 
            this.lblSensorPowerOffAfter.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblSensorPowerOffAfter.Location = new System.Drawing.Point(3, 60);
            this.lblSensorPowerOffAfter.Name = "lblSensorPowerOffAfter";
            this.lblSensorPowerOffAfter.Size = new System.Drawing.Size(106, 44);
            this.lblSensorPowerOffAfter.Text = "Sensor Auto Off";
            // 
            // btnWheelDiameter
            // 
            this.btnWheelDiameter.BackColor = System.Drawing.Color.LimeGreen;
            this.btnWheelDiameter.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnWheelDiameter.ForeColor = System.Drawing.Color.White;
            this.btnWheelDiameter.Location = new System.Drawing.Point(107, 14);
            this.btnWheelDiameter.Name = "btnWheelDiameter";
            this.btnWheelDiameter.Size = new System.Drawing.Size(73, 29);
            this.btnWheelDiameter.TabIndex = 34;
            this.btnWheelDiameter.Text = "0.5138";
            this.btnWheelDiameter.Click += new System.EventHandler(this.btnWheelDiameter_Click);
            // 
            // lblWheelDiameterInchesMm
            // 
            this.lblWheelDiameterInchesMm.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lblWheelDiameterInchesMm.Location = new System.Drawing.Point(181, 18);
            this.lblWheelDiameterInchesMm.Name = "lblWheelDiameterInchesMm";
            this.lblWheelDiameterInchesMm.Size = new System.Drawing.Size(55, 20);
            this.lblWheelDiameterInchesMm.Text = "inches/mm";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label7.Location = new System.Drawing.Point(3, 6);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(106, 44);
            this.label7.Text = "Wheel Diameter";
            // 
            // tabPageController
            // 
            this.tabPageController.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageController.Controls.Add(this.txtSoftwareVersion);
            this.tabPageController.Controls.Add(this.lblSoftwareVersion);
            this.tabPageController.Controls.Add(this.txtHardwareVersion);
            this.tabPageController.Controls.Add(this.lblHardwareVersion);
            this.tabPageController.Controls.Add(this.lblModuleSerialNumber);
            this.tabPageController.Controls.Add(this.btnSetSerial);
            this.tabPageController.Controls.Add(this.btnRestart);
            this.tabPageController.Controls.Add(this.btnSensorFirmwareUpdate);
            this.tabPageController.Controls.Add(this.txtModuleSerialNumber);
            this.tabPageController.Controls.Add(this.label3);
            this.tabPageController.Location = new System.Drawing.Point(4, 33);
            this.tabPageController.Name = "tabPageController";
            this.tabPageController.Size = new System.Drawing.Size(232, 159);
            this.tabPageController.Text = "System";
            // 
            // txtSoftwareVersion
            // 
            this.txtSoftwareVersion.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtSoftwareVersion.ForeColor = System.Drawing.Color.Blue;
            this.txtSoftwareVersion.Location = new System.Drawing.Point(116, 43);
            this.txtSoftwareVersion.Name = "txtSoftwareVersion";
            this.txtSoftwareVersion.Size = new System.Drawing.Size(111, 20);
            this.txtSoftwareVersion.Text = "v1.2.3.4";
            // 
            // lblSoftwareVersion
            // 
            this.lblSoftwareVersion.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblSoftwareVersion.Location = new System.Drawing.Point(4, 43);
            this.lblSoftwareVersion.Name = "lblSoftwareVersion";
            this.lblSoftwareVersion.Size = new System.Drawing.Size(113, 20);
            this.lblSoftwareVersion.Text = "Software";
            // 
            // txtHardwareVersion
            // 
            this.txtHardwareVersion.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtHardwareVersion.ForeColor = System.Drawing.Color.Blue;
            this.txtHardwareVersion.Location = new System.Drawing.Point(115, 80);
            this.txtHardwareVersion.Name = "txtHardwareVersion";
            this.txtHardwareVersion.Size = new System.Drawing.Size(112, 20);
            this.txtHardwareVersion.Text = "v1.2";
            // 
            // lblHardwareVersion
            // 
            this.lblHardwareVersion.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblHardwareVersion.Location = new System.Drawing.Point(3, 80);
            this.lblHardwareVersion.Name = "lblHardwareVersion";
            this.lblHardwareVersion.Size = new System.Drawing.Size(113, 20);
            this.lblHardwareVersion.Text = "Hardware";
            // 
            // lblModuleSerialNumber
            // 
            this.lblModuleSerialNumber.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblModuleSerialNumber.Location = new System.Drawing.Point(3, 6);
            this.lblModuleSerialNumber.Name = "lblModuleSerialNumber";
            this.lblModuleSerialNumber.Size = new System.Drawing.Size(106, 20);
            this.lblModuleSerialNumber.Text = "Module No.";
            // 
            // btnSetSerial
            // 
            this.btnSetSerial.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(255)));
            this.btnSetSerial.Location = new System.Drawing.Point(3, 26);
            this.btnSetSerial.Name = "btnSetSerial";
            this.btnSetSerial.Size = new System.Drawing.Size(55, 28);
            this.btnSetSerial.DoubleClick += new System.EventHandler(this.btnSetSerial_DoubleClick);
            // 
            // btnRestart
            // 
            this.btnRestart.Location = new System.Drawing.Point(12, 149);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(77, 17);
            this.btnRestart.TabIndex = 50;
            this.btnRestart.Text = "Restart";
            this.btnRestart.Visible = false;
            this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
            // 
            // btnSensorFirmwareUpdate
            // 
            this.btnSensorFirmwareUpdate.BackColor = System.Drawing.Color.OrangeRed;
            this.btnSensorFirmwareUpdate.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnSensorFirmwareUpdate.ForeColor = System.Drawing.Color.White;
            this.btnSensorFirmwareUpdate.Location = new System.Drawing.Point(115, 113);
            this.btnSensorFirmwareUpdate.Name = "btnSensorFirmwareUpdate";
            this.btnSensorFirmwareUpdate.Size = new System.Drawing.Size(93, 31);
            this.btnSensorFirmwareUpdate.TabIndex = 44;
            this.btnSensorFirmwareUpdate.Text = "Update...";
            this.btnSensorFirmwareUpdate.Click += new System.EventHandler(this.btnSensorFirmwareUpdate_Click);
            // 
            // txtModuleSerialNumber
            // 
            this.txtModuleSerialNumber.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtModuleSerialNumber.ForeColor = System.Drawing.Color.Blue;
            this.txtModuleSerialNumber.Location = new System.Drawing.Point(115, 6);
            this.txtModuleSerialNumber.Name = "txtModuleSerialNumber";
            this.txtModuleSerialNumber.Size = new System.Drawing.Size(85, 28);
            this.txtModuleSerialNumber.Text = "98765";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(3, 117);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 20);
            this.label3.Text = "Firmware";
            // 
            // tabPageSensorInput
            // 
            this.tabPageSensorInput.BackColor = System.Drawing.SystemColors.Window;
            this.tabPageSensorInput.Controls.Add(this.panel1);
            this.tabPageSensorInput.Location = new System.Drawing.Point(4, 33);
            this.tabPageSensorInput.Name = "tabPageSensorInput";
            this.tabPageSensorInput.Size = new System.Drawing.Size(232, 159);
            this.tabPageSensorInput.Text = "Input";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.btnSampleDelayMsec);
            this.panel1.Controls.Add(this.lblSampleDelayMsec);
            this.panel1.Controls.Add(this.rdoFile);
            this.panel1.Controls.Add(this.rdoSensor);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(-4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(238, 93);
            // 
            // btnSampleDelayMsec
            // 
            this.btnSampleDelayMsec.BackColor = System.Drawing.Color.OrangeRed;
            this.btnSampleDelayMsec.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnSampleDelayMsec.ForeColor = System.Drawing.Color.White;
            this.btnSampleDelayMsec.Location = new System.Drawing.Point(14, 58);
            this.btnSampleDelayMsec.Name = "btnSampleDelayMsec";
            this.btnSampleDelayMsec.Size = new System.Drawing.Size(53, 31);
            this.btnSampleDelayMsec.TabIndex = 19;
            this.btnSampleDelayMsec.Text = "20";
            this.btnSampleDelayMsec.Visible = false;
            this.btnSampleDelayMsec.Click += new System.EventHandler(this.btnSamplesDelayMsec_Click);
            // 
            // lblSampleDelayMsec
            // 
            this.lblSampleDelayMsec.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.lblSampleDelayMsec.Location = new System.Drawing.Point(73, 69);
            this.lblSampleDelayMsec.Name = "lblSampleDelayMsec";
            this.lblSampleDelayMsec.Size = new System.Drawing.Size(165, 20);
            this.lblSampleDelayMsec.Text = "msec between samples";
            this.lblSampleDelayMsec.Visible = false;
            // 
            // rdoFile
            // 
            this.rdoFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.rdoFile.Location = new System.Drawing.Point(118, 32);
            this.rdoFile.Name = "rdoFile";
            this.rdoFile.Size = new System.Drawing.Size(106, 20);
            this.rdoFile.TabIndex = 1;
            this.rdoFile.TabStop = false;
            this.rdoFile.Text = "File";
            this.rdoFile.CheckedChanged += new System.EventHandler(this.rdoFile_CheckedChanged);
            // 
            // rdoSensor
            // 
            this.rdoSensor.Checked = true;
            this.rdoSensor.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.rdoSensor.Location = new System.Drawing.Point(14, 32);
            this.rdoSensor.Name = "rdoSensor";
            this.rdoSensor.Size = new System.Drawing.Size(106, 20);
            this.rdoSensor.TabIndex = 0;
            this.rdoSensor.Text = "Sensor";
            this.rdoSensor.CheckedChanged += new System.EventHandler(this.rdoSensor_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(4, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(231, 24);
            this.label1.Text = "Input From";
            // 
            // tabPageTest
            // 
            this.tabPageTest.Controls.Add(this.btnSetState);
            this.tabPageTest.Controls.Add(this.lstPowerStates);
            this.tabPageTest.Location = new System.Drawing.Point(4, 33);
            this.tabPageTest.Name = "tabPageTest";
            this.tabPageTest.Size = new System.Drawing.Size(232, 159);
            this.tabPageTest.Text = "Test";
            this.tabPageTest.GotFocus += new System.EventHandler(this.tabPageTest_GotFocus);
            // 
            // lblWheelDiameterUnits
            // 
            this.lblWheelDiameterUnits.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.lblWheelDiameterUnits.Location = new System.Drawing.Point(116, 33);
            this.lblWheelDiameterUnits.Name = "lblWheelDiameterUnits";
            this.lblWheelDiameterUnits.Size = new System.Drawing.Size(104, 20);
            this.lblWheelDiameterUnits.Text = "inches/mm";
            this.lblWheelDiameterUnits.Visible = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(4, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(231, 24);
            this.label2.Text = "Sensor Wheel Diameter";
            // 
            // lstPowerStates
            // 
            this.lstPowerStates.Location = new System.Drawing.Point(7, 12);
            this.lstPowerStates.Name = "lstPowerStates";
            this.lstPowerStates.Size = new System.Drawing.Size(219, 98);
            this.lstPowerStates.TabIndex = 0;
            // 
            // btnSetState
            // 
            this.btnSetState.Location = new System.Drawing.Point(36, 116);
            this.btnSetState.Name = "btnSetState";
            this.btnSetState.Size = new System.Drawing.Size(150, 35);
            this.btnSetState.TabIndex = 1;
            this.btnSetState.Text = "Set State";
            this.btnSetState.Click += new System.EventHandler(this.btnSetState_Click);
            // 
            // frmOptionsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.txtDeviceID);
            this.Controls.Add(this.lblDeviceID);
            this.Controls.Add(this.imgOK);
            this.Controls.Add(this.imgBack);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptionsTab";
            this.Text = "Options";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Deactivate += new System.EventHandler(this.frmOptionsTab_Deactivate);
            this.Load += new System.EventHandler(this.frmOptionsTab_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPagePreferences.ResumeLayout(false);
            this.pnlMachineType.ResumeLayout(false);
            this.tabPageAudio.ResumeLayout(false);
            this.tabPageSensor.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabPageController.ResumeLayout(false);
            this.tabPageSensorInput.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabPageTest.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private frmMain _frmMain;

        public frmOptionsTab(frmMain FrmMain)
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();
            _frmMain = FrmMain;
        }

        internal void ShowForm()
        {
            //Show the form...
            Show();
            this.BringToFront();

            // Get hardware info
            int iCode = 0;
            try
            {
                Version swRev = new Version(0, 0);
                Version hwRev = new Version(0, 0);
                int sensorSerialNumber = 0;

                // Turn the device on to get device info...
                try
                {
                    _frmMain.ModulePowerOn();
                    iCode = 1;
                }
                catch (Exception exDevInfo)
                {
                  Ralnotec.Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Unable to power on the Sensor", exDevInfo);
                  Messagebox.Messagebox.Show("Unable to power on the Sensor:\r\n" + exDevInfo.Message, "Hardware Problem", MessageBoxButtons.OK, true);
                }

                try
                {
                    swRev = _frmMain.HardwareInterface.FirmwareVersion;
                    iCode = 2;
                }
                catch (Exception exFirmware)
                {
                  Ralnotec.Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Unable to get Firmware Details", exFirmware);
                  Messagebox.Messagebox.Show("Unable to get Firmware Details:\r\n" + exFirmware.Message, "Hardware Problem", MessageBoxButtons.OK, true);
                }

                try
                {
                    hwRev = _frmMain.HardwareInterface.HardwareVersion;
                    iCode = 3;
                }
                catch (Exception exHardware)
                {
                  Ralnotec.Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Unable to get Hardwaware Details", exHardware);
                  Messagebox.Messagebox.Show("Unable to get Hardwaware Details:\r\n" + exHardware.Message, "Hardware Problem", MessageBoxButtons.OK, true);
                }

                try
                {
                    sensorSerialNumber = _frmMain.HardwareInterface.ModuleSerialNumber;
                    iCode = 4;
                }
                catch (Exception exSerial)
                {
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Unable to get Module Serial Number", exSerial);
                    Messagebox.Messagebox.Show("Unable to get Module Serial Number:\r\n" + exSerial.Message, "Hardware Problem", MessageBoxButtons.OK, true);
                }

                // rdoUnits
                rdoMetric.Checked = (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric);
                rdoImperial.Checked = (!rdoMetric.Checked);
                iCode = 5;

                rdoSensor.Checked = true;
                rdoFile.Checked = false;

                // Device ID
                chkBeepOnScreenTap.Checked = ConfigurationSettings.BeepOnEachScreenTap;
                iCode = 6;
                try
                {
                    txtDeviceID.Text = frmMain.GetDeviceID();
                }
                catch (Exception exID)
                {
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Unable to get Device ID", exID);
                    Messagebox.Messagebox.Show("Unable to get Device ID:\r\n" + exID.Message, "Hardware Problem", MessageBoxButtons.OK, true);
                }
                iCode = 7;

                // Firmware
                btnSensorFirmwareUpdate.Text = "v" + swRev.ToString();
                btnSensorFirmwareUpdate.Enabled = _frmMain.HardwareInterface.SupportsFirmwareUpdate;
                btnSensorFirmwareUpdate.BackColor = _frmMain.HardwareInterface.SupportsFirmwareUpdate ?
                                                        System.Drawing.Color.LimeGreen : System.Drawing.Color.OrangeRed;
                iCode = 8;

                // Software
                txtSoftwareVersion.Text = "v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                iCode = 9;

                // Sensor Serial No
                if (_frmMain.HardwareInterface.SupportsGetSerialNumber)
                {
                    txtModuleSerialNumber.Text = sensorSerialNumber.ToString();
                }
                else
                {
                    txtModuleSerialNumber.Text = "N/A";
                }
                iCode = 10;

                // Hardware
                if (_frmMain.HardwareInterface.SupportsGetHardwareRevision)
                {
                    txtHardwareVersion.Text = "v" + hwRev.ToString();
                }
                else
                {
                    txtHardwareVersion.Text = "v1.0";
                }
                iCode = 11;

                // Set Serial...
                btnSetSerial.BackColor = System.Drawing.Color.White;

                // Wheel Diameter
                switch (ConfigurationSettings.MeasurementUnitType)
                {
                    case ConfigurationSettings.eMeasurementUnitType.Imperial:
                        lblWheelDiameterInchesMm.Text = "Inches";
                        break;
                    case ConfigurationSettings.eMeasurementUnitType.Metric:
                    default:
                        lblWheelDiameterInchesMm.Text = "mm";
                        break;
                }
                iCode = 12;

                // Inactivity Timer
                if (_frmMain.HardwareInterface.SupportsSensorInactivityTimeout)
                {
                    btnSensorInactivityTimeout.Text = ConfigurationSettings.SensorInactivityTimeoutSec.ToString();
                    btnSensorInactivityTimeout.Enabled = true;
                    btnSensorInactivityTimeout.BackColor = System.Drawing.Color.LimeGreen;
                }
                else
                {
                    btnSensorInactivityTimeout.Text = "N/A";
                    btnSensorInactivityTimeout.Enabled = false;
                    btnSensorInactivityTimeout.BackColor = System.Drawing.Color.OrangeRed;
                }
                iCode = 13;

                // Samples Delay
                btnSampleDelayMsec.Text = ConfigurationSettings.DelayBetweenFileSamplesMsec.ToString();
                iCode = 14;

                // Wheel Diameter
                double wheelDiameter = ConfigurationSettings.SensorWheelDiameter;
                if (wheelDiameter == 0)
                    wheelDiameter = kDefaultWheelDiameterMm;
                if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Imperial)
                    wheelDiameter = UnitHelpers.ConvertMillimetresToInches(wheelDiameter);

                btnWheelDiameter.Text = wheelDiameter.ToString("F4");
                iCode = 15;

                tabControl.SelectedIndex = 0;
                iCode = 16;
            }
            catch (Exception ex)
            {
                Ralnotec.Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry("frmOptionsTab.ShowForm() - exception at " + iCode, ex);
                Ralnotec.Profiler.Messagebox.Messagebox.Show("Error getting Firmware version (" + iCode + "):\r\n" + ex.Message, "Internal Error", MessageBoxButtons.OK, true);
            }
        }

        private void frmOptionsTab_Load(object sender, EventArgs e)
        {
            if (tabControl.TabPages.Contains(tabPageTest))
            {
                tabControl.TabPages.RemoveAt(tabPageTest.TabIndex);
            }

            if (tabControl.TabPages.Contains(tabPageSensorInput))
            {
                tabControl.TabPages.RemoveAt(tabPageSensorInput.TabIndex);
            }
        }

        private void imgBack_Click(object sender, System.EventArgs e)
        {
            _frmMain.PlayBackSound();
            _frmMain.HardwareInterface.ModulePowerOff();
            _frmMain.ShowForm();
            Hide();
        }

        private void imgOK_Click(object sender, System.EventArgs e)
        {
            // Save the screen contents...
            ConfigurationSettings.MeasurementUnitType = rdoMetric.Checked ? ConfigurationSettings.eMeasurementUnitType.Metric : ConfigurationSettings.eMeasurementUnitType.Imperial;
            ConfigurationSettings.RecordingInputSource = rdoSensor.Checked ? ConfigurationSettings.eRecordingInputSource.Sensor : ConfigurationSettings.eRecordingInputSource.File;

            // Beep On Each Screen Tap
            ConfigurationSettings.BeepOnEachScreenTap = chkBeepOnScreenTap.Checked;

            // Write config out...
            ConfigurationSettings.Update();

            _frmMain.PlayOKSound();
            _frmMain.HardwareInterface.ModulePowerOff();
            _frmMain.Show();
            Hide();
        }

        private void btnSamplesDelayMsec_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();

            frmKeyboardNumericInput frmKeyboard = new frmKeyboardNumericInput(_frmMain, "Delay Between Samples (msec)", btnSampleDelayMsec.Text, false);
            int delayMsec;
            if (frmKeyboard.ShowDialog() == DialogResult.OK && Int32.TryParse(frmKeyboard.Value, out delayMsec))
            {
                btnSampleDelayMsec.Text = frmKeyboard.Value;
                ConfigurationSettings.DelayBetweenFileSamplesMsec = delayMsec;
            }
            frmKeyboard.Dispose();
        }

        private void btnWheelDiameter_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();

            String title = "";
            switch (ConfigurationSettings.MeasurementUnitType)
            {
                case ConfigurationSettings.eMeasurementUnitType.Imperial:
                    title = "Wheel Diameter (Inches)";
                    break;
                case ConfigurationSettings.eMeasurementUnitType.Metric:
                default:
                    title = "Wheel Diameter (mm)";
                    break;
            }

            frmKeyboardNumericInput frmKeyboard = new frmKeyboardNumericInput(_frmMain, title, btnWheelDiameter.Text, true);
            double diameterMm;
            if (frmKeyboard.ShowDialog() == DialogResult.OK && double.TryParse(frmKeyboard.Value, out diameterMm))
            {
                btnWheelDiameter.Text = frmKeyboard.Value;
                if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Imperial)
                {
                    diameterMm = UnitHelpers.ConvertInchesToMillimetres(diameterMm);
                }
                ConfigurationSettings.SensorWheelDiameter = diameterMm;
                _frmMain.HardwareInterface.SensorWheelDiameter = diameterMm;
            }
            frmKeyboard.Dispose();
        }
              private void bntNumberOfSlots_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();

            String title = "Number Of Slots";

            frmKeyboardNumericInput frmKeyboard = new frmKeyboardNumericInput(_frmMain, title, btnNumberOfSlots.Text, false);
            ushort numberOfSlots;
            if (frmKeyboard.ShowDialog() == DialogResult.OK && ushort.TryParse(frmKeyboard.Value, out numberOfSlots))
            {
                btnNumberOfSlots.Text = frmKeyboard.Value;
                ConfigurationSettings.SensorNumberOfSlots = numberOfSlots;
                _frmMain.HardwareInterface.SensorWheelSlots = numberOfSlots;
            }
            frmKeyboard.Dispose();
        }

              private void btnSensorInactivityTimer_Click(object sender, EventArgs e)
              {
                  _frmMain.PlayTapSound();

                  frmKeyboardNumericInput frmKeyboard = new frmKeyboardNumericInput(_frmMain, "Power Off After (sec)", btnSensorInactivityTimeout.Text, false);
                  if (frmKeyboard.ShowDialog() == DialogResult.OK)
                  {
                      btnSensorInactivityTimeout.Text = frmKeyboard.Value;
                      // Send value to Sensor...
                      try
                      {
                          IHardwareInterface hardware = _frmMain.SensorInterface;
                          UInt16 inactivitySec = System.Convert.ToUInt16(frmKeyboard.Value);
                          hardware.SetInactivityTimeoutDelay(inactivitySec);
                          ConfigurationSettings.SensorInactivityTimeoutSec = inactivitySec;
                      }
                      catch (Exception ex)
                      {
                          _frmMain.PlayErrorSound();
                          Messagebox.Messagebox.Show(ex.Message, "Unexpected Internal Error", MessageBoxButtons.OK, true);
                          ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Cant set Inactivity Timer", ex);
                      }
                  }
                  frmKeyboard.Dispose();
              }

        private void rdoSensor_CheckedChanged(object sender, System.EventArgs e)
        {
            SetReadFromFileDisplayMode();
        }

        private void rdoFile_CheckedChanged(object sender, System.EventArgs e)
        {
            SetReadFromFileDisplayMode();
        }

        private void SetReadFromFileDisplayMode()
        {
            bool readingFromFile = rdoFile.Checked;

            btnSampleDelayMsec.Visible = readingFromFile;
            lblSampleDelayMsec.Visible = readingFromFile;
        }

        private void btnSensorFirmwareUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                _frmMain.PlayTapSound();
                Application.DoEvents();

                System.IO.FileInfo recordingFile = null;

                // Find the file...
                recordingFile = OpenFirmwareImageFile();

                if (recordingFile != null)
                {
                    frmFirmwareUpdateProgress frm = new frmFirmwareUpdateProgress(_frmMain, recordingFile);
                    frm.ShowDialog();
                    _frmMain.PlayOKSound();
                }
            }
            catch (Exception ex)
            {
                _frmMain.PlayErrorSound();
                Messagebox.Messagebox.Show("Firmware Update Failed:\r\n" + ex.Message, "Unexpected Error", MessageBoxButtons.OK, true);
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Firmware Update Failed", ex);
            }
        }

        private System.IO.FileInfo OpenFirmwareImageFile()
        {
            System.IO.FileInfo recordingFile = null;

            FileDialog.OpenFileDialog saveFileDialog = new FileDialog.OpenFileDialog();
            saveFileDialog.Filter = "*" + _frmMain.HardwareInterface.FirmwareFileExtension;
            System.String strExecPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            saveFileDialog.CurrentDirectory = strExecPath;

            // Show the dialog...
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                System.String filename = saveFileDialog.SelectedFile;
                recordingFile = new System.IO.FileInfo(filename);
                if (!recordingFile.Exists)
                    throw (new System.IO.FileNotFoundException("Recording File '" + filename + "' does not exist."));
            }

            return recordingFile;
        }

        private void btnRestart_Click(object sender, EventArgs e)
        {
            try
            {
                Messagebox.Messagebox.Show("Module restarted OK.", "Module Restarted", MessageBoxButtons.OK);
            }
            catch (Exception ex)
            {
                _frmMain.PlayErrorSound();
                Messagebox.Messagebox.Show(ex.Message, "Restart Failed", MessageBoxButtons.OK, true);
            }
        }

        private void frmOptionsTab_Deactivate(object sender, EventArgs e)
        {
        }

        private void btnSetSerial_DoubleClick(object sender, EventArgs e)
        {
            if (_frmMain.SensorInterface.SupportsSetSerialAndHardwareRevision)
            {
                Messagebox.Messagebox.Show("Setting serial number", "OK", MessageBoxButtons.OK);
            }
            else
            {
                Messagebox.Messagebox.Show("Module does not support setting serial number", "Not Supported", MessageBoxButtons.OK, true);
                return;
            }

            _frmMain.PlayTapSound();
            UInt32 serialNumber;
            System.Version hwVersion;

            // Get it from the user...
            using (frmKeyboardNumericInput frmKeyboard = new frmKeyboardNumericInput(_frmMain, "Sensor Serial Number", "", false))
            {
                if (frmKeyboard.ShowDialog() != DialogResult.OK)
                    return;
                try
                {
                    serialNumber = System.Convert.ToUInt32(frmKeyboard.Value);
                }
                catch (Exception)
                {
                    Messagebox.Messagebox.Show("Not a valid Serial Number", "Error", MessageBoxButtons.OK, true);
                    return;
                }
                frmKeyboard.Close();
            }
            _frmMain.PlayTapSound();
            using (frmKeyboardNumericInput frmKeyboard = new frmKeyboardNumericInput(_frmMain, "Hardware Version", "3.1", true))
            {
                if (frmKeyboard.ShowDialog() != DialogResult.OK)
                    return;
                try
                {
                    hwVersion = new Version(frmKeyboard.Value);
                }
                catch (Exception)
                {
                    Messagebox.Messagebox.Show("Hardware Version should be in 'x.y' format (1 decimal place)", "Bad Version Number", MessageBoxButtons.OK, true);
                    return;
                }
                frmKeyboard.Close();
            }
            // Set it on the Sensor....
            try
            {
                Ralnotec.Profiler.IHardwareInterface sensor = _frmMain.SensorInterface;
                sensor.SetSerialAndHardwareRevision(serialNumber, hwVersion.Major, hwVersion.Minor);
                txtModuleSerialNumber.Text = serialNumber.ToString();
                txtHardwareVersion.Text = hwVersion.ToString();
            }
            catch (Exception exSetSerialNumber)
            {
                _frmMain.PlayErrorSound();
                Messagebox.Messagebox.Show(exSetSerialNumber.Message, "Error Setting Serial Number", MessageBoxButtons.OK, true);
            }
        }

        private void btnTestMessage_Click(object sender, EventArgs e)
        {
            DialogResult result = Messagebox.Messagebox.Show("This is a test Yes No error message", "Message Test Caption", MessageBoxButtons.YesNo, true);
            if (result == DialogResult.Yes)
            {
                MessageBox.Show("Yes");
            }
            else
            {
                MessageBox.Show("No");
            }
        }

        private void btnTestOK_Click(object sender, EventArgs e)
        {
            Messagebox.Messagebox.Show("This is a test OK message", "Message Test Caption", MessageBoxButtons.OK);
        }

        private void btnLogMessage_Click(object sender, EventArgs e)
        {
            ErrorLogger.ErrorLogger.Instance.WriteLogEntry("A test Message");
            ErrorLogger.ErrorLogger.Instance.WriteLogEntry("A 2nd test Message");
        }

        private void btnLogException_Click(object sender, EventArgs e)
        {
            Exception ex = new ApplicationException("An application exception");
            ErrorLogger.ErrorLogger.Instance.WriteLogEntry(ex);
        }

        private void tabPageTest_GotFocus(object sender, EventArgs e)
        {
            // get key
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Drivers\Active");

            // Get sub keys
            string[] subKeys = key.GetSubKeyNames();
            List<string> driverNames = new List<string>();

            // Open subKeys and read
            for (int driver = 0; driver < subKeys.Length; driver++)
            {
                RegistryKey driverKey = key.OpenSubKey(subKeys[driver]);
                string driverName = driverKey.GetValue("Name") as string;

                if (driverName != null)
                    driverNames.Add(driverName);
            }

            // Sort
            driverNames.Sort();

            // Add to list box
            for (int driver = 0; driver < driverNames.Count; driver++)
            {
                lstPowerStates.Items.Add(driverNames[driver]);
            }
        }

        private void btnSetState_Click(object sender, EventArgs e)
        {
        }
    }
}
