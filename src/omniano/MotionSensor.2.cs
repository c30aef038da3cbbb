/*
 * Drives a motion sensor through the Windows CE stream driver "ACS1:" and reads a tilt angle from
 * the registry. ACCOnRot, ACCOffRot and GetValue each run the same sequence: allocate a zeroed
 * four-byte native buffer, open the device, send one DeviceIoControl code, copy the buffer back
 * into a managed array, free the buffer and close the handle. No handle stays open between calls,
 * so the methods can be called in any order. getAngle reads a stored setting instead of talking to
 * the device.
 */
using System;

using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace Omniano
{
    class MotionSensor
    {
        /// <summary>
        /// CreateFile creation dispositions; the methods below open the sensor with OPEN_EXISTING,
        /// so they can only attach to a device that already exists.
        /// </summary>
        internal const uint CREATE_NEW = 0x1;
        internal const uint CREATE_ALWAYS = 0x2;
        internal const uint OPEN_EXISTING = 0x3;
        internal const uint OPEN_ALWAYS = 0x4;
        internal const uint TRUNCATE_EXISTING = 0x5;
        internal const uint OPEN_FOR_LOADER = 0x6;
        
        /// <summary>
        /// Access rights; GENERIC_READ_WRITE is GENERIC_READ | GENERIC_WRITE (0x80000000 |
        /// 0x40000000 = 0xC0000000), the value passed when opening the sensor.
        /// </summary>
        internal const uint GENERIC_READ = 0x80000000;
        internal const uint GENERIC_WRITE = 0x40000000;
        internal const uint GENERIC_EXECUTE = 0x20000000;
        internal const uint GENERIC_READ_WRITE = 0xC0000000;

        /// <summary>
        /// Control codes for the sensor driver; ON, OFF and the three single-axis reads are the
        /// ones sent below.
        /// </summary>
        internal const int ACS_TEST_ID = 0xF8;
        internal const int IOCTL_ACS_GET_XYZ = 0x3f6;
        internal const int IOCTL_ACS_RELEASE = 0x4b0;
        internal const int IOCTL_ACS_GET_X  = 0x3f3;
        internal const int IOCTL_ACS_GET_Y  = 0x3f4;
        internal const int IOCTL_ACS_GET_Z  = 0x3f5;
        internal const int IOCTL_ACS_ON = 0x44e;
        internal const int IOCTL_ACS_OFF = 0x44f;
        internal const int IOCTL_ACS_GET_STATE = 0x460;

        [DllImport("coredll.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
        extern static bool DeviceIoControl(IntPtr hDevice,
            int dwIoControlCode,
            Byte[] lpInBuffer,
            int nInBufferSize,
            Byte[] lpOutBuffer,
            int nOutBufferSize,
            out int lpBytesReturned,
            IntPtr lpOverlapped);

        [DllImport("coredll.dll", EntryPoint="CreateFile", SetLastError=true)]
        extern static IntPtr CreateFile(string FileName, uint DesiredAccess,
            uint ShareMode, uint SecurityAttributes, uint CreationDisposition, 
            uint FlagsAndAttributes, int hTemplateFile);

        [DllImport("coredll.dll", EntryPoint="CloseHandle", SetLastError=true)]
        extern static void CloseHandle(IntPtr handle);
        
    	/// <summary>
    	/// CreateFileW and an IntPtr-buffer DeviceIoControl are the imports the methods below call;
    	/// the output buffer goes to the driver as a native pointer, and a nonzero return means
    	/// success.
    	/// </summary>
    	[DllImportAttribute("coredll.dll", EntryPoint="CreateFileW", SetLastError=true)]
        private static extern IntPtr CECreateFileW(
        	string lpFileName,
        	uint dwDesiredAccess,
        	uint dwShareMode,
        	IntPtr lpSecurityAttributes,
        	uint dwCreationDisposition,
        	uint dwFlagsAndAttributes,
        	IntPtr hTemplateFile);
    	
        [DllImportAttribute("coredll.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
        private static extern int CEDeviceIoControl(
        	IntPtr hDevice, uint dwIoControlCode,
        	IntPtr lpInBuffer, uint nInBufferSize,
        	IntPtr lpOutBuffer, uint nOutBufferSize,
        	ref uint lpBytesReturned,
        	IntPtr lpOverlapped);		    	

    	/// <summary>
    	/// LocalAlloc and LocalFree provide the native output buffer that CEDeviceIoControl writes
    	/// into.
    	/// </summary>
    	[DllImport("coredll.dll", EntryPoint="LocalAlloc")]
        internal static extern IntPtr LocalAlloc(uint uFlags, uint uBytes);
    	[DllImport("coredll.dll", EntryPoint="LocalFree")]
    	internal static extern IntPtr LocalFree(IntPtr hMem);
    	
        /// <summary>
        /// LPTR is LMEM_FIXED | LMEM_ZEROINIT (0x0 | 0x40 = 0x40), so the buffer stays in place and
        /// starts zeroed; if the driver writes nothing, the copied bytes stay 0.
        /// </summary>
        const uint LMEM_FIXED = 0x0000;
        const uint LMEM_ZEROINIT = 0x0040;
        const uint LPTR = (LMEM_FIXED | LMEM_ZEROINIT);

        /// <summary>
        /// Shared by all three device methods; each call overwrites it and closes it before
        /// returning, so between calls it holds an already closed value.
        /// </summary>
        IntPtr handle; 
        
        /// <summary>
        /// Sends IOCTL_ACS_ON and returns true when the control call reports success. The four
        /// output bytes are copied back but not examined.
        /// </summary>
        public bool ACCOnRot()
        {
        	uint bytesreturn = 0;
            bool state = false;
            IntPtr pBufferOut = new IntPtr();
            
            byte[] bufferOut = new byte[4];
            
            pBufferOut = LocalAlloc(LPTR, (uint)bufferOut.Length);
            // Share mode 0 requests exclusive access, so this open can fail while another handle
            // to ACS1: is held.
            handle = CECreateFileW( "ACS1:", GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero); 
            state = CEDeviceIoControl( handle, IOCTL_ACS_ON, IntPtr.Zero, 0, pBufferOut, (uint)bufferOut.Length, ref bytesreturn, IntPtr.Zero) != 0; 
            Marshal.Copy(pBufferOut, bufferOut, 0, bufferOut.Length);
            if (pBufferOut != IntPtr.Zero) LocalFree(pBufferOut);
            CloseHandle(handle);
        	
            return state;
        }

        /// <summary>
        /// Same sequence as ACCOnRot with IOCTL_ACS_OFF; the result is again only the success flag
        /// of the control call.
        /// </summary>
        public bool ACCOffRot()
        {
        	uint bytesreturn = 0;
            bool state = false;
            IntPtr pBufferOut = new IntPtr();

            byte[] bufferOut = new byte[4];

            pBufferOut = LocalAlloc(LPTR, (uint)bufferOut.Length);

            handle = CECreateFileW( "ACS1:", GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero); 
            state = CEDeviceIoControl( handle, IOCTL_ACS_OFF, IntPtr.Zero, 0, pBufferOut, (uint)bufferOut.Length, ref bytesreturn, IntPtr.Zero) != 0; 
            Marshal.Copy(pBufferOut, bufferOut, 0, bufferOut.Length);
            if (pBufferOut != IntPtr.Zero) LocalFree(pBufferOut);
            CloseHandle(handle);            
			
            return state;
        }

        /// <summary>
        /// Reads one axis: pos 1 selects X, 2 selects Y, 3 selects Z. Any other pos leaves the code
        /// at 0, which is sent as is. The success flag is ignored, so a failed read returns 0 from
        /// the zeroed buffer.
        /// </summary>
        public int GetValue(int pos)
        {
        	uint bytesreturn = 0;
            uint retvalue = 0;
            IntPtr pBufferOut = new IntPtr();

            byte[] bufferOut = new byte[4];
            
            if (pos == 1) retvalue = IOCTL_ACS_GET_X;
            if (pos == 2) retvalue = IOCTL_ACS_GET_Y;
            if (pos == 3) retvalue = IOCTL_ACS_GET_Z;

            pBufferOut = LocalAlloc(LPTR, (uint)bufferOut.Length);
            handle = CECreateFileW( "ACS1:", GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero); 
            CEDeviceIoControl( handle, retvalue, IntPtr.Zero, 0, pBufferOut, (uint)bufferOut.Length, ref bytesreturn, IntPtr.Zero); 
            Marshal.Copy(pBufferOut, bufferOut, 0, bufferOut.Length);
            if (pBufferOut != IntPtr.Zero) LocalFree(pBufferOut);
            CloseHandle(handle);
            
            // Only the first of the four bytes is returned, so the result lies in 0 to 255; for
            // example, output bytes 0x2A 0x01 0x00 0x00 give 42.
            return bufferOut[0];
        }
		
        /// <summary>
        /// Reads ACCSAngle under HKEY_CURRENT_USER\ControlPanel\MotionSensor as an int. A missing
        /// key makes Registry.GetValue return null, and a missing value returns the default string;
        /// neither unboxes to int, so the cast throws and the catch yields 0. A value stored as a
        /// string instead of a DWORD also yields 0.
        /// </summary>
        public int getAngle()
		{
	    	string baseKey = "HKEY_CURRENT_USER";
	    	string subKey = @"ControlPanel\MotionSensor";			
	    	String key = baseKey + @"\" + subKey;
            int retValue = 0;
            try
            {					
            	retValue = (int)Registry.GetValue(key, "ACCSAngle", "");  
            }
            catch(Exception)
            {
	    		retValue = 0;
            }
            return retValue;            
		}

    }

}
