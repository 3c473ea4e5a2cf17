using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// provides access to battery state / level info which is not available via the .NET Compact Framework SystemState class
    /// Source for info: http://forums.microsoft.com/msdn/showpost.aspx?postid=1100535&siteid=1&sb=0&d=1&at=7&ft=11&tf=0&pageid=2
    ///                  http://forums.microsoft.com/MSDN/ShowPost.aspx?SiteID=1&PageID=0&guid=&PostID=2276410
    /// </summary>
    public class BatteryLevelHelper
    {
        /// <summary>
        /// Returns 1 on success. BatteryLevelPercent treats any other value as failure.
        /// </summary>
        [DllImport("coredll")]
        private static extern uint GetSystemPowerStatusEx(  SYSTEM_POWER_STATUS_EX lpSystemPowerStatus, bool fUpdate);

        [DllImport("coredll")]
        private static extern uint GetSystemPowerStatusEx2(SYSTEM_POWER_STATUS_EX2 lpSystemPowerStatus, UInt32 dwLen, bool fUpdate);    

        /// <summary>
        /// Values are ordered by rising severity, with Unknown last.
        /// </summary>
        public enum BatteryStatus {OK=0, Warning=1, Alarm=2, Unknown=3};


        /// <summary>
        /// Null when the native call does not report success, or reports the level as unknown
        /// (255). Passing false for fUpdate reads the cached status instead of querying the
        /// battery driver.
        /// </summary>
        public static int? BatteryLevelPercent
        {
            get
            {
                SYSTEM_POWER_STATUS_EX powerStatusEx = new SYSTEM_POWER_STATUS_EX();

                if (GetSystemPowerStatusEx(powerStatusEx, false) == 1 && powerStatusEx.BatteryLifePercent != 255)
                {
                    return powerStatusEx.BatteryLifePercent;
                }
                else return null;
            }
        }

        public static BatteryStatus BatteryState
        {
            get
            {
                BatteryStatus state = BatteryStatus.Unknown;
                int? percent = BatteryLevelPercent;
                if (!percent.HasValue)
                    state = BatteryStatus.Unknown;
                else
                {
                    // Fixed thresholds. Below 15 gives Alarm, 15 to 29 gives Warning, and 30 or
                    // more gives OK. For example, 20 gives Warning.
                    if (percent.Value < 15) state = BatteryStatus.Alarm;
                    else if (percent.Value < 30) state = BatteryStatus.Warning;
                    else state = BatteryStatus.OK;
                }

                return state;
            }
        }
    }

    /// <summary>
    /// C# equivalent for WinCE structure defined in PM.h. Although it cant be seen from documentation, this structure only works after they added the extended fields introduced in SYSTEM_POWER_STATUS_EX
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class SYSTEM_POWER_STATUS_EX2
    {       
        /// <summary>
        /// Field order and byte/uint widths mirror the native structure. Reordering or retyping any
        /// field shifts every field after it.
        /// </summary>
        public byte ACLineStatus;             // AC line status
        public byte BatteryFlag;              // battery charge status
        public byte BatteryLifePercent;       // percentage of full battery charge remaining
        public byte Reserved1;                // reserved
        public uint BatteryLifeTime;          // number of seconds of battery life remaining
        public uint BatteryFullLifeTime;      // number of seconds of battery life when at full charge
        public byte Reserved2;
        public byte BackupBatteryFlag;        // backup battery charge status
        public byte BackupBatteryLifePercent; // percentage of full backup battery charge remaining
        public byte Reserved3;                // reserved
        public uint BackupBatteryLifeTime;    // number of seconds of backup battery life remaining
        public uint BackupBatteryFullLifeTime;// number of seconds of backup battery life when at full charge. 
        /// <summary>
        /// The following flags are only valid if SysFlags flag is set
        /// </summary>
        public uint BatteryVoltage;			//in mVolts
        public uint BatteryCurrent;			//in mA; + is charging, - is discharging
        public uint BatteryAverageCurrent;	    //Avg. between charge states
        public uint BatteryAverageInterval;	    //in ms.
        public uint BatterymAHourConsumed;		//since system reset (reset on charger)
        public uint BatteryTemperature;		//in 10ths of a deg. C 2982 = 298.2 K = 25.35 C
        public uint BackupBatteryVoltage;      //mVolts

        public byte BatteryChemistry;			//See BATTERY_CHEMISTRY_XXXX constants .. these may be different than either loader or batdrv reported.
    }



    /// <summary>
    /// Same leading fields as SYSTEM_POWER_STATUS_EX2, in the same order and widths as the native
    /// structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class SYSTEM_POWER_STATUS_EX
    {
        public byte ACLineStatus;             // AC line status
        public byte BatteryFlag;              // battery charge status
        public byte BatteryLifePercent;       // percentage of full battery charge remaining
        public byte Reserved1;                // reserved
        public uint BatteryLifeTime;          // number of seconds of battery life remaining
        public uint BatteryFullLifeTime;      // number of seconds of battery life when at full charge
        public byte Reserved2;
        public byte BackupBatteryFlag;        // backup battery charge status
        public byte BackupBatteryLifePercent; // percentage of full backup battery charge remaining
        public byte Reserved3;                // reserved
        public uint BackupBatteryLifeTime;    // number of seconds of backup battery life remaining
        public uint BackupBatteryFullLifeTime;// number of seconds of backup battery life when at full charge.     
    }

    /// <summary>
    /// this source accesses the settings from the current assemblies app.config
    /// </summary>
    public class ConfigurationSettings
    {
        /// <summary>
        /// Stored values are compared as exact, case-sensitive strings.
        /// </summary>
        private const string kMeasurementUnitType = "MeasurementUnitType";
        private const string kMeasurementUnitTypeMetric = "metric";
        private const string kMeasurementUnitTypeImperial = "imperial";
    

        private const string kRecordingInputSource = "RecordingInputSource";
        private const string kRecordingInputSourceSensor = "sensor";
        private const string kRecordingInputSourceFile = "file";

        private const string kBeepOnEachScreenTap = "BeepOnEachScreenTap";      
        private const string kRemoveDuplicateSamples = "RemoveDuplicateSamples";

        private const string kValueTrue = "true";
        private const string kValueFalse = "false";

        private const string kMBTBWarningLevel = "MBTBWarningLevel";
        private const string kMBTBErrorLevel = "MBTBErrorLevel";
        private const string kTIRWarningLevel = "TIRWarningLevel";
        private const string kTIRErrorLevel = "TIRErrorLevel";

        private const string kBarHeightSampleMaxDiff = "BarHeightSampleMaxDiff";
        private const string kLastDeviceUserID = "LastDeviceUserID";

        private const string kBatteryWarningLevel = "BatteryWarningLevel";
        private const string kBatteryAlarmLevel = "BatteryAlarmLevel";

        private const string kDelayBetweenFileSamplesMsec = "DelayBetweenFileSamplesMsec";

        private const string kSensorWheelDiameter = "SensorWheelDiameter";

        private const string kSensorNumberOfSlots = "SensorNumberOfSlots";
        private const string kSensorInactivityTimeoutSec = "SensorInactivityTimeoutSec";

        private const string kBarGroupSize = "BarGroupSize";

        /// <summary>
        /// Filled once by the static constructor and holds every value as a string. Setters change
        /// only this collection until Update writes it out.
        /// </summary>
        private static System.Collections.Specialized.NameValueCollection m_settings = null;
        private static string m_settingsFilename = null;
        public enum eMeasurementUnitType { Metric = 0, Imperial = 1 };
        public enum eRecordingInputSource { Sensor = 0, File = 1 };
      
        /// <summary>
        /// Runs on first use of any member. An exception here, such as a missing file or no
        /// appSettings, surfaces as TypeInitializationException, and the class stays unusable for
        /// the rest of the process.
        /// </summary>
        static ConfigurationSettings()
        {
            m_settingsFilename = GetConfigFileName();

            if (!System.IO.File.Exists(m_settingsFilename))
                throw new Exception("Config file " + m_settingsFilename + " does not exist");

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(m_settingsFilename);

            System.Xml.XmlNodeList nodeList =  doc.GetElementsByTagName("appSettings");
            if (nodeList.Count <= 0)
                throw new Exception("Config file " + m_settingsFilename + " does not contain 'appSettings' section");

            // ok load the 'appSettings' section into a config collection
            m_settings = new System.Collections.Specialized.NameValueCollection();
            // Children of every appSettings element are merged. Add on an existing key appends, so
            // a key listed twice reads back comma-joined, e.g. "a,b".
            foreach (System.Xml.XmlNode node in nodeList)
            {              
                foreach (System.Xml.XmlNode additionNode in node.ChildNodes)
                {           
                   // Only comments are skipped. A child lacking a key or value attribute throws
                   // NullReferenceException.
                   if (additionNode.NodeType != System.Xml.XmlNodeType.Comment) 
                        m_settings.Add(additionNode.Attributes["key"].Value, additionNode.Attributes["value"].Value);
                }
            }

            // Forced on every start. Any file value is replaced in memory, and the next Update
            // writes "sensor" back.
            RecordingInputSource = eRecordingInputSource.Sensor; // set default
        }


        /// <summary>
        /// returns the name of the .config file next to the executing assembly
        /// </summary>
        /// <returns></returns>
        private static string GetConfigFileName()
        {
            // The config file is the manifest module name plus ".config" in the assembly's
            // directory. For example, Profiler.exe reads Profiler.exe.config.
            string path = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

            string configFileName = System.IO.Path.Combine(path, System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name + ".config");

            return configFileName;
        }

        /// <summary>
        /// Flushes the current stored settings to the app.config file, just one level down from the appSettings section
        /// </summary>
        public static void Update()
        {
            // Rewrites the whole file from memory. Anything other than the appSettings add
            // entries, comments included, is lost.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(m_settingsFilename, System.Text.Encoding.UTF8);
            // 
            // Write config file header
            //
            writer.WriteStartDocument();

            writer.WriteStartElement("configuration");
            writer.WriteStartElement("appSettings");
            // Entries keep collection order: file order first, then keys first set at run time.
            for (int i = 0; i < m_settings.Count; i++)
            {
                writer.WriteStartElement("add");
                writer.WriteStartAttribute("key", String.Empty);
                writer.WriteRaw(m_settings.GetKey(i));
                writer.WriteEndAttribute();
                writer.WriteStartAttribute("value", String.Empty);
                writer.WriteRaw(m_settings.Get(i));
                writer.WriteEndAttribute();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();
        }

        public static eMeasurementUnitType MeasurementUnitType
        {
            get
            {
                // Anything other than exactly "metric", including a missing key, reads as
                // Imperial.
                if (m_settings[kMeasurementUnitType] == kMeasurementUnitTypeMetric)
                    return eMeasurementUnitType.Metric;
                else
                    return eMeasurementUnitType.Imperial;
            }
            set
            {
                m_settings[kMeasurementUnitType] = (value == eMeasurementUnitType.Metric ? kMeasurementUnitTypeMetric : kMeasurementUnitTypeImperial);           
                
            }
        }

        public static eRecordingInputSource RecordingInputSource
        {
            get
            {
                string val = m_settings[kRecordingInputSource];

                // Anything other than exactly "sensor" reads as File.
                if (val == kRecordingInputSourceSensor)
                    return eRecordingInputSource.Sensor;
                else
                    return eRecordingInputSource.File;

            }
            set
            {
                m_settings[kRecordingInputSource] = (value == eRecordingInputSource.Sensor ? kRecordingInputSourceSensor : kRecordingInputSourceFile);            
            }
        }

        public static bool BeepOnEachScreenTap
        {
            get
            {
                // Only exactly "true" is true. "True" or a missing key reads as false.
                return (m_settings[kBeepOnEachScreenTap] == kValueTrue);         
            }
            set
            {
                m_settings[kBeepOnEachScreenTap] = (value ? kValueTrue : kValueFalse);
            }
        }


      
        public static bool RemoveDuplicateSamples
        {
            get
            {
                return (m_settings[kRemoveDuplicateSamples] == kValueTrue);

            }
            set
            {
                m_settings[kRemoveDuplicateSamples] = (value ? kValueTrue : kValueFalse);

            }
        }

        /// <summary>
        /// gets the warning level for top to bottom rail deviation (0.1 inches) 
        /// </summary>
        public static double TIRWarningLevel
        {           
            // A missing key gives 0 and non-numeric text throws FormatException. Parsing uses the
            // current culture.
            get {    return Convert.ToDouble(m_settings[kTIRWarningLevel]);  }        
        }

        /// <summary>
        /// gets the error level for top to bottom rail deviation (0.1 inches) 
        /// </summary>
        public static double TIRErrorLevel
        {
            get { return Convert.ToDouble(m_settings[kTIRErrorLevel]); }
        }

        /// <summary>
        /// gets the warning level for measured rail gauge deviation (0.1 inches)
        /// </summary>
        public static double MBTBWarningLevel
        {
            get { return Convert.ToDouble(m_settings[kMBTBWarningLevel]); }
        }

        /// <summary>
        /// gets the error level for measured rail gauge deviation (0.1 inches)
        /// </summary>
        public static double MBTBErrorLevel
        {
            get { return Convert.ToDouble(m_settings[kMBTBErrorLevel]); }
        }

    

        /// <summary>
        /// gets the rail height (vertical) maximum discrepency allowed (0.1 inches)
        /// </summary>
        public static double BarHeightSampleMaxDiff
        {
            get { return Convert.ToDouble(m_settings[kBarHeightSampleMaxDiff]); }
        }

        public static int DeviceUserID
        {
            get
            {
                // A missing key gives 0.
                return Convert.ToInt32(m_settings[kLastDeviceUserID]);
            }
            set
            {
                m_settings[kLastDeviceUserID] = value.ToString();
            }
        }

        public static double BatteryWarningLevel
        {
            // Parsed as Int16 and then widened, so fractional text such as "20.5" throws
            // FormatException.
            get { return Convert.ToInt16(m_settings[kBatteryWarningLevel]);  }
        }

        public static double BatteryAlarmLevel
        {
            get { return Convert.ToInt16(m_settings[kBatteryAlarmLevel]); }
        }

        public static double SensorWheelDiameter
        {
            get { return Convert.ToDouble(m_settings[kSensorWheelDiameter]); }
            set { m_settings[kSensorWheelDiameter] = value.ToString(); }
        }

        public static int SensorNumberOfSlots
        {
            // Parsed as UInt16. A missing key gives 0, and a negative value or one above 65535
            // throws OverflowException on read, even though the setter accepts any int.
            get { return Convert.ToUInt16(m_settings[kSensorNumberOfSlots]); }
            set { m_settings[kSensorNumberOfSlots] = value.ToString(); }
        }

        public static ushort SensorInactivityTimeoutSec
        {
            get { return Convert.ToUInt16(m_settings[kSensorInactivityTimeoutSec]); }
            set { m_settings[kSensorInactivityTimeoutSec] = value.ToString(); }
        }

        public static int DelayBetweenFileSamplesMsec
        {
            get
            {
                return Convert.ToInt32(m_settings[kDelayBetweenFileSamplesMsec]);
            }
            set
            {
                m_settings[kDelayBetweenFileSamplesMsec] = value.ToString();
            }
        }

        public static int BarGroupSize
        {
            get
            {
                // Parsed as UInt16, so a stored value outside 0 to 65535 throws on read.
                return Convert.ToUInt16(m_settings[kBarGroupSize]);
            }
            set
            {
                m_settings[kBarGroupSize] = value.ToString();
            }

        }
    }
}
