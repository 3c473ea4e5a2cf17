/*
 * Keeps recordings and machines in memory and writes each set to its own XML file beside the
 * executing assembly, using XmlSerializer. Both stores are static, so every instance shares the
 * same lists. LoadMachines must run before any machine query, because it is what creates the
 * machine store. Recordings reach disk through SaveRecordings, which DeleteRecording and
 * UpdateRecording always call and AddRecording calls only when asked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Data;

namespace Ralnotec.Profiler.DAL
{
    public class SingleFileDatastore : IDatabaseInterface
    {
        /// <summary>
        /// Created once per process and shared by all instances; recordings reach disk only through
        /// SaveRecordings.
        /// </summary>
        static private DeviceRecordingDatastore _deviceRecordingDatastore = new DeviceRecordingDatastore();
        /// <summary>
        /// Null until LoadMachines assigns it, so machine methods called earlier fail with a null
        /// reference.
        /// </summary>
        static private DeviceMachineDatastore _deviceMachineDatastore;

      
        private string recordingDatastoreFileName;
        private string machineDatastoreFileName;


        public SingleFileDatastore()
        {
            // Determine names for both datastore files, so you only have to do this once.
            // (It has to do a bit of manipulation of the assembly's filename)
            recordingDatastoreFileName = GetRecordingDatastoreFileName();
            machineDatastoreFileName = GetMachineDatastoreFileName();
        }

        #region IDatabaseInterface Members

        /// <summary>
        /// Rewrites the whole recording list to the XML file on every call. The old file is deleted
        /// first, so nothing of it remains.
        /// </summary>
        public void SaveRecordings()
        {
            XmlSerializer s = new XmlSerializer(typeof(DeviceRecordingDatastore));

            if (File.Exists(recordingDatastoreFileName))
            {
                File.Delete(recordingDatastoreFileName);
            }

            StreamWriter w = new StreamWriter(recordingDatastoreFileName, false);
            s.Serialize(w, _deviceRecordingDatastore);
            w.Close();

        }

        public void SaveRecording(DeviceRecording deviceRecording)
        {
            throw new NotImplementedException("SingleFileDatastore:SaveRecording() not implemented");
        }

        public void LoadMachines()
        {
            // Replaces any machines already loaded, discarding changes that were not saved.
            _deviceMachineDatastore = new DeviceMachineDatastore();

            // With no file, three sample machines are used. They exist only in memory until
            // SaveMachines writes them.
            if (!File.Exists(machineDatastoreFileName))
            {
                // Populate dummy list
                PopulateDummyMachines();
            }
            else
            {
                XmlSerializer s = new XmlSerializer(typeof(DeviceMachineDatastore));
                // FileMode.Open needs the file to exist, and the check above ensures it does.
                // The stream is closed even when malformed XML makes Deserialize throw.
                using (FileStream fs = new FileStream(machineDatastoreFileName, FileMode.Open))
                {
                    _deviceMachineDatastore = (DeviceMachineDatastore)s.Deserialize(fs);
                }
            }

        }

        /// <summary>
        /// Must run after a fresh DeviceMachineDatastore is assigned, because it adds to that
        /// store's list; LoadMachines is its only caller.
        /// </summary>
        static private void PopulateDummyMachines()
        {
            DeviceMachine dm = new DeviceMachine();
            dm.FolderName = "Folder A";
            dm.MachineName = "Machine 101";
            _deviceMachineDatastore.Machines.Add(dm);

            dm = new DeviceMachine();
            dm.FolderName = "Folder B";
            dm.MachineName = "Machine 301";
            _deviceMachineDatastore.Machines.Add(dm);

            dm = new DeviceMachine();
            dm.FolderName = "Folder C";
            dm.MachineName = "Machine 998";
            _deviceMachineDatastore.Machines.Add(dm);
        }

        /// <summary>
        /// Uses the same delete-then-write pattern as SaveRecordings, for the machine list.
        /// </summary>
        public void SaveMachines()
        {
            XmlSerializer s = new XmlSerializer(typeof(DeviceMachineDatastore));

            if (File.Exists(machineDatastoreFileName))
            {
                File.Delete(machineDatastoreFileName);
            }

            StreamWriter w = new StreamWriter(machineDatastoreFileName, false);
            s.Serialize(w, _deviceMachineDatastore);
            w.Close();
        }

        /// <summary>
        /// CodeBase is a URI, so it goes through Uri.LocalPath to get a file path before the
        /// directory is taken. An assembly in folder D gives D\RecordingDatastore.xml.
        /// </summary>
        static private string GetRecordingDatastoreFileName()
        {
            string _baseDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            string datastoreFilename = Path.Combine(_baseDirectory, "RecordingDatastore.xml");
            return datastoreFilename;
        }

        /// <summary>
        /// Uses the same base directory as the recording file, with the name MachineDatastore.xml.
        /// </summary>
        static private string GetMachineDatastoreFileName()
        {
            string _baseDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            string datastoreFilename = Path.Combine(_baseDirectory, "MachineDatastore.xml");
            return datastoreFilename;
        }

        /// <summary>
        /// Adds without saving; call SaveRecordings or use the two-argument overload to write the
        /// file.
        /// </summary>
        public void AddRecording(DeviceRecording deviceRecording)
        {
            AddRecording(deviceRecording, false);
        }

        /// <summary>
        /// Removing any recording with the same ID first keeps IDs unique in the list. The file is
        /// written only when WriteToFile is true.
        /// </summary>
        public void AddRecording(DeviceRecording deviceRecording, bool WriteToFile)
        {
            // When no recording has this ID, FindRecording returns null and Remove leaves the list
            // unchanged.
            _deviceRecordingDatastore.Recordings.Remove(FindRecording(deviceRecording.ID));

            _deviceRecordingDatastore.Recordings.Add(deviceRecording);

            if (WriteToFile) SaveRecordings();
        }

        /// <summary>
        /// Saves the file even when no recording matched.
        /// </summary>
        public void DeleteRecording(Guid ID)
        {
            DeviceRecording recording = FindRecording(ID);
            if (recording != null) _deviceRecordingDatastore.Recordings.Remove(recording);
            SaveRecordings();
        }

        /// <summary>
        /// Clears memory only; the file keeps the old recordings until SaveRecordings runs.
        /// </summary>
        public void DeleteRecordings()
        {
            _deviceRecordingDatastore.Recordings.Clear();
        }

        /// <summary>
        /// A linear scan that returns the first recording with a matching ID, or null. The index
        /// stops advancing on a match, and that is what ends the loop.
        /// </summary>
        public DeviceRecording FindRecording(Guid ID)
        {
            DeviceRecording retVal = null;

            int i = 0;
            while (retVal == null && i < _deviceRecordingDatastore.Recordings.Count)
            {
                if (_deviceRecordingDatastore.Recordings[i].ID == ID)
                    retVal = _deviceRecordingDatastore.Recordings[i];
                else
                    i++;
            }

            return retVal;
        }

        /// <summary>
        /// DeleteRecording already saves, so the file is written twice, the first time without this
        /// recording. The updated recording ends up last in the list.
        /// </summary>
        public void UpdateRecording(DeviceRecording deviceRecording)
        {
            DeleteRecording(deviceRecording.ID);
            _deviceRecordingDatastore.Recordings.Add(deviceRecording);
            SaveRecordings();
        }


        /// <summary>
        /// Keeps recordings whose machine and folder names both equal the machine's, using ordinal
        /// string equality. The Contains check skips entries already in the result.
        /// </summary>
        public List<DeviceRecording> GetRecordings(DeviceMachine machine)
        {
            List<DeviceRecording> NewList = new List<DeviceRecording>();
            foreach (DeviceRecording dr in GetRecordings())
            {
                
                if (dr.MachineName == machine.MachineName && dr.FolderName == machine.FolderName)
                {
                    if (!NewList.Contains(dr)) NewList.Add(dr);
                }
            }

            return NewList;
        }


        /// <summary>
        /// Returns the live shared list, so changes made by the caller alter the store directly.
        /// </summary>
        public List<DeviceRecording> GetRecordings()
        {
            return _deviceRecordingDatastore.Recordings;
        }


        /// <summary>
        /// Builds a four-column table with one row per recording, in list order. The columns are
        /// untyped, so they hold strings and the ID Guid is stored as text.
        /// </summary>
        public DataTable GetRecordingDataTable()
        {
            DataTable dt = new DataTable("recordings");

            dt.Columns.Add("Date");
            dt.Columns.Add("Folder");
            dt.Columns.Add("Machine");
            dt.Columns.Add("ID");

            DataRow dr;
            foreach (DeviceRecording dRec in GetRecordings())
            {
                dr = dt.NewRow();
                // Date and time are joined with a space and in the current culture, so this column
                // is for display, not for parsing.
                dr["Date"] = dRec.RecordingDatetimeCreated.ToShortDateString() + " " + dRec.RecordingDatetimeCreated.ToShortTimeString();
                dr["Folder"] = dRec.FolderName;
                dr["Machine"] = dRec.MachineName;
                dr["ID"] = dRec.ID;
                dt.Rows.Add(dr);
            }
            return dt;
        }


        /// <summary>
        /// Returns the live machine list; LoadMachines must have run first.
        /// </summary>
        public List<DeviceMachine> GetMasterMachineList()
        {
            return _deviceMachineDatastore.Machines;
        }

        /// <summary>
        /// Matches the folder exactly and case-sensitively; the Contains check drops entries
        /// already added.
        /// </summary>
        public List<DeviceMachine> GetMasterMachineList(string folder)
        {
            List<DeviceMachine> NewList = new List<DeviceMachine>();

            foreach (DeviceMachine dm in _deviceMachineDatastore.Machines)
            {
                if (dm.FolderName == folder)
                {
                    if (!NewList.Contains(dm)) NewList.Add(dm);
                }
            }

            return NewList;
        }

        /// <summary>
        /// Delegates to the machine store, so it also needs LoadMachines to have run first.
        /// </summary>
        public List<string> GetMasterFolderList()
        {
            return _deviceMachineDatastore.GetFolders();
        }

        public List<string> GetDistinctFolderListUsedByRecordings()
        {
            throw new NotImplementedException();
        }

        #endregion


        public void LoadNotes()
        {
            throw new NotImplementedException();
        }

        public void AddNote(DeviceNote deviceNote)
        {
            throw new NotImplementedException();
        }

        public void AddMachine(DeviceMachine deviceMachine)
        {
            throw new NotImplementedException();
        }

        public void SaveNotes()
        {
            throw new NotImplementedException();
        }

        public List<DeviceNote> GetNotesList()
        {
            throw new NotImplementedException();
        }

        public List<DeviceRecording> GetRecordings(string Folder)
        {
            throw new NotImplementedException();
        }

        public List<string> GetRecordingList()
        {
            throw new NotImplementedException();
        }

        public List<FileInfo> GetRecordingFilelist()
        {
            throw new NotImplementedException();
        }

        public List<string> GetMasterFolderList(bool uniqueOnly)
        {
            throw new NotImplementedException();
        }

        public List<DeviceUser> GetDeviceUserList()
        {
            throw new NotImplementedException();
        }

        public void LoadDeviceUsers()
        {
            throw new NotImplementedException();
        }
    }
}
