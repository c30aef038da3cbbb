/*
 * Plays a vertical slide transition on a form: the previous image moves down off the screen while
 * the bottom rows of the next image appear at the top. The caller sets ImagePrev and ImageNext,
 * then calls sliding_process. That call draws every frame synchronously on the form's own Graphics
 * and returns once the slide reaches the form's height. cur_method 1 and 2 run identical loops;
 * any other value draws nothing.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Omniano
{
    class slidingImage
    {
        /// <summary>
        /// Sizes of both images and of the form, plus the source rectangles cut from each image for
        /// the current frame.
        /// </summary>
        public struct slidingParams
        {
            public int pHeight ;
            public int pWidth ;
            public int nHeight ;
            public int nWidth ;
            public int screenWidth;
            public int screenHeight;
            public Rectangle pRectangle ;
            public Rectangle nRectangle ;		
        }

        private Form owner;
        private Bitmap imagePrev;
        private Bitmap imageNext;
        private int topNavi;
        private Rectangle clientArea;        

        private int cur_x;
        private int cur_y;
        /// <summary>
        /// Pixels the slide advances per frame; it must be positive, or cur_y never reaches the
        /// form height and the loop never exits.
        /// </summary>
        private int interval_pixel = 5;

        private Timer timer_sliding;
        private bool sliding_end;

        public int cur_method;

        public int Interval_pixel
        {
            get { return interval_pixel; }
            set { interval_pixel = value; }
        }

        public Bitmap ImagePrev
        {
            get { return imagePrev; }
            set { imagePrev = value; }
        }

        public Bitmap ImageNext
        {
            get { return imageNext; }
            set { imageNext = value; }
        }

        /// <summary>
        /// TopNavi serves both as the x position on the form and as the left edge of both source
        /// rectangles; smethod selects the transition branch.
        /// </summary>
        public slidingImage(Form Owner, int TopNavi, int smethod)
        {
            owner = Owner;
            topNavi = TopNavi;
            cur_method = smethod;
        }

        /// <summary>
        /// Both images must be set before this call, because their sizes are read first.
        /// </summary>
        public void sliding_process()
        {
            slidingParams param = new slidingParams();
            param.pHeight = imagePrev.Size.Height;
            param.pWidth = imagePrev.Size.Width;
            param.nHeight = imageNext.Size.Height;
            param.nWidth = imageNext.Size.Width;
            param.screenHeight = owner.Height;
            param.screenWidth = owner.Width;
            // Each call slides from the start again.
            cur_y = 0;
            sliding_end = false;

            // Frames are drawn straight onto the form, outside any Paint event; the finally block
            // disposes this Graphics even if drawing throws.
            Graphics g = owner.CreateGraphics();
            try
            {
                if (this.cur_method == 1)
                {
                    cur_x = topNavi;
                    // With Interval_pixel 5 and a form 320 high, cur_y runs 5, 10, ..., 320, so 64
                    // frames are drawn; the next check finds 320 is not below 320 and ends the
                    // loop.
                    while (!sliding_end)
                    {
                        if (cur_y < param.screenHeight)
                        {
                            cur_y += this.Interval_pixel;
                            // With both images 320 high and cur_y 100, rows 0-219 of the previous
                            // image are drawn starting at y 100, and rows 220-319 of the next
                            // image fill y 0-99.
                            param.pRectangle = new Rectangle(topNavi, 0, param.pWidth, (param.pHeight - cur_y));			                                    
                            param.nRectangle = new Rectangle(topNavi, (param.nHeight - cur_y), param.nWidth, cur_y);                            

                            g.DrawImage(imageNext, cur_x, 0, param.nRectangle, GraphicsUnit.Pixel);
                            g.DrawImage(imagePrev, cur_x, cur_y, param.pRectangle, GraphicsUnit.Pixel);

                            sliding_end = false;
                        }
                        else
                        {
                            sliding_end = true;
                        }
                    }
                }
                else if (this.cur_method == 2)
                {
                    cur_x = topNavi;
                    while (!sliding_end)
                    {
                        if (cur_y < param.screenHeight)
                        {
                            cur_y += this.Interval_pixel;
                            param.pRectangle = new Rectangle(topNavi, 0, param.pWidth, (param.pHeight - cur_y));
                            param.nRectangle = new Rectangle(topNavi, (param.nHeight - cur_y), param.nWidth, cur_y); 

                            g.DrawImage(imageNext, cur_x, 0, param.nRectangle, GraphicsUnit.Pixel);
                            g.DrawImage(imagePrev, cur_x, cur_y, param.pRectangle, GraphicsUnit.Pixel);

                            sliding_end = false;
                        }
                        else
                        {
                            sliding_end = true;
                        }
                    }
                }

            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }

            // The timer, when one is set, is stopped and disposed only after a slide that reached
            // its end; for other cur_method values sliding_end stays false and the timer is left
            // as it was.
            if (sliding_end && timer_sliding != null)
            {
                timer_sliding.Enabled = false;
                timer_sliding.Dispose();
            }
        }
    }
}
