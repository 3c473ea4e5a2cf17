/*
 * Writes a device recording as a text file of tag,value lines and reads such a file back into a
 * DeviceRecording. SerializeToFile emits fixed header lines, then one Bar row per bar and one
 * Sample row per sample. DeserializeFromFile splits each line at its first comma and dispatches on
 * the tag, so header order does not matter on read. Dates and numbers are written in the invariant
 * culture and parsed back with en-US. GenerateRecordingFilename builds a file name from folder,
 * machine and creation time, ending in the .ptr extension.
 */
using System;
using Ralnotec.Profiler.ErrorLogger;
using System.IO;

namespace Ralnotec.Profiler.DAL
{
    public class DeviceRecordingSerializer
    {
        /// <summary>
        /// Separates a tag from its value, and separates the fields inside Bar and Sample rows. For
        /// scalar tags the reader splits only at the first one, so a value such as the notes may
        /// itself contain commas.
        /// </summary>
        const char kSepchar = ',';
        /// <summary>
        /// "MMMM" writes the full month name. Dates and numbers are written in the invariant
        /// culture, which reads back with en-US whatever the current culture is.
        /// </summary>
        const string kDateFormat = "yyyy-MMMM-dd HH:mm:ss";
        static readonly System.Globalization.CultureInfo kFileCulture = System.Globalization.CultureInfo.InvariantCulture;
        const string _fileExtension = ".ptr";

        /// <summary>
        /// Shared with GenerateRecordingFilename, which appends it to every generated name.
        /// </summary>
        public static string FileExtension
        {
            get { return DeviceRecordingSerializer._fileExtension; }
        }

        /// <summary>
        /// Used only when a line fails to parse in DeserializeFromFile, to record the failing line
        /// before the exception is rethrown.
        /// </summary>
        IErrorLogger _errorLogger;

        public DeviceRecordingSerializer(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
        }



        /// <summary>
        /// Writes the header tags, then the two counts, then all Bar rows before all Sample rows.
        /// The caller owns the writer and must flush or close it; this method does neither. When
        /// AutostopBarCount or AutostopCircumference is null, an empty field is written, and the
        /// reader turns that back into null.
        /// </summary>
        public void SerializeToFile(StreamWriter streamWriter, DeviceRecording recording)
        {
            streamWriter.WriteLine("ID" + kSepchar + recording.ID);
            streamWriter.WriteLine("DeviceID" + kSepchar + recording.DeviceID);
            streamWriter.WriteLine("MachineName" + kSepchar + recording.MachineName);
            streamWriter.WriteLine("FolderName" + kSepchar + recording.FolderName);

            streamWriter.WriteLine("RecordingDatetimeStart" + kSepchar + recording.RecordingDatetimeStart.ToString(kDateFormat, kFileCulture));
            streamWriter.WriteLine("RecordingDatetimeEnd" + kSepchar + recording.RecordingDatetimeEnd.ToString(kDateFormat, kFileCulture));
            streamWriter.WriteLine("RecordingDatetimeCreated" + kSepchar + recording.RecordingDatetimeCreated.ToString(kDateFormat, kFileCulture));

            streamWriter.WriteLine("RecordingGroupID" + kSepchar + recording.RecordingGroupID);

            // The LastSaved line is written only when a value exists. On read, an absent line
            // leaves the property as the new DeviceRecording starts it.
            if (recording.RecordingDatetimeLastSaved != null)
            {
                streamWriter.WriteLine("RecordingDatetimeLastSaved" + kSepchar + ((DateTime) recording.RecordingDatetimeLastSaved).ToString(kDateFormat, kFileCulture));
            }

            streamWriter.WriteLine("RecordingNotes" + kSepchar + recording.RecordingNotes);
            streamWriter.WriteLine("UserCreatedBy" + kSepchar + recording.UserCreatedBy);
            // The enum is stored as its integer, so Continuous is 0, Bars is 1 and Unknown is 2.
            // Reordering eRecordingType changes how existing files read back.
            streamWriter.WriteLine("RecordingType" + kSepchar + (int) recording.RecordingType);
            streamWriter.WriteLine("AutostopBarCount" + kSepchar + recording.AutostopBarCount);
            streamWriter.WriteLine("AutostopCircumference" + kSepchar + Convert.ToString(recording.AutostopCircumference, kFileCulture));
            // Stored as Y or N under a tag that differs from the property name. The reader treats
            // any value other than exactly Y as false.
            streamWriter.WriteLine("RecordedSingleRevolution" + kSepchar + (recording.MeasuredExactlyOneRevolution ? "Y" : "N"));
            streamWriter.WriteLine("MinSensorDisplacement" + kSepchar + recording.MinSensorDisplacement.ToString(kFileCulture));
            streamWriter.WriteLine("MaxSensorDisplacement" + kSepchar + recording.MaxSensorDisplacement.ToString(kFileCulture));

            // The reader ignores both counts and builds the lists from the rows that follow.
            streamWriter.WriteLine("Bars" + kSepchar + recording.Bars.Count);
            streamWriter.WriteLine("Samples" + kSepchar + recording.RecordingSamples.Count);

            foreach (Bar bar in recording.Bars)
            {
                // Each row ends with a trailing comma, so splitting gives one extra empty field
                // that the reader ignores. Numbers use the file culture, so a comma decimal
                // separator never shifts the fields.
                streamWriter.WriteLine("Bar" + kSepchar + bar.Sequence + kSepchar + bar.StartPos.ToString(kFileCulture) + kSepchar + bar.EndPos.ToString(kFileCulture) + kSepchar + bar.MinDispl.ToString(kFileCulture) + kSepchar + bar.MaxDispl.ToString(kFileCulture) + kSepchar);
            }
            foreach (Sample sample in recording.RecordingSamples)
            {
                // Sample rows use the same trailing-comma layout: after the tag,
                // "position,displacement," splits into three fields, of which only the first two
                // are read.
                streamWriter.WriteLine("Sample" + kSepchar + sample.Position.ToString(kFileCulture) + kSepchar + sample.Displacement.ToString(kFileCulture) + kSepchar);
            }
        }

        /// <summary>
        /// Convenience overload that takes folder, machine and creation time from the recording.
        /// </summary>
        public static string GenerateRecordingFilename(DeviceRecording recording)
        {
            return GenerateRecordingFilename(
                recording.FolderName,
                recording.MachineName,
                recording.RecordingDatetimeCreated);

        }


        /// <summary>
        /// Joins folder, machine and time with '!' and then turns every space into an underscore,
        /// including spaces inside the names. For folder "Folder A", machine "Machine 101" and a
        /// time of 14:07:09 the result is Folder_A!Machine_101!&lt;day-month-year&gt;_14-07-09.ptr.
        /// The month abbreviation here comes from the current culture, unlike the file contents.
        /// Times are kept to the second, so two recordings of one folder and machine created within
        /// the same second get the same name.
        /// </summary>
        public static string GenerateRecordingFilename(string folder, string machine, DateTime recordingDatetime)
        {
            string retVal;

            retVal = folder + '!' + machine + '!' + recordingDatetime.ToString("dd-MMM-yy_HH-mm-ss") + FileExtension;
            retVal = retVal.Replace(" ", "_");

            return retVal;
        }

        /// <summary>
        /// Reads lines until the end of the stream and fills one new DeviceRecording. Lines without
        /// a comma are skipped, and a repeated scalar tag overwrites the earlier value. Bar and
        /// Sample rows are appended in file order. The first line that fails to parse is logged and
        /// its exception rethrown, so no partial recording is returned. The reader is not disposed
        /// here, which leaves the caller's stream open.
        /// </summary>
        public DeviceRecording DeserializeFromFile(FileStream fileStream)
        {
            // Set to true to echo each raw line and its tag/value split to debug output.
            bool debugDeserialize = false;
            string line;
            int posSep;
            string tag;
            string value;
            string[] valueAsArray;

            DeviceRecording deviceRecording = new DeviceRecording();

            StreamReader streamReader = new StreamReader(fileStream);

            line = streamReader.ReadLine();

            while (line != null)
            {
                try
                {
                    if (debugDeserialize) System.Diagnostics.Debug.WriteLine(line);
                    // Only the first comma matters: for "RecordingNotes,a,b" the tag is
                    // RecordingNotes and the value is "a,b".
                    posSep = line.IndexOf(kSepchar);

                    if (posSep >= 0)
                    {
                        tag = line.Substring(0, posSep);
                        value = line.Substring(posSep + 1);

                        if (debugDeserialize) System.Diagnostics.Debug.WriteLine("DeserializeFromFile: Tag = " + tag + ", Value = " + value);

                        switch (tag)
                        {
                            case "ID":
                                // Guid text that does not parse throws, and the catch below logs
                                // and rethrows it.
                                deviceRecording.ID = new Guid(value);
                                break;

                            case "DeviceID":
                                deviceRecording.DeviceID = value;
                                break;

                            case "MachineName":
                                deviceRecording.MachineName = value;
                                break;

                            case "FolderName":
                                deviceRecording.FolderName = value;
                                break;

                            case "RecordingDatetimeStart":
                                deviceRecording.RecordingDatetimeStart = DateTime.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;

                            case "RecordingDatetimeEnd":
                                deviceRecording.RecordingDatetimeEnd = DateTime.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;


                            case "RecordingDatetimeCreated":
                                deviceRecording.RecordingDatetimeCreated = DateTime.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;

                            case "RecordingDatetimeLastSaved":
                                deviceRecording.RecordingDatetimeLastSaved = DateTime.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;


                            case "RecordingNotes":
                                deviceRecording.RecordingNotes = value;
                                break;

                            case "RecordingGroupID":
                                deviceRecording.RecordingGroupID = new Guid(value);
                                break;

                            case "UserCreatedBy":
                                deviceRecording.UserCreatedBy = value;
                                break;

                            case "RecordingType":
                                // Any integer is accepted here, including one with no named
                                // eRecordingType member, because the cast does not check range.
                                deviceRecording.RecordingType = (eRecordingType)int.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;

                            case "AutostopBarCount":
                                // An empty field means the count was null when it was written.
                                if (value.Length > 0)
                                {
                                    deviceRecording.AutostopBarCount = int.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                }
                                else
                                {
                                    deviceRecording.AutostopBarCount = null;
                                }
                                break;

                            case "AutostopCircumference":
                                if (value.Length > 0)
                                {
                                    deviceRecording.AutostopCircumference = double.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                }
                                else
                                {
                                    deviceRecording.AutostopCircumference = null;
                                }
                                break;

                            case "RecordedSingleRevolution":
                                deviceRecording.MeasuredExactlyOneRevolution = (value == "Y");
                                break;

                            case "MinSensorDisplacement":
                                deviceRecording.MinSensorDisplacement = double.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;

                            case "MaxSensorDisplacement":
                                deviceRecording.MaxSensorDisplacement = double.Parse(value, new System.Globalization.CultureInfo("en-US"));
                                break;

                            case "Bar":
                                // Splitting "seq,start,end,min,max," yields six fields, the last
                                // one empty. A row with fewer than five fields throws an index
                                // error, which aborts the load like any other parse failure.
                                valueAsArray = value.Split(kSepchar);
                                Bar bar = new Bar();
                                bar.Sequence = int.Parse(valueAsArray[0], new System.Globalization.CultureInfo("en-US"));
                                bar.StartPos = double.Parse(valueAsArray[1], new System.Globalization.CultureInfo("en-US"));
                                bar.EndPos = double.Parse(valueAsArray[2], new System.Globalization.CultureInfo("en-US"));
                                bar.MinDispl = double.Parse(valueAsArray[3], new System.Globalization.CultureInfo("en-US"));
                                bar.MaxDispl = double.Parse(valueAsArray[4], new System.Globalization.CultureInfo("en-US"));
                                deviceRecording.Bars.Add(bar);
                                break;

                            case "Sample":
                                valueAsArray = value.Split(kSepchar);
                                Sample sample = new Sample();
                                sample.Position = double.Parse(valueAsArray[0], new System.Globalization.CultureInfo("en-US"));
                                sample.Displacement = double.Parse(valueAsArray[1], new System.Globalization.CultureInfo("en-US"));
                                deviceRecording.RecordingSamples.Add(sample);
                                break;

                            case "Bars":
                            case "Samples":
                                //This line telss us how many bars / samples there are,
                                //which we just ignore (it's really to help humans).
                                break;

                            default:
                                // Unknown tags only reach debug output and do not stop the load,
                                // so files with extra tags still read.
                                System.Diagnostics.Debug.WriteLine("** UNKNOWN LINE ***" + line);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message includes the raw line so the log shows which input failed.
                    string errMsg = "Cannot parse line '" + line + "'. Error: " + ex.Message;
                    System.Diagnostics.Debug.WriteLine("DeserializeFromFile(): " + errMsg);
                    _errorLogger.WriteLogEntry(errMsg, ex);
                    // A bare throw keeps the original exception and stack trace for the caller.
                    throw;
                }

                line = streamReader.ReadLine();
            }

            return deviceRecording;
        }


    }
}
