namespace Omniano
{
    using System;
    using System.Runtime.ConstrainedExecution;

    public class PlatformAPIs
    {
        /// <summary>
        /// Passed by value to coredll's AlphaBlend, so BlendFunction's field order must match the
        /// native blend structure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern int AlphaBlend(
                IntPtr hdcDest,
                int xDest,
                int yDest,
                int cxDest,
                int cyDest,
                IntPtr hdcSrc,
                int xSrc,
                int ySrc,
                int cxSrc,
                int cySrc,
                BlendFunction blendFunction);
    }
}
