/*
 * Reads device replies from a SerialPort into byte lists in three ways: draining whatever arrives
 * after the first byte, collecting a fixed number of bytes, or reading one newline-terminated
 * line. The methods are static and share one static Stopwatch, which the line reader restarts to
 * time its read.
 */
using Ralnotec.Profiler.ByteHelpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace Ralnotec.Profiler.SerialPortHelpers
{
    public class SerialPortHelper
    {
        private static Stopwatch sw = new System.Diagnostics.Stopwatch();
        public static List<byte> ReadSerialResponse(SerialPort port)
        {
            List<byte> response = new List<byte>();
            try
            {
                int next = 0;
                // The first ReadByte blocks for up to the port's ReadTimeout, but reading then
                // stops as soon as the receive buffer is briefly empty, so a reply that arrives
                // with pauses can come back only in part.
                do
                {
                    next = port.ReadByte();
                    if (next >= 0)
                    {
                        response.Add((byte)next);
                    }
                } while (port.BytesToRead > 0 && next >= 0);
            }
            catch (TimeoutException toex)
            {
                // The message includes the bytes received before the timeout.
                throw new ApplicationException($"Timeout reading response: byteCount = {response.Count}, data = {response.ByteListToString()}", toex);
            }
            sw.Stop();
            return response;
        }

        public static List<byte> ReadMicroCommandResponse(SerialPort port, int expectedBytes)
        {
            List<byte> response = new List<byte>(expectedBytes);
            int next = 0;
            int count = 0;
            // Because this is a do-while, at least one byte is read even when expectedBytes is
            // zero, and a timeout is not caught here.
            do
            {
                next = port.ReadByte();
                if(next >= 0)
                {
                    response.Add((byte)next);
                    count++;
                }
            } while (count < expectedBytes && next >= 0);
            return response;
        }

        public static List<byte> ReadMicroCommandResponseLine(SerialPort port)
        {
            List<byte> response = new List<byte>();
            string line = "";
            bool timeout = false;
            int savedTimeout = 0;
            long sinceTimeout = 0;
            try
            {
                sw.Restart();
                // ReadLine waits for the port's NewLine sequence and returns the text without it.
                line = port.ReadLine();
            }
            catch(TimeoutException)
            {
                timeout = true;
                sinceTimeout = sw.ElapsedMilliseconds;
            }
            if(timeout)
            {
                int next = 0;
                savedTimeout = port.ReadTimeout;
                // Drain the partial reply so the exception can report it and the next read starts
                // after it.
                while (port.BytesToRead > 0 && next >= 0)
                {
                    next = port.ReadByte();
                    if (next >= 0)
                    {
                        response.Add((byte)next);
                    }
                }
                System.Diagnostics.Debug.WriteLine($"ReadMicroCommandResponseLine: Timeout reading response: byteCount = {response.Count}, data = {response.ByteListToString()}, port timeout = {savedTimeout} msec elapsed = {sinceTimeout} msec");
                throw new TimeoutException($"Timeout reading response: byteCount = {response.Count}, data = {response.ByteListToString()}, port timeout = {savedTimeout} msec elapsed = {sinceTimeout} msec");

            }
            // ASCII encoding replaces any non-ASCII character with '?'.
            response = Encoding.ASCII.GetBytes(line).ToList<byte>();
            sw.Stop();
            return response;
        }
    }
}
