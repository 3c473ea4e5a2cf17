/*
 * Declares the recording type stored with each recording and the storage contract that
 * SingleFileDatastore implements. The contract covers recordings, machines, notes and device
 * users. Recordings can be added, found by Guid, updated, deleted and listed by machine or folder.
 * Machines and notes have their own load and save calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Ralnotec.Profiler.DAL
{
    /// <summary>
    /// Values are written to recording files as integers, so member order fixes the stored codes.
    /// </summary>
    public enum eRecordingType
    { Continuous, Bars, Unknown }

    public interface IDatabaseInterface
    {

        List<string> GetRecordingList();
        List<FileInfo> GetRecordingFilelist();
        void SaveRecordings();
        void SaveRecording(DeviceRecording deviceRecording);
        void AddRecording(DeviceRecording deviceRecording);
        /// <summary>
        /// WriteToFile chooses whether adding also writes the store out.
        /// </summary>
        void AddRecording(DeviceRecording deviceRecording, bool WriteToFile);
        void UpdateRecording(DeviceRecording deviceRecording);
        void DeleteRecording(Guid ID);
        void DeleteRecordings();
        DeviceRecording FindRecording(Guid ID);
        DataTable GetRecordingDataTable();

        List<DeviceRecording> GetRecordings();
        List<DeviceRecording> GetRecordings(DeviceMachine machine);
        List<DeviceRecording> GetRecordings(string Folder);

        void AddMachine(DeviceMachine deviceMachine);
        void LoadMachines();
        void SaveMachines();

        void LoadNotes();
        void LoadDeviceUsers();

        void SaveNotes();
        void AddNote(DeviceNote deviceNote);

        List<DeviceMachine> GetMasterMachineList();
        List<DeviceMachine> GetMasterMachineList(string folder);

        List<string> GetMasterFolderList(bool uniqueOnly);
        List<DeviceNote> GetNotesList();

        List<DeviceUser> GetDeviceUserList();
        List<string> GetDistinctFolderListUsedByRecordings();

    }
}
