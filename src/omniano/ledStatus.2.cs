using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Omniano
{
    /// <summary>
    /// Wraps the notification LED calls exported by CoreDll.
    /// </summary>
    class ledStatus
    {
        // NLed API Defines
        public const int NLED_COUNT_INFO_ID = 0;
        public const int NLED_SUPPORTS_INFO_ID = 1;
        public const int NLED_SETTINGS_INFO_ID = 2;
        //Flags for the OnOffBlink member of the NLED_SETTINGS_INFO structure. 
        [Flags]
        public enum LedFlags
        {
            STATE_OFF = 0x00000000,
            STATE_ON = 0x00000001,
            STATE_BLINK = 0x00000002,
        }
        // This structure retrieves count of leds present in device.
        public class NLED_COUNT_INFO
        {
            public uint cLeds; //Number of LEDs present in the system.
        }
        //This structure retrieves detail related to each individual LED present in the system. 
        public class NLED_SUPPORTS_INFO
        {
            public uint Lednum;               	// Index of the LED
            public Int32 lCycleAdjust;          // Max factor by which cycle parameters can be adjusted (*1000).
            public bool fAdjustTotalCycleTime;  // Whether TotalCycleTime can be adjusted.
            public bool fAdjustOnTime;          // Whether OnTime can be adjusted.
            public bool fAdjustOffTime;         // Whether OffTime can be adjusted.
            public bool fMetaCycleOn;         	// Whether MetaCycleOn can be adjusted.
            public bool fMetaCycleOff;          // Whether MetaCycleOff can be adjusted.
        }
         //This structure allows an application to get or set the status of a specific LED.
        public class NLED_SETTINGS_INFO
        {
            /// <summary>
            /// These fields must mirror the native structure field for field, because the class is
            /// handed to native code by layout.
            /// </summary>
            public uint LedNum;                 // Index of the LED.
	        public LedFlags OnOffBlink;         // see LedFlags.
	        public Int32 TotalCycleTime;        // Total cycle time for the LED in milliseconds.
	        public Int32 OnTime;                // The on time for the LED during a cycle in milliseconds.
	        public Int32 OffTime;               // The off time for the LED during a cycle in milliseconds.
	        public Int32 MetaCycleOn;           // Number of times to flash the LED.
	        public Int32 MetaCycleoff;          // Number of times to wait before flashing the LED.

        }

        [DllImport("CoreDll.dll")]
        private static extern bool NLedGetDeviceInfo(Int32 nID, NLED_COUNT_INFO nci);
        [DllImport("CoreDll.dll")]
        private static extern bool NLedGetDeviceInfo(Int32 nID, NLED_SUPPORTS_INFO nsi);
        [DllImport("CoreDll.dll")]
        private static extern bool NLedGetDeviceInfo(Int32 nID, NLED_SETTINGS_INFO nsi);
        [DllImport("CoreDll.dll")]
        private static extern bool NLedSetDevice(Int32 nID, NLED_SETTINGS_INFO nsi);

        public uint GetLedCount()
        {
            NLED_COUNT_INFO nci = new NLED_COUNT_INFO();
            // This stays 0 when the query fails, so a failed call looks the same as a device with
            // no LEDs.
            uint nLedCount = 0;

            if (NLedGetDeviceInfo(NLED_COUNT_INFO_ID, nci))
            {
                nLedCount = nci.cLeds;
            }
            return nLedCount;
        }
        public bool SetLedStatus(uint nLed, Int32 ledFlag)
        {
            // ledFlag 1 means on, 2 means blink and 0 means off; any other value leaves the LED
            // off.
            LedFlags ledStatus = LedFlags.STATE_OFF;
            if (ledFlag == 1) ledStatus = LedFlags.STATE_ON;
            if (ledFlag == 0) ledStatus = LedFlags.STATE_OFF;
            if (ledFlag == 2) ledStatus = LedFlags.STATE_BLINK;
            
            // Only LedNum and OnOffBlink are set; the cycle timing fields stay 0.
            NLED_SETTINGS_INFO nsi = new NLED_SETTINGS_INFO();
            nsi.LedNum = nLed;
            nsi.OnOffBlink = ledStatus;
            return NLedSetDevice(NLED_SETTINGS_INFO_ID, nsi);
        }
    }
}
