// Stand-in for the sensor module on COM1 (a wheel that counts position and a probe that measures
// displacement), speaking the module's protocol (007 ModuleCommandManager) and the bootloader
// protocol (007 BootloaderCommandManager) on standard input and output. socat links it to a pty:
//   socat PTY,link=COM1,raw,echo=0 EXEC:"mono ModuleSimulator.exe [options]"
// Options (lengths in mm):
//   --firmware 4.1.1  --serial 1001  --revision 1.0  --flashed 4.1.1 (version after an update)
//   --bar-width 40  --gap-width 2  --gap-depth 1.5  --bar-count 12  --runout 0.05
//   (the program finds a gap only where it spans at most about 5 samples: gap <= 5 * speed / rate)
//   --wheel-diameter 20  --wheel-slots 100 (as in the program's settings)
//   --speed 50 (mm/s)  --rate 100 (samples/s)
// The wheel turns at a steady speed. 'Z' sets the wheel at the leading edge of the first bar and
// counts position from there in steps of pi*diameter/slots/4 (clsHardwareBase.PositionSize); the
// displacement is that of the machine at the counted position: each bar is a flat face, raised by
// a run-out that varies round the machine, followed by a gap that drops by the gap depth. Samples
// taken at the sample rate between 'Z' and 'T' are buffered and delivered one per 'D'.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace Ralnotec.Profiler.ModuleSimulator
{
    class ModuleSimulator
    {
        Dictionary<string, string> _options = new Dictionary<string, string>();
        Stream _input = Console.OpenStandardInput();
        Stopwatch _clock = Stopwatch.StartNew();

        Version _firmware, _flashed;
        uint _serial;
        byte _revision;
        double _barWidth, _gapWidth, _gapDepth, _runout, _positionSize, _speed, _rate;
        int _barCount;

        double _zeroTime;          // time of the last 'Z' (or of the start)
        double? _stopTime;         // time of the last 'T' after it
        bool _recorded;            // a 'Z' has started a recording
        int _delivered;            // samples already given by 'D'
        bool _bootloader, _erased, _imageOk;

        static int Main(string[] args)
        {
            try
            {
                new ModuleSimulator(args).Run();
                return 0;
            }
            catch (EndOfStreamException)
            {
                return 0;
            }
        }

        ModuleSimulator(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2) _options[args[i].TrimStart('-')] = args[i + 1];
            _firmware = new Version(Option("firmware", "4.1.1"));
            _flashed = new Version(Option("flashed", "4.1.1"));
            _serial = uint.Parse(Option("serial", "1001"), CultureInfo.InvariantCulture);
            Version revision = new Version(Option("revision", "1.0"));
            _revision = (byte)(revision.Major * 10 + revision.Minor);
            _barWidth = Number("bar-width", "40");
            _gapWidth = Number("gap-width", "2");
            _gapDepth = Number("gap-depth", "1.5");
            _barCount = (int)Number("bar-count", "12");
            _runout = Number("runout", "0.05");
            _positionSize = Math.PI * Number("wheel-diameter", "20") / Number("wheel-slots", "100") / 4;
            _speed = Number("speed", "50");
            _rate = Number("rate", "100");
        }

        string Option(string name, string defaultValue)
        {
            string value;
            return _options.TryGetValue(name, out value) ? value : defaultValue;
        }

        double Number(string name, string defaultValue)
        {
            return double.Parse(Option(name, defaultValue), CultureInfo.InvariantCulture);
        }

        double Now { get { return _clock.Elapsed.TotalSeconds; } }

        int CountAt(double time)
        {
            return (int)Math.Floor(_speed * (time - _zeroTime) / _positionSize);
        }

        float DisplacementAt(int count)
        {
            double x = count * _positionSize;
            double period = _barWidth + _gapWidth;
            int bar = (int)Math.Floor(x / period);
            double face = _runout * Math.Sin(2 * Math.PI * bar / _barCount);
            double d = (x - bar * period < _barWidth) ? face : face - _gapDepth;
            return (float)Math.Max(-3.3, Math.Min(3.3, d));
        }

        void Run()
        {
            Stream output = Console.OpenStandardOutput();
            Console.Error.WriteLine("Module: firmware " + _firmware + ", serial " + _serial + " ready");
            int cmd;
            while ((cmd = _input.ReadByte()) >= 0)
            {
                byte[] reply = _bootloader ? BootloaderCommand((char)cmd) : ModuleCommand((char)cmd);
                if (reply == null) continue;
                output.Write(reply, 0, reply.Length);
                output.Flush();
            }
        }

        byte[] Read(int length)
        {
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                int b = _input.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                data[i] = (byte)b;
            }
            return data;
        }

        static readonly byte[] OK = { (byte)'A' };

        byte[] ModuleCommand(char cmd)
        {
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            switch (cmd)
            {
                case 'V':
                    writer.Write(Encoding.ASCII.GetBytes("PROFILER SENSOR "));
                    writer.Write(new byte[] { (byte)_firmware.Major, (byte)_firmware.Minor, (byte)Math.Max(0, _firmware.Build) });
                    writer.Write(_serial);
                    writer.Write(_revision);
                    writer.Write((byte)1);  // test status: passed
                    break;
                case 'R':
                    writer.Write(DisplacementAt(CountAt(Now)));
                    break;
                case 'D':
                    int available = _recorded ? (int)Math.Floor(((_stopTime ?? Now) - _zeroTime) * _rate) + 1 : 0;
                    int count = CountAt(Now);
                    int remaining = -1;
                    if (_delivered < available)
                    {
                        count = CountAt(_zeroTime + _delivered / _rate);
                        remaining = available - ++_delivered;
                    }
                    if (_firmware >= new Version(4, 0, 0))
                    {
                        writer.Write(unchecked((ushort)count));
                        writer.Write(DisplacementAt(count));
                    }
                    else
                    {
                        writer.Write(count * 0.5f);
                        writer.Write(DisplacementAt(count));    // inner
                        writer.Write(DisplacementAt(count));    // outer
                    }
                    writer.Write((short)remaining);
                    break;
                case 'Z':
                    _zeroTime = Now;
                    _stopTime = null;
                    _recorded = true;
                    _delivered = 0;
                    return OK;
                case 'T':
                    if (_stopTime == null) _stopTime = Now;
                    return OK;
                case 'S':
                    return OK;
                case 'O':
                    byte[] seconds = Read(2);
                    Console.Error.WriteLine("Module: inactivity timeout " + (seconds[0] * 256 + seconds[1]) + " s");
                    return OK;
                case 'N':
                    byte[] parameters = Read(6);
                    _serial = BitConverter.ToUInt32(parameters, 0);
                    _revision = parameters[4];
                    return OK;
                case 'I':
                    _bootloader = true;
                    return OK;
                default:
                    return null;
            }
            return reply.ToArray();
        }

        byte[] BootloaderCommand(char cmd)
        {
            string reply = "";
            switch (cmd)
            {
                case 'V':
                    reply = "\x01\x00";     // bootloader 1.0
                    break;
                case 'E':
                    _erased = _imageOk = true;
                    break;
                case 'W':
                    byte[] head = Read(1);
                    byte[] record = Read(4 + head[0]);  // address, type, data, checksum
                    int sum = head[0];
                    foreach (byte b in record) sum += b;
                    if ((sum & 0xFF) != 0 || !_erased)
                    {
                        _imageOk = false;
                        reply = _erased ? "BAD CHECKSUM" : "NOT ERASED";
                    }
                    break;
                case 'J':
                    if (_erased && _imageOk) _firmware = _flashed;
                    _bootloader = _erased = false;
                    Console.Error.WriteLine("Module: firmware " + _firmware + " running");
                    break;
                default:
                    return null;
            }
            return Encoding.ASCII.GetBytes(reply + "\n");
        }
    }
}
