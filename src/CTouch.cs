/*
 * Represents one touch screen by its driver index and keeps a local copy of its beep, touch,
 * calibration and diagnostics state. Construction pushes beep and touch enable to the driver, then
 * reads calibration data to learn which monitor the screen is mapped to. CVideo later reads
 * nVideoIndex and bCalibrated from these objects to pair itself with a screen. Methods that call
 * the driver also update the cached field, while plain property setters change only the cached
 * value.
 */
using System;

namespace DranoRex
{
    public class CTouch
    {
        private int m_nScreenIndex = 0;
        private int m_nVideoIndex = 0;
        private bool m_bCalibrated = false;
        private bool m_bEnableBeep = true;
        private bool m_bEnableTouch = true;
        private _BEEP_FLAG m_nBeepFlag = _BEEP_FLAG.BeepOnRelease;
        CSoundData m_nSoundData;

        CUNTOUCH_TIMEOUT_DATA m_utData;

        CObsalinMtApi.MMDevIODIAGNOSTICS m_diag;

        /// <summary>
        /// Flag values can be combined, so BeepOnTouch | BeepOnRelease is 3.
        /// </summary>
        [Flags]
        public enum _BEEP_FLAG
        {
            NoBeep = 0x00000000,
            BeepOnTouch = 0x00000001,
            BeepOnRelease = 0x00000002
        }
        /// <summary>
        /// Being a struct, it is copied by the utData getter, so edits to a fetched value reach
        /// this object only when assigned back through the setter.
        /// </summary>
        public struct CUNTOUCH_TIMEOUT_DATA
        {
            public int m_nScreenNumber;
            public UInt32 m_tTimeOut;
            public UInt32 m_nWidth;
            public UInt32 m_nHeight;
        }

        public class CSoundData
        {
            _BEEP_FLAG m_enBeepFlag = _BEEP_FLAG.BeepOnRelease;
            int m_nBeepFreq = 2000;
            int m_nBeepTime = 500;
            int m_nUseExternalSpeaker = 1;
            int m_nUseMotherboardBeeper = 1;

            public _BEEP_FLAG BeepFlag
            {
                get { return m_enBeepFlag; }
                set { m_enBeepFlag = value; }
            }
            public int BeepFreq
            {
                get { return m_nBeepFreq; }
                set { m_nBeepFreq = value; }
            }
            public int BeepTime
            {
                get { return m_nBeepTime; }
                set { m_nBeepTime = value; }
            }
            public int UseExternalSpeaker
            {
                get { return m_nUseExternalSpeaker; }
                set { m_nUseExternalSpeaker = value; }
            }
            public int UseMotherboardBeeper
            {
                get { return m_nUseMotherboardBeeper; }
                set { m_nUseMotherboardBeeper = value; }
            }
        }

        public CUNTOUCH_TIMEOUT_DATA utData
        {
            get { return m_utData; }
            set { m_utData = value; }
        }
        public CSoundData nSoundData
        {
            get { return m_nSoundData; }
            set { m_nSoundData = value; }
        }
        public int nScreenIndex { get { return m_nScreenIndex; } }
        public bool bEnableTouch { get { return m_bEnableTouch; } set { m_bEnableTouch = value; } }
        public bool bEnableBeep { get { return m_bEnableBeep; } set { m_bEnableBeep = value; } }
        public _BEEP_FLAG nBeepFlag { get { return m_nBeepFlag; } set { m_nBeepFlag = value; } }
        public int nVideoIndex { get { return m_nVideoIndex; } set { m_nVideoIndex = value; } }
        public bool bCalibrated { get { return m_bCalibrated; } set { m_bCalibrated = value; } }

        public CObsalinMtApi.MMDevIODIAGNOSTICS diagnostic { get { return m_diag; } }

        /// <summary>
        /// Beep and touch are enabled here and both driver results are ignored, so a failed call
        /// still leaves the cached flags true. Mapping is read last, once the screen index is set.
        /// </summary>
        public CTouch(int nScreenIndex = 0)
        {
            try
            {
                m_nScreenIndex = nScreenIndex;

                m_bEnableBeep = true;
                this.enableBeep(m_bEnableBeep);
                m_bEnableTouch = true;
                this.enableTouch(m_bEnableTouch);

                m_nSoundData = new CSoundData();
                m_diag = new CObsalinMtApi.MMDevIODIAGNOSTICS();

                this.m_nBeepFlag = _BEEP_FLAG.BeepOnRelease;

                this.initTouchScrnIdxNVideoIdx();
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }

        public bool getTouchDiagnostics(ref CObsalinMtApi.MMDevIODIAGNOSTICS diag)
        {
            // The driver fills the argument; the cached copy exposed by diagnostic changes only on
            // success.
            bool retVal = CObsalinMtApi.ObsalinIF_GetDiagnosticsData(m_nScreenIndex, ref diag);
            if(retVal)
                m_diag = diag;
            return retVal;
        }

        public bool enableBeep(bool bEnable)
        {
            // This call takes no screen index. The cached flag takes the requested value whether
            // or not the driver call succeeded.
            bool retVal = CObsalinMtApi.ObsalinIF_EnableBeep(bEnable);
            m_bEnableBeep = bEnable;
            return (retVal);
        }

        public bool enableTouch(bool bEnable)
        {
            bool retVal = false;
            retVal = CObsalinMtApi.ObsalinIF_EnableTouch(m_nScreenIndex, bEnable);

            // m_bEnableTouch follows the request even when retVal is false.
            m_bEnableTouch = bEnable;
            return (retVal);
        }

        public bool initTouchScrnIdxNVideoIdx()  // 현재 캘리브레이션 되어있는(사용중인) 터치 스크린인덱스와 비디오인덱스를 얻어옴
        {
            CObsalinMtApi.MMDevCalData data;
            data = new CObsalinMtApi.MMDevCalData();

            bool retVal = false;
            // On success, the calibration's Windows monitor number is turned into the driver's
            // monitor index: if monitor number 2 maps to index 1, nVideoIndex becomes 1. Without
            // calibration data, the screen counts as uncalibrated on video 0. The method returns
            // true either way.
            retVal = CObsalinMtApi.ObsalinIF_GetCalData(nScreenIndex, ref data);

            if (retVal)
            {
                m_nVideoIndex = CObsalinMtApi.ObsalinIF_GetMonitorIndexByWinMonNum((int)data.WindowsMonitorNumber);
                m_bCalibrated = true;
            }
            else
            {
                m_nVideoIndex = 0;
                m_bCalibrated = false;
            }

            return (true);
        }

        public static int getTouchScreenCount()
        {
            int iTouchDevCnt = CObsalinMtApi.ObsalinIF_EnumTouchScreen();
            return (iTouchDevCnt);
        }

        public bool applyDriverDefaults()
        {
            bool retVal;

            // Runs the driver-defaults tool from the fixed install folder, with that folder as
            // working directory, passing true where the package methods pass their wait flag.
            retVal = CObsalinMtApi.ObsalinExecute("C:\\Program Files\\Obsalin Touch Solutions\\ObsalinDriverDefaults.exe", "-w", "C:\\Program Files\\Obsalin Touch Solutions", true);

            return (retVal);
        }
    }
}
