namespace omniano
{
    using System;
    using System.Drawing;
    using System.Runtime.ConstrainedExecution;

    public class PlatformAPIs
    {
        public const byte AC_SRC_OVER = 0x00;

        /// <summary>
        /// Blends the (sx, sy, sw, sh) part of image onto gx at (x, y, w, h) with one constant
        /// alpha, as MainForm.DrawAlpha does for a whole image.
        /// </summary>
        public void DrawAlpha(Graphics gx, Bitmap image, byte transp, int x, int y, int w, int h, int sx, int sy, int sw, int sh)
        {
            using (Graphics g = Graphics.FromImage(image))
            {
                IntPtr hdc1 = gx.GetHdc();
                IntPtr hdc2 = g.GetHdc();
                BlendFunction bf = new BlendFunction();
                bf.BlendOp = AC_SRC_OVER;
                bf.BlendFlags = 0;
                bf.SourceConstantAlpha = transp;
                bf.AlphaFormat = 0;
                AlphaBlend(hdc1, x, y, w, h, hdc2, sx, sy, sw, sh, bf);
                gx.ReleaseHdc(hdc1);
                g.ReleaseHdc(hdc2);
            }
        }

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
