/*
 * Each test that reads CObsalinIdsMngr's static tList and vList first calls CTestHost.newMngr, and
 * the asserts expect those lists to be rebuilt for that test. Helpers that start programs are
 * checked through a recorder program from CTestHost.writeRecorder. Its log line is expected to
 * begin with the arguments, then the working folder, separated by " | ".
 */
using System;
using System.IO;
using System.Linq;
using DranoRex;
using Xunit;

namespace DranoRex.Tests
{
    /// <summary>
    /// Touch screens and monitors through the lists that CObsalinIdsMngr fills, on the driver
    /// stand-in's simulated panel.
    /// </summary>
    public class CDeviceTests
    {
        [Fact]
        public void discoveryMapsCalibratedTouchScreenToItsMonitor()
        {
            CTestHost.newMngr();
            Assert.Equal(2, CObsalinIdsMngr.tList.Count);
            Assert.Equal(2, CObsalinIdsMngr.vList.Count);
            // Touch screen 0 is calibrated onto monitor 1, and monitor 1 points back at it through
            // nScreenIndex; monitor 0, which has no touch screen, holds -1.
            Assert.True(CObsalinIdsMngr.tList[0].bCalibrated);
            Assert.Equal(1, CObsalinIdsMngr.tList[0].nVideoIndex);
            Assert.False(CObsalinIdsMngr.tList[1].bCalibrated);
            Assert.Equal(0, CObsalinIdsMngr.vList[1].nScreenIndex);
            Assert.Equal(-1, CObsalinIdsMngr.vList[0].nScreenIndex);
        }

        [Fact]
        public void updateMappingInfoFollowsNewCalibration()
        {
            CObsalinIdsMngr mngr = CTestHost.newMngr();
            // The layout changes after the manager exists, and updateMappingInfo on that same
            // manager is expected to rewrite both lists. Screen 0 loses its calibration, screen 1
            // maps to monitor 0, and monitor 1's old link is reset to -1.
            CTestHost.setLayout("0,1");
            mngr.updateMappingInfo();
            Assert.False(CObsalinIdsMngr.tList[0].bCalibrated);
            Assert.Equal(0, CObsalinIdsMngr.tList[1].nVideoIndex);
            Assert.Equal(1, CObsalinIdsMngr.vList[0].nScreenIndex);
            Assert.Equal(-1, CObsalinIdsMngr.vList[1].nScreenIndex);
        }

        [Fact]
        public void monitorsClaimNoTouchScreenWhenThereIsNone()
        {
            CTestHost.newMngr("");
            // No touch screen is listed, and every monitor is expected to hold -1 rather than an
            // index left over from earlier lists.
            Assert.Empty(CObsalinIdsMngr.tList);
            Assert.All(CObsalinIdsMngr.vList, v => Assert.Equal(-1, v.nScreenIndex));
        }

        [Fact]
        public void diagnosticsShowTouchAndBeepStates()
        {
            CTestHost.newMngr();
            CTouch touch = CObsalinIdsMngr.tList[1];
            CObsalinMtApi.MMDevIODIAGNOSTICS diag = new CObsalinMtApi.MMDevIODIAGNOSTICS();
            Assert.True(touch.enableTouch(false));
            Assert.True(touch.enableBeep(false));
            Assert.True(touch.getTouchDiagnostics(ref diag));
            Assert.Equal(0u, diag.TouchEnabled);
            Assert.Equal(0u, diag.BeepEnabled);
            touch.enableTouch(true);
            touch.enableBeep(true);
            Assert.True(touch.getTouchDiagnostics(ref diag));
            // The second read is checked on touch.diagnostic, not on diag, so getTouchDiagnostics
            // is expected to keep its last result on the CTouch as well; both states end switched
            // back on.
            Assert.Equal(1u, touch.diagnostic.TouchEnabled);
            Assert.Equal(1u, touch.diagnostic.BeepEnabled);
        }

        [Fact]
        public void applyDriverDefaultsRunsTheDefaultsProgram()
        {
            string strDir = CTestHost.enterNewFolder();
            // Where backslash is not a path separator, this is one folder named by the whole
            // string inside the current folder, which the expected log shows as strDir.
            Directory.CreateDirectory("C:\\Program Files\\Obsalin Touch Solutions");
            CTestHost.writeRecorder("C:\\Program Files\\Obsalin Touch Solutions\\ObsalinDriverDefaults.exe", strDir + "/log");
            CTestHost.newMngr();
            Assert.True(CObsalinIdsMngr.tList[0].applyDriverDefaults());
            Assert.StartsWith("-w | " + strDir + "/C:\\Program Files\\Obsalin Touch Solutions |", CTestHost.readLog(strDir + "/log").Single());
        }

        [Fact]
        public void brightnessAndContrastOutOfRangeAreRefusedAndCacheStays()
        {
            CTestHost.newMngr();
            CVideo video = CObsalinIdsMngr.vList[1];
            UInt32 nBrightness = 0, nContrast = 0;
            Assert.Equal(100u, video.nBrightRange.max);
            Assert.Equal(100u, video.nContrastRange.max);
            Assert.Equal(0u, video.setBrightness(70));
            Assert.Equal(0u, video.setContrast(30));
            // 101, one above the range, is refused with a nonzero code, and the cached 70 and 30
            // stay. Fresh CVideo(1) objects still read 70 and 30, so the driver holds the accepted
            // values, not only the fields.
            Assert.NotEqual(0u, video.setBrightness(video.nBrightRange.max + 1));
            Assert.NotEqual(0u, video.setContrast(video.nContrastRange.max + 1));
            Assert.Equal(70u, video.nBrightness);
            Assert.Equal(30u, video.nContrast);
            Assert.Equal(0u, new CVideo(1).getBrightness(ref nBrightness));
            Assert.Equal(0u, new CVideo(1).getContrast(ref nContrast));
            Assert.Equal(70u, nBrightness);
            Assert.Equal(30u, nContrast);
        }

        [Fact]
        public void powerModeIsSetAndRead()
        {
            CTestHost.newMngr();
            CVideo video = CObsalinIdsMngr.vList[0];
            UInt32 nPower = 1;
            Assert.Equal(CObsalinMtApi.MONITOR_POWER.MONITOR_POWER_ON, video.powerStatus);
            Assert.Equal(0u, video.setVideoPowerMode(CObsalinMtApi.MONITOR_POWER.MONITOR_POWER_OFF));
            // The power call takes no monitor index, so OFF set through monitor 0 is expected to
            // read back on monitor 1, with getVideoPowerStatus refreshing powerStatus. Monitor 0
            // is then switched back ON, the state this test starts from.
            Assert.Equal(0u, CObsalinIdsMngr.vList[1].getVideoPowerStatus(ref nPower));
            Assert.Equal(CObsalinMtApi.MONITOR_POWER.MONITOR_POWER_OFF, CObsalinIdsMngr.vList[1].powerStatus);
            video.setVideoPowerMode(CObsalinMtApi.MONITOR_POWER.MONITOR_POWER_ON);
        }

        [Fact]
        public void firmwareAndSerialIdentifyEachMonitor()
        {
            CTestHost.newMngr();
            string strFwVer = "", strSerial = "";
            Assert.Equal(0u, CObsalinIdsMngr.vList[0].getFirmwareVersion(ref strFwVer));
            Assert.Equal("1.4", strFwVer);
            Assert.Equal(0u, CObsalinIdsMngr.vList[0].getSerial(ref strSerial));
            Assert.Equal(CObsalinIdsMngr.vList[0].strSerial, strSerial);
            Assert.NotEqual("", strSerial);
            Assert.NotEqual(strSerial, CObsalinIdsMngr.vList[1].strSerial);
        }

        [Fact]
        public void temperaturesAreReadForExistingMonitorsOnly()
        {
            CTestHost.newMngr();
            UInt32 nCpuTemp = 0, nAmbientTemp = 0;
            Assert.Equal(0u, CObsalinIdsMngr.vList[1].getVideoCpuTemp(ref nCpuTemp));
            Assert.Equal(0u, CObsalinIdsMngr.vList[1].getMonitorAmbientTemp(ref nAmbientTemp));
            Assert.Equal(46u, nCpuTemp);
            Assert.Equal(31u, nAmbientTemp);
            // Only video indexes 0 and 1 exist, so index 2 gets a nonzero error code.
            Assert.NotEqual(0u, new CVideo(2).getVideoCpuTemp(ref nCpuTemp));
        }

        [Fact]
        public void factoryDefaultsRestoreBrightnessAndContrast()
        {
            CTestHost.newMngr();
            CVideo video = CObsalinIdsMngr.vList[1];
            UInt32 nBrightness = 0, nContrast = 0;
            video.setBrightness(90);
            video.setContrast(10);
            Assert.Equal(0u, video.applyVideoDefaults());
            video.getBrightness(ref nBrightness);
            video.getContrast(ref nContrast);
            // Both values are read back from the driver after the reset, so 50 is what the driver
            // now holds, not a cached field.
            Assert.Equal(50u, nBrightness);
            Assert.Equal(50u, nContrast);
        }

        [Fact]
        public void installRunsSetupFromThePackageFolder()
        {
            string strDir = CTestHost.enterNewFolder();
            Directory.CreateDirectory(strDir + "/pkg");
            // The recorder is written at the package folder joined with \ObsalinSetup.exe, the
            // program installObsalinDriverPkg is expected to start with /S /iu /ia in that folder.
            // For a folder holding no setup program it is expected to return false.
            CTestHost.writeRecorder(strDir + "/pkg\\ObsalinSetup.exe", strDir + "/log");
            Assert.True(CObsalinIdsMngr.installObsalinDriverPkg(strDir + "/pkg", true));
            Assert.StartsWith("/S /iu /ia | " + strDir + "/pkg |", CTestHost.readLog(strDir + "/log").Single());
            Assert.False(CObsalinIdsMngr.installObsalinDriverPkg(strDir + "/missing", true));
        }

        [Fact]
        public void uninstallRunsTheInstalledUninstaller()
        {
            string strDir = CTestHost.enterNewFolder();
            string strInstallDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Obsalin Touch Solutions\\";
            Directory.CreateDirectory(strInstallDir);
            CTestHost.writeRecorder(strInstallDir + "\\ObsalinX.exe", strDir + "/log");
            Assert.True(CObsalinIdsMngr.uninstallObsalinDriverPkg(true));
            // Only the arguments /S /U are checked; the recorder sits at the Program Files path
            // where the uninstaller is expected.
            Assert.StartsWith("/S /U | ", CTestHost.readLog(strDir + "/log").Single());
        }

        [Fact]
        public void rebootIsAskedOfTheDriver()
        {
            Assert.Equal(0u, CObsalinIdsMngr.rebootIDS());
        }
    }
}
