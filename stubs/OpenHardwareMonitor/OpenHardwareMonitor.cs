// Stand-in for the OpenHardwareMonitor library, which has no package here: a small replacement that
// reads Linux's own sensors from /sys and /proc (HOST_SYS and HOST_PROC move them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace OpenHardwareMonitor
{
    /// <summary>
    /// The appSettings key/value pairs of a .config file.
    /// </summary>
    public class PersistentSettings
    {
        private Dictionary<string, string> m_settings = new Dictionary<string, string>();

        public void Load(string strPath)
        {
            if (!File.Exists(strPath))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(strPath);
            foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
                m_settings[add.GetAttribute("key")] = add.GetAttribute("value");
        }

        public string GetValue(string strName, string strDefault)
        {
            string retVal;
            if (!m_settings.TryGetValue(strName, out retVal))
                retVal = strDefault;
            return (retVal);
        }
    }
}

namespace OpenHardwareMonitor.Hardware
{
    public enum SensorType
    {
        Temperature,
        Load,
        Fan
    }

    public interface IParameter
    {
    }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public interface IComputer
    {
        void Traverse(IVisitor visitor);
    }

    /// <summary>
    /// Only sub-hardware, sensors, Update and Accept are offered here; the library's IHardware also
    /// has members such as Name, Identifier and HardwareType.
    /// </summary>
    public interface IHardware
    {
        IHardware[] SubHardware { get; }
        ISensor[] Sensors { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    /// <summary>
    /// Fewer members than the library's ISensor, which also offers ones such as Hardware, Min and
    /// Max.
    /// </summary>
    public interface ISensor
    {
        SensorType SensorType { get; }
        int Index { get; }
        string Name { get; }
        float? Value { get; }
        Identifier Identifier { get; }
    }

    public class Identifier
    {
        private string m_strIdentifier;

        public Identifier(string strIdentifier)
        {
            m_strIdentifier = strIdentifier;
        }

        public override string ToString()
        {
            return (m_strIdentifier);
        }
    }

    internal class Sensor : ISensor
    {
        private Func<float?> m_read;

        public Sensor(PersistentSettings settings, string strHardware, SensorType type, int nIndex, string strName, Func<float?> read)
        {
            Identifier = new Identifier(strHardware + "/" + type.ToString().ToLowerInvariant() + "/" + nIndex);
            Name = settings.GetValue(Identifier + "/name", strName);
            SensorType = type;
            Index = nIndex;
            m_read = read;
        }

        public SensorType SensorType { get; private set; }
        public int Index { get; private set; }
        public string Name { get; private set; }
        public float? Value { get; private set; }
        public Identifier Identifier { get; private set; }

        public void Update()
        {
            Value = m_read();
        }
    }

    internal class Hardware : IHardware
    {
        public Hardware(IHardware[] subHardware, List<Sensor> sensors)
        {
            SubHardware = subHardware;
            Sensors = sensors.ToArray();
        }

        public IHardware[] SubHardware { get; private set; }
        public ISensor[] Sensors { get; private set; }

        public void Update()
        {
            foreach (Sensor sensor in Sensors)
                sensor.Update();
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }
    }

    /// <summary>
    /// Open lists the mainboard (one sub-hardware per hwmon device), the CPU, then each disk.
    /// </summary>
    public class Computer : IComputer
    {
        private PersistentSettings m_settings;
        private List<IHardware> m_hardware = new List<IHardware>();

        public Computer(PersistentSettings settings)
        {
            m_settings = settings;
        }

        public bool MainboardEnabled { get; set; }
        public bool CPUEnabled { get; set; }
        /// <summary>
        /// Open reads only MainboardEnabled, CPUEnabled and HDDEnabled, so setting RAMEnabled,
        /// GPUEnabled or FanControllerEnabled adds nothing here; the library then opens memory, GPU
        /// or fan-controller hardware.
        /// </summary>
        public bool RAMEnabled { get; set; }
        public bool GPUEnabled { get; set; }
        public bool FanControllerEnabled { get; set; }
        public bool HDDEnabled { get; set; }

        public IHardware[] Hardware { get { return m_hardware.ToArray(); } }

        public void Open()
        {
            string strSys = Environment.GetEnvironmentVariable("HOST_SYS") ?? "/sys";
            if (MainboardEnabled)
            {
                List<IHardware> chips = new List<IHardware>();
                foreach (string strChip in getEntries(strSys + "/class/hwmon", "hwmon*"))
                {
                    string strId = "/mainboard/" + Path.GetFileName(strChip);
                    List<Sensor> sensors = getSensors(strChip, "temp", strId, SensorType.Temperature, 1000f);
                    sensors.AddRange(getSensors(strChip, "fan", strId, SensorType.Fan, 1f));
                    chips.Add(new Hardware(new IHardware[0], sensors));
                }
                m_hardware.Add(new Hardware(chips.ToArray(), new List<Sensor>()));
            }
            if (CPUEnabled)
            {
                List<Sensor> sensors = new List<Sensor>();
                long[] previous = new long[2];
                sensors.Add(new Sensor(m_settings, "/cpu/0", SensorType.Load, 0, "CPU Total", () => readCpuLoad(previous)));
                foreach (string strZone in getEntries(strSys + "/class/thermal", "thermal_zone*"))
                {
                    int nIndex = int.Parse(Path.GetFileName(strZone).Substring("thermal_zone".Length));
                    addReadable(sensors, strZone + "/temp", 1000f, "/cpu/0", SensorType.Temperature, nIndex, "CPU Core #" + (nIndex + 1));
                }
                m_hardware.Add(new Hardware(new IHardware[0], sensors));
            }
            if (HDDEnabled)
            {
                foreach (string strDisk in getEntries(strSys + "/block", "*"))
                {
                    string strName = Path.GetFileName(strDisk);
                    if (strName.StartsWith("loop") || strName.StartsWith("ram") || strName.StartsWith("zram"))
                        continue;
                    List<Sensor> sensors = new List<Sensor>();
                    foreach (string strChip in getEntries(strDisk + "/device/hwmon", "*"))
                    {
                        if (0 == sensors.Count)
                            addReadable(sensors, strChip + "/temp1_input", 1000f, "/hdd/" + strName, SensorType.Temperature, 0, "Temperature");
                    }
                    m_hardware.Add(new Hardware(new IHardware[0], sensors));
                }
            }
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitComputer(this);
        }

        public void Traverse(IVisitor visitor)
        {
            foreach (IHardware hardware in m_hardware)
                hardware.Accept(visitor);
        }

        private static string[] getEntries(string strDir, string strPattern)
        {
            string[] retVal = Directory.Exists(strDir) ? Directory.GetFileSystemEntries(strDir, strPattern) : new string[0];
            Array.Sort(retVal, StringComparer.Ordinal);
            return (retVal);
        }

        /// <summary>
        /// One sensor per readable file named such as temp3_input, which gives "Temperature #3".
        /// </summary>
        private List<Sensor> getSensors(string strChip, string strPrefix, string strId, SensorType type, float fScale)
        {
            List<Sensor> retVal = new List<Sensor>();
            foreach (string strFile in getEntries(strChip, strPrefix + "*_input"))
            {
                int nNumber;
                string strNumber = Path.GetFileName(strFile).Substring(strPrefix.Length).Replace("_input", "");
                if (int.TryParse(strNumber, out nNumber))
                    addReadable(retVal, strFile, fScale, strId, type, nNumber - 1, type + " #" + nNumber);
            }
            return (retVal);
        }

        /// <summary>
        /// Adds a sensor that reads strFile, where the file can be read now.
        /// </summary>
        private void addReadable(List<Sensor> sensors, string strFile, float fScale, string strHardware, SensorType type, int nIndex, string strName)
        {
            if (readNumber(strFile, fScale) != null)
                sensors.Add(new Sensor(m_settings, strHardware, type, nIndex, strName, () => readNumber(strFile, fScale)));
        }

        private static float? readNumber(string strPath, float fScale)
        {
            float? retVal = null;
            try
            {
                retVal = float.Parse(File.ReadAllText(strPath).Trim(), CultureInfo.InvariantCulture) / fScale;
            }
            catch (Exception)
            {
            }
            return (retVal);
        }

        /// <summary>
        /// The busy share, in percent, of /proc/stat's CPU time since the previous reading (since
        /// boot on the first). previous holds the busy and total times of that reading.
        /// </summary>
        private static float? readCpuLoad(long[] previous)
        {
            string strProc = Environment.GetEnvironmentVariable("HOST_PROC") ?? "/proc";
            long[] times = File.ReadLines(strProc + "/stat").First().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray();
            long nTotal = times.Sum();
            long nBusy = nTotal - times[3] - (times.Length > 4 ? times[4] : 0);
            float? retVal = nTotal > previous[1] ? 100f * (nBusy - previous[0]) / (nTotal - previous[1]) : 0f;
            previous[0] = nBusy;
            previous[1] = nTotal;
            return (retVal);
        }
    }
}
