using System;
using System.Data;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.IO;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler.DAL
{
	/// <summary>
	/// Keeps machines, notes and users each in one XML file under the Settings folder, and each
	/// recording in its own file under the Data folder.
	/// </summary>
	public class SeperateFileDatastore : IDatabaseInterface
	{
		/// <summary>
		/// Relative path, so it resolves against the current directory rather than a drive root.
		/// </summary>
		private const string _dataPath = "Storage Card";	// On pocket PC and DA2

		/// <summary>
		/// Returns the base folder.
		/// </summary>
		public static string RootFolder
		{
			get {
				return _dataPath;
			}
		}

		/// <summary>
		/// Returns the Data Folder.
		/// </summary>
		public static string RootDataFolder
		{
			get {
				// Every recording file lives in this folder; GetRecordingFilelist lists everything
				// found here.
				var dataFolder = Path.Combine(Path.Combine(_dataPath, "Ralnotec"), "Data");

				return dataFolder;
			}
		}

		private DirectoryInfo _recordingDirectory;


		/// <summary>
		/// Constructor
		/// </summary>
		public SeperateFileDatastore()
		{
			// Runs at construction, so a missing card fails here rather than on the first save.
			SetRecordingDirectory();
		}


		/// <summary>
		/// Ensure the directory we need exists
		/// </summary>
		private void SetRecordingDirectory()
		{
			// Creating the folder is the first access to the card, so its failure is reported as a
			// card problem with the inner message appended.
			_recordingDirectory = new DirectoryInfo(RootDataFolder);

			if (!_recordingDirectory.Exists) {
				try {
					_recordingDirectory.Create();
				}
				catch (Exception lException){
					throw new ApplicationException("Unable to access SD card. Ensure card is inserted and try again. \r\n" +
																				 lException.Message);
				}
			}
		}

		#region Machines
		/// <summary>
		/// Handler for Machine filename
		/// </summary>
		private string MachineDatastoreFileName
		{
			// The getter creates the Settings folder as a side effect, so reading the name alone
			// can touch the card.
			get {
				var dataFolder = Path.Combine(Path.Combine(_dataPath, "Ralnotec"), "Settings");
				var settingsDirectory = new DirectoryInfo(dataFolder);
				if (!settingsDirectory.Exists)
					settingsDirectory.Create();
				var path = Path.Combine(dataFolder, "MachineDatastore.xml");
				return path;
			}
		}

		/// <summary>
		/// Handler for Notes filename
		/// </summary>
		private string NotesDatastoreFileName
		{
			get 
			{
				var dataFolder = Path.Combine(Path.Combine(_dataPath, "Ralnotec"), "Settings");
				var settingsDirectory = new DirectoryInfo(dataFolder);
				if (!settingsDirectory.Exists)
					settingsDirectory.Create();
				var path = Path.Combine(dataFolder, "NotesDatastore.xml");
				return path;
			}
		}

		/// <summary>
		/// Handler for Device users filename
		/// </summary>
		private string DeviceUsersDatastoreFileName
		{
			get
			{
				var dataFolder = Path.Combine(Path.Combine(_dataPath, "Ralnotec"), "Settings");
				var settingsDirectory = new DirectoryInfo(dataFolder);
				if (!settingsDirectory.Exists)
					settingsDirectory.Create();
				var path = Path.Combine(dataFolder, "UserNamesDatastore.xml");
				return path;
			}
		}

		/// <summary>
		/// LoadMachines the names of the machines.
		/// </summary>
		public void LoadMachines()
		{
			// Reset first, so a missing or empty file leaves a fresh store rather than the
			// previous contents.
			_deviceMachineDatastore = new DeviceMachineDatastore();
			FileInfo lFileInfo = new FileInfo(MachineDatastoreFileName);

			// A zero-length file is treated as absent and replaced by seed data rather than passed
			// to the deserializer.
			if (lFileInfo.Exists && lFileInfo.Length > 0) {
				XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DeviceMachineDatastore));

				using (FileStream lStream = new FileStream(MachineDatastoreFileName, FileMode.Open)) {
					_deviceMachineDatastore = (DeviceMachineDatastore)lXmlSerializer.Deserialize(lStream);
					lStream.Close();
				}
			}
			else {
				// Seeding writes into the static store just reset above, so this order must be
				// kept.
				PopulateDummyMachines();		// Dummy machines for initial testing only
				SaveMachines();
			}
		}

		/// <summary>
		/// Populates the dummy machines.
		/// </summary>
		private static void PopulateDummyMachines()
		{
			var machine = new DeviceMachine {
				FolderName = "Commutators",
				MachineName = "Test Commutator 1"
			};
			_deviceMachineDatastore.Machines.Add(machine);

			machine = new DeviceMachine {
				FolderName = "Commutators",
				MachineName = "Test Commutator 2"
			};
			_deviceMachineDatastore.Machines.Add(machine);

			machine = new DeviceMachine {
				FolderName = "Sliprings",
				MachineName = "Test Slipring 1"
			};
			_deviceMachineDatastore.Machines.Add(machine);

			machine = new DeviceMachine {
				FolderName = "Sliprings",
				MachineName = "Test Slipring 2"
			};
			_deviceMachineDatastore.Machines.Add(machine);

			machine = new DeviceMachine {
				FolderName = "Machines",
				MachineName = "Test Machine 1"
			};
			_deviceMachineDatastore.Machines.Add(machine);

			machine = new DeviceMachine {
				FolderName = "Machines",
				MachineName = "Test Machine 2"
			};
			_deviceMachineDatastore.Machines.Add(machine);
		}


		/// <summary>
		/// Adds the machine.
		/// </summary>
		/// <param name="deviceMachine">The device machine.</param>
		public void AddMachine(DeviceMachine deviceMachine)
		{
			_deviceMachineDatastore.Machines.Add(deviceMachine);
			SaveMachines();
		}

		/// <summary>
		/// Gets the master machine list, irrespective of folder
		/// </summary>
		/// <returns></returns>
		public List<DeviceMachine> GetMasterMachineList()
		{
			// Returns the live list; changes made by the caller are written only on the next
			// SaveMachines.
			return _deviceMachineDatastore.Machines;
		}

		/// <summary>
		/// Null sorts before non-null; two machines with null names throw when CompareTo is called.
		/// </summary>
		private static int SortMachinesByName(DeviceMachine x, DeviceMachine y) {
			if (x == null) {
				if (y == null) {
					// If x is null and y is null, they're equal
					return 0;
				}
				else {
					// If x is null and y is not null, y is greater
					return -1;
				}
			}
			else {
				if (y == null) {
					// If x is not null and y is null, x is greater
					return 1;
				}
				else {
					// If neither x or y are null, test directly
					return x.MachineName.CompareTo(y.MachineName);
				}
			}
		}

		/// <summary>
		/// Skips entries with no name and repeated references to the same object, then sorts by
		/// name.
		/// </summary>
		public List<DeviceMachine> GetMasterMachineList(string folder) {
			var machineList = new List<DeviceMachine>();
			foreach (var machine in _deviceMachineDatastore.Machines) {
				if ((machine.FolderName == folder) && (!string.IsNullOrEmpty(machine.MachineName)) && (!machineList.Contains(machine))) machineList.Add(machine);
			}

			if (machineList.Count > 0)
				machineList.Sort(SortMachinesByName);

			return machineList;
		}

		/// <summary>
		/// Gets the master folder list. Unique Only returns distinct list, not all folders
		/// </summary>
		/// <param name="uniqueOnly">if set to <c>true</c> [unique only].</param>
		/// <returns></returns>
		public List<string> GetMasterFolderList(bool uniqueOnly)
		{
			// GetFolders already drops duplicate names, so uniqueOnly changes nothing on the shown
			// data path.
			var retValue = _deviceMachineDatastore.GetFolders();
			retValue.Sort();
			if (uniqueOnly) {
				var noDuplicates = retValue.Distinct().ToList();
				retValue = noDuplicates;
			}
			return retValue;
		}

		/// <summary>
		/// Keeps first-seen order and does not sort, unlike GetMasterFolderList.
		/// </summary>
		public List<string> GetDistinctFolderListUsedByRecordings() {
			var recordings = GetRecordings();
			var folderlist = new List<string>();

			foreach (var recording in recordings) {
				if (!folderlist.Contains(recording.FolderName))
					folderlist.Add(recording.FolderName);
			}
			return folderlist;
		}

		/// <summary>
		/// Saves the list of machines. Called after adding a new macine, or deleting one
		/// </summary>
		public void SaveMachines()
		{
			XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DeviceMachineDatastore));
			FileInfo lFileInfo = new FileInfo(MachineDatastoreFileName);

			// deleting prior to serialising, rather than overwriiting (appending issue)
			if (lFileInfo.Exists) {
				// The old file is removed before writing so no leftover content stays in the file.
				lFileInfo.Delete();
			}

			using (StreamWriter lWriter = new StreamWriter(MachineDatastoreFileName, false))
			{
				lXmlSerializer.Serialize(lWriter, _deviceMachineDatastore);
				lWriter.Close();
			}
		}
		#endregion

		#region Notes
		/// <summary>
		/// LoadNotes the names of the Notes.
		/// </summary>
		public void LoadNotes()
		{
			// Same reset, load-or-seed pattern as LoadMachines.
			_deviceNotesDatastore = new DeviceNotesDatastore();
			FileInfo lFileInfo = new FileInfo(NotesDatastoreFileName);

			if (lFileInfo.Exists && lFileInfo.Length > 0) {
				XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DeviceNotesDatastore));

				using (FileStream lStream = new FileStream(NotesDatastoreFileName, FileMode.Open))
				{
					_deviceNotesDatastore = (DeviceNotesDatastore)lXmlSerializer.Deserialize(lStream);
					lStream.Close();
				}
			}
			else {
				// Seeding writes into the static store that has just been reset above.
				PopulateDummyNotes();       // Dummy Notess for initial testing only
				SaveNotes();
			}
		}


		/// <summary>
		/// Populates the dummy Notes.
		/// </summary>
		private static void PopulateDummyNotes()
		{
			var deviceNote = new DeviceNote {
				NoteID = -1,
				Note = "Condition Good"
			};
			_deviceNotesDatastore.DeviceNotes.Add(deviceNote);

			deviceNote = new DeviceNote {
				NoteID = -1,
				Note = "Condition Average"
			};
			_deviceNotesDatastore.DeviceNotes.Add(deviceNote);

			deviceNote = new DeviceNote {
				NoteID = -1,
				Note = "Condition Poor"
			};
			_deviceNotesDatastore.DeviceNotes.Add(deviceNote);
		}

		/// <summary>
		/// Gets the notes list.
		/// </summary>
		/// <returns></returns>
		public List<DeviceNote> GetNotesList()
		{
			// Returns a sorted copy, so adding to it does not reach the store.
			return _deviceNotesDatastore.GetNotesInSequence();
		}


		/// <summary>
		/// Adds the note.
		/// </summary>
		/// <param name="deviceNote">The device note.</param>
		public void AddNote(DeviceNote deviceNote)
		{
			_deviceNotesDatastore.DeviceNotes.Add(deviceNote);
			SaveNotes();
		}


		/// <summary>
		/// Saves the list of Notes. Called after adding a new macine, or deleting one
		/// </summary>
		public void SaveNotes()
		{
			XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DeviceNotesDatastore));
			FileInfo lFileInfo = new FileInfo(NotesDatastoreFileName);

			// deleting prior to serialising, rather than overwriiting (appending issue)
			if (lFileInfo.Exists) {
				lFileInfo.Delete();
			}

			using (StreamWriter lWriter = new StreamWriter(NotesDatastoreFileName, false))
			{
				lXmlSerializer.Serialize(lWriter, _deviceNotesDatastore);
				lWriter.Close();
			}
		}
		#endregion

		#region DeviceUsers
		/// <summary>
		/// LoadDeviceUsers the user names.
		/// </summary>
		public void LoadDeviceUsers()
		{
			// Same reset, load-or-seed pattern as LoadMachines.
			_deviceUserNamesDatastore = new DeviceUserNamesDatastore();
			FileInfo lFileInfo = new FileInfo(DeviceUsersDatastoreFileName);

			if (lFileInfo.Exists && lFileInfo.Length > 0) {
				XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DeviceUserNamesDatastore));

				using (FileStream lStream = new FileStream(DeviceUsersDatastoreFileName, FileMode.Open))
				{
					_deviceUserNamesDatastore = (DeviceUserNamesDatastore)lXmlSerializer.Deserialize(lStream);
					lStream.Close();
				}
			}
			else {
				PopulateDummyDeviceUserNames();       // Dummy DeviceUsess for initial testing only
				SaveDeviceUsers();
			}
		}


		/// <summary>
		/// Populates the dummy DeviceUserNames.
		/// </summary>
		private static void PopulateDummyDeviceUserNames()
		{
			var deviceUser = new DeviceUser {
				DeviceUserID = -1,
				Name = "User A",
				DisplaySequence = 1
			};
			_deviceUserNamesDatastore.DeviceUserNames.Add(deviceUser);

			deviceUser = new DeviceUser {
				DeviceUserID = -1,
				Name = "User B",
				DisplaySequence = 2
			};
			_deviceUserNamesDatastore.DeviceUserNames.Add(deviceUser);

			deviceUser = new DeviceUser {
				DeviceUserID = -1,
				Name = "User C",
				DisplaySequence = 3
			};
			_deviceUserNamesDatastore.DeviceUserNames.Add(deviceUser);
		}


		/// <summary>
		/// Gets the device user list.
		/// </summary>
		/// <returns></returns>
		public List<DeviceUser> GetDeviceUserList()
		{
			// Returns a sorted copy, so edits to the list itself are not stored.
			return _deviceUserNamesDatastore.GetDeviceUsersInSequence();
		}


		/// <summary>
		/// Adds the device user.
		/// </summary>
		/// <param name="deviceUser">The device user.</param>
		public void AddDeviceUsers(DeviceUser deviceUser)
		{
			_deviceUserNamesDatastore.DeviceUserNames.Add(deviceUser);
			SaveDeviceUsers();
		}


		/// <summary>
		/// Saves the list of DeviceUsers. Called after adding a new macine, or deleting one
		/// </summary>
		public void SaveDeviceUsers()
		{
			XmlSerializer lXmlSerializer = new XmlSerializer(typeof(DeviceUserNamesDatastore));
			FileInfo lFileInfo = new FileInfo(DeviceUsersDatastoreFileName);

			// deleting prior to serialising, rather than overwriiting (appending issue)
			if (lFileInfo.Exists) {
				lFileInfo.Delete();
			}

			using (StreamWriter lWriter = new StreamWriter(DeviceUsersDatastoreFileName, false))
			{
				lXmlSerializer.Serialize(lWriter, _deviceUserNamesDatastore);
				lWriter.Close();
			}
		}
		#endregion

		#region Recordings
		/// <summary>
		/// Saves the recordings.
		/// </summary>
		public void SaveRecordings() {
			// Writes one file per recording; the first failure stops the loop and leaves later
			// recordings unsaved.
			foreach (var recording in _deviceRecordingDatastore.Recordings) {
			  SaveRecording(recording);
			}
		}

		/// <summary>
		/// Save an individual recording
		/// </summary>
		/// <param name="deviceRecording">DeviceRecording object</param>
		public void SaveRecording(DeviceRecording deviceRecording) {
			try {
				// The file name comes from the recording, so the same recording always maps to the
				// same file.
				var deviceRecordingSerializer = new DeviceRecordingSerializer(ErrorLogger.ErrorLogger.Instance);
				var dir = _recordingDirectory.ToString();
				var file = DeviceRecordingSerializer.GenerateRecordingFilename(deviceRecording);
				var filename = Path.Combine(dir, file);

				// Deleted first so the new content fully replaces the old file.
				if (File.Exists(filename)) {
					File.Delete(filename);
				}

				using (var lWriter = new StreamWriter(filename, false)) {
					deviceRecordingSerializer.SerializeToFile(lWriter, deviceRecording);
					lWriter.Close();
				}
			}
			catch (Exception lException) {
				// Wraps every failure, keeping the cause as the inner exception.
				throw new ApplicationException("An error occurred when saving recording :\r\n" + lException.Message, lException);
			}
		}

		/// <summary>
		/// Get List of Recordings from directory
		/// </summary>
		/// <returns>List of recordings in Recordings folder</returns>
		public List<string> GetRecordingList() {
			var lRecordingNames = new List<string>();
			var recordingFilelist = GetRecordingFilelist();

			foreach (var recordingFile in recordingFilelist) {
				lRecordingNames.Add(recordingFile.Name);
			}

			return lRecordingNames;
		}

		/// <summary>
		/// Returns the Recording File List
		/// </summary>
		/// <returns></returns>
		public List<FileInfo> GetRecordingFilelist()
		{
			// Lists every file in the Data folder, whatever its type.
			var recordingFilelist = _recordingDirectory.GetFiles();
			var lFilelist = new List<FileInfo>(recordingFilelist);
			return lFilelist;
		}

		/// <summary>
		/// Add A Recording
		/// </summary>
		/// <param name="deviceRecording"></param>
		public void AddRecording(DeviceRecording deviceRecording) {
			// Adds to memory only; nothing is written to the card.
			AddRecording(deviceRecording, false);
		}

		/// <summary>
		/// Add A recording
		/// </summary>
		/// <param name="deviceRecording"></param>
		/// <param name="WriteToFile"></param>
		public void AddRecording(DeviceRecording deviceRecording, bool WriteToFile) {
			// Add the recording to the list held in Memory
			// Adding the new Recording to the List in memory must be done because once a recording is taken, it is removed from the screen and now picks off the List in memory.
			// if we dont do this, you will not pick up any recordings made since the application was loaded only the recordings that are in the file read in at startup
			try {
				// Contains compares references here unless DeviceRecording overrides Equals, so an
				// equal copy can still be added twice.
				if (!RecordingExists(deviceRecording)) {
					_deviceRecordingDatastore.Recordings.Add(deviceRecording);
				}
				// Write the Recording to file only if Required
				if (WriteToFile)	SaveRecording(deviceRecording);
			}
			catch (Exception lException) {
				throw new ApplicationException("Error adding recording ID " + deviceRecording.ID + "\r\n" + lException.Message, lException);
			}
		}

		/// <summary>
		/// Checks to see if the deviceRecording exists in the DeviceRecordingDatastore
		/// </summary>
		/// <param name="deviceRecording">Recording to be Checked/searched</param>
		/// <returns>True or False</returns>
		private bool RecordingExists(DeviceRecording deviceRecording)
		{
			// Matches by Equals, not by ID; FindRecording matches by ID.
			return _deviceRecordingDatastore.Recordings.Contains(deviceRecording);
		}

		/// <summary>
		/// Delete Recording
		/// </summary>
		/// <param name="ID">GUID of recording</param>
		public void DeleteRecording(Guid ID) {
			try {
				// An unknown ID does nothing, and no exception is raised for it.
				var recordingToDelete = FindRecording(ID);
				var deviceRecordingSerializer = new DeviceRecordingSerializer(ErrorLogger.ErrorLogger.Instance);

				if (recordingToDelete != null) {
					_deviceRecordingDatastore.Recordings.Remove(recordingToDelete);

					// The path is rebuilt from the in-memory recording, so that recording must
					// still give the same file name as when it was saved.
					var fileToDelete = Path.Combine(_recordingDirectory.ToString(), DeviceRecordingSerializer.GenerateRecordingFilename(recordingToDelete));
					if (File.Exists(fileToDelete)) {
						File.Delete(fileToDelete);
					}
				}
			}
			catch (Exception lException) {
				throw new ApplicationException("Error deleting recording ID " + ID + "\r\n" + lException.Message, lException);
			}
		}

		/// <summary>
		/// Delete All Recordings
		/// </summary>
		public void DeleteRecordings() {
			// Clears memory only; files on the card remain.
			_deviceRecordingDatastore.Recordings.Clear();
		}

		/// <summary>
		/// Find our Recording
		/// </summary>
		/// <param name="ID">GUID of recording</param>
		/// <returns>Device Recording</returns>
		public DeviceRecording FindRecording(Guid ID) {
			DeviceRecording lFoundDeviceRecording = null;

			var i = 0;

			// Stops at the first match; returns null when the ID is absent.
			while (lFoundDeviceRecording == null && i < _deviceRecordingDatastore.Recordings.Count) {
				if (_deviceRecordingDatastore.Recordings[i].ID == ID)
					lFoundDeviceRecording = _deviceRecordingDatastore.Recordings[i];
				else
					i++;
			}
			return lFoundDeviceRecording;
		}

		/// <summary>
		/// Update Recording
		/// </summary>
		/// <param name="deviceRecording">DeviceRecording</param>
		public void UpdateRecording(DeviceRecording deviceRecording) {
			// Reason for DeleteRecording and Adding again is due to the Notes updated on the file.
			// When you update the Comment, perform a delete - then an add again!
			// - we don't want to just try delete / add because of the saving of the file issue
			// -- if a file already exists, an Append occurs, so I had to write a delete in order to stop additional updates
			DeleteRecording(deviceRecording.ID);
			_deviceRecordingDatastore.Recordings.Add(deviceRecording);
			SaveRecording(deviceRecording);
		}

		/// <summary>
		/// Gets the recordings.
		/// </summary>
		/// <returns></returns>
		public List<DeviceRecording> GetRecordings()
		{
			// Returns the live list held in memory, not a copy.
			return _deviceRecordingDatastore.Recordings;
		}

		/// <summary>
		/// Gets the recordings for machine.
		/// </summary>
		/// <param name="machine">The machine.</param>
		/// <returns></returns>
		public List<DeviceRecording> GetRecordings(DeviceMachine machine)
		{
			var recordings = new List<DeviceRecording>();
			foreach (var recording in GetRecordings())
				if ((recording.MachineName == machine.MachineName) && (recording.FolderName == machine.FolderName) && (!recordings.Contains(recording)))
					recordings.Add(recording);
			return recordings;
		}

		/// <summary>
		/// Orders by folder, then machine name, then creation time; null names throw in CompareTo.
		/// </summary>
		private static int SortRecordingsByFolderMachineDatetime(DeviceRecording x, DeviceRecording y)
		{
			if (x == null)
			{
				if (y == null)
				{
					// If x is null and y is null, they're equal
					return 0;
				}
				else
				{
					// If x is null and y is not null, y is greater
					return -1;
				}
			}
			else
			{
				if (y == null)	// If x is not null and y is null, x is greater
				{
					return 1;
				}
				else
				{
					// If Folder Matches - Sort my device machine - within device machine, order by machine date time

					if (x.FolderName != y.FolderName) return x.FolderName.CompareTo(y.FolderName);		// ordered first, by folder
					else {
						// if Machine Name Matches - order by recording datetime created ascending
						if (x.MachineName != y.MachineName) return x.MachineName.CompareTo(y.MachineName);	// then by machine name
						else {
							return x.RecordingDatetimeCreated.CompareTo(y.RecordingDatetimeCreated);
						}
					}
				}
			}
		}


		/// <summary>
		/// Gets the recordings for folder.
		/// </summary>
		/// <param name="Folder">The folder.</param>
		/// <returns></returns>
		public List<DeviceRecording> GetRecordings(string Folder)
		{
			// Within one folder the sort falls through to machine name, then creation time.
			var recordings = new List<DeviceRecording>();
			foreach (var recording in GetRecordings())
				if ((recording.FolderName == Folder) && (!recordings.Contains(recording)))
					recordings.Add(recording);

			recordings.Sort(SortRecordingsByFolderMachineDatetime);
			return recordings;
		}

		/// <summary>
		/// Gets the recording data table.
		/// </summary>
		/// <returns></returns>
		public DataTable GetRecordingDataTable()
		{
			var recordingNames = new DataTable("recordings");
			var recordings = GetRecordings();

			recordingNames.Columns.Add("Date");
			recordingNames.Columns.Add("Folder");
			recordingNames.Columns.Add("Machine");
			recordingNames.Columns.Add("ID");

			foreach (var recording in recordings)
			{
				var row = recordingNames.NewRow();
				// Only the date is stored, so recordings made on one day cannot be told apart by
				// this column.
				row["Date"] = recording.RecordingDatetimeCreated.ToShortDateString();
				row["Folder"] = recording.FolderName;
				row["Machine"] = recording.MachineName;
				// The ID is the key for finding the recording again through FindRecording.
				row["ID"] = recording.ID;
				recordingNames.Rows.Add(row);
			}
			return recordingNames;
		}
		#endregion

		/// <summary>
		/// These stores are static, so every instance of this class shares one set of data.
		/// </summary>
		private static DeviceMachineDatastore _deviceMachineDatastore = new DeviceMachineDatastore();
		private static DeviceNotesDatastore _deviceNotesDatastore = new DeviceNotesDatastore();
		private static DeviceUserNamesDatastore _deviceUserNamesDatastore = new DeviceUserNamesDatastore();
		private static DeviceRecordingDatastore _deviceRecordingDatastore = new DeviceRecordingDatastore();

	}

}
