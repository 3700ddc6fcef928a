/*
 * Owns the lists of touch screens and monitors that the rest of the program reads through the
 * static tList and vList, plus assorted system helpers. Construction points DLL loading at the
 * touch-solution install folder, then builds the touch objects before the video objects, because
 * each CVideo reads tList to find its touch screen. The lists are static, so every instance shares
 * them, and a new instance or a call to initializeDevices clears and refills them for everyone.
 * The remaining methods run installers, restart the tablet input service, beep, read file versions
 * and toggle the cursor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace DranoRex
{
    public class CObsalinIdsMngr
    {
        /// <summary>
        /// The constructor assigns new lists to these static fields, so references taken earlier
        /// from tList or vList keep pointing at the old lists.
        /// </summary>
        static List<CTouch> m_tList;
        static List<CVideo> m_vList;

        public CObsalinIdsMngr()
        {
            CUtils.SetDllDirectory(@"\Program Files\Obsalin Touch Solutions\"); // 실행파일이 참조하는 DLL의 위치 재설정
            m_tList = new List<CTouch>();
            m_vList = new List<CVideo>();
            try
            {
                this.initializeDevices();
            }
            catch (Exception exc)
            {
                throw(exc);
            }
        }
        /// <summary>
        /// Runs whenever the garbage collector finalizes the object. Because the lists are static,
        /// finalizing any instance empties them for the whole program, then closes the device
        /// handles and resets the DLL search path.
        /// </summary>
        ~CObsalinIdsMngr()
        {
            this.cleanUp();
            CObsalinMtApi.ObsalinIF_CloseObsalinDeviceHandles();
            CUtils.SetDllDirectory(string.Empty); // 설정되어있던 Dll폴더를 초기화
        }

        void cleanUp()
        {
            m_vList.Clear();
            m_tList.Clear();
        }
        public void initializeDevices()
        {
            // Clearing first keeps a repeated call from doubling the entries.
            this.cleanUp();
            int tCount = CTouch.getTouchScreenCount();
            int i = 0;
            for (; i < tCount; i++)
            {
                CTouch t = new CTouch(i);
                m_tList.Add(t);
            }

            // Video objects come second, since each CVideo constructor maps itself to a touch
            // screen by scanning tList, which must already be full.
            int vCount = CVideo.getVideoCount();
            i = 0;
            for (; i < vCount; i++)
            {
                CVideo v = new CVideo(i);
                m_vList.Add(v);
            }
        }
        
        /// <summary>
        /// Touch objects refresh first, so the video pass compares against their new calibration
        /// state and video index. Reversing the loops would map monitors against old touch data.
        /// </summary>
        public void updateMappingInfo()
        {
            foreach (CTouch t in m_tList)
            {
                t.initTouchScrnIdxNVideoIdx();
            }

            foreach (CVideo v in m_vList)
            {
                v.initTouchScrnIdxNVideoIdx();
            }
        }

        /// <summary>
        /// ShellExecute returns without waiting for sc.exe, so the three-second sleep is the only
        /// gap between stop and start. The calling thread blocks for that time while the wait
        /// cursor shows.
        /// </summary>
        public static void restartTabletInputService()
        {
            // set the current cursor into wait
            IntPtr hCursor = CUtils.LoadCursor(IntPtr.Zero, (int)CUtils.IDC_WAIT);
            IntPtr prevCursorType = CUtils.SetCursor(hCursor);

            CUtils.ShellExecute(IntPtr.Zero, "open", "sc.exe", "STOP TabletInputService", "", CUtils.ShowCommands.SW_HIDE);
            
            // wait
            System.Threading.Thread.Sleep(3000);

            CUtils.ShellExecute(IntPtr.Zero, "open", "sc.exe", "START TabletInputService", "", CUtils.ShowCommands.SW_HIDE);

            // set the previous cursor type
            CUtils.SetCursor(prevCursorType);
        }

        /// <summary>
        /// Runs ObsalinSetup.exe from the given folder, with that folder as the working directory.
        /// </summary>
        public static bool installObsalinDriverPkg(string localPkgDirPath, bool bWaitForCompletetion) //Driver설치
        {
            bool retVal = false;
            string strInstallPath = localPkgDirPath + "\\ObsalinSetup.exe";

            // The switch string is passed through unchanged, and the result is whatever
            // ObsalinExecute reports.
            retVal = CObsalinMtApi.ObsalinExecute(strInstallPath, "/S /iu /ia", localPkgDirPath, bWaitForCompletetion);

            return (retVal);
        }

        /// <summary>
        /// Finds the program folder through the ProgramFiles special folder, unlike the fixed C:\
        /// paths used for version lookups. It runs ObsalinX.exe from there, with that folder as
        /// working directory.
        /// </summary>
        public static bool uninstallObsalinDriverPkg(bool bWaitForCompletetion)
        {
            bool retVal;

            string strUninstallPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            strUninstallPath += "\\Obsalin Touch Solutions\\";

            string strUninstallName = strUninstallPath + "\\ObsalinX.exe";

            retVal = CObsalinMtApi.ObsalinExecute(strUninstallName, "/S /U", strUninstallPath, bWaitForCompletetion);

            return (retVal);
        }
        public static UInt32 rebootIDS()
        {
            return CObsalinMtApi.ObsalinRebootSystem();
        }

        public void beep(int freq, int len)
        {
            // The beep runs on its own thread, so the caller does not block for len milliseconds.
            // Console.Beep accepts only 37 to 32767 Hz and throws on that thread otherwise.
            CObsalinIdsMngr.CBeepParams bParam = new CBeepParams(freq, len);

            // A new Thread is a foreground thread by default, so a pending beep keeps the process
            // alive until it ends.
            Thread t = new Thread(new ParameterizedThreadStart(beepThreadFunc));
            t.Start(bParam);
        }

        static void beepThreadFunc(Object obj)
        {
            CBeepParams bParam = (CBeepParams)obj;
            Console.Beep(bParam.m_iFrequency, bParam.m_iDuration);
        }

        public void getComponentsVersionInfo(ref string strObsalinSetup, ref string strObsalinConfig, ref string strObsalinBusSys, ref string strObsalinMTUsbSys, ref string strObsalinMTSerSys, ref string strObsalinMTAprSys)
        {
            // The OS bitness, not the process bitness, picks the driver folder: amd64 on 64-bit
            // Windows even for a 32-bit process.
            bool bIs64bit = Environment.Is64BitOperatingSystem;
            string strDir = bIs64bit ? "\\amd64\\" : "\\i386\\";

            // A missing file makes its lookup throw FileNotFoundException. All lookups run before
            // any string is set, so then no ref argument is assigned.
            FileVersionInfo vObsalinXInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Obsalin Touch Solutions\\ObsalinX.exe");
            FileVersionInfo vObsalinConfigInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Obsalin Touch Solutions\\ObsalinConfig.exe");
            FileVersionInfo vObsalinBusSysInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Obsalin Touch Solutions\\" + strDir + "ObsalinBus.sys");
            FileVersionInfo vObsalinMTUsbInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Obsalin Touch Solutions\\" + strDir + "ObsalinMTUsb.sys");
            FileVersionInfo vObsalinMTSerInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Obsalin Touch Solutions\\" + strDir + "ObsalinMTSer.sys");
            FileVersionInfo vObsalinMTAprInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Obsalin Touch Solutions\\" + strDir + "ObsalinMTApr.sys");

            strObsalinSetup = string.Format("{0}.{1}.{2}.{3}", vObsalinXInfo.FileMajorPart, vObsalinXInfo.FileMinorPart, vObsalinXInfo.FileBuildPart, vObsalinXInfo.FilePrivatePart);
            strObsalinConfig = string.Format("{0}.{1}.{2}.{3}", vObsalinConfigInfo.FileMajorPart, vObsalinConfigInfo.FileMinorPart, vObsalinConfigInfo.FileBuildPart, vObsalinConfigInfo.FilePrivatePart);
            strObsalinBusSys = string.Format("{0}.{1}.{2}.{3}", vObsalinBusSysInfo.FileMajorPart, vObsalinBusSysInfo.FileMinorPart, vObsalinBusSysInfo.FileBuildPart, vObsalinBusSysInfo.FilePrivatePart);
            strObsalinMTUsbSys = string.Format("{0}.{1}.{2}.{3}", vObsalinMTUsbInfo.FileMajorPart, vObsalinMTUsbInfo.FileMinorPart, vObsalinMTUsbInfo.FileBuildPart, vObsalinMTUsbInfo.FilePrivatePart);
            strObsalinMTSerSys = string.Format("{0}.{1}.{2}.{3}", vObsalinMTSerInfo.FileMajorPart, vObsalinMTSerInfo.FileMinorPart, vObsalinMTSerInfo.FileBuildPart, vObsalinMTSerInfo.FilePrivatePart);
            strObsalinMTAprSys = string.Format("{0}.{1}.{2}.{3}", vObsalinMTAprInfo.FileMajorPart, vObsalinMTAprInfo.FileMinorPart, vObsalinMTAprInfo.FileBuildPart, vObsalinMTAprInfo.FilePrivatePart);
        }
        public string getVersion(bool bGet3Parts)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fvi_product = FileVersionInfo.GetVersionInfo(thisAssembly.Location);
            string verInfo;
            if(bGet3Parts)
                verInfo = string.Format("{0}.{1}.{2}", fvi_product.FileMajorPart, fvi_product.FileMinorPart, fvi_product.FileBuildPart);
            else
                verInfo = string.Format("{0}.{1}.{2}.{3}", fvi_product.FileMajorPart, fvi_product.FileMinorPart, fvi_product.FileBuildPart, fvi_product.FilePrivatePart);
            return verInfo;
        }

        /// <summary>
        /// These return the live shared lists, so callers see later clears and refills until a
        /// constructor replaces the lists.
        /// </summary>
        public static List<CTouch> tList { get { return m_tList; } }
        public static List<CVideo> vList { get { return m_vList; } }

        public string getDate()
        {
            string strDate;
            // Four-digit year, then zero-padded two-digit month and day, joined by hyphens.
            strDate = string.Format("{0:D4}-{1:D2}-{2:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            return (strDate);
        }

        /// <summary>
        /// Win32 ShowCursor keeps a display counter and shows the cursor only while the counter is
        /// zero or above. To show, the loop calls it until the counter reaches at least 0, then
        /// once more: -3 steps to -2, -1, 0, then 1. To hide, the loop calls it until the counter
        /// drops below 0, then once more: 0 steps to -1, then -2.
        /// </summary>
        public void showCursor(bool bShow)
        {
            if (bShow)
            {
                do { } while (CUtils.ShowCursor(true) < 0);
                CUtils.ShowCursor(bShow);
            }
            else 
            {
                do { } while (CUtils.ShowCursor(false) >= 0);
                CUtils.ShowCursor(bShow);
            }
        }

        public string getProductVersion(string strFullFilePath)
        {
            FileVersionInfo fileVersion = null;
            
            try
            {
                fileVersion = FileVersionInfo.GetVersionInfo(strFullFilePath);
            }
            catch(FileNotFoundException )
            {
                return "";
            }
            return fileVersion.ProductVersion;
        }

        /// <summary>
        /// Carries frequency and duration through the single object argument that
        /// ParameterizedThreadStart allows.
        /// </summary>
        public class CBeepParams
        {
           public CBeepParams(int f, int d)
            {
                m_iFrequency = f;
                m_iDuration = d;
            }

            public int m_iFrequency;
            public int m_iDuration;
        }
    }
}
