using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;

namespace FMOD
{
	public class System
	{       
		/*
		[ DLL_START ]
		*/
		[DllImport(VERSION.DLL,EntryPoint="FSOUND_Init",CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern char FSOUND_Init(int mixrate,int maxsoftwarechannels,int flags);

		[DllImport(VERSION.DLL,EntryPoint="FSOUND_Close",CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern void FSOUND_Close();

		/*
		[ DLL_END ]
		*/
		public static bool Init(int iMixRate, int iMaxSoftwareChannels)
		{
			// The native call returns a char. Any nonzero value counts as success, and flags are
			// always 0.
			bool bresult = ( FSOUND_Init(iMixRate, iMaxSoftwareChannels, 0) != '\0');
			return bresult;
		}

		public static void Close()
		{
			FSOUND_Close();
		}

		public static IntPtr GetFileHandle(string filename)
		{
	        // The name is encoded in the default ANSI code page and null-terminated for the native
	        // reader.
	        byte[] filenameAsBytes = Encoding.Default.GetBytes(filename + '\0');

	        // Pinning keeps the garbage collector from moving the bytes while native code holds
	        // the pointer. Keeping the handle in m_Handles keeps it pinned until it is released.
	        GCHandle pinHandle = GCHandle.Alloc(filenameAsBytes, GCHandleType.Pinned);
	        m_Handles.Add(pinHandle);
	        
	        // On runtime major version 1 the pointer returned is 4 bytes past the pinned address.
	        if (Environment.Version.Major == 1) // VERSION 1.0 (ARM/Netcf version)
	           return new IntPtr(pinHandle.AddrOfPinnedObject().ToInt32()+4);
            else // VERSION 2.0 (X86)           
	           return pinHandle.AddrOfPinnedObject();
		}

	    /// <summary>
	    /// A handle with no matching entry is ignored.
	    /// </summary>
	    public static void ReleaseFileHandle(IntPtr handle)
	    {
	        // Release the GCHandle instance the represents this handle.
	        // Search thru the array list for the one that matches the handle
	        // that's being regurgitated here.  Great way to waste cycles, but should not
	        // typically be called a bunch of times.
	        foreach (GCHandle pinHandle in m_Handles)
	        {
	            // On runtime major version 1 GetFileHandle handed out the pinned address plus 4.
	            IntPtr pinned = pinHandle.AddrOfPinnedObject();
	            if (Environment.Version.Major == 1) pinned = new IntPtr(pinned.ToInt32()+4);
	            if (pinned == handle)
	            {
	                pinHandle.Free();
	                // Removing during foreach is allowed only because the break follows at once.
	                // Continuing the enumeration after a Remove would throw.
	                m_Handles.Remove(pinHandle);
	                break;
	            }
	        }
	   
	    }
	    
	    /// <summary>
	    /// Every pointer from GetFileHandle is invalid after this.
	    /// </summary>
	    public static void ReleaseAllFileHandles()
	    {
	        // This isn't really necessary, but if you've been reading
	        // sizes from files, and want to free this resource again.
	        foreach (GCHandle pinHandle in m_Handles)
	        {
	             pinHandle.Free();
	        }
	        m_Handles.Clear();
	    }
	    
		/// <summary>
		/// Static, so it is shared by every caller in the process.
		/// </summary>
		private static ArrayList m_Handles = new ArrayList();
   }
}
