/*
 * Exercises screen capture, the tablet input service restart and the cursor display counter, each
 * on a manager made through CTestHost so it stays referenced. The restart test puts a recording
 * sc.exe first on PATH and reads back its log of arguments and times.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DranoRex;
using Xunit;

namespace DranoRex.Tests
{
    /// <summary>
    /// The jobs that run through CUtils, on the Windows stand-in and the X display.
    /// </summary>
    public class CWindowsTests
    {
        [Fact]
        public void captureScreenShowsThePrimaryScreen()
        {
            // The display stays open from here on: X resets the root window when its last client leaves.
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            // Waiting for xsetroot to exit makes sure the solid colour is on the root window
            // before the capture.
            Process.Start("xsetroot", "-solid #3366CC").WaitForExit();
            CTestHost.newMngr();
            Bitmap screenShot = (Bitmap)CObsalinIdsMngr.vList[0].CaptureScreen();
            Assert.Equal(bounds.Size, screenShot.Size);
            // The colours are compared as ARGB values because Color equality also compares whether
            // a colour is named.
            Assert.Equal(Color.FromArgb(0x33, 0x66, 0xCC).ToArgb(), screenShot.GetPixel(screenShot.Width / 2, screenShot.Height - 1).ToArgb());
        }

        [Fact]
        public void restartTabletInputServiceStopsThenStartsAfterAPause()
        {
            string strDir = CTestHost.enterNewFolder();
            CTestHost.writeRecorder(strDir + "/sc.exe", strDir + "/log");
            // Putting the new folder first on PATH makes the recorder shadow any other sc.exe.
            Environment.SetEnvironmentVariable("PATH", strDir + ":" + Environment.GetEnvironmentVariable("PATH"));
            CObsalinIdsMngr.restartTabletInputService();
            // This polls for up to 50 × 100 ms = 5 s, since both calls may not be logged yet when
            // the restart returns.
            for (int i = 0; i < 50 && CTestHost.readLog(strDir + "/log").Length < 2; i++)
                Thread.Sleep(100);
            string[] log = CTestHost.readLog(strDir + "/log");
            // Each log line reads "arguments | folder | time", so field 0 holds the arguments.
            Assert.Equal(new[] { "STOP TabletInputService", "START TabletInputService" }, log.Select(l => l.Split('|')[0].Trim()));
            double[] times = log.Select(l => double.Parse(l.Split('|')[2])).ToArray();
            // Field 2 is in seconds, so the pause between stop and start must fall between 2.5 and
            // 4.5 seconds.
            Assert.InRange(times[1] - times[0], 2.5, 4.5);
        }

        [Fact]
        public void showCursorMovesTheDisplayCounterAcrossZero()
        {
            CObsalinIdsMngr mngr = CTestHost.newMngr();
            mngr.showCursor(false);
            // ShowCursor returns the counter after its own step, so a negative result here means
            // the manager left the counter below -1.
            Assert.True(CUtils.ShowCursor(true) < 0);
            mngr.showCursor(true);
            Assert.True(CUtils.ShowCursor(false) >= 0);
        }
    }
}
