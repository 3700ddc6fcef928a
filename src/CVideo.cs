/*
 * Represents one monitor by its driver video index, caching firmware version, serial, brightness,
 * contrast and their ranges, power status, and the touch screen paired with it. Driver calls
 * return 0 on success, and each getter or setter updates its cached field only then, so cached
 * values show the last confirmed state. Pairing reads the shared CObsalinIdsMngr.tList, so CTouch
 * objects must be built and mapped first. Screen capture and the temperature reads keep no state.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DranoRex
{
    public class CVideo
    {
        private string m_strFwVer;                      /* firmware version */
        private string m_strSerial;
        private UInt32 m_nBrightness;                    /* brightness */
        private UInt32 m_nContrast;                      /* contrast */

        private CObsalinMtApi.RANGE m_nBrightRange;
        private CObsalinMtApi.RANGE m_nContrastRange;

        private int m_nVideoIndex;
        private int m_nScreenIndex;
        /// <summary>
        /// Set by the constructor, getVideoPowerStatus and setVideoPowerMode; the constructor
        /// writes OFF when any of its reads fails.
        /// </summary>
        CObsalinMtApi.MONITOR_POWER m_powerStatus;

        public string strFwVer { get { return m_strFwVer; } }
        public string strSerial { get { return m_strSerial; } }

        public CObsalinMtApi.RANGE nBrightRange { get { return m_nBrightRange; } }
        public CObsalinMtApi.RANGE nContrastRange { get { return m_nContrastRange; } }

        public UInt32 nBrightness { get { return m_nBrightness; } }
        public UInt32 nContrast { get { return m_nContrast; } }
        public int nScreenIndex { get { return m_nScreenIndex;  } set { m_nScreenIndex = value; } }
        public int nVideoIndex { get { return m_nVideoIndex; } set { m_nVideoIndex = value; } }
        public CObsalinMtApi.MONITOR_POWER powerStatus { get { return m_powerStatus; } }

        /// <summary>
        /// Each step runs only if every earlier step succeeded. One failed read leaves all later
        /// fields at their defaults: empty strings and zero ranges. The touch-mapping step reads
        /// CObsalinIdsMngr.tList, so the touch objects must already exist.
        /// </summary>
        public CVideo(int nVideoIndex = 0)
        {
            m_nVideoIndex = nVideoIndex;

            m_strFwVer = "";
            m_strSerial = "";

            bool retVal = true;
            // Brightness and contrast go into locals here, but getBrightness and getContrast also
            // store the values in their fields on success.
            UInt32 nBrightness = 0, nContrast = 0, nPowerLevel = 0;

            try
            {
              
                if (retVal) retVal = 0 == this.getFirmwareVersion(ref this.m_strFwVer);
                // Range min and max are written by reference straight into the range fields.
                if (retVal) retVal = 0 == CObsalinMtApi.ObsalinVideoGetBrightnessRange(m_nVideoIndex, ref m_nBrightRange.min, ref m_nBrightRange.max);
                if (retVal) retVal = 0 == CObsalinMtApi.ObsalinVideoGetContrastRange(m_nVideoIndex, ref m_nContrastRange.min, ref m_nContrastRange.max);
                if (retVal) retVal = 0 == this.getBrightness(ref nBrightness);
                if (retVal) retVal = 0 == this.getContrast(ref nContrast);
                if (retVal) retVal = 0 == this.getSerial(ref m_strSerial);
                // This step returns true even with no match, so it never stops the chain. A screen
                // index of -1 then marks a monitor with no calibrated touch screen.
                if (retVal) retVal = this.initTouchScrnIdxNVideoIdx();
                if (retVal) retVal = 0 == this.getVideoPowerStatus(ref nPowerLevel);

                // The power level is cast straight to MONITOR_POWER. A failure anywhere earlier in
                // the chain forces OFF, whatever the monitor's real state.
                if (retVal)
                    m_powerStatus = (CObsalinMtApi.MONITOR_POWER)nPowerLevel;
                else
                    m_powerStatus = CObsalinMtApi.MONITOR_POWER.MONITOR_POWER_OFF;
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }

        /// <summary>
        /// Takes the first calibrated touch screen mapped to this monitor. With no match, or an
        /// empty touch list, the screen index is -1.
        /// </summary>
        public bool initTouchScrnIdxNVideoIdx()
        {
            int i = 0, tCount = CObsalinIdsMngr.tList.Count;
            this.m_nScreenIndex = -1;

            for (i=0; i<tCount; i++)
            {
                // Suppose touch screen 0 is calibrated on video 1 and touch screen 1 on video 0.
                // For video 0, the loop skips entry 0 and takes screen index 1.
                if ((CObsalinIdsMngr.tList[i].bCalibrated == true) && (this.m_nVideoIndex == CObsalinIdsMngr.tList[i].nVideoIndex)) // 현재 캘리브레이션 되어있는(사용중인) 터치 스크린인덱스와 비디오인덱스를 얻어옴
                {
                    this.m_nScreenIndex = CObsalinIdsMngr.tList[i].nScreenIndex;
                    break;
                }
                else
                {
                    this.m_nScreenIndex = -1;
                }
            }

            return (true);
        }
        public static int getVideoCount() 
        {
            // The driver's unsigned count is cast to int for the loop in initializeDevices.
            return (int)CObsalinMtApi.ObsalinVideoGetMonitorCount();
        }
        public UInt32 getVideoPowerStatus(ref UInt32 nPowerStatus)
        {
            UInt32 retVal;
            retVal = CObsalinMtApi.ObsalinVideoGetMonitorPowerStatus(m_nVideoIndex, ref nPowerStatus);
            if (0 == retVal)
                m_powerStatus = (CObsalinMtApi.MONITOR_POWER)nPowerStatus;
            return retVal;
        }
        public UInt32 setVideoPowerMode(CObsalinMtApi.MONITOR_POWER  powerStatus)
        {
            UInt32 retVal;
            // The power call takes no video index, and on success only this object's cached status
            // changes.
            retVal = CObsalinMtApi.ObsalinVideoSetMonitorPowerLevel(powerStatus);
            if (0 == retVal)
                m_powerStatus = powerStatus;
            return retVal;
        }
        public UInt32 getBrightness(ref UInt32 nBrightness)
        {
            UInt32 retVal;
            retVal = CObsalinMtApi.ObsalinVideoGetBrightness(m_nVideoIndex, ref nBrightness);
            if(0 == retVal)
                m_nBrightness = nBrightness;
            return retVal;
        }
        public UInt32 getContrast(ref UInt32 nContrast)
        {
            UInt32 retVal;
            retVal = CObsalinMtApi.ObsalinVideoGetContrast(m_nVideoIndex, ref nContrast);
            if (0 == retVal)
                m_nContrast = nContrast;
            return retVal;
        }
        public UInt32 setBrightness(UInt32 nBrightness)
        {
            UInt32 retVal;
            // The value is passed as given; nBrightRange is not checked here.
            retVal = CObsalinMtApi.ObsalinVideoSetBrightness(m_nVideoIndex, nBrightness);
            if (0 == retVal)
                m_nBrightness = nBrightness;
            return retVal;
        }
        public UInt32 setContrast(UInt32 nContrast)
        {
            UInt32 retVal;
            retVal = CObsalinMtApi.ObsalinVideoSetContrast(m_nVideoIndex, nContrast);
            if (0 == retVal)
                m_nContrast = nContrast;
            return retVal;
        }
        public UInt32 updateVideoFirmware(ref string strFwVersion, Uri uri)
        {
            UInt32 retVal;

            retVal = 1;

            return(retVal);
        }

        /// <summary>
        /// Captures the primary screen, whichever monitor this object stands for. The previous
        /// object is selected back before the memory DC is deleted, and the window DC is released
        /// after it. The bitmap is deleted only after Image.FromHbitmap has made its own copy.
        /// </summary>
        public Image CaptureScreen()
        {
            IntPtr desktopPtr = CUtils.GetWindowDC(CUtils.GetDesktopWindow());

            // Width and height come from the bounds, so left 0 and right 1920 give 1920 pixels.
            int width = Screen.PrimaryScreen.Bounds.Right - Screen.PrimaryScreen.Bounds.Left;
            int height = Screen.PrimaryScreen.Bounds.Bottom - Screen.PrimaryScreen.Bounds.Top;
            
            // capture an Image from scratch:
            IntPtr memoryDc = CUtils.CreateCompatibleDC(desktopPtr);
            IntPtr bitmap = CUtils.CreateCompatibleBitmap(desktopPtr, width, height);
            IntPtr tempObject = CUtils.SelectObject(memoryDc, bitmap);
            // The copy starts at the primary screen's top-left corner in desktop coordinates.
            CUtils.BitBlt(memoryDc, 0, 0, width, height, desktopPtr, Screen.PrimaryScreen.Bounds.Left, Screen.PrimaryScreen.Bounds.Top, CUtils.TernaryRasterOperations.SRCCOPY);
            CUtils.SelectObject(memoryDc, tempObject);
            CUtils.DeleteDC(memoryDc);
            CUtils.ReleaseDC(CUtils.GetDesktopWindow(), desktopPtr);

            Image screenShot = Image.FromHbitmap(bitmap);

            CUtils.DeleteObject(bitmap);

            return screenShot;
        }
        public UInt32 getFirmwareVersion(ref string strFwVer)
        {
            UInt32 retVal;
            byte nFwMajor = 0;
            byte nFwMinor = 0;

            // Two bytes become "major.minor" without padding, so 3 and 12 give "3.12" and 3 and 5
            // give "3.5".
            retVal = CObsalinMtApi.ObsalinVideoGetFirmwareVersion(m_nVideoIndex, ref nFwMajor, ref nFwMinor);
            if (retVal == 0)
            {
                m_strFwVer = nFwMajor.ToString() + "." + nFwMinor.ToString();
                strFwVer = m_strFwVer;
            }

            return (retVal);
        }
        public UInt32 getSerial(ref string serialID)
        {
            byte[] sid = new byte[32];
            int sid_size = 32;
            UInt32 retVal;

            // The buffer is scanned whatever retVal is. Bytes become characters one to one until
            // the first zero byte or 32 bytes, so 'A','B',0 gives "AB". Characters are appended to
            // serialID, so it must start empty, as the constructor's does.
            retVal = CObsalinMtApi.ObsalinVideoGetMonitorSN(m_nVideoIndex, sid, sid_size);

            for (int i = 0; i < sid_size && sid[i] != 0; i++)
            {
                serialID += (char)sid[i];
            }

            return (retVal);
        }
        public UInt32 getVideoCpuTemp(ref UInt32 nTemp)
        {
            UInt32 retVal;

            // The reading passes straight through; nothing is cached.
            retVal = CObsalinMtApi.ObsalinVideoGetCPUTemperature(m_nVideoIndex, ref nTemp);
            return retVal;
        }
        public UInt32 getMonitorAmbientTemp(ref UInt32 nTemp)
        {
            UInt32 retVal;

            retVal = CObsalinMtApi.ObsalinVideoGetMonitorAmbientTemperature(m_nVideoIndex, ref nTemp);
            return retVal;
        }

        public UInt32 applyVideoDefaults()
        {
            UInt32 retVal;
            // After a restore, cached brightness and contrast keep their old values until
            // getBrightness and getContrast run again.
            retVal = CObsalinMtApi.ObsalinVideoRestoreFactoryDefaults(m_nVideoIndex);
            return (retVal);
        }
    }
}
