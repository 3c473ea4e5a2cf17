/*
 * Declares the contract a profiler hardware module implements. It reports firmware, bootloader and
 * hardware versions, runs firmware updates and reports their progress through a callback delegate,
 * switches module power, and reads sensor position and displacement singly or in batches. Boolean
 * Supports properties tell callers which optional operations an implementation offers.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// DoFirmwareUpdate takes this callback and passes it FirmwareUpdateProgress values.
    /// </summary>
    public delegate void FirmwareProgressUpdaterPointer(FirmwareUpdateProgress progress);

    /// <summary>
    /// GetSensorData returns this, pairing a list of samples with an integer remaining count.
    /// </summary>
    public struct GetSensorDataReponse
    {
        public List<SensorSample> SensorDataList;
        public int RemainingSamples;
    }

    public interface IHardwareInterface
    {
        // Firmware Variables
        string FirmwareFileExtension { get; }
        string LatestImageFilename { get; }
        Version LatestFirmwareVersion{ get;}
        Version MZIODLLVersion{ get;}
        Version FirmwareVersion { get; }
        Version BootloaderVersion { get; }
        Version HardwareVersion{ get;}
        int ModuleSerialNumber { get;}

        void DoFirmwareUpdate(FileInfo firmwareFile, FirmwareProgressUpdaterPointer progressUpdater);
        void ResetPosition();
        void TerminateRecording();
        
        void ModulePowerOff();
        void ModulePowerOn();
        void SetInactivityTimeoutDelay(ushort seconds);
        /// <summary>
        /// Each argument is nullable, so a caller can pass null for any of the three.
        /// </summary>
        void SetSerialAndHardwareRevision(UInt32? serialNumber, int? hardwareMajor, int? hardwareMinor);

        bool SupportsFirmwareUpdate { get;}
        bool SupportsGetBootloaderVersion { get; }
        bool SupportsSetSerialAndHardwareRevision { get; }
        bool SupportsGetHardwareRevision { get; }
        bool SupportsGetSerialNumber { get; }
        bool SupportsSensorInactivityTimeout { get; }
        bool ReadToEndOfBufferOnTerminate { get;}

        double GetSensorDisplacement();
        bool GetSensorDataSimple(out double Position, out double Displacement,out int remaingCount);
        /// <summary>
        /// The argument bounds how many samples one call collects.
        /// </summary>
        GetSensorDataReponse GetSensorData(int maxSamplesBeforeReturning);

        double GetSensorMinDisplacement();
        double GetSensorMaxDisplacement();
        double PositionSize { get; }
        double SensorWheelDiameter { get; set; }
        int SensorWheelSlots { get; set; }
        bool BootloaderModeOnly { get; set; }

    }
}
