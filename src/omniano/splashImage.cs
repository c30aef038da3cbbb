/*
 * Plays a splash animation from a skin image holding four frames stacked vertically. The
 * constructor loads the image and starts a threading timer that draws the next frame every 500 ms
 * straight onto the owner form. KillSplash stops the timer and frees the image. Drawing errors are
 * logged, not thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Reflection;using System.Windows.Forms;

namespace omniano
{
    class splashImage
    {
        // 스플래시 이미지 타이머
        System.Threading.Timer splashTimer;
        PlatformAPIs pApi = new PlatformAPIs();

        Bitmap spImage;
        UserConfig                  uCfg;
        int curAniPos;
        Form owner;
        Assembly asm;
        ENV_SET evSet;
        public splashImage(Form         owner, UserConfig uCfg, ENV_SET evSet)
        {
            this.uCfg = uCfg;
            this.owner = owner;
            this.evSet = evSet;

            SystemCommander sm = new SystemCommander();
            sm.ShowFreeMemory();

            string skinFolder = "omniano.SKIN." + uCfg.cfg_skin + ".";
            asm = Assembly.GetExecutingAssembly();
            try
            {
                // If loading fails, the error is logged and spImage stays null; every later tick
                // then logs a draw error instead of drawing.
                spImage = new Bitmap(asm.GetManifestResourceStream(skinFolder + "filling_notes.png"));

            }
            catch (Exception imsg)
            {
                evSet.debug_print("스플래시 이미지 로딩 에러", imsg.Message);
            }
            sm.ShowFreeMemory();

            TimerCallback tcb = new TimerCallback(DrawSplash);
            // The first frame comes after 500 ms, then one every 500 ms on a thread-pool thread,
            // until KillSplash disposes the timer.
            splashTimer = new System.Threading.Timer(tcb, null, 500, 500);

        }
        protected void DrawSplash(object state)
        {
            DrawSplashImage();
        }
        private void DrawSplashImage()
        {
            try
            {
                // The frame is centred on the screen and is a quarter of the strip's height. The
                // source row counts from the bottom: with a 400 px strip, positions 0 to 3 read
                // rows 300, 200, 100 and 0.
                int xDstCoord = evSet.env_sWidth / 2 - spImage.Width / 2;
                int yDestCoord = evSet.env_sHeight / 2 - (spImage.Height / 4) / 2;
                int xSrcCoord = 0;
                int ySrcCoord = spImage.Height - ((spImage.Height / 4) * curAniPos) - (spImage.Height / 4);

                using (Graphics g = owner.CreateGraphics())
                {

                    Rectangle destRect = new Rectangle(xDstCoord, yDestCoord, spImage.Width, (spImage.Height / 4));
                    ImageAttributes imageAttr = new ImageAttributes();
                    imageAttr.SetColorKey(System.Drawing.Color.Magenta, System.Drawing.Color.Magenta);
                    g.DrawImage(spImage, destRect, xSrcCoord, ySrcCoord, spImage.Width, (spImage.Height / 4), System.Drawing.GraphicsUnit.Pixel, imageAttr);
                    imageAttr.Dispose();
                }
            }
            catch (Exception e)
            {
                evSet.debug_print("splash image error:" + e.Message);
            }

            // The position cycles 0, 1, 2, 3, 0 and advances even after a failed draw.
            if (this.curAniPos < 3)
            {
                this.curAniPos++;
            }
            else
            {
                this.curAniPos = 0;
            }


        }
        public void KillSplash()
        {
            // Disposes the timer first, then the image; errors are logged rather than thrown.
            try
            {
                if (splashTimer != null)
                {
                    splashTimer.Dispose();
                }
                if (spImage != null)
                {
                    spImage.Dispose();
                }
                
            }
            catch(Exception e)
            {
                evSet.debug_print("스플래시 이미지 dispose 에러", e.Message);
            }
        }
    }
}
