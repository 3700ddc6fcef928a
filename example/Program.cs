/*
 * Builds the manager first and prints its static touch-screen and monitor lists, then reads
 * CHardwareInfo and CMasterVolume, which take nothing from the manager.
 */
using System;
using DranoRex;

namespace Example
{
    /// <summary>
    /// Prints the touch screens and monitors that the driver reports, then the PC's readings and
    /// the master volume.
    /// </summary>
    class Program
    {
        static void Main()
        {
            CObsalinIdsMngr mngr = new CObsalinIdsMngr();
            foreach (CTouch t in CObsalinIdsMngr.tList)
            {
                Console.WriteLine("touch screen {0}: calibrated {1}, monitor {2}", t.nScreenIndex, t.bCalibrated, t.nVideoIndex);
            }
            foreach (CVideo v in CObsalinIdsMngr.vList)
            {
                // An nScreenIndex of -1 means no touch screen is mapped to the monitor, as the
                // device tests expect.
                Console.WriteLine("monitor {0}: firmware {1}, serial {2}, brightness {3} ({4}..{5}), contrast {6} ({7}..{8}), power {9}, touch screen {10}",
                    v.nVideoIndex, v.strFwVer, v.strSerial, v.nBrightness, v.nBrightRange.min, v.nBrightRange.max,
                    v.nContrast, v.nContrastRange.min, v.nContrastRange.max, v.powerStatus, v.nScreenIndex);
            }

            sIdsHardInfo info = new CHardwareInfo().getHardwareInfo();
            Console.WriteLine("disk {0} C, CPU {1} C, ambient {2} C, CPU load {3} %, fan {4} RPM",
                info.m_nHddTemp, info.m_nCpuTemp, info.m_nAmbTemp, info.m_nCpuLoad, info.m_nFanSpeed);
            Console.WriteLine("master volume {0}", new CMasterVolume().volume);
            // mngr is not used after its construction, so without this call it could be collected,
            // and any finalizer run, while the lists are still being printed.
            GC.KeepAlive(mngr);
        }
    }
}
