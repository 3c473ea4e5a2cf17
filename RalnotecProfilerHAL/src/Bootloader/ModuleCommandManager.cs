/*
 * Drives a sensor module over a serial link with single-byte commands. Each command is looked up
 * in a settings table that gives its code, whether parameters follow and the exact number of reply
 * bytes. SendCommand builds the frame, appending encoded parameters when needed, then clears
 * pending input, writes and reads a fixed-length reply. It tries up to three times on timeouts,
 * reopening the port before each retry. SendGetDataCommand is a leaner path for the
 * position/displacement poll that caches its one-byte frame. Setting ModuleFirmwareVersion changes
 * that poll's reply length and drops the cache; until it is set, the poll expects 8 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;

using Ralnotec.Profiler.ByteHelpers;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.SerialPortHelpers;
using System.Diagnostics;


namespace Ralnotec.Profiler.Bootloader
{
    public class ModuleCommandManager
    {
        /// <summary>
        /// When true, SendCommand, SendGetDataCommand and ReadResponse write the outgoing frame and
        /// the reply bytes to debug output; nothing in this class changes it from false.
        /// </summary>
        bool debugOutput = false;
        #region Module Command
        public enum ModuleCommand
        {
            GetVersion,
            GetRawDisplacement,
            GetPositionAndDisplacement,
            ResetDisplacementToZero,
            InitiateFirmwareUpdateMode,
            Sleep,
            TerminateRecording,
            SetInactivityTimeout,
            SetSerialAndHardwareRevision
        }
        /// <summary>
        /// Wire description of one command as used by SendCommand and SendGetDataCommand.
        /// ResponseLength is the exact byte count ReadResponse requires, and RetryWaitMilliseconds
        /// is the pause after a timed-out attempt before the next one.
        /// </summary>
        class CommandSettings
        {
            public ModuleCommand ModuleCommand;
            public byte CommandCode;
            public bool HasParameters;
            public int ResponseLength;
            public int WaitForResponseMilliseconds = 0;  // After sending command before looking for response
            public int RetryWaitMilliseconds = 10;

            public CommandSettings()
            { }
        }
        /// <summary>
        /// The constructor fills this with all nine commands, and only the ModuleFirmwareVersion
        /// setter changes it afterwards, by replacing the GetPositionAndDisplacement entry. Lookups
        /// use the indexer, so a command missing from the table throws KeyNotFoundException.
        /// </summary>
        Dictionary<ModuleCommand, CommandSettings> _commandSettings;
        ModuleCommand _lastModuleCommandSent;

        private object _serialPortLock;
        private SerialPort _serialPort;
        private Version _moduleFirmwareVersion;
        /// <summary>
        /// Returns the single port instance created in the constructor; a reopen on retry closes
        /// and opens this same object rather than creating a new one.
        /// </summary>
        public SerialPort SerialPort
        {
            get
            {
                return _serialPort;
            }
        }
        /// <summary>
        /// The setter ignores null and any value equal to the current one, so assigning the same
        /// version again keeps the cached get-data frame.
        /// </summary>
        public Version ModuleFirmwareVersion
        {
            get
            {
                return (_moduleFirmwareVersion);
            }
            set
            {
                if (value == null) return;
                if (_moduleFirmwareVersion == null || _moduleFirmwareVersion != value)
                {
                    _moduleFirmwareVersion = value;
                    // SendGetDataCommand reassigns both cached fields only inside its null check,
                    // so clearing this list is also what makes it re-read getDataCommandSetting
                    // from the updated table.
                    getDataCommandString = null;
                    // Version treats missing parts as -1, so new Version(4, 0) sorts below 4.0.0
                    // and gets the 14-byte setting, while 4.0.0 and 4.1.1 get 8 bytes.
                    Version v400 = new Version("4.0.0");
                    // Firmware 4.0.0 and later replies to 'D' with 8 bytes; earlier firmware
                    // replies with 14.
                    if (_moduleFirmwareVersion >= v400)
                    {
                        // Dictionary.Add throws on an existing key, so the old entry is removed
                        // first; the new settings object keeps the default wait times.
                        _commandSettings.Remove(ModuleCommand.GetPositionAndDisplacement);
                        _commandSettings.Add(ModuleCommand.GetPositionAndDisplacement,
                                                new CommandSettings
                                                {
                                                    ModuleCommand = ModuleCommand.GetPositionAndDisplacement,
                                                    CommandCode = Convert.ToByte('D'),
                                                    HasParameters = false,
                                                    ResponseLength = 8
                                                });

                    }
                    else
                    {
                        _commandSettings.Remove(ModuleCommand.GetPositionAndDisplacement);
                        _commandSettings.Add(ModuleCommand.GetPositionAndDisplacement,
                                                new CommandSettings
                                                {
                                                    ModuleCommand = ModuleCommand.GetPositionAndDisplacement,
                                                    CommandCode = Convert.ToByte('D'),
                                                    HasParameters = false,
                                                    ResponseLength = 14
                                                });

                    }
                }

            }
        }
        /// <summary>
        /// Cached by SendGetDataCommand on its first call, and dropped when the firmware version
        /// changes, so that the next get-data call picks up the new response length.
        /// </summary>
        private List<byte> getDataCommandString;
        /// <summary>
        /// Captured together with getDataCommandString; SendGetDataCommand takes the reply length
        /// and retry pause from this object, not from the table, until the cache is cleared.
        /// </summary>
        private CommandSettings getDataCommandSetting;

        /// <summary>
        /// Maps each of the nine enum values to its name for debug text and parameter error
        /// messages; any other value, such as an integer cast to ModuleCommand, throws
        /// ApplicationException.
        /// </summary>
        public static string CommandToString(ModuleCommand cmd)
        {
            switch (cmd)
            {
                case ModuleCommand.GetVersion: return "GetVersion";
                case ModuleCommand.GetRawDisplacement: return "GetRawDisplacement";
                case ModuleCommand.GetPositionAndDisplacement: return "GetPositionAndDisplacement";
                case ModuleCommand.ResetDisplacementToZero: return "ResetDisplacementToZero";
                case ModuleCommand.InitiateFirmwareUpdateMode: return "InitiateFirmwareUpdateMode";
                case ModuleCommand.Sleep: return "Sleep";
                case ModuleCommand.TerminateRecording: return "TerminateRecording";
                case ModuleCommand.SetInactivityTimeout: return "SetInactivityTimeout";
                case ModuleCommand.SetSerialAndHardwareRevision: return "SetSerialAndHardwareRevision";
            }
            throw new ApplicationException("Unknown Command '" + cmd.ToString() + "'");
        }
        #endregion

        /// <summary>
        /// Registers every command, then opens COM1 at 115200 baud with 8 data bits, no parity and
        /// one stop bit. If the port cannot be opened, the constructor throws the
        /// ApplicationException from OpenSerialPort.
        /// </summary>
        public ModuleCommandManager()
        {
            _commandSettings = new Dictionary<ModuleCommand, CommandSettings>();
            _commandSettings.Add(ModuleCommand.GetVersion,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.GetVersion,
                                    CommandCode = Convert.ToByte('V'),
                                    HasParameters = false,
                                    ResponseLength = 25
                                });
            _commandSettings.Add(ModuleCommand.GetRawDisplacement,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.GetRawDisplacement,
                                    CommandCode = Convert.ToByte('R'),
                                    HasParameters = false,
                                    ResponseLength = 4
                                });
            _commandSettings.Add(ModuleCommand.GetPositionAndDisplacement,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.GetPositionAndDisplacement,
                                    CommandCode = Convert.ToByte('D'),
                                    HasParameters = false,
                                    ResponseLength = 8
                                });
            // Reset waits 200 ms between timed-out attempts instead of the default 10 ms.
            _commandSettings.Add(ModuleCommand.ResetDisplacementToZero,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.ResetDisplacementToZero,
                                    CommandCode = Convert.ToByte('Z'),
                                    HasParameters = false,
                                    ResponseLength = 1,
                                    RetryWaitMilliseconds = 200
                                });
            _commandSettings.Add(ModuleCommand.InitiateFirmwareUpdateMode,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.InitiateFirmwareUpdateMode,
                                    CommandCode = Convert.ToByte('I'),
                                    HasParameters = false,
                                    ResponseLength = 1
                                });
            _commandSettings.Add(ModuleCommand.Sleep,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.Sleep,
                                    CommandCode = Convert.ToByte('S'),
                                    HasParameters = false,
                                    ResponseLength = 1
                                });
            _commandSettings.Add(ModuleCommand.TerminateRecording,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.TerminateRecording,
                                    CommandCode = Convert.ToByte('T'),
                                    HasParameters = false,
                                    ResponseLength = 1
                                });
            // Only the two commands with HasParameters set are accepted by AddCommandParameters.
            // It appends a 2-byte timeout here and a 6-byte serial and revision block for 'N'.
            _commandSettings.Add(ModuleCommand.SetInactivityTimeout,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.SetInactivityTimeout,
                                    CommandCode = Convert.ToByte('O'),
                                    HasParameters = true,
                                    ResponseLength = 1
                                });
            _commandSettings.Add(ModuleCommand.SetSerialAndHardwareRevision,
                                new CommandSettings
                                {
                                    ModuleCommand = ModuleCommand.SetSerialAndHardwareRevision,
                                    CommandCode = Convert.ToByte('N'),
                                    HasParameters = true,
                                    ResponseLength = 1,
                                    WaitForResponseMilliseconds = 0
                                });

            _serialPortLock = new object();
            _moduleFirmwareVersion = null;
            getDataCommandString = null;
            getDataCommandSetting = null;
            _serialPort = new SerialPort("COM1", 115200, Parity.None, 8, StopBits.One);
            OpenSerialPort(false);
        }
        /// <summary>
        /// Closes the port if it is still open when the object is collected.
        /// </summary>
        ~ModuleCommandManager()
        {
            ClosePort();
        }
        /// <summary>
        /// Reads the current table, so for GetPositionAndDisplacement it returns 8 or 14, depending
        /// on the last firmware version set.
        /// </summary>
        public int GetExpectedCommandResponseLength(ModuleCommand command)
        {
            CommandSettings commandSettings = _commandSettings[command];
            return (commandSettings.ResponseLength);
        }
        /// <summary>
        /// With closePortFirst true the port is closed and opened again; both send methods do this
        /// on every retry. The 1000 ms ReadTimeout is set only when this call actually opens the
        /// port. Any failure, including one from Close, is logged and rethrown as
        /// ApplicationException with the original as inner exception.
        /// </summary>
        private void OpenSerialPort(bool closePortFirst)
        {
            string strErrorMsg;
            try
            {
                if (closePortFirst) ClosePort();
                if (!_serialPort.IsOpen)
                {
                    _serialPort.Open();
                    _serialPort.ReadTimeout = 1000;
                }
            }
            catch (Exception ex)
            {
                strErrorMsg = "Cannot open Serial Port: " + ex.Message;
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("OpenSerialPort: " + strErrorMsg);
                throw new ApplicationException(strErrorMsg, ex);
            }

        }
        private void ClosePort()
        {
            if (_serialPort.IsOpen) _serialPort.Close();
        }

        /// <summary>
        /// Returns reply bytes whose count equals the command's ResponseLength. Parameters are
        /// encoded before the loop, so their errors reach the caller unwrapped. A TimeoutException
        /// uses up one of three attempts and adds a RetryWaitMilliseconds pause, while any other
        /// exception ends the loop at once. Example: three timeouts on ResetDisplacementToZero
        /// pause 200 ms each, then MicroFirmwareResponseException is thrown wrapping the last
        /// timeout.
        /// </summary>
        public List<byte> SendCommand(ModuleCommand cmd, object param)
        {
            List<byte> command = new List<byte>();

            CommandSettings cmdSettings = _commandSettings[cmd];
            command.Add(cmdSettings.CommandCode);

            if (cmdSettings.HasParameters)
            {
                command = AddCommandParameters(cmd, param, command);
            }

            int intRetry = 3;
            bool bCommandSuccessful = false;
            List<byte> lstReadResponse = null;
            Exception exCommandTimeout = null;
            while (!bCommandSuccessful && intRetry > 0)
            {
                try
                {
                    // intRetry is 3 only on the first pass, so every later attempt forces the port
                    // to close and reopen.
                    OpenSerialPort(intRetry < 3);
                    // Bytes left over from an earlier reply would otherwise be read as the start
                    // of this one and shift the fixed-length read.
                    _serialPort.DiscardInBuffer();
                    if (debugOutput)
                    {
                        Debug.WriteLine("Sending Module Command " + CommandToString(cmd) +
                                    "(length = " + command.Count + "):\r\n" +
                                    ByteHelpers.ByteHelpers.ByteListToString(command, true));
                    }
                    _serialPort.Write(command.ToArray(), 0, command.Count);

                    if (cmdSettings.WaitForResponseMilliseconds > 0)
                    {
                        System.Diagnostics.Debug.WriteLine("Waiting " + cmdSettings.WaitForResponseMilliseconds + " msec for response.");
                        Thread.Sleep(cmdSettings.WaitForResponseMilliseconds);
                    }
                    lstReadResponse = ReadResponse(cmdSettings);

                    bCommandSuccessful = true;
                }
                catch (TimeoutException ex)
                {
                    System.Diagnostics.Debug.WriteLine("Timeout, retry count = " + intRetry);
                    exCommandTimeout = ex;
                    Thread.Sleep(cmdSettings.RetryWaitMilliseconds);
                    intRetry--;
                }
                catch (Exception ex)
                {
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry("SendCommand()", ex);
                    System.Diagnostics.Debug.WriteLine("Unexpected Exception: " + ex.Message);
                    exCommandTimeout = ex;
                    intRetry = 0;
                }
            }

            if (bCommandSuccessful)
            {
                return lstReadResponse;
            }
            else if (exCommandTimeout != null)
            {
                throw new MicroFirmwareResponseException("Error recoeving data from sensor: " + exCommandTimeout.Message, exCommandTimeout);
            }
            else
            {
                // Not possible to get here - handled the error exception before calling break
                DebugBreak();
                throw new ApplicationException("Unexpected command result");
            }
        }

        /// <summary>
        /// Reuses the cached one-byte frame and its settings, with no parameter encoding and no
        /// post-write pause. Otherwise it follows the same three-attempt retry, reopen and wrap
        /// rules as SendCommand. The reply length is 8 or 14 bytes, fixed by the firmware version
        /// in force when the cache was built.
        /// </summary>
        public List<byte> SendGetDataCommand()
        {
            if (getDataCommandString == null)
            {
                getDataCommandString = new List<byte>();
                getDataCommandSetting = _commandSettings[ModuleCommand.GetPositionAndDisplacement];
                getDataCommandString.Add(getDataCommandSetting.CommandCode);
            }
            int intRetry = 3;
            bool bCommandSuccessful = false;
            List<byte> lstResponse = null;
            Exception exCommandTimeout = null;
            while (!bCommandSuccessful && intRetry > 0)
            {
                try
                {
                    OpenSerialPort(intRetry < 3);
                    if (debugOutput) System.Diagnostics.Debug.WriteLine("Sending Get Data Command");
                    _serialPort.DiscardInBuffer();
                    _serialPort.Write(getDataCommandString.ToArray(), 0, getDataCommandString.Count);

                    lstResponse = ReadResponse(getDataCommandSetting);

                    bCommandSuccessful = true;
                }
                catch (TimeoutException ex)
                {
                    System.Diagnostics.Debug.WriteLine("Timeout, retry count = " + intRetry);
                    exCommandTimeout = ex;
                    Thread.Sleep(getDataCommandSetting.RetryWaitMilliseconds);
                    intRetry--;
                }
                catch (Exception ex)
                {
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry("SendGetDataCommand()", ex);
                    System.Diagnostics.Debug.WriteLine("Unexpected Exception: " + ex.Message);
                    exCommandTimeout = ex;
                    intRetry = 0;
                }
            }
            if (bCommandSuccessful)
            {
                return lstResponse;
            }
            else if (exCommandTimeout != null)
            {
                throw new MicroFirmwareResponseException("Error receiving Position data from sensor: " + exCommandTimeout.Message, exCommandTimeout);
            }
            else
            {
                // Not possible to get here - handled the error exception before calling break
                DebugBreak();
                throw new ApplicationException("Unexpected command result for SendGetDataCommand()");
            }
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without DEBUG defined, so
        /// the throw after each call runs in every build.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugBreak()
        {
            if (Debugger.IsAttached) Debugger.Break();
        }
        /// <summary>
        /// Appends the encoded parameters to command and returns the same list. Only
        /// SetInactivityTimeout and SetSerialAndHardwareRevision are handled; any other command
        /// throws NotImplementedException.
        /// </summary>
        private static List<byte> AddCommandParameters(ModuleCommand cmd, object param, List<byte> command)
        {
            switch (cmd)
            {
                case ModuleCommand.SetInactivityTimeout:
                    UInt16 intSeconds = 0;
                    try
                    {
                        // param must be a boxed UInt16. A boxed int or a null fails the unboxing,
                        // and both that failure and the zero check are rethrown as the same "not a
                        // valid number" ApplicationException.
                        intSeconds = (UInt16)param;
                        if (intSeconds == 0) throw new ApplicationException("Timeout delay cannot be 0");
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Supplied timeout value is not a valid number. \r\n" + ex.Message, ex);
                    }

                    // Example: 300 seconds is 0x012C, so after reversal on a little-endian machine
                    // the bytes sent are 0x01, then 0x2C.
                    byte[] arrSeconds = BitConverter.GetBytes(intSeconds);
                    if (BitConverter.IsLittleEndian) Array.Reverse(arrSeconds); // Motorola format - MSB first
                    if (arrSeconds.GetLength(0) != 2)
                    {
                        throw new ApplicationException("Unexpected error setting Inactivity Timeout: Expected 2 byte Seconds value but received " +
                                                        arrSeconds.GetLength(0));
                    }
                    command.Add(arrSeconds[0]);
                    command.Add(arrSeconds[1]);
                    break;
                case ModuleCommand.SetSerialAndHardwareRevision:
                    // param must be a List<uint> of exactly three entries: serial number, major
                    // revision and minor revision. The frame becomes the 'N' byte plus 6 bytes.
                    List<uint> parameters = (List<uint>)param;

                    if (parameters.Count != 3)
                        throw new ApplicationException("Invalid params for Command '" + CommandToString(cmd) + "': expecting 3, received " + parameters.Count);

                    uint serialNumber = parameters[0];
                    // Unlike the timeout, the serial number is not reversed, so it goes out in
                    // machine order: on a little-endian machine, 0x00012345 is sent as 0x45, 0x23,
                    // 0x01, 0x00. A major revision of 258 is sent as 2.
                    byte[] arrSerialNumber = BitConverter.GetBytes(serialNumber);
                    // Only the low byte of each revision is kept.
                    byte majorRevisionNumber = (byte)parameters[1];
                    byte minorRevisionNumber = (byte)parameters[2];

                    foreach (byte b in arrSerialNumber)
                    {
                        command.Add(b);
                    }
                    command.Add(majorRevisionNumber);
                    command.Add(minorRevisionNumber);
                    break;

                default:
                    throw new NotImplementedException("Params not supported for Command '" + CommandToString(cmd) + "'");

            }
            return command;
        }
        /// <summary>
        /// Asks SerialPortHelper for ResponseLength bytes and accepts only a reply of exactly that
        /// length. A shorter or longer reply throws InsufficientDataReturnedException, with the
        /// received bytes listed in the message.
        /// </summary>
        private List<byte> ReadResponse(CommandSettings command)
        {
            List<byte> readBuffer = SerialPortHelper.ReadMicroCommandResponse(_serialPort, command.ResponseLength);
            if (readBuffer.Count != command.ResponseLength)
            {
                throw new InsufficientDataReturnedException("Incomplete response from sensor: expecting "
                                                            + command.ResponseLength + " bytes, received "
                                                            + readBuffer.Count + " bytes. Response: "
                                                            + ByteHelpers.ByteHelpers.ByteListToString(readBuffer, true));
            }
            else
            {
                if (debugOutput) System.Diagnostics.Debug.WriteLine("Module Response: \r\n" + ByteHelpers.ByteHelpers.ByteListToString(readBuffer, true));
                return readBuffer;
            }
        }

    }
}
