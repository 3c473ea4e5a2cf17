/*
 * Lets the operator tag a DeviceRecording with a user, folder, machine and note, then stores it
 * through the main form's DatabaseInterface. ShowRecording must run before saving, because it sets
 * the recording, reloads machines, notes and users, and resets the fields. The combos cascade:
 * picking a folder loads its machines, picking a machine loads the note list, and picking a note
 * copies it into the read-only notes box. The keyboard button edits whichever of folder, machine
 * or notes has focus. _prevRecording survives between saves, so a later recording with the same
 * folder and machine can be grouped with it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ralnotec.Profiler.DAL;

using OpenNETCF.Windows.Forms;

#endregion

namespace Ralnotec.Profiler
{
    public partial class frmSaveMeasurement : Form
    {
        /// <summary>
        /// Provides the sounds, the review form and the DatabaseInterface, and most handlers
        /// dereference it, so the constructor argument must not be null.
        /// </summary>
        private frmMain _frmMain = null;
        Form _originatingForm = null;
        /// <summary>
        /// Set by ShowRecording; imgOK_Click writes the chosen values into it, so ShowRecording
        /// must have run before Save is tapped.
        /// </summary>
        DeviceRecording _deviceRecording = null;
        /// <summary>
        /// True only when the current machine name was typed on the keyboard; a save then also
        /// stores a DeviceMachine for that folder and machine.
        /// </summary>
        bool newMachineCreated;
        /// <summary>
        /// The last recording saved from this form, kept across ShowRecording calls so the next
        /// save can offer to join its group.
        /// </summary>
        DeviceRecording _prevRecording = null;


        #region Construction

        public frmSaveMeasurement(frmMain FrmMain)
        {
            this.InitializeComponent();

            this._frmMain = FrmMain;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Returns to the review form without saving anything.
        /// </summary>
        private void imgBack_Click(object sender, EventArgs e)
        {
            _frmMain.PlayBackSound();

            _frmMain.FrmMeasureReview.Show();
            Hide();
        }

        /// <summary>
        /// Validates the fields, optionally groups this recording with the previous save, writes
        /// the selected values into the recording, stores it, and then hands it back to the review
        /// form.
        /// </summary>
        private void imgOK_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();

            List<string> validationErrors = this.GetValidationErrors();

            // Any validation failure stops the save, and all the messages are shown together, one
            // per line.
            if (validationErrors.Any())
            {
                string strMessage = "";
                foreach (string strError in validationErrors)
                {
                    strMessage += strError + "\r\n";
                }

                Messagebox.Messagebox.Show(strMessage, "Error", MessageBoxButtons.OK, true);

                return;
            }

            // Grouping is offered only when the previous save used the same folder and machine
            // names. For example, previous A/M and current A/M prompts the user; previous A/M and
            // current A/N does not, and the group ID is cleared.
            bool group = false;
            if (_prevRecording != null && _prevRecording.FolderName == cboFolder.SelectedItem.ToString() && _prevRecording.MachineName == cboMachine.SelectedItem.ToString())
            {
                if (Messagebox.Messagebox.Show("Do you want to group this Recording with the previous one?", "Subsequent Recording", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    group = true;
                }

            }

            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();

            // DoEvents lets the wait cursor appear before the database calls hold up the UI
            // thread.
            Application.DoEvents();

            try
            {
                _deviceRecording.RecordingNotes = txtNotes.Text;
                _deviceRecording.UserCreatedBy = cboUser.SelectedItem.ToString();
                _deviceRecording.FolderName = cboFolder.SelectedItem.ToString();
                _deviceRecording.MachineName = cboMachine.SelectedItem.ToString();
                _deviceRecording.RecordingDatetimeLastSaved = DateTime.Now;
                if (group)
                {
                    // The previous recording gets a group ID the first time it is grouped and is
                    // stored again so both rows carry that ID; later grouped saves reuse the same
                    // ID.
                    if (_prevRecording.RecordingGroupID == Guid.Empty)
                    {
                        _prevRecording.RecordingGroupID = Guid.NewGuid();
                        _frmMain.DatabaseInterface.AddRecording(_prevRecording, true);
                    }
                    _deviceRecording.RecordingGroupID = _prevRecording.RecordingGroupID;
                }
                else
                {
                    // Guid.Empty marks the recording as ungrouped, the same value tested above.
                    _deviceRecording.RecordingGroupID = Guid.Empty;
                }

                _frmMain.DatabaseInterface.AddRecording(_deviceRecording, true);

                // This recording becomes the grouping candidate for the next save.
                _prevRecording = _deviceRecording;

                // A typed machine name is also stored as a DeviceMachine under the chosen folder,
                // after the recording itself.
                if (newMachineCreated)
                {
                    DeviceMachine machine = new DeviceMachine();
                    machine.FolderName = cboFolder.SelectedItem.ToString();
                    machine.MachineName = cboMachine.SelectedItem.ToString();

                    _frmMain.DatabaseInterface.AddMachine(machine);
                }

            }
            finally
            {
                // The OK sound and the cursor reset run even if a save throws; the exception still
                // propagates, and the review form is then not shown.
                _frmMain.PlayOKSound();
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }

            _frmMain.FrmMeasureReview.ShowRecording(_deviceRecording, null);
        }

        /// <summary>
        /// Folder and machine must be selected and non-blank after trimming, while the user only
        /// needs a selection. An empty list means all three checks passed.
        /// </summary>
        private List<string> GetValidationErrors()
        {
            List<string> errorInformation = new List<string>();

            if (cboUser.SelectedItem == null)
            {
                errorInformation.Add("Please select a User");
            }
            if (cboFolder.SelectedItem == null || cboFolder.SelectedItem.ToString().Trim().Length == 0)
            {
                errorInformation.Add("Please select a Folder");
            }
            if (cboMachine.SelectedItem == null || cboMachine.SelectedItem.ToString().Trim().Length == 0)
            {
                errorInformation.Add("Please select a Machine");
            }
            
            return errorInformation;
        }

        /// <summary>
        /// The three Load calls run before ResetFields, which fills the user and folder combos from
        /// the DatabaseInterface lists.
        /// </summary>
        public void ShowRecording(DeviceRecording deviceRecording, Form originatingForm)
        {
            this._originatingForm = originatingForm;

            _deviceRecording = deviceRecording;

            _frmMain.DatabaseInterface.LoadMachines();
            _frmMain.DatabaseInterface.LoadNotes();
            _frmMain.DatabaseInterface.LoadDeviceUsers();


            this.ResetFields();

            // Each newly shown recording starts with no typed machine.
            newMachineCreated = false;

            Show();
            BringToFront();
        }

        /// <summary>
        /// Refills the user and folder lists, empties the machine and note lists and the notes
        /// text, and preselects the configured default user.
        /// </summary>
        private void ResetFields()
        {
            int defaultDeviceUserID = ConfigurationSettings.DeviceUserID;
            int selectedIndex = -1;

            this.cboUser.Items.Clear();
            foreach (DeviceUser deviceUser in _frmMain.DatabaseInterface.GetDeviceUserList())
            {
                // Count is read before Add, so it equals the position the user will take; if the
                // matching user is the third one, Count is 2 and the index is 2.
                if (deviceUser.DeviceUserID == defaultDeviceUserID)
                {
                    selectedIndex = this.cboUser.Items.Count;
                }

                this.cboUser.Items.Add(deviceUser);
            }
            // Stays at -1 when the configured user is not in the list. A non-negative index raises
            // cboUser_SelectedIndexChanged, which saves that ID back to the settings.
            this.cboUser.SelectedIndex = selectedIndex;

            // With a default user already chosen, input starts at the folder; otherwise it starts
            // at the user.
            if (defaultDeviceUserID >= 0 && selectedIndex >= 0)
            {
                this.cboUser.SelectedIndex = selectedIndex;
                this.cboFolder.Focus();

            }
            else
            {
                this.cboUser.Focus();
            }

            this.cboFolder.Items.Clear();
            this.cboMachine.Items.Clear();
            this.cboNotes.Items.Clear();

            foreach (string folder in _frmMain.DatabaseInterface.GetMasterFolderList(true))
            {
                this.cboFolder.Items.Add(folder);
            }
            this.txtNotes.Text = "";
        }

        #endregion

        #region UI Event handling

        /// <summary>
        /// Saves the chosen user's ID as the default for the next ResetFields. The empty catch
        /// swallows any failure, including a null selection, so focus still moves to the folder.
        /// </summary>
        private void cboUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                DeviceUser deviceUser = (DeviceUser) this.cboUser.SelectedItem;
                int deviceUserID = deviceUser.DeviceUserID;

                ConfigurationSettings.DeviceUserID = deviceUserID;
                ConfigurationSettings.Update();
            }
            catch (Exception)
            {
            }
            this.cboFolder.Focus();
        }

        private void cboFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedFolder = this.cboFolder.SelectedItem.ToString();

            // Each folder change replaces the machine list with that folder's machines.
            LoadMachineList(selectedFolder);
            
            this.cboMachine.Focus();
        }

        private void LoadMachineList(string folder)
        {
            cboMachine.Items.Clear();
            foreach (DeviceMachine machine in _frmMain.DatabaseInterface.GetMasterMachineList(folder))
            {
                // Machines with null or empty names are left out.
                if (! String.IsNullOrEmpty(machine.MachineName))
                {
                    cboMachine.Items.Add(machine.MachineName);
                }
            }
        }

        private void cboMachine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A machine picked from the list is a stored one; a typed machine sets the flag again
            // after selecting itself.
            this.newMachineCreated = false;
            this.LoadNotesList();
            this.cboNotes.Focus();           
        }

        /// <summary>
        /// The note list is not filtered by folder or machine; every note returned by GetNotesList
        /// is listed.
        /// </summary>
        private void LoadNotesList()
        {
            this.cboNotes.Items.Clear();
            foreach (DeviceNote deviceNote in _frmMain.DatabaseInterface.GetNotesList())
            {
                cboNotes.Items.Add(deviceNote.Note);
            }
        }

        private void cboNotes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard skips the change to -1 made when typed text no longer matches the selected
            // note.
            if (this.cboNotes.SelectedIndex >= 0)
            {
                this.txtNotes.Text = this.cboNotes.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Opens the text-entry dialog for whichever field has focus, checking folder, then
        /// machine, then notes; nothing happens if none of them is focused.
        /// </summary>
        private void imgKeyboard_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();

            if (this.cboFolder.Focused)
            {
                string currentText = "";
                if (this.cboFolder.SelectedItem != null)
                {
                    currentText = this.cboFolder.SelectedItem.ToString();
                }
                frmKeyboardTextInput frmInput = new frmKeyboardTextInput(_frmMain, "Enter Folder Name", currentText, false);
                if (frmInput.ShowDialog() == DialogResult.OK)
                {
                    string newValue = frmInput.Value;

                    if (newValue.Trim().Length > 0)
                    {
                        // The new folder name is added and selected, which raises
                        // cboFolder_SelectedIndexChanged and loads that folder's machines; the
                        // machine list is then cleared.
                        int newIndex = this.cboFolder.Items.Add(newValue);
                        this.cboFolder.SelectedIndex = newIndex;

                        this.cboMachine.Items.Clear();
                    }
                    else
                    {
                        Messagebox.Messagebox.Show("Folder Name cannot be blank.", "Error", MessageBoxButtons.OK, true);
                    }
                }
                frmInput.Dispose();
            }
            else if (this.cboMachine.Focused)
            {
                string currentText = "";
                if (this.cboMachine.SelectedItem != null)
                {
                    currentText = this.cboMachine.SelectedItem.ToString();
                }
                frmKeyboardTextInput frmInput = new frmKeyboardTextInput(_frmMain, "Enter Machine Name", currentText, false);
                if (frmInput.ShowDialog() == DialogResult.OK)
                {
                    string newValue = frmInput.Value;

                    if (newValue.Trim().Length > 0)
                    {
                        int newIndex = this.cboMachine.Items.Add(newValue);
                        this.cboMachine.SelectedIndex = newIndex;

                        this.newMachineCreated = true;
                    }
                    else
                    {
                        Messagebox.Messagebox.Show("Machine Name cannot be blank.", "Error", MessageBoxButtons.OK, true);
                    }

                }
                frmInput.Dispose();
            }
            else if (this.cboNotes.Focused || this.txtNotes.Focused)
            {
                frmKeyboardTextInput frmInput = new frmKeyboardTextInput(_frmMain, "Enter Note", this.txtNotes.Text, true);
                if (frmInput.ShowDialog() == DialogResult.OK)
                {
                    this.txtNotes.Text = frmInput.Value;

                    // Convert.ToString turns a null selection into an empty string, so the
                    // comparison also works when no note is selected.
                    string selectedValue = Convert.ToString(this.cboNotes.SelectedItem);
                    if (selectedValue != frmInput.Value)
                    {
                        this.cboNotes.SelectedIndex = -1;
                    }

                    // When requested, the note is stored with -1 for its ID and display sequence,
                    // and the list is reloaded so the note can be picked later.
                    if (frmInput.AddNoteChecked)
                    {
                        DeviceNote note = new DeviceNote();
                        note.DisplaySequence = -1;
                        note.NoteID = -1;
                        note.Note = frmInput.Value;

                        _frmMain.DatabaseInterface.AddNote(note);
                        this.LoadNotesList();
                    }
                }
                frmInput.Dispose();

            }

        }
        #endregion

        /// <summary>
        /// Fills the fields when the form first loads; ShowRecording refills them each time the
        /// form is shown.
        /// </summary>
        private void frmSaveMeasurement_Load(object sender, EventArgs e)
        {
            ResetFields();

        }
    }
}
