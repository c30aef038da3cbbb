using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;

namespace omniano
{
    /// <summary>
    /// Reads device memory through CoreDll and switches the Compact Framework performance counters
    /// in the registry.
    /// </summary>
    class SystemCommander
    {
        #region   Code Block Memory Check Use

        /// <summary>
        /// Contains information about the current state of both physical and virtual memory, including extended memory.
        /// </summary>
        public struct MEMORYSTATUS
        {
            /// <summary>
            /// The size of the MEMORYSTATUS structure, in bytes.
            /// </summary>
            public uint dwLength;

            /// <summary>
            /// A number between 0 and 100 that specifies the approximate percentage used of physical memory.
            /// </summary>
            public uint dwMemoryLoad;

            /// <summary>
            /// The amount of actual physical memory, in bytes.
            /// </summary>
            public uint dwTotalPhys;

            /// <summary>
            /// The amount of physical memory currently available, in bytes.
            /// </summary>
            public uint dwAvailPhys;

            /// <summary>
            /// The current committed memory limit for the virtual address space of the calling process.
            /// </summary>
            public uint dwTotalPageFile;

            /// <summary>
            /// The current available memory for the virtual address space of the calling process, in bytes
            /// </summary>
            public uint dwAvailPageFile;

            /// <summary>
            /// The size of the user-mode portion of the virtual address space of the calling process, in bytes.
            /// </summary>
            public uint dwTotalVirtual;

            /// <summary>
            /// The amount of unreserved and uncommitted memory currently in the user-mode portion of the virtual address space of the calling process.
            /// </summary>
            public uint dwAvailVirtual;
        }

        /// <summary>
        /// Determines the current available memory for the virtual address space of the calling process.
        /// </summary>
        /// <param name="lpBuffer">Receives information about current memory availability. The information is in the form of a MEMORYSTATUS structure</param>
        [DllImport("CoreDll.dll")]
        public static extern void GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer);

        /// <summary>
        /// Retrieves how dynamic memory and static memory have been divided.
        /// </summary>
        /// <param name="lpdwStorePages">Receives the number of pages of static memory in the processor</param>
        /// <param name="lpdwRamPages">Receives the number of pages of dynamic memory in the processor</param>
        /// <param name="lpdwPageSize">Receives the page size used by the system</param>
        /// <returns>If the function succeeds, the return value is greater than zero (0).</returns>
        [DllImport("CoreDll.dll")]
        public static extern int GetSystemMemoryDivision(ref uint lpdwStorePages, ref uint lpdwRamPages, ref uint lpdwPageSize);

        #endregion

        public void SetPerfCounters(bool perfOn)
        {
            string keyHK = "HKEY_LOCAL_MACHINE";
            string keyPath = @"SOFTWARE\Microsoft\.NETCompactFramework\PerfMonitor";
            // Registry.SetValue needs the root hive name at the front of the path, so
            // HKEY_LOCAL_MACHINE is joined on here.
            string key = keyHK + @"\" + keyPath;
            int counters;
            // The registry value is the integer 1 for on and 0 for off.
            if (perfOn)
                counters = 1;
            else
                counters = 0;
            // A failed write is reported in a message box and not rethrown, so the caller cannot
            // tell it failed.
            try
            {
                Microsoft.Win32.Registry.SetValue(key, "Counters", counters);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        public void ShowFreeMemory()
        {
            // on Windows CE, to use GlobalMemoryStatus SYSGEN_STORE must be on as well as SYSGEN_FHEAP and SYSGEN_VMEM

            uint storePages = 0;
            uint ramPages = 0;
            uint pageSize = 0;
            GetSystemMemoryDivision(ref storePages, ref ramPages, ref pageSize);

            SystemCommander.MEMORYSTATUS myMemStatus;
            myMemStatus = new SystemCommander.MEMORYSTATUS();
            SystemCommander.GlobalMemoryStatus(ref myMemStatus);
            StringBuilder sb = new StringBuilder();
            // Bytes are divided by 1024 twice to get megabytes, then rounded to one decimal. For
            // example, 13107200 bytes gives "12.5Mb".
            sb.Append("Total: " + Math.Round((decimal)myMemStatus.dwTotalPhys / 1024 / 1024, 1).ToString() + "Mb/");
            sb.Append("Avail: " + Math.Round((decimal)myMemStatus.dwAvailPhys / 1024 / 1024, 1).ToString() + "Mb");
        }

        public void checkFreeMemory()
        {
            // on Windows CE, to use GlobalMemoryStatus SYSGEN_STORE must be on as well as SYSGEN_FHEAP and SYSGEN_VMEM

            uint storePages = 0;
            uint ramPages = 0;
            uint pageSize = 0;
            GetSystemMemoryDivision(ref storePages, ref ramPages, ref pageSize);

            SystemCommander.MEMORYSTATUS myMemStatus;
            myMemStatus = new SystemCommander.MEMORYSTATUS();
            SystemCommander.GlobalMemoryStatus(ref myMemStatus);
            // Integer division drops the fraction, so 10485759 bytes gives 9. The largest uint
            // gives 4095, which fits in an int.
            int curFreeMemory = (int)(myMemStatus.dwAvailPhys / 1024 / 1024);

            // Fewer than 10 whole megabytes stops the app, and exactly 10 passes. The message box
            // blocks until it is dismissed.
            if (curFreeMemory < 10)
            {
                MessageBox.Show("This Application need 10M more free space, please close other program.", "Insufficient Memory");
                // Application.Exit closes the forms and returns, so statements after the
                // checkFreeMemory call still run.
                Application.Exit();
            }
        }

    }
}
