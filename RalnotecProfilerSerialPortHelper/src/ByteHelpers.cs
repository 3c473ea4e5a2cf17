using System;
using System.Collections.Generic;
using System.Text;

namespace Ralnotec.Profiler.ByteHelpers
{
    /// <summary>
    /// Conversions between bytes and hex text, used for the module's responses and the firmware
    /// image lines.
    /// </summary>
    public static class ByteHelpers
    {
        /// <summary>
        /// Two hex digits per byte; with spaced set, the bytes are separated by spaces.
        /// </summary>
        public static string ByteListToString(this List<byte> bytes, bool spaced = false)
        {
            return ByteArrayToString(bytes.ToArray(), spaced);
        }

        public static string ByteArrayToString(byte[] bytes, bool spaced = false)
        {
            StringBuilder text = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (spaced && text.Length > 0)
                    text.Append(' ');
                text.Append(b.ToString("X2"));
            }
            return text.ToString();
        }

        /// <summary>
        /// Reads two hex digits per byte; a bad digit throws FormatException.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
