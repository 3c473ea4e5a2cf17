/*
 * Common base for the hardware classes. It holds the sensor wheel's diameter and slot count,
 * recomputes the distance per position count whenever either changes, and reports a fixed
 * displacement range of ±3.3. Version, firmware and capability queries return fixed values, except
 * the native DLL version, which is read through mzapi.dll. The power, timeout, revision, restart,
 * terminate and GPIO methods do nothing, and firmware update throws. clsDummyHardware and
 * clsFileReaderHardware pass the wheel settings through its constructor.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Ralnotec.Profiler.HAL
{
    public class clsHardwareBase
    {
        /// <summary>
        /// Limits returned by GetSensorMinDisplacement and GetSensorMaxDisplacement;
        /// clsDummyHardware clamps its readings to them.
        /// </summary>
        const double kMin = -3.3;
        const double kMax = 3.3;

        int _sensorWheelSlots;
        double _sensorWheelDiameter;
        double _positionSize;

        #region Constructor
        /// <summary>
        /// Slots are set before diameter, and each setter recomputes PositionSize, so the value is
        /// final once both have run.
        /// </summary>
        public clsHardwareBase(double sensorWheelDiameter, int sensorWheelSlots)
        {
            SensorWheelSlots = sensorWheelSlots;
            SensorWheelDiameter = sensorWheelDiameter;
            CalcPositionSize();
        }
        #endregion

        #region Properties
        public int SensorWheelSlots
        {
            get
            {
                return _sensorWheelSlots;
            }
            set
            {
                _sensorWheelSlots = value;
                CalcPositionSize();
            }
        }
        public double SensorWheelDiameter
        {
            get
            {
                return _sensorWheelDiameter;
            }
            set
            {
                _sensorWheelDiameter = value;
                CalcPositionSize();
            }
        }

        /// <summary>
        /// Native call that fills the three version parts and returns false on failure; only
        /// MZIODLLVersion uses it.
        /// </summary>
        [DllImport("mzapi.dll")]
        static extern bool GetMez1500DllVersion(ref UInt16 major,
                                                ref UInt16 minor,
                                                ref UInt16 build);
        /// <summary>
        /// Distance per position count is π × diameter / slots / 4. Example: diameter 40 and 10
        /// slots give 125.66 / 10 / 4 ≈ 3.1416. The division is done in doubles, so zero slots
        /// gives infinity or NaN instead of throwing.
        /// </summary>
        private void CalcPositionSize()
        {
            _positionSize = Math.PI * SensorWheelDiameter / SensorWheelSlots / 4;
        }
        public double PositionSize
        {
            get
            {
                return _positionSize;
            }
        }
        bool _bootloaderModeOnly = false;
        public bool BootloaderModeOnly
        {
            get
            {
                return _bootloaderModeOnly;
            }
            set
            {
                _bootloaderModeOnly = value;
            }
        }
        /// <summary>
        /// Calls the native function on every read; a false return becomes Win32Exception with code
        /// 1.
        /// </summary>
        public Version MZIODLLVersion
        {
            get
            {
                UInt16 intMajor = 0;
                UInt16 intMinor = 0;
                UInt16 intBuild = 0;

                if (!GetMez1500DllVersion(ref intMajor, ref intMinor, ref intBuild))
                {
                    throw new System.ComponentModel.Win32Exception(1, "Internal error: GetMez1500DllVersion() failed");
                }
                else
                {
                    return new Version(intMajor, intMinor, intBuild);
                }
            }
        }
        /// <summary>
        /// This and the version and capability properties below return fixed values without
        /// querying a device.
        /// </summary>
        public string LatestImageFilename
        {
            get
            {
                return "PTL_4_1_1.hex";
            }
        }
        public Version LatestFirmwareVersion
        {
            get
            {
                return new Version(4, 1, 1);
            }
        }
        public string FirmwareFileExtension
        {
            get
            {
                return ".hex";
            }
        }
        public int ModuleSerialNumber
        {
            get
            {
                return 99999;
            }
        }
        public Version HardwareVersion
        {
            get
            {
                return new Version(1, 0, 0);
            }
        }
        public Version FirmwareVersion
        {
            get
            {
                return new Version(1, 0, 0);
            }
        }

        public Version BootloaderVersion
        {
            get
            {
                return new Version(0, 0, 0);
            }
        }
        public bool SupportsFirmwareUpdate { get { return false; } }
        public bool SupportsGetBootloaderVersion { get { return false; } }
        public bool SupportsGetSerialNumber { get { return false; } }
        public bool SupportsGetHardwareRevision { get { return true; } }
        public bool SupportsSensorInactivityTimeout { get { return true; } }
        public bool SupportsSetSerialAndHardwareRevision { get { return false; } }
        public bool SupportsSetSerialNumber { get { return false; } }


        #endregion

        /// <summary>
        /// These device-control methods do nothing in the base class.
        /// </summary>
        public void ModulePowerOn()
        {
        }

        public void ModulePowerOff()
        {
        }
        public void SetInactivityTimeoutDelay(UInt16 seconds)
        {
        }
        public void SetSerialAndHardwareRevision(uint? serialNumber, int? hardwareMajor, int? hardwareMinor)
        {
        }
        public void RestartModule()
        {
        }
        public double GetSensorMinDisplacement()
        {
            return kMin;
        }
        public double GetSensorMaxDisplacement()
        {
            return kMax;
        }
        /// <summary>
        /// Always throws NotSupportedException, in line with SupportsFirmwareUpdate returning
        /// false.
        /// </summary>
        public void DoFirmwareUpdate(FileInfo firmwareFile, FirmwareProgressUpdaterPointer progressUpdater)
        {
            throw new System.NotSupportedException("Firmware Image Update not supported when reading from file");
        }
        public void TerminateRecording()
        {
        }
        public void SetGPIOPin(ushort Pin, ushort State)
        {

        }

    }
}
