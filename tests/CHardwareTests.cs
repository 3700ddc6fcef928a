/*
 * Points the sensor classes at written files by setting the process-wide HOST_SYS and HOST_PROC
 * variables, then pins down which reading CHardwareInfo reports for each field. The variables are
 * cleared afterwards, so later readings use /sys and /proc again.
 */
using System;
using System.IO;
using DranoRex;
using Xunit;

namespace DranoRex.Tests
{
    /// <summary>
    /// Readings of this machine's sensors, then the rules of CHardwareInfo on a sensor tree that
    /// the test writes; and the master volume.
    /// </summary>
    public class CHardwareTests
    {
        [Fact]
        public void readingsOfThisMachine()
        {
            // Cleared so that the machine's own /sys and /proc are read; the first CPU load covers
            // the time since boot.
            Environment.SetEnvironmentVariable("HOST_SYS", null);
            Environment.SetEnvironmentVariable("HOST_PROC", null);
            sIdsHardInfo info = new CHardwareInfo().getHardwareInfo();
            Assert.InRange(info.m_nCpuLoad, 0, 100);
        }

        [Fact]
        public void readingsFollowTheRulesOnAGivenSensorTree()
        {
            string strDir = CTestHost.enterNewFolder();
            writeValue(strDir + "/sys/class/hwmon/hwmon0/temp1_input", "35000");
            writeValue(strDir + "/sys/class/hwmon/hwmon0/temp2_input", "41000");
            writeValue(strDir + "/sys/class/hwmon/hwmon0/fan1_input", "1200");
            writeValue(strDir + "/sys/class/thermal/thermal_zone0/temp", "52800");
            writeValue(strDir + "/sys/class/thermal/thermal_zone1/temp", "47300");
            writeValue(strDir + "/sys/block/sda/device/hwmon/hwmon1/temp1_input", "38000");
            writeValue(strDir + "/sys/block/sdb/device/hwmon/hwmon2/temp1_input", "44000");
            writeValue(strDir + "/sys/block/loop0/device/hwmon/hwmon3/temp1_input", "90000");
            // After the label the fields sum to 300+100+1500+100 = 2000. Busy is 2000 - 1500 idle
            // - 100 iowait = 400, so the first load is 100 * 400 / 2000 = 20.
            writeValue(strDir + "/proc/stat", "cpu  300 0 100 1500 100 0 0 0 0 0\ncpu0 300 0 100 1500 100 0 0 0 0 0\n");
            Environment.SetEnvironmentVariable("HOST_SYS", strDir + "/sys");
            Environment.SetEnvironmentVariable("HOST_PROC", strDir + "/proc");
            CHardwareInfo hardware = new CHardwareInfo();

            sIdsHardInfo info = hardware.getHardwareInfo();
            // Expected picks: 41 from temp2 over temp1's 35, 52 from thermal zone 0's 52.8 with
            // the fraction dropped, and 44 from sdb over sda's 38; loop0 is skipped by its name.
            Assert.Equal(41, info.m_nAmbTemp);
            Assert.Equal(1200, info.m_nFanSpeed);
            Assert.Equal(52, info.m_nCpuTemp);
            Assert.Equal(20, info.m_nCpuLoad);
            Assert.Equal(44, info.m_nHddTemp);

            writeValue(strDir + "/proc/stat", "cpu  390 0 100 1510 100 0 0 0 0 0\n");
            // 90 = 100 * (490 - 400) / (2100 - 2000), the change since the first call. It holds
            // only if the same CPU sensor, with its previous times, is kept between calls.
            Assert.Equal(90, hardware.getHardwareInfo().m_nCpuLoad);

            // Sensors that have no reading now are passed over.
            writeValue(strDir + "/sys/class/hwmon/hwmon0/temp2_input", "");
            writeValue(strDir + "/sys/class/hwmon/hwmon0/fan1_input", "");
            writeValue(strDir + "/sys/block/sdb/device/hwmon/hwmon2/temp1_input", "");
            // The emptied files fail to parse, so their sensors, kept from Open, now read null;
            // with no fan reading left, 0 is expected.
            info = hardware.getHardwareInfo();
            Assert.Equal(35, info.m_nAmbTemp);
            Assert.Equal(0, info.m_nFanSpeed);
            Assert.Equal(38, info.m_nHddTemp);
            Environment.SetEnvironmentVariable("HOST_SYS", null);
            Environment.SetEnvironmentVariable("HOST_PROC", null);
        }

        [Fact]
        public void masterVolumeIsSharedByEveryInstance()
        {
            new CMasterVolume().volume = 0.3f;
            Assert.Equal(0.3f, new CMasterVolume().volume);
        }

        static void writeValue(string strPath, string strValue)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, strValue);
        }
    }
}
