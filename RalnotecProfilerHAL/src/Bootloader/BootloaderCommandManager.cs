using System;
using System.Collections.Generic;
using System.IO.Ports;

using Ralnotec.Profiler.SerialPortHelpers;


namespace Ralnotec.Profiler.Bootloader
{
    /// <summary>
    /// Sends bootloader commands over the serial port that ModuleCommandManager opened. A command
    /// is its code byte followed by its data, if any (WriteHex: the bytes of one Intel HEX line,
    /// whose own byte count tells its length). Each reply is one line ended by the port's NewLine:
    /// its bytes are the payload, and an empty line is an acknowledgement.
    /// </summary>
    public class BootloaderCommandManager
    {
        #region Command
        public enum Command
        {
            GetVersion,
            EraseFlash,
            WriteHex,
            JumpToApp
        }
        private static byte CommandCode(Command cmd)
        {
            switch (cmd)
            {
                case Command.GetVersion: return Convert.ToByte('V');
                case Command.EraseFlash: return Convert.ToByte('E');
                case Command.WriteHex: return Convert.ToByte('W');
                case Command.JumpToApp: return Convert.ToByte('J');
            }
            // Reached only for values outside the enum.
            throw new ApplicationException("Unknown Bootloader Command '" + cmd.ToString() + "'");
        }
        #endregion

        private SerialPort _serialPort;

        public BootloaderCommandManager(SerialPort serialPort)
        {
            _serialPort = serialPort;
        }

        public void SendCommand(Command cmd, byte[] data)
        {
            List<byte> command = new List<byte>();
            command.Add(CommandCode(cmd));
            if (data != null) command.AddRange(data);

            // Discards stale bytes, such as a late acknowledgement, so they are not read as this
            // command's reply.
            _serialPort.DiscardInBuffer();
            _serialPort.Write(command.ToArray(), 0, command.Count);
        }

        /// <summary>
        /// Reads one reply line and returns its payload; throws TimeoutException when no line comes
        /// within the port's ReadTimeout.
        /// </summary>
        public List<byte> ReadResponse()
        {
            return SerialPortHelper.ReadMicroCommandResponseLine(_serialPort);
        }
    }
}
