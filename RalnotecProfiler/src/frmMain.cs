/*
 * Runs the home screen of the profiler. The constructor powers the sensor module on, creates the
 * secondary screens and loads machines, notes and users, then reads saved recordings on a
 * background worker while the screen shows. Three WinForms timers drive later work: a one-shot
 * firmware check one second after Load, a ten-minute battery and storage refresh while the form is
 * shown, and a delayed module power-off that any ModulePowerOn call within that second cancels.
 * The exit menu either saves machines and closes the form, or powers off the module and then the
 * device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.DatabaseHelpers;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.FileDialog;
using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.Messagebox;
using Ralnotec.Profiler.OnscreenKeyboard;
using Ralnotec.Profiler.Sound;


namespace Ralnotec.Profiler
{
	public partial class frmMain : Form, IShowForm
	{
        #region Public Members

        /// <summary>
        /// Set in the constructor; the machine, note and user loads and the background recording
        /// load all go through it.
        /// </summary>
        public IDatabaseInterface DatabaseInterface;
        /// <summary>
        /// Each child screen is built once in the constructor with this form passed in, and is
        /// shown later through its ShowForm method.
        /// </summary>
        public frmOptionsTab FrmOptionsTab;
        public frmMeasurementSetup FrmMeasurementSetup;
        public frmPositionSensorDialGauge FrmPositionSensor;
        public frmMeasuringText FrmMeasuringText;
        public frmMeasureBargraph FrmMeasuringBargraph;
        public frmMeasureReview FrmMeasureReview;
        public frmSaveMeasurement FrmSaveMeasurement;
        public frmMeasurementList FrmMeasurementTree;

	    public Recorder SensorRecorder;

        #endregion

        #region Private Members

// ReSharper disable InconsistentNaming

        [DllImport("coredll.dll")]
        static extern bool KernelIoControl(
            int IoControlCode, IntPtr InputBuffer, int InputBufferSize,
            byte[] OutputBuffer, int OutputBufferSize, ref int BytesReturned);

        /// <summary>
        /// Runs DatabaseLoaderDoWork off the UI path; DatabaseLoaderCompleted then handles its
        /// result.
        /// </summary>
        private BackgroundWorker _databaseLoaderBackgroundWorker;
        /// <summary>
        /// Re-armed by ShowForm and stopped by frmMain_LostFocus, so the labels refresh only while
        /// this form holds focus.
        /// </summary>
        private System.Windows.Forms.Timer _batteryLevelTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// One-shot: its handler disables it before doing anything else.
        /// </summary>
        private System.Windows.Forms.Timer _initialFirmwareCheckTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Holds a requested power-off for one second so that a ModulePowerOn in that window can
        /// cancel it.
        /// </summary>
        private System.Windows.Forms.Timer _modulePowerOffTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set to true when the recording load finishes, whether it succeeded or failed.
        /// </summary>
        public bool DatabaseHasBeenLoaded = false;
        private IHardwareInterface _hardwareInterface;
        /// <summary>
        /// Stays null until SensorInterface is read or set; the getter then falls back to the
        /// hardware interface.
        /// </summary>
        private IHardwareInterface _sensorInterface;

        #endregion

        #region Constructor

        public frmMain(IHardwareInterface hardwareInterface, IDatabaseInterface databaseInterface)
		{
            // Shows a wait cursor for the slow steps below; it is reset to the default just before
            // ShowForm.
            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();
            Refresh();

            // Must run before any step that touches controls, such as ShowForm's label updates.
            InitializeComponent();

            // Assigned before ModulePowerOn, which reaches the hardware through HardwareInterface;
            // if the order were reversed, the call would fail on a null interface and only show an
            // error box.
            _hardwareInterface = hardwareInterface;

            ModulePowerOn();
		    DatabaseInterface = databaseInterface;
		    LoadConfigSettings();

		    // The result is not kept here; the call creates the settings folder and DeviceInfo.dat
		    // when they are missing or unreadable.
		    GetDeviceInfo();

            clsFullScreenEngine fse = new clsFullScreenEngine();
            fse.SetFullScreen(true);

            FrmOptionsTab = new frmOptionsTab(this);
            FrmMeasurementSetup = new frmMeasurementSetup(this);
            FrmPositionSensor = new frmPositionSensorDialGauge(this);
            FrmMeasuringText = new frmMeasuringText(this);
            FrmMeasuringBargraph = new frmMeasureBargraph(this);
            FrmMeasureReview = new frmMeasureReview(this);
            FrmSaveMeasurement = new frmSaveMeasurement(this);
            FrmMeasurementTree = new frmMeasurementList(this);

            // These three loads run synchronously, so they are done before the form is shown; only
            // the recordings load later.
            DatabaseInterface.LoadMachines();
            DatabaseInterface.LoadNotes();
            DatabaseInterface.LoadDeviceUsers();

            // Recordings saved in earlier runs are read in the background, so that the home screen
            // shows at once.
            _databaseLoaderBackgroundWorker = new BackgroundWorker();
            _databaseLoaderBackgroundWorker.DoWork += DatabaseLoaderDoWork;
            _databaseLoaderBackgroundWorker.RunWorkerCompleted += DatabaseLoaderCompleted;
            _databaseLoaderBackgroundWorker.RunWorkerAsync();

            Cursor.Current = Cursors.Default;
            Cursor.Show();
            ShowForm();           
		}

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The check waits one second after Load, and InitialFirmwareCheckTimerExpired switches
            // the timer off so it fires once.
            _initialFirmwareCheckTimer.Tick += InitialFirmwareCheckTimerExpired;
            _initialFirmwareCheckTimer.Interval = 1000;
            _initialFirmwareCheckTimer.Enabled = true;
        }

        private void DatabaseLoaderDoWork(object sender, DoWorkEventArgs e)
        {
            // The result is read back as a list of error texts, one for each recording that could
            // not be loaded.
            e.Result = new DatabaseHelper().LoadRecordings(DatabaseInterface);
        }

        /// <summary>
        /// Each file that failed to load is logged; the list is refreshed if it is already shown.
        /// </summary>
        private void DatabaseLoaderCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Set before the error check, so a failed load still counts as finished.
            DatabaseHasBeenLoaded = true;
            if (e.Error != null)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Loading recordings failed", e.Error);
                return;
            }
            // For example, two unreadable recording files give two log entries; an empty list logs
            // nothing.
            foreach (string error in (List<string>)e.Result)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry(error);
            }
            // A list that is not visible is not refreshed here.
            if (FrmMeasurementTree.Visible)
            {
                FrmMeasurementTree.RefreshList();
            }
        }

        #endregion

        #region Other Events

        public IHardwareInterface HardwareInterface
        {
            get
            {
                return _hardwareInterface;
            }
        }

        /// <summary>
        /// Lets callers point sensor work at another interface. Setting it to null makes the next
        /// read return HardwareInterface again.
        /// </summary>
        public IHardwareInterface SensorInterface
        {
            get
            {
                if (_sensorInterface == null)
                {
                    _sensorInterface = HardwareInterface;
                }

                return _sensorInterface;
            }
            set
            {
                _sensorInterface = value;
            }
        }

        private void LoadConfigSettings()
        {
        }

        /// <summary>
        /// Every one of the four sound methods is gated by the same BeepOnEachScreenTap setting,
        /// the error sound included.
        /// </summary>
        public void PlayTapSound()
        {
            if (ConfigurationSettings.BeepOnEachScreenTap)
            {
                Sound.Sound.PlayTapSound();
            }
        }

        public void PlayBackSound()
        {
            if (ConfigurationSettings.BeepOnEachScreenTap)
            {
                Sound.Sound.PlayBackSound();
            }
        }

        public void PlayOKSound()
        {
            if (ConfigurationSettings.BeepOnEachScreenTap)
            {
                Sound.Sound.PlayOKSound();
            }
        }

        public void PlayErrorSound()
        {
            if (ConfigurationSettings.BeepOnEachScreenTap)
            {
                Sound.Sound.PlayErrorSound();
            }
        }

        #endregion

        #region Form Image Events

        /// <summary>
        /// Each tile click shows its target screen, closes the exit menu and hides this form; the
        /// menu is closed first so it is not still open when ShowForm brings this form back.
        /// </summary>
        private void imgSetup_Click(object sender, EventArgs e)
		{
            PlayTapSound();
            FrmOptionsTab.ShowForm();
            pnlExitMenu.Visible = false;
            Hide();
		}

        private void imgMeasure_Click(object sender, EventArgs e)
		{
            PlayTapSound();
            FrmMeasurementSetup.ShowForm();
            pnlExitMenu.Visible = false;
            Hide();            
		}

        private void imgFiles_Click(object sender, EventArgs e)
		{
            PlayTapSound();
            FrmMeasurementTree.ShowForm();
            pnlExitMenu.Visible = false;
            Hide();
		}

        /// <summary>
        /// Powers the module off at once rather than through the one-second timer, because the form
        /// is going away, and then leaves full-screen mode.
        /// </summary>
        private void frmMain_Closing(object sender, CancelEventArgs e)
        {
            _hardwareInterface.ModulePowerOff();

            clsFullScreenEngine fse = new clsFullScreenEngine();
            fse.SetFullScreen(false);
        }

        /// <summary>
        /// Machines are saved before Close. If saving throws, Close is skipped and the user
        /// chooses: Yes closes without saving, No leaves the form open.
        /// </summary>
        private void ExitApplication()
        {
            try
            {
                DatabaseInterface.SaveMachines();
                Close();
            }
            catch (Exception excp)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry(excp);
                if (Messagebox.Messagebox.Show("Unable to save database: " + excp.Message + "\nDo you still want to exit?", "Database Error", MessageBoxButtons.YesNo, true) == DialogResult.Yes)
                {
                    Close();                    
                }
            }
        }

        #endregion

        #region ShowForm implementation

        public void ShowForm()
        {
            Show();
            BringToFront();

            // The labels are refreshed at once, so they are current without waiting ten minutes
            // for the timer.
            UpdateBatteryAndStorageLevels();

            // The Tick handler is detached first, so repeated ShowForm calls leave only one attached.
            _batteryLevelTimer.Tick -= BatteryLevelTimerExpired;
            _batteryLevelTimer.Tick += BatteryLevelTimerExpired;
            _batteryLevelTimer.Interval = 600000; // 10 minutes
            _batteryLevelTimer.Enabled = true;            
        }

        /// <summary>
        /// When the battery level is unknown, the method returns before touching either label, so
        /// the storage label also keeps its old text. Battery Alarm gives bold red, Warning bold
        /// orange, and anything else regular green.
        /// </summary>
        private void UpdateBatteryAndStorageLevels()
        {
            int? batteryLevelPercent = BatteryLevelHelper.BatteryLevelPercent;
            if (!batteryLevelPercent.HasValue)
            {
                return;
            }

            lblBatteryPercent.Text = batteryLevelPercent + "%";
            if (BatteryLevelHelper.BatteryState == BatteryLevelHelper.BatteryStatus.Alarm)
            {
                lblBatteryPercent.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblBatteryPercent.ForeColor = Color.Red;
            } 
            else if (BatteryLevelHelper.BatteryState == BatteryLevelHelper.BatteryStatus.Warning)
            {
                lblBatteryPercent.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblBatteryPercent.ForeColor = Color.Orange;
            } else {
                lblBatteryPercent.Font = new Font("Tahoma", 10, FontStyle.Regular);
                lblBatteryPercent.ForeColor = Color.Green;
            }

            int? storageCardSpacePercent = StorageCardHelper.AvailableStorageCardSpacePercent;
            // A missing value shows "??", for example, while a value of 42 shows "42%".
            lblStoragePercent.Text = storageCardSpacePercent.HasValue ? storageCardSpacePercent + "%" : "??";
            switch (StorageCardHelper.CurrentStorageStatus)
            {
                case StorageCardHelper.StorageStatus.OK:
                    lblStoragePercent.Font = new Font("Tahoma", 10, FontStyle.Regular);
                    lblStoragePercent.ForeColor = Color.Green;
                    break;
                case StorageCardHelper.StorageStatus.Warning:
                    lblStoragePercent.Font = new Font("Tahoma", 10, FontStyle.Bold);
                    lblStoragePercent.ForeColor = Color.Orange;
                    break;
                case StorageCardHelper.StorageStatus.Alarm:
                    lblStoragePercent.Font = new Font("Tahoma", 10, FontStyle.Bold);
                    lblStoragePercent.ForeColor = Color.Red;
                    break;
                // An unknown storage state is styled like Alarm; a state outside the four listed
                // cases throws.
                case StorageCardHelper.StorageStatus.Unknown:
                    lblStoragePercent.Font = new Font("Tahoma", 10, FontStyle.Bold);
                    lblStoragePercent.ForeColor = Color.Red;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }                
        }

        #endregion
 

        /// <summary>
        /// Stops the periodic refresh while another screen has focus; ShowForm restarts it.
        /// </summary>
        private void frmMain_LostFocus(object sender, EventArgs e)
        {
            if (_batteryLevelTimer != null)
            {
                _batteryLevelTimer.Enabled = false;
            }
        }

        private void BatteryLevelTimerExpired(object myObject, EventArgs myEventArgs)
        {
            UpdateBatteryAndStorageLevels();
        }

        /// <summary>
        /// Switching the power-off timer off here cancels any power-off requested less than a
        /// second ago, so the module stays on.
        /// </summary>
        public void ModulePowerOn()
        {
            try
            {
                // Is the Module Power Off timer already running? - if so cancel it now.
                _modulePowerOffTimer.Enabled = false;

                HardwareInterface.ModulePowerOn();                
            }
            catch (Exception excp)
            {
                // Failures are logged and shown, not rethrown, so the constructor continues even
                // if the module does not power on.
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Error powering on sensor hardware:\r\n", excp);
                Messagebox.Messagebox.Show("Error powering on sensor hardware:\r\n" + excp.Message, "Error", MessageBoxButtons.OK, true);
            }
        }

        /// <summary>
        /// Does not power off at once; it arms a one-second timer. The handler is detached and then
        /// attached again so that repeated calls leave only one handler on the timer.
        /// </summary>
        public void ModulePowerOff()
        {
            try
            {
                // Add timer to cancel power off across menus
                _modulePowerOffTimer.Tick -= ModulePowerOffTimerExpired;
                _modulePowerOffTimer.Tick += ModulePowerOffTimerExpired;
                _modulePowerOffTimer.Interval = 1000; // 1 second
                _modulePowerOffTimer.Enabled = true;
            }
            catch (Exception excp)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Error powering off sensor hardware:\r\n", excp);
                Messagebox.Messagebox.Show("Error powering off sensor hardware:\r\n" + excp.Message, "Error", MessageBoxButtons.OK, true);
            }
        }

        /// <summary>
        /// Disables the timer first so the power-off happens once per request.
        /// </summary>
        private void ModulePowerOffTimerExpired(object myObject, EventArgs myEventArgs)
        {
            _modulePowerOffTimer.Enabled = false;
            HardwareInterface.ModulePowerOff();        
        }    

        /// <summary>
        /// Runs once. It power-cycles the module, then compares the sensor's firmware version with
        /// the latest version the interface reports. An update runs only when the current version
        /// is lower and the interface supports updates; for example, 1.2 against 1.3 gives
        /// CompareTo below zero and starts an update, while equal versions do nothing.
        /// </summary>
        private void InitialFirmwareCheckTimerExpired(object myObject, EventArgs myEventArgs)
        {
            _initialFirmwareCheckTimer.Enabled = false;

            try
            {

                // Switches off directly and then calls ModulePowerOn, which also cancels any
                // pending timed power-off.
                HardwareInterface.ModulePowerOff();
                    ModulePowerOn();

                    Version currentFirmwareVersion = HardwareInterface.FirmwareVersion;
                    Version latestFirmwareVersion = HardwareInterface.LatestFirmwareVersion;
                    if (currentFirmwareVersion.CompareTo(latestFirmwareVersion) < 0 && HardwareInterface.SupportsFirmwareUpdate)
                    {
                        Messagebox.Messagebox.Show("Your MMS7000 Sensor Firmware will now be updated to v" + latestFirmwareVersion, "Firmware Update Required", MessageBoxButtons.OK);

                        try
                        {                            
                            Cursor.Current = Cursors.WaitCursor;
                            Cursor.Show();
                            Refresh();

                            // DoFirmwareUpdate catches and reports its own failures; the finally
                            // block here makes sure the wait cursor is cleared in every case.
                            DoFirmwareUpdate();
                        }
                        catch (Exception excp)
                        {
                            Cursor.Current = Cursors.Default;
                            Cursor.Show();
                            ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Sensor Firmware Update Failed", excp);
                            Messagebox.Messagebox.Show("Sensor Firmware Update Failed", "Error", MessageBoxButtons.OK, true);
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                            Cursor.Show();
                        }
                    }               
            }
            catch (NoResponseDataReceivedException excp)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Firmware Version Check exception", excp);
                PlayErrorSound();
                Application.DoEvents();
                if (Messagebox.Messagebox.Show("The firmware on your MMS7000 appears to be corrupted and so needs to be repaired - Proceed?", "Corrupted Firmware Found", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    DoEmergencyFirmwareRepair();
                }
                PlayOKSound();
            }
            catch (Exception excp)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Firmware Version Check exception", excp);
                // Any other failure in the check is logged and reported; nothing is thrown from
                // this timer handler.
                Messagebox.Messagebox.Show("Firmware Version Check Failed:\r\n" + excp.Message, "Error", MessageBoxButtons.OK, true);
            }
        }

        /// <summary>
        /// The image file is located first, so a missing file throws before BootloaderModeOnly is
        /// set. The progress dialog is modal and carries out the flashing.
        /// </summary>
        private void DoEmergencyFirmwareRepair()
        {
            try
            {
                FileInfo imageFile = GetLatestFirmwareImageFile();

                HardwareInterface.BootloaderModeOnly = true;

                frmFirmwareUpdateProgress frmProgress = new frmFirmwareUpdateProgress(this, imageFile);

                frmProgress.ShowDialog();
            }
            catch (Exception excp)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Emergency Firmware Update exception", excp);
                PlayErrorSound();
                Messagebox.Messagebox.Show("Unable to repair Firmware - Contact Technical Support:\r\n" + excp.Message, "Repair Failed", MessageBoxButtons.OK, true);
            }
        }

        /// <summary>
        /// Same as the repair, but it leaves BootloaderModeOnly unchanged; errors are logged,
        /// sounded and shown, not rethrown.
        /// </summary>
        private void DoFirmwareUpdate()
        {
            try
            {
                FileInfo imageFile = GetLatestFirmwareImageFile();
                
                frmFirmwareUpdateProgress frmProgress = new frmFirmwareUpdateProgress(this, imageFile);

                frmProgress.ShowDialog();
            }
            catch (Exception excp)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("DoFirmwareUpdate", excp);
                PlayErrorSound();
                Messagebox.Messagebox.Show("Unable to update Firmware - Contact Technical Support:\r\n" + excp.Message, "Update Failed", MessageBoxButtons.OK, true);
            }
        }

        /// <summary>
        /// Resolves the image name from the hardware interface against the folder holding the
        /// running assembly, and throws ApplicationException when the file is missing; both
        /// firmware callers catch it.
        /// </summary>
        private FileInfo GetLatestFirmwareImageFile()
        {
            string imageFilename = _hardwareInterface.LatestImageFilename;

            // CodeBase is a URI, so it is turned into a local path before the directory name is
            // taken.
            string appFolder = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            imageFilename = Path.Combine(appFolder, imageFilename);

            FileInfo imageFile = new FileInfo(imageFilename);
            if (!imageFile.Exists)
            {
                throw new ApplicationException("Firmware file '" + imageFilename + "' does not exist.");
            }

            return imageFile;
        }

        /// <summary>
        /// Toggles the exit menu. Focus goes to the panel when it opens, so its LostFocus handler
        /// hides it when focus moves away; when it closes, focus goes back to the close icon.
        /// </summary>
        private void imgClose_Click(object sender, EventArgs e)
        {
            PlayTapSound();

            if (!pnlExitMenu.Visible)
            {
                pnlExitMenu.Visible = true;
                pnlExitMenu.Focus();
            }
            else
            {
                pnlExitMenu.Visible = false;
                imgClose.Focus();
            }

        }

        private void pnlExitMenu_LostFocus(object sender, EventArgs e)
        {
            pnlExitMenu.Visible = false;
        }

        /// <summary>
        /// ModulePowerOff only arms the one-second timer; ExitApplication then saves and closes,
        /// and Closing also powers the module off directly. If the user declines to exit after a
        /// save error, the timer still switches the module off a second later.
        /// </summary>
        private void pcbExit_Click(object sender, EventArgs e)
        {
            PlayTapSound();
            ModulePowerOff();

            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();
            Refresh();

            ExitApplication();
        }

        /// <summary>
        /// The module is powered off directly, not on the one-second timer, so it is off before the
        /// handheld itself powers off.
        /// </summary>
        private void pcbShutdown_Click(object sender, EventArgs e)
        {
            try
            {
                PlayTapSound();               
                // The module is powered off directly, not on the one-second timer, so it is off
                // before the handheld itself powers off.
                _hardwareInterface.ModulePowerOff();
                clsActualHardware.HandheldPowerOff(0);
            }
            catch (Exception excp)
            {
                string errorText = excp.Message;
                // Uses the standard MessageBox rather than the Messagebox helper used elsewhere in
                // this form.
                MessageBox.Show(errorText, "Power Off Failed");
            }
        }

        private static int FILE_DEVICE_HAL = 0x00000101;
        private static int FILE_ANY_ACCESS = 0;
        private static int METHOD_BUFFERED = 0;
        /// <summary>
        /// Built from the named parts: 0x101 shifted left 16 gives 0x01010000, access 0 adds
        /// nothing, and 21 shifted left 2 gives 0x54, so the code is 0x01010054.
        /// </summary>
        private static int IOCTL_HAL_GET_DEVICEID = ((FILE_DEVICE_HAL) << 16) | ((FILE_ANY_ACCESS) << 14) | ((21) << 2) | METHOD_BUFFERED;

        /// <summary>
        /// Returns null when the kernel call fails. On success it reads three Int32 values from the
        /// buffer: the one at byte 4 is used as an offset, and those at bytes 12 and 16 give the
        /// start and length of a byte run.
        /// </summary>
        public static string GetDeviceID()
        {
            byte[] OutputBuffer = new byte[256];
            int BytesReturned;
            int OutputBufferSize = OutputBuffer.Length;
            BytesReturned = 0;
            bool RetVal = KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, OutputBuffer, OutputBufferSize, ref BytesReturned);
            if (RetVal)
            {
                int cBytes = BitConverter.ToInt32(OutputBuffer, 4);
                int dwPresetIDOffset = BitConverter.ToInt32(OutputBuffer, 12);
                int dwPresetIDBytes = BitConverter.ToInt32(OutputBuffer, 16);
                StringBuilder sb = new StringBuilder();

                // With an offset of 20, for example, this writes the Int32 at bytes 20-23 as 8 hex
                // digits and the Int16 values at 24, 26 and 28 as 4 digits each, joined by dashes.
                sb.Append(string.Format("{0:X8}-{1:X4}-{2:X4}-{3:X4}-", BitConverter.ToInt32(OutputBuffer, cBytes), BitConverter.ToInt16(OutputBuffer, cBytes + 4), BitConverter.ToInt16(OutputBuffer, cBytes + 6), BitConverter.ToInt16(OutputBuffer, cBytes + 8)));

                // Each byte of the run at the second offset is then appended as two hex digits
                // with no separator.
                for (int i = dwPresetIDOffset; i < dwPresetIDOffset + dwPresetIDBytes; i++)
                {
                    sb.Append(string.Format("{0:X2}", OutputBuffer[i]));
                }
                return sb.ToString();
            }
            return null;
        }

        /// <summary>
        /// Reads the cached device information as XML from DeviceInfo.dat under Storage
        /// Card\Ralnotec\Settings and creates the folder if needed. A missing, empty or unreadable
        /// file is replaced with a new record that holds the current device ID.
        /// </summary>
        public static DeviceInfo GetDeviceInfo()
        {
            DeviceInfo deviceInfo = null;

           string storageCardPath = @"Storage Card";
            string settingsFolderPath = Path.Combine(Path.Combine(storageCardPath, "Ralnotec"), "Settings");
            DirectoryInfo settingsFolder = new DirectoryInfo(settingsFolderPath);
            if (!settingsFolder.Exists)
            {
                settingsFolder.Create();
            }
            string filename = Path.Combine(settingsFolderPath, "DeviceInfo.dat");

            FileInfo settingsFile = new FileInfo(filename);

            XmlSerializer mySerializer = new XmlSerializer(typeof(DeviceInfo));

            // A zero-length file is not deserialized, so it takes the rebuild path below.
            if (settingsFile.Exists && settingsFile.Length > 0)
            {
                FileStream myFileStream = null;
                try
                {
                    // To read the file, create a FileStream.
                    myFileStream = new FileStream(settingsFile.FullName, FileMode.Open);
                    deviceInfo = (DeviceInfo)mySerializer.Deserialize(myFileStream);
                }
                catch (Exception)
                {
                    // Any read or parse error is swallowed, and a fresh record is written in its
                    // place.
                    deviceInfo = null;
                }
                finally
                {
                    if (myFileStream != null)
                    {
                        myFileStream.Close();
                    }
                }
            }

            if (deviceInfo == null)
            {
                deviceInfo = new DeviceInfo();

                // This can be null when the kernel call fails; the record is written either way.
                deviceInfo.DeviceID = GetDeviceID();

                if (settingsFile.Exists)
                {
                    // Deleted first; the StreamWriter below also overwrites, since its append flag
                    // is false.
                    settingsFile.Delete();
                }

                // To write to a file, create a StreamWriter.
                StreamWriter myWriter = new StreamWriter(settingsFile.FullName, false);

                // Serialize using the StreamWriter.
                mySerializer.Serialize(myWriter, deviceInfo);

                myWriter.Close();
            }

            return deviceInfo;
        }

        #region Scanner Hardware
        #endregion

        // ReSharper restore InconsistentNaming
    }
}
