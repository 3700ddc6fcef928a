/*
 * Reads current mainboard, CPU and drive sensor values through OpenHardwareMonitor and packs them
 * into one sIdsHardInfo result. The constructor loads settings and opens a Computer with RAM
 * sensing off. getHardwareInfo then refreshes every hardware node through UpdateVisitor before
 * reading, so each call returns fresh values. Hardware is told apart only by its position in
 * computer.Hardware. Sensors are sorted with CompareSensor before each scan, so the "last match
 * wins" and "largest wins" rules below see a stable order.
 */
using OpenHardwareMonitor;
using System;
using System.Collections.Generic;
using System.IO;

namespace DranoRex
{
    public class CHardwareInfo
    {
        private OpenHardwareMonitor.PersistentSettings settings;
        private OpenHardwareMonitor.Hardware.Computer computer;

        public CHardwareInfo()
        {
            this.settings = new PersistentSettings();
            // The settings file has the executable's folder and base name, with the extension
            // swapped for .config.
            this.settings.Load(Path.ChangeExtension(System.Windows.Forms.Application.ExecutablePath, ".config"));
            this.computer = new OpenHardwareMonitor.Hardware.Computer(this.settings);

            this.computer.MainboardEnabled = true;
            this.computer.CPUEnabled = true;
            this.computer.RAMEnabled = false;
            this.computer.GPUEnabled = true;
            this.computer.FanControllerEnabled = true;
            this.computer.HDDEnabled = true;

            // The Enabled flags are set before Open, so the opened computer starts with that
            // hardware selection.
            this.computer.Open();
        }

        /// <summary>
        /// Orders sensors by type first and then by index within a type. For example, two
        /// temperature sensors with indexes 1 and 0 come out as 0 then 1.
        /// </summary>
        private static int CompareSensor(OpenHardwareMonitor.Hardware.ISensor a,OpenHardwareMonitor.Hardware.ISensor b)
        {
            int c = a.SensorType.CompareTo(b.SensorType);
            if (c != 0)
                return c;

            return a.Index.CompareTo(b.Index);
        }

        public sIdsHardInfo getHardwareInfo()
        { 
            UpdateVisitor visitor = new UpdateVisitor();
            // Without this pass, sensor values stay at whatever the last Update left, so every
            // call refreshes first.
            computer.Accept(visitor);

            OpenHardwareMonitor.Hardware.IHardware Mother=null;
            OpenHardwareMonitor.Hardware.IHardware CPU = null;
            List<OpenHardwareMonitor.Hardware.IHardware> HDD = new List<OpenHardwareMonitor.Hardware.IHardware>();

            int idx;
            // Position decides the role: entry 0 is taken as the mainboard, entry 1 as the CPU,
            // and entries 2 onward as drives. The scans below read Mother and CPU, so at least two
            // entries are needed.
            for (idx = 0; idx < computer.Hardware.Length; idx++)
            {
                if (0 == idx)
                {
                    Mother = computer.Hardware[0];
                }
                if (1 == idx)
                {
                    CPU = computer.Hardware[1];
                }
                if (2 <= idx)
                {
                    HDD.Add(computer.Hardware[idx]);
                }
            }


            

            sIdsHardInfo ids;
            ids = new sIdsHardInfo();

            // Only the mainboard's sub-hardware is read. Each match overwrites the previous one,
            // so the last matching sensor with a reading after sorting wins.
            foreach (OpenHardwareMonitor.Hardware.IHardware subHw in Mother.SubHardware)
            {
                OpenHardwareMonitor.Hardware.ISensor[] sensors = subHw.Sensors;
                Array.Sort(sensors, CompareSensor);

                foreach (OpenHardwareMonitor.Hardware.ISensor sensor in sensors)
                {
                    // Matching uses the sensor name, not its type. The float value is truncated
                    // toward zero, so 41.9 becomes 41.
                    if (sensor.Name.Contains("Temperature") && sensor.Value != null)
                        ids.m_nAmbTemp = (int)sensor.Value;
                    if (sensor.Name.Contains("Fan") && sensor.Value != null)
                        ids.m_nFanSpeed = (int)sensor.Value;
                }
            }


            
            OpenHardwareMonitor.Hardware.ISensor[] cpu_sensors = CPU.Sensors;
            Array.Sort(cpu_sensors, CompareSensor);

            foreach (OpenHardwareMonitor.Hardware.ISensor cpu_sensor in cpu_sensors)
            {
                // CPU temperatures are matched on the lower-case identifier text, unlike the
                // name-based checks elsewhere. A reading replaces the field only when it is not
                // lower, so cores at 52 and 58 leave 58.
                string id_string = cpu_sensor.Identifier.ToString();
                if (id_string.Contains("temperature"))
                {
                    if (cpu_sensor.Value !=null)
                    {
                        if ((int)cpu_sensor.Value >= ids.m_nCpuTemp)
                        {
                            ids.m_nCpuTemp = (int)cpu_sensor.Value;
                        }
                    }
                }

                // CPU load comes from the last sensor in sorted order whose name contains "CPU
                // Total" and that has a value.
                if (cpu_sensor.Name.Contains("CPU Total") && cpu_sensor.Value != null)
                    ids.m_nCpuLoad = (int)cpu_sensor.Value;
            }

            

            // Drive temperatures from all drives merge into one maximum, so one drive at 47 among
            // others at 35 yields 47.
            foreach (OpenHardwareMonitor.Hardware.IHardware subHDD in HDD)
            {
                OpenHardwareMonitor.Hardware.ISensor[] sensors = subHDD.Sensors;
                Array.Sort(sensors, CompareSensor);

                foreach (OpenHardwareMonitor.Hardware.ISensor sensor in sensors)
                {
                    if (sensor.Name.Contains("Temperature") && sensor.Value != null)
                    {
                        if ((int)sensor.Value >= ids.m_nHddTemp)
                            ids.m_nHddTemp = (int)sensor.Value;
                    }
                }
            }

            return (ids);
        }

        /// <summary>
        /// Visits each hardware node, calls Update on it, then recurses into its sub-hardware, so
        /// the mainboard chips read above are refreshed too. Sensor and parameter visits do
        /// nothing.
        /// </summary>
        class UpdateVisitor : OpenHardwareMonitor.Hardware.IVisitor
        {
            public void VisitComputer(OpenHardwareMonitor.Hardware.IComputer computer)
            {
                computer.Traverse(this);
            }
            public void VisitHardware(OpenHardwareMonitor.Hardware.IHardware hardware)
            {
                hardware.Update();
                foreach (OpenHardwareMonitor.Hardware.IHardware subHardware in hardware.SubHardware) subHardware.Accept(this);
            }
            public void VisitSensor(OpenHardwareMonitor.Hardware.ISensor sensor) { }
            public void VisitParameter(OpenHardwareMonitor.Hardware.IParameter parameter) { }
        }

       
    }
}
