using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DranoRex.Tests
{
    /// <summary>
    /// What the tests need of this machine: the driver stand-in's layout, a folder of their own to
    /// run in, and small shell scripts that record how they were started.
    /// </summary>
    static class CTestHost
    {
        // Every manager a test builds stays reachable, so that no finalizer clears the lists mid-test.
        public static List<CObsalinIdsMngr> m_mngrs = new List<CObsalinIdsMngr>();

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        [DllImport("libc")]
        static extern int chmod(string path, int mode);

        /// <summary>
        /// Sets the layout natively, since an empty value set through Environment removes it.
        /// </summary>
        public static CObsalinIdsMngr newMngr(string strTouch = "2,0", string strMonitors = "2")
        {
            setLayout(strTouch, strMonitors);
            CObsalinIdsMngr retVal = new CObsalinIdsMngr();
            m_mngrs.Add(retVal);
            return (retVal);
        }

        public static void setLayout(string strTouch, string strMonitors = "2")
        {
            setenv("OBSALIN_TOUCH", strTouch, 1);
            setenv("OBSALIN_MONITORS", strMonitors, 1);
        }

        /// <summary>
        /// Makes a new folder and runs there.
        /// </summary>
        public static string enterNewFolder()
        {
            string retVal = Path.Combine(Path.GetTempPath(), "dranorex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(retVal);
            Directory.SetCurrentDirectory(retVal);
            return (retVal);
        }

        /// <summary>
        /// Writes a script that appends its arguments and its folder to strLog, then exits 0.
        /// </summary>
        public static void writeRecorder(string strPath, string strLog)
        {
            File.WriteAllText(strPath, "#!/bin/sh\necho \"$* | $(pwd) | $(date +%s.%N)\" >> '" + strLog + "'\n");
            chmod(strPath, Convert.ToInt32("755", 8));
        }

        public static string[] readLog(string strLog)
        {
            return (File.Exists(strLog) ? File.ReadAllLines(strLog) : new string[0]);
        }
    }
}
