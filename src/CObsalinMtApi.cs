/*
 * Platform-invoke entry points of ObsalinMtApi.dll, which the runtime loads at the first call of
 * any of them and reports with DllNotFoundException when it cannot be found. Touch-screen calls
 * take a screen index and monitor calls a video index. Readings come back through ref parameters
 * or a caller's array, while the return value carries only the status. The structs mirror native
 * layouts so that they can be passed by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace DranoRex
{
    /// <summary>
    /// Imports of the Obsalin touch driver's API. ObsalinIF_* and ObsalinExecute give true on
    /// success; ObsalinVideo* and ObsalinRebootSystem give 0 on success and an error code otherwise.
    /// </summary>
    public static class CObsalinMtApi
    {
        public enum MONITOR_POWER : int
        {
            MONITOR_POWER_OFF = 0,
            MONITOR_POWER_ON = 1
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RANGE
        {
            public UInt32 min;
            public UInt32 max;
        }

        /// <summary>
        /// ref passes a pointer to this struct, so its fields must match the native struct in order
        /// and size; sequential layout keeps the declared order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MMDevCalData
        {
            public UInt32 WindowsMonitorNumber;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MMDevIODIAGNOSTICS
        {
            public UInt32 TouchEnabled;
            public UInt32 BeepEnabled;
        }

        [DllImport("ObsalinMtApi.dll")]
        public static extern int ObsalinIF_EnumTouchScreen();

        /// <summary>
        /// bool results and arguments are marshalled as the 4-byte Win32 BOOL by default, so any
        /// nonzero native result reads as true.
        /// </summary>
        [DllImport("ObsalinMtApi.dll")]
        public static extern bool ObsalinIF_GetCalData(int nScreenIndex, ref MMDevCalData data);

        [DllImport("ObsalinMtApi.dll")]
        public static extern int ObsalinIF_GetMonitorIndexByWinMonNum(int nWinMonNum);

        [DllImport("ObsalinMtApi.dll")]
        public static extern bool ObsalinIF_EnableTouch(int nScreenIndex, bool bEnable);

        [DllImport("ObsalinMtApi.dll")]
        public static extern bool ObsalinIF_EnableBeep(bool bEnable);

        [DllImport("ObsalinMtApi.dll")]
        public static extern bool ObsalinIF_GetDiagnosticsData(int nScreenIndex, ref MMDevIODIAGNOSTICS diag);

        [DllImport("ObsalinMtApi.dll")]
        public static extern bool ObsalinIF_CloseObsalinDeviceHandles();

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetMonitorCount();

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetBrightnessRange(int nVideoIndex, ref UInt32 min, ref UInt32 max);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetContrastRange(int nVideoIndex, ref UInt32 min, ref UInt32 max);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetBrightness(int nVideoIndex, ref UInt32 nBrightness);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetContrast(int nVideoIndex, ref UInt32 nContrast);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoSetBrightness(int nVideoIndex, UInt32 nBrightness);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoSetContrast(int nVideoIndex, UInt32 nContrast);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetMonitorPowerStatus(int nVideoIndex, ref UInt32 nPowerStatus);

        /// <summary>
        /// Unlike the other monitor calls, this one takes no video index; the device tests expect a
        /// level set through monitor 0 to read back on monitor 1.
        /// </summary>
        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoSetMonitorPowerLevel(MONITOR_POWER powerLevel);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetFirmwareVersion(int nVideoIndex, ref byte nFwMajor, ref byte nFwMinor);

        /// <summary>
        /// A byte array is pinned for the call, so the driver writes straight into the caller's
        /// array; native code cannot see the array's length, only the int passed beside it.
        /// </summary>
        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetMonitorSN(int nVideoIndex, byte[] sid, int sid_size);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetCPUTemperature(int nVideoIndex, ref UInt32 nTemp);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoGetMonitorAmbientTemperature(int nVideoIndex, ref UInt32 nTemp);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinVideoRestoreFactoryDefaults(int nVideoIndex);

        /// <summary>
        /// No CharSet is given, so the three strings are marshalled as ANSI, and characters outside
        /// the system code page do not arrive unchanged.
        /// </summary>
        [DllImport("ObsalinMtApi.dll")]
        public static extern bool ObsalinExecute(string strPath, string strArgs, string strDir, bool bWait);

        [DllImport("ObsalinMtApi.dll")]
        public static extern UInt32 ObsalinRebootSystem();
    }
}
