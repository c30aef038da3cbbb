/*
 * Drives an accelerometer driver opened as the device "ACS1:" and reads a tilt angle from the
 * registry. Each public device method opens the device, copies its buffers into memory from
 * LocalAlloc, sends one control code through DeviceIoControl, copies the output back, frees the
 * memory and closes the handle, so nothing stays open between calls. getAngle does not touch the
 * device and only reads the registry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

namespace omniano
{
    class MotionSensor
    {
        /// <summary>
        /// Used only within one method: each public device method overwrites it when it opens
        /// "ACS1:" and closes it before returning.
        /// </summary>
        private IntPtr handle;

        [DllImport("coredll.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        private static extern bool DeviceIoControl(
                              IntPtr hDevice,
                              int dwIoControlCode,
                              byte[] lpInBuffer,
                              int nInBufferSize,
                              byte[] lpOutBuffer,
                              int nOutBufferSize,
                              out int lpBytesReturned,
                              IntPtr lpOverlapped
                              );


        [DllImport("coredll.dll", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern IntPtr CreateFile(
                                      string FileName,
                                      uint DesiredAccess,
                                      uint ShareMode,
                                      uint SecurityAttributes,
                                      uint CreationDisposition,
                                      uint FlagsAndAttributes,
                                      int hTemplateFile
                                      );

         [DllImport("coredll.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern void CloseHandle(IntPtr handle);

        [DllImport("coredll.dll", EntryPoint = "CreateFileW", SetLastError = true)]
        private static extern IntPtr CECreateFileW(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            IntPtr lpSecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile
            );

        /// <summary>
        /// Pointer-based overload that all four device methods call: buffers are passed as
        /// unmanaged memory rather than managed arrays, and the byte count written by the driver
        /// comes back through the ref parameter.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
        private static extern bool CEDeviceIoControl(
            IntPtr hDevice,
            uint dwIoControlCode,
            IntPtr lpInBuffer,
            uint nInBufferSize,
            IntPtr lpOutBuffer,
            uint nOutBufferSize,
            ref uint lpBytesReturned,
            IntPtr lpOverlapped
            );

        internal const uint CREATE_NEW = 1;
        internal const uint CREATE_ALWAYS = 2;
        internal const uint OPEN_EXISTING = 3;
        internal const uint OPEN_ALWAYS = 4;
        internal const uint TRUNCATE_EXISTING = 5;
        internal const uint OPEN_FOR_LOADER = 6;
        internal const uint GENERIC_READ = 0x80000000;
        internal const uint GENERIC_WRITE = 0x40000000;
        internal const uint GENERIC_EXECUTE = 0x20000000;
        internal const uint GENERIC_READ_WRITE = 0xC0000000;
        /// <summary>
        /// ACS_TEST_ID is the single input byte for the ON and OFF requests; the IOCTL_ACS_ values
        /// are the control codes sent as dwIoControlCode.
        /// </summary>
        internal const int ACS_TEST_ID = 248;
        internal const int IOCTL_ACS_GET_XYZ = 1014;
        internal const int IOCTL_ACS_RELEASE = 1200;
        internal const int IOCTL_ACS_GET_X = 1011;
        internal const int IOCTL_ACS_GET_Y = 1012;
        internal const int IOCTL_ACS_GET_Z = 1013;
        internal const int IOCTL_ACS_ON = 1102;
        internal const int IOCTL_ACS_OFF = 1103;
        internal const int IOCTL_ACS_GET_STATE = 1120;

        private const uint LMEM_FIXED = 0; //0x0000
        private const uint LMEM_ZEROINIT = 64; //0x0040
        /// <summary>
        /// LPTR has the same value as LMEM_ZEROINIT, so LocalAlloc(LPTR, n) returns zero-filled
        /// memory; ACCOffRot passes the same value as the literal 64.
        /// </summary>
        private const uint LPTR = 64; //0x0040

        [DllImport("coredll.dll")]
        internal static extern IntPtr LocalAlloc(uint uFlags, uint uBytes);
        [DllImport("coredll.dll")]
        internal static extern IntPtr LocalFree(IntPtr hMem);


        /// <summary>
        /// Switches the sensor on by sending IOCTL_ACS_ON with a one-byte input and a four-byte
        /// output buffer, and returns the driver's success flag; the output bytes are copied back
        /// but are not returned.
        /// </summary>
        public bool ACCOnRot()
        {
            uint dwRet = 0;
            Byte[] bBufferIn = new Byte[1];
            Byte[] bBufferOut = new Byte[4];
            IntPtr dt = new IntPtr();
            IntPtr ot = new IntPtr();
            bBufferIn[0] = ACS_TEST_ID;
            // The call takes raw pointers, so the input byte is copied into zeroed unmanaged
            // memory; both blocks are released with LocalFree after the call.
            dt = LocalAlloc(LPTR, (uint)bBufferIn.Length);
            Marshal.Copy(bBufferIn, 0, dt, bBufferIn.Length);

            ot = LocalAlloc(LPTR, (uint)bBufferOut.Length);

            // Opened with access 0 and no sharing; the handle is closed at the end whether or not
            // the control call succeeds.
            handle = CECreateFileW("ACS1:", 0, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);

            bool res = CEDeviceIoControl(handle,
                IOCTL_ACS_ON,  //1102
                dt, (uint)bBufferIn.Length,
                ot, (uint)bBufferOut.Length,
                ref dwRet, IntPtr.Zero
            );

            Marshal.Copy(ot, bBufferOut, 0, bBufferOut.Length);
            if (ot != IntPtr.Zero)
            {
                IntPtr i = LocalFree(ot);
            }
            LocalFree(dt);
            CloseHandle(handle);
            return res;
        }

        /// <summary>
        /// Same sequence as ACCOnRot with IOCTL_ACS_OFF, except that the device is opened through
        /// the CreateFile import with read/write access.
        /// </summary>
        public bool ACCOffRot()
        {
            uint dwRet = 0;
            Byte[] bBufferIn = new Byte[1];
            Byte[] bBufferOut = new Byte[4];
            IntPtr dt = new IntPtr();
            IntPtr ot = new IntPtr();
			bBufferIn[0] = ACS_TEST_ID;
            dt = LocalAlloc(64, (uint)bBufferIn.Length);
            Marshal.Copy(bBufferIn, 0, dt, bBufferIn.Length);
            ot = LocalAlloc(64, (uint)bBufferOut.Length);
		
		    handle = CreateFile("ACS1:", GENERIC_READ_WRITE, 0, 0, OPEN_EXISTING, 0, 0);
		
            bool res = CEDeviceIoControl(handle,
                IOCTL_ACS_OFF,  //1103
                dt, (uint)bBufferIn.Length,
                ot, (uint)bBufferOut.Length,
                ref dwRet, IntPtr.Zero
            );

            if (ot != IntPtr.Zero)
            {
                Marshal.Copy(ot, bBufferOut, 0, bBufferOut.Length);
            }
            if (ot != IntPtr.Zero)
            {
                IntPtr i = LocalFree(ot);
            }
            LocalFree(dt);
            CloseHandle(handle);
            return res;
        }

        /// <summary>
        /// Reads one axis: pos 1, 2 and 3 select the X, Y and Z codes, and any other pos leaves
        /// reqVal at 0, which is still sent. No input buffer is passed, and the driver writes into
        /// a zeroed four-byte block. Only its first byte is returned, so the result lies in 0..255;
        /// for example, output bytes 7F 00 00 00 give 127.
        /// </summary>
        public int GetValue(int pos)
        {
            uint dwRet = 0;
            IntPtr dt = new IntPtr();
            Byte[] bBufferOut = new Byte[4];
            uint reqVal = 0;
            if (pos == 1) reqVal = IOCTL_ACS_GET_X;
            if (pos == 2) reqVal = IOCTL_ACS_GET_Y;
            if (pos == 3) reqVal = IOCTL_ACS_GET_Z;
            dt = LocalAlloc(LPTR, (uint)bBufferOut.Length);
            handle = CECreateFileW("ACS1:", GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            // The success flag is ignored; if the driver writes nothing, the zero-filled block
            // makes the result 0.
            CEDeviceIoControl(handle,
                reqVal,
                IntPtr.Zero, 0,
                dt, (uint)bBufferOut.Length,
                ref dwRet, IntPtr.Zero
            );

            Marshal.Copy(dt, bBufferOut, 0, bBufferOut.Length);
            if (dt != IntPtr.Zero)
            {
                IntPtr i = LocalFree(dt);
            }
            CloseHandle(handle);
            return bBufferOut[0];
        }

        /// <summary>
        /// Same pattern as GetValue with IOCTL_ACS_GET_STATE, returning the first output byte, or 0
        /// if the driver writes nothing.
        /// </summary>
        public int GetState()
        {
            uint dwRet = 0;
            IntPtr dt = new IntPtr();
            Byte[] bBufferOut = new Byte[4];
            dt = LocalAlloc(LPTR, (uint)bBufferOut.Length);
            handle = CECreateFileW("ACS1:", GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            CEDeviceIoControl(handle,
                IOCTL_ACS_GET_STATE,  //1120
                IntPtr.Zero, 0,
                dt, (uint)bBufferOut.Length,
                ref dwRet, IntPtr.Zero
            );

            Marshal.Copy(dt, bBufferOut, 0, bBufferOut.Length);
            if (dt != IntPtr.Zero)
            {
                IntPtr i = LocalFree(dt);
            }
            CloseHandle(handle);
            return bBufferOut[0];
        }

        /// <summary>
        /// Reads ACCSAngle from HKEY_CURRENT_USER\ControlPanel\MotionSensor. A stored DWORD comes
        /// back boxed as an int and is returned as is. A missing value returns the string default,
        /// whose cast to int throws; a missing key returns null, which also throws on unboxing.
        /// Both cases land in the catch and give 0.
        /// </summary>
        public int getAngle()
        {
            string reg_head = "HKEY_CURRENT_USER";
            string reg_name = @"ControlPanel\MotionSensor";
            string reg_path = reg_head + "\\" + reg_name;
            int ANGLE = 0;
            try
            {
                ANGLE = (int)Microsoft.Win32.Registry.GetValue(reg_path, "ACCSAngle", "");
            }
            catch (Exception ex)
            {
                ANGLE = 0;
            }
            return ANGLE;

        }

    }    
}
