/*
 * Checks the manager's version, date and beep helpers. For file versions, it copies this test
 * assembly, whose version is known, to the paths being read.
 */
using System;
using System.Diagnostics;
using System.IO;
using DranoRex;
using Xunit;

namespace DranoRex.Tests
{
    /// <summary>
    /// The manager's jobs that need no stand-in. This assembly's version is 3.1.0.12.
    /// </summary>
    public class CManagerTests
    {
        static readonly string m_strTestAssembly = typeof(CManagerTests).Assembly.Location;

        [Fact]
        public void beepReturnsBeforeTheToneEnds()
        {
            Stopwatch watch = Stopwatch.StartNew();
            CTestHost.newMngr().beep(440, 3000);
            // A 3000 ms tone answered in under 1000 ms shows that beep does not wait for the tone
            // to finish.
            Assert.True(watch.ElapsedMilliseconds < 1000);
        }

        [Fact]
        public void componentsVersionInfoReadsEachDriverFile()
        {
            CTestHost.enterNewFolder();
            string strDir = "C:\\Program Files\\Obsalin Touch Solutions\\";
            string strSysDir = strDir + (Environment.Is64BitOperatingSystem ? "\\amd64\\" : "\\i386\\");
            // Where backslash is not a path separator, each of these names is a single file in the
            // current folder, so no folders need creating.
            foreach (string strName in new[] { strDir + "ObsalinX.exe", strDir + "ObsalinConfig.exe", strSysDir + "ObsalinBus.sys", strSysDir + "ObsalinMTUsb.sys", strSysDir + "ObsalinMTSer.sys", strSysDir + "ObsalinMTApr.sys" })
                File.Copy(m_strTestAssembly, strName);
            string a = "", b = "", c = "", d = "", e = "", f = "";
            CTestHost.newMngr().getComponentsVersionInfo(ref a, ref b, ref c, ref d, ref e, ref f);
            Assert.Equal(new[] { "3.1.0.12", "3.1.0.12", "3.1.0.12", "3.1.0.12", "3.1.0.12", "3.1.0.12" }, new[] { a, b, c, d, e, f });
        }

        [Fact]
        public void versionHasThreeOrFourParts()
        {
            CObsalinIdsMngr mngr = CTestHost.newMngr();
            Assert.Equal("1.0.0", mngr.getVersion(true));
            Assert.Equal("1.0.0.0", mngr.getVersion(false));
        }

        [Fact]
        public void dateIsTodayYearFirst()
        {
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), CTestHost.newMngr().getDate());
        }

        [Fact]
        public void productVersionIsEmptyForAMissingFile()
        {
            CObsalinIdsMngr mngr = CTestHost.newMngr();
            Assert.Equal("3.1.0.12", mngr.getProductVersion(m_strTestAssembly));
            // A missing file is expected to give an empty string rather than an exception.
            Assert.Equal("", mngr.getProductVersion(m_strTestAssembly + ".missing"));
        }
    }
}
