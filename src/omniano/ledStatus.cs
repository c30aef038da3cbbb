/*
 * Wraps the Windows CE notification LED calls. GetLedCount asks how many LEDs exist, and
 * SetLedStatus sets one LED off, on or blinking. The info ID passed as the first argument tells
 * the native call which structure the second argument describes, which is why each NLED class has
 * its own overload.
 */
using System;
using System.Runtime.InteropServices;

namespace omniano
{
    class ledStatus
    {
        [DllImport("CoreDll")]
        private static extern bool NLedGetDeviceInfo(int nID, NLED_COUNT_INFO nci);
        [DllImport("CoreDll")]
        private static extern bool NLedGetDeviceInfo(int nID, NLED_SUPPORTS_INFO nsi);
        [DllImport("CoreDll")]
        private static extern bool NLedGetDeviceInfo(int nID, NLED_SETTINGS_INFO nsi);
        [DllImport("CoreDll")]
        private static extern bool NLedSetDevice(int nID, NLED_SETTINGS_INFO nsi);

        public const int NLED_COUNT_INFO_ID = 0;
        public const int NLED_SUPPORTS_INFO_ID = 1;
        public const int NLED_SETTINGS_INFO_ID = 2;


        /// <summary>
        /// Returns 0 when the native call reports failure.
        /// </summary>
        public UInt32 GetLedCount()
        {
            NLED_COUNT_INFO ledinfo = new NLED_COUNT_INFO();

            UInt32 nCount = 0;
            if (NLedGetDeviceInfo(NLED_COUNT_INFO_ID, ledinfo))
            {
                nCount = ledinfo.cLeds;

            }
            return nCount;
        }

        [Flags]
        public enum LedFlags
        {
            STATE_OFF = 0,
            STATE_ON,
            STATE_BLINK
        }
        public class NLED_COUNT_INFO
        {
            public uint cLeds;

        }

        public class NLED_SUPPORTS_INFO
        {
            public uint Lednum;
            public Int32 lCycleAdjust;
            public bool fAdjustTotalCycleTime;
            public bool fAdjustOnTime;
            public bool fAdjustOffTime;
            public bool fMetaCycleOn;
            public bool fMetaCycleOff;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class NLED_SETTINGS_INFO
        {
            public uint LedNum;
            public LedFlags OnOffBlink;
            public Int32 TotalCycleTime;
            public Int32 OnTime;
            public Int32 OffTime;
            public Int32 MetaCycleOn;
            public Int32 MetaCycleoff;
        }

        /// <summary>
        /// Maps ledFlag 0, 1 and 2 to off, on and blink, and any other value leaves the LED off.
        /// Only LedNum and OnOffBlink are set, so the cycle and on/off times are sent as zero.
        /// </summary>
        public bool SetLedStatus(uint nLed, Int32 ledFlag)
        {
            LedFlags flag = LedFlags.STATE_OFF;
            if (ledFlag == 1)
                flag = LedFlags.STATE_ON;
            if (ledFlag == 0)
                flag = LedFlags.STATE_OFF;
            if (ledFlag == 2)
                flag = LedFlags.STATE_BLINK;

            NLED_SETTINGS_INFO ledInfo = new NLED_SETTINGS_INFO();
            ledInfo.LedNum = nLed;
            ledInfo.OnOffBlink = flag;

            return NLedSetDevice(NLED_SETTINGS_INFO_ID, ledInfo);
        }
    }
}
