using System;
using System.Runtime.InteropServices;

namespace FMOD
{
	// ----------------------------------------------------------------
	// sound and music API handling class ----------------------------- 
	// ----------------------------------------------------------------

	// wave & music ------------------------------
	public class Sound
	{
		// globals ------------------
		public const UInt32 FSOUND_16BIT = 16;
		public const UInt32 FSOUND_MONO = 32;
		public const UInt32 FSOUND_SIGNED = 256;
		/// <summary>
		/// FSOUND_NORMAL combines the three format flags into one value: 16 | 32 | 256 = 304.
		/// </summary>
		public const UInt32 FSOUND_NORMAL =
			FSOUND_16BIT | FSOUND_MONO | FSOUND_SIGNED;
		/// <summary>
		/// Negative channel values are selectors rather than channel indexes; FSOUND_FREE asks the
		/// engine to pick a free channel.
		/// </summary>
		public const Int32 FSOUND_FREE = -1;
		public const Int32 FSOUND_UNMANAGED = -2;
		public const Int32 FSOUND_ALL = -3;
		/// <summary>
		/// Loop modes are separate bit values, passed on their own to Channel.SetLoopMode.
		/// </summary>
		public const UInt32 FSOUND_LOOP_OFF = 0x00000001;
		public const UInt32 FSOUND_LOOP_NORMAL = 0x00000002;

		// sound error ---------------
		[DllImport("fmodce.dll")]
		private static extern Int32 FSOUND_GetError();

		// get error code
		public static FMOD_ERROR GetError()
		{
			// The engine reports its last error as a raw integer. A value with no FMOD_ERROR
			// member still casts, but it has no name.
			return (FMOD_ERROR)FSOUND_GetError();
		}

		// sample sound functions ------------------------------
		public class Sample
		{
			// sample functions -------------------
			[DllImport("fmodce.dll")]
			private static extern IntPtr FSOUND_Sample_Load(Int32 iIndex,
				IntPtr pSample, UInt32 uiInputMode, Int32 iOffset,
				Int32 iLength);
			[DllImport("fmodce.dll")]
			private static extern void FSOUND_Sample_Free(IntPtr pSample);

			// sample loading using handle
			// return IntPtr --------> sample pointer
			public static IntPtr Load(Int32 iIndex, IntPtr pHandle, UInt32 uiFlags)
			{
				// Offset and length are always passed as 0, so this wrapper cannot load only part
				// of a source.
				return FSOUND_Sample_Load(iIndex, pHandle, uiFlags, 0, 0);
			}

			// sample loading using file name
			// return IntPtr --------> sample pointer
			public static IntPtr Load(Int32 iIndex, String szFileName, UInt32 uiFlags)
			{
				// The file name is turned into a handle by FMOD.System first, so the engine is always
				// given a handle, never the path.
				IntPtr pHandle = FMOD.System.GetFileHandle(szFileName);
				return FSOUND_Sample_Load(iIndex, pHandle, uiFlags, 0, 0);
			}

			// sample memory release
			public static void Free(IntPtr pSample)
			{
				// The caller's pointer is not cleared here; the caller owns it and must not pass
				// it to Play after freeing it.
				FSOUND_Sample_Free(pSample);
			}
		}

		// channel functions -----------------------------------
		public class Channel
		{
			// sound channel functions -----------
			[DllImport("fmodce.dll")]
			private static extern Int32 FSOUND_PlaySound(Int32 iChannel,
				IntPtr pSample);
			[DllImport("fmodce.dll")]
			private static extern Int32 FSOUND_StopSound(Int32 iChannel);
			[DllImport("fmodce.dll")]
			private static extern Int32 FSOUND_SetPaused(Int32 iChannel,
				Char bPaused);
			[DllImport("fmodce.dll")]
			private static extern Int32 FSOUND_GetFrequency(Int32 iChannel);
			[DllImport("fmodce.dll")]
			private static extern Char FSOUND_SetFrequency(Int32 iChannel,
				Int32 iFrequency);
			[DllImport("fmodce.dll")]
			private static extern Char FSOUND_SetLoopMode(Int32 iChannel,
				UInt32 uiMode);
			[DllImport("fmodce.dll")]
			private static extern Char FSOUND_IsPlaying(Int32 iChannel);

			// play sound wave
			// return Int32 ---> channel number
			public static Int32 Play(Int32 iChannel, IntPtr pSample)
			{
				// Returns the channel the engine actually used. This can differ from iChannel when
				// a selector such as FSOUND_FREE is passed, so keep the result for later Stop or
				// Pause calls.
				return FSOUND_PlaySound(iChannel, pSample);
			}

			// sound wave stop
			// return Bool --> true/false
			public static Boolean Stop(Int32 iChannel)
			{
				// The native call returns nonzero on success. Every Boolean wrapper in this file
				// maps nonzero to true and zero to false.
				if (FSOUND_StopSound(iChannel) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// sound wave pause and resume
			// return Bool --> true/false
			public static Boolean Pause(Int32 iChannel, Boolean bPaused)
			{
				// The flag is passed as a Char holding 1 or 0, not as a managed Boolean, to match
				// the native declaration.
				if (FSOUND_SetPaused(iChannel, (Char)((bPaused) ? 1 : 0)) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// get sound wave frequency
			// return Int32 --------> frequency
			public static Int32 GetFrequency(Int32 iChannel)
			{
				// The raw engine value is returned with no error mapping; use GetError to tell a
				// failure from a real value.
				return FSOUND_GetFrequency(iChannel);
			}

			// set sound wave frequency
			// return Bool --> true/false
			public static Boolean SetFrequency(Int32 iChannel, Int32 iFrequency)
			{
				if (FSOUND_SetFrequency(iChannel, iFrequency) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// set sound wave loop mode
			// return Bool --> true/false
			public static Boolean SetLoopMode(Int32 iChannel, UInt32 uiMode)
			{
				if (FSOUND_SetLoopMode(iChannel, uiMode) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// check whether sound wave playing or not
			// return Bool --> true/false
			public static Boolean IsPlaying(Int32 iChannel)
			{
				if (FSOUND_IsPlaying(iChannel) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// streaming functions -------------------------------
		public class Stream
		{
			// stream functions -------------------
			[DllImport("fmodce.dll")]
			private static extern IntPtr FSOUND_Stream_Open(IntPtr data,
				UInt32 mode, Int32 offset, Int32 length);
			[DllImport("fmodce.dll")]
			private static extern Char FSOUND_Stream_Close(IntPtr pStream);
			[DllImport("fmodce.dll")]
			private static extern Int32 FSOUND_Stream_Play(Int32 channel,
				IntPtr fstream);
			[DllImport("fmodce.dll")]
			private static extern Char FSOUND_Stream_Stop(IntPtr fstream);
			[DllImport("fmodce.dll")]
			private static extern Char FSOUND_Stream_SetPosition(IntPtr fstream,
				UInt32 position);
			[DllImport("fmodce.dll")]
			private static extern UInt32 FSOUND_Stream_GetPosition(
				IntPtr fstream);
			[DllImport("fmodce.dll")]
			private static extern Int32 FSOUND_Stream_GetLength(
				IntPtr fstream);

			// open stream using handle
			// return IntPtr --------> stream pointer
			public static IntPtr Open(IntPtr pHandle, UInt32 uiFlags)
			{
				// As with Sample.Load, offset and length are always 0.
				return FSOUND_Stream_Open(pHandle, uiFlags, 0, 0);
			}

			// open stream using file name
			// return IntPtr --------> stream pointer
			public static IntPtr Open(String szFileName, UInt32 uiFlags)
			{
				IntPtr pHandle = FMOD.System.GetFileHandle(szFileName);
				return FSOUND_Stream_Open(pHandle, uiFlags, 0, 0);
			}

			// close stream
			// return Bool ---> true/false
			public static Boolean Close(IntPtr pStream)
			{
				if (FSOUND_Stream_Close(pStream) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// play stream
			// return Int32 ---> play channel number
			public static Int32 Play(Int32 iChannel, IntPtr pStream)
			{
				// Keep the returned channel number, as with Channel.Play; it is the one to address
				// later.
				return FSOUND_Stream_Play(iChannel, pStream);
			}

			// stop streaming
			// return Bool --> true/false
			public static Boolean Stop(IntPtr pStream)
			{
				if (FSOUND_Stream_Stop(pStream) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// set stream position
			// return Bool --> true/false
			public static Boolean SetPosition(IntPtr pStream,
				UInt32 uiPosition)
			{
				if (FSOUND_Stream_SetPosition(pStream, uiPosition) != 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			// get stream position
			// return UInt32 ---> stream position
			public static UInt32 GetPosition(IntPtr pStream)
			{
				// Position is unsigned and length is signed, following the native declarations, so
				// convert before comparing them.
				return FSOUND_Stream_GetPosition(pStream);
			}

			// get stream length
			// return Int32 ---> stream length
			public static Int32 GetLength(IntPtr pStream)
			{
				return FSOUND_Stream_GetLength(pStream);
			}
		}
	}

	/// <summary>
	/// Music sits beside Sound, not inside it, so it is reached as FMOD.Music.
	/// </summary>
	public class Music
	{
		// music functions ------------------
		[DllImport("fmodce.dll")]
		private static extern IntPtr FMUSIC_LoadSong(IntPtr pSong);
		[DllImport("fmodce.dll")]
		private static extern Char FMUSIC_FreeSong(IntPtr pSong);
		[DllImport("fmodce.dll")]
		private static extern Char FMUSIC_PlaySong(IntPtr pSong);
		[DllImport("fmodce.dll")]
		private static extern Char FMUSIC_StopSong(IntPtr pSong);
		[DllImport("fmodce.dll")]
		private static extern Char FMUSIC_SetPaused(IntPtr pSong, Char bPause);
		[DllImport("fmodce.dll")]
		private static extern Char FMUSIC_IsPlaying(IntPtr pSong);

		// music loading from handle
		// return IntPtr ---> music pointer
		public static IntPtr Load(IntPtr pSong)
		{
			return FMUSIC_LoadSong(pSong);
		}

		// music loading from file name
		// return IntPtr ---> music pointer
		public static IntPtr Load(String szFileName)
		{
			// Same handle step as Sample.Load: the engine receives a file handle from FMOD.System.
			IntPtr pHandle = FMOD.System.GetFileHandle(szFileName);
			return FMUSIC_LoadSong(pHandle);
		}

		// music release
		// return Bool --> true/false
		public static Boolean Free(IntPtr pSong)
		{
			if (FMUSIC_FreeSong(pSong) != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// music play
		// return Bool --> true/false
		public static Boolean Play(IntPtr pSong)
		{
			if (FMUSIC_PlaySong(pSong) != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// music stop
		// return Bool --> true/false
		public static Boolean Stop(IntPtr pSong)
		{
			if (FMUSIC_StopSong(pSong) != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// music pause and resume
		// return Bool --> true/false
		public static Boolean Pause(IntPtr pSong, Boolean bPause)
		{
			if (FMUSIC_SetPaused(pSong, (Char)((bPause) ? 1 : 0)) != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// check whether music playing or not
		// return Bool --> true/false
		public static Boolean IsPlaying(IntPtr pSong)
		{
			if (FMUSIC_IsPlaying(pSong) != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	// error codes ------------------------------
	public enum FMOD_ERROR : int
	{
		/// <summary>
		/// These numbers must match the engine's error codes exactly, because GetError casts the
		/// raw value straight to this enum. Do not renumber or reorder them.
		/// </summary>
		FMOD_ERR_NONE = 0,
		FMOD_ERR_BUSY = 1,
		FMOD_ERR_UNINITIALIZED = 2,
		FMOD_ERR_INIT = 3,
		FMOD_ERR_ALLOCATED = 4,
		FMOD_ERR_PLAY = 5,
		FMOD_ERR_OUTPUT_FORMAT = 6,
		FMOD_ERR_COOPERATIVELEVEL = 7,
		FMOD_ERR_CREATEBUFFER = 8,
		FMOD_ERR_FILE_NOTFOUND = 9,
		FMOD_ERR_FILE_FORMAT = 10,
		FMOD_ERR_FILE_BAD = 11,
		FMOD_ERR_MEMORY = 12,
		FMOD_ERR_VERSION = 13,
		FMOD_ERR_INVALID_PARAM = 14,
		FMOD_ERR_NO_EAX = 15,
		FMOD_ERR_CHANNEL_ALLOC = 16,
		FMOD_ERR_RECORD = 17,
		FMOD_ERR_MEDIAPLAYER = 18,
		FMOD_ERR_CDDEVICE = 19,
	}
}
