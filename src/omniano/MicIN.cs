using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace omniano
{
    /// <summary>
    /// Records a short block from the microphone through coredll's waveIn calls and keeps its level
    /// in dB in evSet.MicIN_db, which the flute keys poll. When the device refuses to open, the
    /// level keeps its last value.
    /// </summary>
    public class MicIN
    {
        [StructLayout(LayoutKind.Sequential)]
        struct WAVEFORMATEX
        {
            public ushort wFormatTag, nChannels;
            public uint nSamplesPerSec, nAvgBytesPerSec;
            public ushort nBlockAlign, wBitsPerSample, cbSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct WAVEHDR
        {
            public IntPtr lpData;
            public uint dwBufferLength, dwBytesRecorded;
            public IntPtr dwUser;
            public uint dwFlags, dwLoops;
            public IntPtr lpNext, reserved;
        }

        [DllImport("coredll.dll")]
        private static extern int waveInOpen(out IntPtr phwi, uint uDeviceID, ref WAVEFORMATEX pwfx, IntPtr dwCallback, IntPtr dwInstance, uint fdwOpen);
        [DllImport("coredll.dll")]
        private static extern int waveInPrepareHeader(IntPtr hwi, IntPtr pwh, int cbwh);
        [DllImport("coredll.dll")]
        private static extern int waveInAddBuffer(IntPtr hwi, IntPtr pwh, int cbwh);
        [DllImport("coredll.dll")]
        private static extern int waveInStart(IntPtr hwi);
        [DllImport("coredll.dll")]
        private static extern int waveInReset(IntPtr hwi);
        [DllImport("coredll.dll")]
        private static extern int waveInUnprepareHeader(IntPtr hwi, IntPtr pwh, int cbwh);
        [DllImport("coredll.dll")]
        private static extern int waveInClose(IntPtr hwi);

        private const uint WAVE_MAPPER = 0xFFFFFFFF;
        private const uint WHDR_DONE = 1;
        // 0.1 s of 16-bit mono at 8 kHz.
        private const int BLOCK_BYTES = 1600;
        private ENV_SET evSet;

        public MicIN(ENV_SET evSet)
        {
            this.evSet = evSet;
        }

        public void MicInProc()
        {
            WAVEFORMATEX fmt = new WAVEFORMATEX();
            fmt.wFormatTag = 1; // PCM
            fmt.nChannels = 1;
            fmt.nSamplesPerSec = 8000;
            fmt.wBitsPerSample = 16;
            fmt.nBlockAlign = 2;
            fmt.nAvgBytesPerSec = 16000;
            IntPtr hwi;
            if (waveInOpen(out hwi, WAVE_MAPPER, ref fmt, IntPtr.Zero, IntPtr.Zero, 0) != 0)
            {
                return;
            }
            int hdrSize = Marshal.SizeOf(typeof(WAVEHDR));
            WAVEHDR wh = new WAVEHDR();
            wh.lpData = MotionSensor.LocalAlloc(64, BLOCK_BYTES);
            wh.dwBufferLength = BLOCK_BYTES;
            IntPtr hdr = MotionSensor.LocalAlloc(64, (uint)hdrSize);
            Marshal.StructureToPtr(wh, hdr, false);
            waveInPrepareHeader(hwi, hdr, hdrSize);
            waveInAddBuffer(hwi, hdr, hdrSize);
            waveInStart(hwi);
            // The driver marks the header done when the block is full; wait at most half a second.
            for (int i = 0; i < 50 && (((WAVEHDR)Marshal.PtrToStructure(hdr, typeof(WAVEHDR))).dwFlags & WHDR_DONE) == 0; i++)
            {
                Thread.Sleep(10);
            }
            waveInReset(hwi);
            wh = (WAVEHDR)Marshal.PtrToStructure(hdr, typeof(WAVEHDR));
            int samples = (int)wh.dwBytesRecorded / 2;
            double sum = 0;
            for (int i = 0; i < samples; i++)
            {
                double s = Marshal.ReadInt16(wh.lpData, i * 2);
                sum += s * s;
            }
            // 20 log10 of the RMS amplitude: 0 dB for silence up to about 90 dB at full scale.
            evSet.MicIN_db = samples == 0 ? 0 : Math.Max(0, 20 * Math.Log10(Math.Sqrt(sum / samples)));
            waveInUnprepareHeader(hwi, hdr, hdrSize);
            waveInClose(hwi);
            MotionSensor.LocalFree(wh.lpData);
            MotionSensor.LocalFree(hdr);
        }
    }
}
