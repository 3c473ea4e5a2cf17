/*
 * Turns the user's recording choices into values read by the caller: the machine type comes from
 * two radio buttons, and the stop mode and stop amount come from two more radio buttons plus a
 * button whose text holds the number. The Next handler checks those entries, then sets the main
 * form's sensor interface, either to a file reader chosen in a dialog or to the hardware
 * interface, before moving on to the position sensor form. The label beside the amount is updated
 * on showing and on each type change, so it reads "Bars", "mm" or "In". Every sound, sensor and
 * form switch goes through the frmMain passed to the constructor.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.Messagebox;
using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
	// 'RecordingType' = Continuous or Bars Segments 
	public partial class frmMeasurementSetup : Form, IShowForm
	{
		public eRecordingType RecordingType
		{
			get
			{
				
			if (rdoBarsSegments.Checked)
			{
				return eRecordingType.Bars;
			}
			else if (rdoContinuous.Checked)
			{
				return eRecordingType.Continuous;
			}
			else
			{
				// Only reached if neither type button is checked, so every property below that
				// reads RecordingType can throw this too.
				throw new Exception("Cannot determine selected Recording Type");
			}
			}
		}


		// If selecting 'Measuring exactly one revolution' checkbox
		public bool MeasuringExactlyOneRevolution
		{
			get { return this.chkMeasuringOneRevolution.Checked; }
		}

		public int? AutostopBarCount
		{
			get
			{
				if (RecordingType == eRecordingType.Bars)
				{
					// No stop-mode check is made here; in manual stop the text has been reset to
					// "0", so Bars then yields 0.
					return Convert.ToInt32(this.btnAutostopAfter.Text);
				}
				else
				{
					return null;
				}
			}
		}

		public double? AutostopCircumferenceInMillimetres
		{
			get
			{
				// Null for Bars or for manual stop, so the caller can tell "no distance stop"
				// apart from a distance.
				if (RecordingType == eRecordingType.Continuous && (this.rdoManualStop.Checked==false))
				{
					double val = 0;
					try
					{
						val = Convert.ToDouble(this.btnAutostopAfter.Text);
					}
					catch (Exception)
					{
						throw new Exception("Invalid value entered for 'Stop After' distance");
					}
					if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Imperial)
					{
						// Inches to millimetres: 10 entered becomes 10 / 0.0393701 ≈ 254.0 mm.
						val = val/0.0393701;
					}
					return val;
				}
				else
				{
					return null;
				}
			}
		}

		readonly frmMain _frmMain;

		public frmMeasurementSetup(frmMain FrmMain)
		{
			InitializeComponent();
			_frmMain = FrmMain;
		}

		// Back [<-]
		private void imgBack_Click(object sender, EventArgs e)
		{
			// Going back powers the module off before the main form is shown again.
			_frmMain.PlayBackSound();
			_frmMain.ModulePowerOff();
			_frmMain.ShowForm();
			this.Hide();
		}

		// 'RecordingType' option 'Bars/Segments'
		private void rdoBarsSegments_CheckedChanged(object sender, EventArgs e)
		{
			SetRecordingTypeState();
		}

		// 'RecordingType' option 'Continuous'
		private void rdoContinuous_CheckedChanged(object sender, EventArgs e)
		{
			SetRecordingTypeState();
		}

		// Updates 'RecordingType' option state
		private void SetRecordingTypeState()
		{
			ResetFields();
		}

		// ResetField()
		private void ResetFields()
		{
			if (ConfigurationSettings.RecordingInputSource == ConfigurationSettings.eRecordingInputSource.File)
			{
				this.lblRecordingInputSource.Visible = true;
			}
			else
			{
				this.lblRecordingInputSource.Visible = false;
			}
			// The unit label follows the type: a bar count for Bars, otherwise a length in the
			// configured unit.
			if (RecordingType == eRecordingType.Bars)
			{
				this.lblDistance.Text = "Bars";
			}
			else
			{
				if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
				{
					this.lblDistance.Text = "mm";
				}
				else
				{
					this.lblDistance.Text = "In";
				}
			}
		}

		// 'Stop Mode' options - manual stop
		private void rdoManualStop_CheckedChanged(object sender, EventArgs e)
		{
			SetStopModeFieldState();
		}
		
		// 'Stop Mode' options - auto Stop after
		private void rdoStopAfter_CheckedChanged(object sender, EventArgs e)
		{
			SetStopModeFieldState();
		}

		// If 'manual stop' option checked set amount to 0
		private void SetStopModeFieldState()
		{
			// Switching to manual clears the amount, so a stale value can't pass validation later.
			if (this.rdoManualStop.Checked == true)
			{
				this.btnAutostopAfter.Text = "0";
			}
		}

		// Validate User Entries in Fields on Next button
		private void imgNext_Click(object sender, EventArgs e)
		{
			string errorMsg = "";

			if (this.rdoContinuous.Checked == true && this.rdoAutoStop.Checked == true)
			{
				try
				{
					if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
					{
						// Metric distances must be whole numbers: "12.5" throws here and gives the
						// "valid distance" message, while imperial accepts decimals.
						if (Convert.ToInt32(this.btnAutostopAfter.Text) == 0)
						{
							errorMsg = "Enter the Auto Stop distance";
						}
					}
					else // else Imperial
					{
						if (Convert.ToDouble(this.btnAutostopAfter.Text) == 0)
						{
							errorMsg = "Enter the Auto Stop distance";
						}
					}
				}
				catch (Exception)
				{
					errorMsg = "Enter a valid Auto Stop distance";
				}
			}
			else if(this.rdoBarsSegments.Checked == true && this.rdoAutoStop.Checked == true)
			{
				int barCount;
				// Text that doesn't parse and a count of 0 both give the same message.
				if (!int.TryParse(this.btnAutostopAfter.Text, out barCount) || barCount == 0)
				{
					errorMsg = "Enter the number of Bars to stop after";
				}
			}

			if (ConfigurationSettings.RecordingInputSource == ConfigurationSettings.eRecordingInputSource.File)
			{
				_frmMain.PlayTapSound();
				// A recording file is asked for only once the entries are valid, so their error is kept.
				if (errorMsg == "")
				{
					errorMsg = OpenRecordingFile();
				}
			}
			else
			{
				try
				{
					// Any exception from this assignment is logged and shown instead of moving on.
					_frmMain.SensorInterface = _frmMain.HardwareInterface;
				}
				catch (Exception exc)
				{
					ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Could not initialise sensor: ", exc);
					errorMsg = "Could not initialise sensor: " + exc.Message;
				}
			}


			// An empty string is the only success signal from every check above and from
			// OpenRecordingFile.
			if (errorMsg == "")
			{
				_frmMain.PlayOKSound();
				_frmMain.FrmPositionSensor.ShowForm();
				this.Hide();
			}
			else
			{
				_frmMain.PlayErrorSound();
                Messagebox.Messagebox.Show(errorMsg, "Error", MessageBoxButtons.OK, true);
			}
		}

		// Open File dialog method
		private string OpenRecordingFile()
		{
			string errorMsg = "";
            FileDialog.OpenFileDialog dlg = new FileDialog.OpenFileDialog();
            dlg.Filter = "*" + DeviceRecordingSerializer.FileExtension;
            // The data folder is the relative path the datastore itself uses, so the dialog looks in
            // the same folder on every system (a "\\" prefix names no folder on Linux).
            dlg.CurrentDirectory = SeperateFileDatastore.RootDataFolder;
            // Returns an empty string once a file reader has been built and set as the sensor
            // interface; any other path returns the reason as text.
            if (dlg.ShowDialog() == DialogResult.OK)
			{
				string file = dlg.SelectedFile;
				FileInfo fileInfo = new FileInfo(file);
				if (!fileInfo.Exists)
				{
					errorMsg = "Recording File '" + file + "' does not exist.";
				}
				else
				{
					try
					{
						// Building the reader can throw, and that failure is logged and returned
						// as a message.
						clsFileReaderHardware fileInterface = new clsFileReaderHardware(fileInfo, ConfigurationSettings.DelayBetweenFileSamplesMsec, ConfigurationSettings.SensorWheelDiameter, ConfigurationSettings.SensorNumberOfSlots);
						_frmMain.SensorInterface = fileInterface;
					}
					catch (Exception exc)
					{
						errorMsg = "Could not open Recording file: " + exc.Message;
						ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errorMsg, exc);
					}
				}
			}
			else
			{
				errorMsg = "No Recording File selected";
			}
			// Disposed on every path once the dialog closes, since the chosen file name is already
			// read.
			dlg.Dispose();
			return errorMsg;
		}

		// Show Form()
		public void ShowForm()
		{
			this.Show();
			this.BringToFront();
			ResetFields();
		}

		public new void Reset()
		{
			SetRecordingTypeState();
			if (ConfigurationSettings.RecordingInputSource == ConfigurationSettings.eRecordingInputSource.File)
			{
				this.lblRecordingInputSource.Visible = true;
			}
			else
			{
				this.lblRecordingInputSource.Visible = false;
			}
		}

		private void btnAutoStopAfter_Click(object sender, EventArgs e)
		{
			_frmMain.PlayTapSound();
			// Tapping the amount selects Auto Stop, so an entered value is never left with manual
			// stop checked.
			rdoAutoStop.Checked = true;
			string prompt = "";
			bool isFloatType = false;
			if (RecordingType == eRecordingType.Bars)
			{
				prompt = "Autostop Bar Count";
			}
			else
			{
				if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
				{
					prompt = "Autostop Distance in Millimeters";
				}
				else
				{
					prompt = "Autostop Distance in Inches";
					// Decimal input is allowed only for inches; bar counts and millimetres are
					// whole numbers.
					isFloatType = true;
				}
			}
			frmKeyboardNumericInput frm = new frmKeyboardNumericInput(this._frmMain,prompt, this.btnAutostopAfter.Text, isFloatType);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				// A cancelled dialog leaves the previous amount unchanged.
				this.btnAutostopAfter.Text = frm.Value;
			}
			frm.Dispose();
		}
	}
}
