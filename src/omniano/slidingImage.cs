/*
 * Animates a change of screen on a form by drawing a run of frames directly onto its surface,
 * going from the ImagePrev bitmap to the ImageNext bitmap. The constructor takes the target form,
 * an offset and a Constomniano SLIDING_ code. The caller then sets both bitmaps, and
 * Interval_pixel if wanted, before calling sliding_process. That method measures the bitmaps and
 * the form, then loops on the calling thread, advancing an offset each frame until it reaches the
 * form's height or width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace omniano
{
    class slidingImage
    {
        /// <summary>
        /// Form that is drawn on; its Width and Height decide how far each transition runs.
        /// </summary>
        private Form owner;
        private Bitmap imagePrev;
        private Bitmap imageNext;
        /// <summary>
        /// Offset used as the x position and source column in up/down slides, and as the source row
        /// in left/right slides.
        /// </summary>
        private int topNavi;
        public slidingImage(Form Owner, int TopNavi, int smethod)
        {
            owner = Owner;
            topNavi = TopNavi;
            cur_method = smethod;
        }
        /// <summary>
        /// Step per frame in pixels: up/down slides use it as is, left/right slides use half, and
        /// grow modes use double. It must be above zero, because each loop ends only when the
        /// offset reaches the form's size.
        /// </summary>
        private int interval_pixel = 25;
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
        /// Scratch values for one run: p sizes come from ImagePrev, n sizes from ImageNext, and
        /// screen sizes from the owner form. nZoomRectangle is filled only by the grow modes.
        /// </summary>
        public struct slidingParams
        {
            public
                int pHeight, pWidth, nHeight, nWidth, screenWidth, screenHeight;
            public
                Rectangle pRectangle, nRectangle, nZoomRectangle;
        }
        /// <summary>
        /// sliding_process resets these, so each call slides from the start.
        /// </summary>
        private int cur_x, cur_y;
        /// <summary>
        /// Set once the offset has reached the form's size, so the next while check leaves the
        /// loop.
        /// </summary>
        private bool sliding_end;
        /// <summary>
        /// A value other than the eight SLIDING_ codes makes sliding_process draw nothing.
        /// </summary>
        public int cur_method;
        /// <summary>
        /// Both bitmaps must be set before the call, since every mode reads both sizes first. All
        /// frames are drawn within this call with no pause, so it returns only when the transition
        /// has finished.
        /// </summary>
        public void sliding_process()
        {
            slidingParams sp = new slidingParams();
            sp.pHeight = imagePrev.Size.Height;
            sp.pWidth = imagePrev.Size.Width;
            sp.nHeight = imageNext.Size.Height;
            sp.nWidth = imageNext.Size.Width;
            sp.screenHeight = owner.Height;
            sp.screenWidth = owner.Width;
            cur_x = 0;
            cur_y = 0;
            sliding_end = false;
            // Every frame has a Graphics of its own: only disposing one sends what it drew to the
            // screen at once.
            {
                // ImagePrev is drawn from row cur_y downward, so it moves up, while ImageNext's
                // top cur_y rows are placed at screenHeight - cur_y and rise from the bottom. With
                // a height of 480 and a step of 25, this draws 20 frames, the last at cur_y 500.
                if (cur_method == Constomniano.SLIDING_TOTOP)
                {
                    cur_x = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_y < sp.screenHeight)
                        {
                            cur_y += Interval_pixel;
                            sp.pRectangle = new Rectangle(topNavi, cur_y, sp.pWidth, sp.pHeight - cur_y);
                            sp.nRectangle = new Rectangle(topNavi, 0, sp.nWidth, cur_y);
                            g.DrawImage(imagePrev, cur_x, 0, sp.pRectangle, GraphicsUnit.Pixel);
                            g.DrawImage(imageNext, cur_x, sp.screenHeight - cur_y, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_TOBOTTOM)
                {
                    // ImageNext's bottom cur_y rows are drawn at y 0, and ImagePrev's top part is
                    // drawn from y cur_y, so the new image enters from the top.
                    cur_x = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_y < sp.screenHeight)
                        {
                            cur_y += Interval_pixel;
                            sp.pRectangle = new Rectangle(topNavi, 0, sp.pWidth, sp.pHeight - cur_y);
                            sp.nRectangle = new Rectangle(topNavi, sp.nHeight - cur_y, sp.nWidth, cur_y);
                            g.DrawImage(imageNext, cur_x, 0, sp.nRectangle, GraphicsUnit.Pixel);
                            g.DrawImage(imagePrev, cur_x, cur_y, sp.pRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_TOLEFT)
                {
                    // ImagePrev's columns from cur_x onward are drawn at x 0, and ImageNext's left
                    // cur_x columns are drawn at screenWidth - cur_x, so the new image enters from
                    // the right.
                    cur_y = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_x < sp.screenWidth)
                        {
                            // Decimal Math.Round rounds a midpoint to the even number, so 25 / 2 =
                            // 12.5 gives 12. An 800-wide form then takes 67 frames, the last at
                            // cur_x 804.
                            cur_x += (int)Math.Round((decimal)Interval_pixel / 2, 0);
                            sp.pRectangle = new Rectangle(cur_x, topNavi, sp.pWidth - cur_x, sp.pHeight);
                            sp.nRectangle = new Rectangle(0, topNavi, cur_x, sp.nHeight);
                            g.DrawImage(imagePrev, 0, 0, sp.pRectangle, GraphicsUnit.Pixel);
                            g.DrawImage(imageNext, sp.screenWidth - cur_x, 0, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_TORIGHT)
                {
                    // ImagePrev's left part is drawn shifted right by cur_x, and ImageNext's
                    // rightmost cur_x columns are drawn at x 0.
                    cur_y = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_x < sp.screenWidth)
                        {
                            cur_x += (int)Math.Round((decimal)Interval_pixel / 2, 0);
                            sp.pRectangle = new Rectangle(0, topNavi, sp.pWidth - cur_x, sp.pHeight);
                            sp.nRectangle = new Rectangle(sp.nWidth - cur_x, topNavi, cur_x, sp.nHeight);
                            g.DrawImage(imagePrev, cur_x, 0, sp.pRectangle, GraphicsUnit.Pixel);
                            g.DrawImage(imageNext, 0, 0, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_GROW_LB) //sliding_grow_left_bottom
                {
                    // Only ImageNext is drawn, scaled whole into a box that grows from the
                    // bottom-left corner; cur_y plays no part in the drawing.
                    cur_y = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_x < sp.screenWidth)
                        {
                            cur_x += Interval_pixel * 2;
                            sp.nRectangle = new Rectangle(0, 0, imageNext.Size.Width, imageNext.Size.Height);
                            // The box height keeps the form's aspect ratio. For a form 480 wide
                            // and 800 high with cur_x 50, the height is 50 × 800/480 ≈ 83.33,
                            // rounded to 83. The top edge is round(800 − 83.33) = 717, so the box
                            // rests on the bottom edge.
                            sp.nZoomRectangle = new Rectangle(0, (int)Math.Round(sp.screenHeight - cur_x * ((decimal)sp.screenHeight / (decimal)sp.screenWidth)), cur_x, (int)Math.Round(cur_x * ((decimal)sp.screenHeight / (decimal)sp.screenWidth), 0));
                            g.DrawImage(imageNext, sp.nZoomRectangle, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_GROW_RB) //sliding_grow_right_bottom
                {
                    cur_y = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_x < sp.screenWidth)
                        {
                            cur_x += Interval_pixel * 2;
                            sp.nRectangle = new Rectangle(0, 0, imageNext.Size.Width, imageNext.Size.Height);
                            // The same box as the bottom-left mode, moved so that its right edge
                            // stays at screenWidth.
                            sp.nZoomRectangle = new Rectangle(sp.screenWidth - cur_x, (int)Math.Round(sp.screenHeight - cur_x * ((decimal)sp.screenHeight / (decimal)sp.screenWidth)), cur_x, (int)Math.Round(cur_x * ((decimal)sp.screenHeight / (decimal)sp.screenWidth), 0));
                            g.DrawImage(imageNext, sp.nZoomRectangle, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_GROW_LT) //sliding_grow_left_top
                {
                    cur_y = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_x < sp.screenWidth)
                        {
                            cur_x += Interval_pixel * 2;
                            sp.nRectangle = new Rectangle(0, 0, imageNext.Size.Width, imageNext.Size.Height);
                            // The box stays pinned at the origin and grows right and down.
                            sp.nZoomRectangle = new Rectangle(0, 0, cur_x, (int)Math.Round(cur_x * ((decimal)sp.screenHeight / (decimal)sp.screenWidth), 0));
                            g.DrawImage(imageNext, sp.nZoomRectangle, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
                else if (cur_method == Constomniano.SLIDING_GROW_RT) //sliding_grow_right_top
                {
                    cur_y = topNavi;
                    while (!sliding_end)
                    using (Graphics g = owner.CreateGraphics())
                    {
                        if (cur_x < sp.screenWidth)
                        {
                            cur_x += Interval_pixel * 2;
                            sp.nRectangle = new Rectangle(0, 0, imageNext.Size.Width, imageNext.Size.Height);
                            // The box's left edge is screenWidth - cur_x, so it grows leftward
                            // from the top-right corner.
                            sp.nZoomRectangle = new Rectangle(sp.screenWidth - cur_x, 0, cur_x, (int)Math.Round(cur_x * ((decimal)sp.screenHeight / (decimal)sp.screenWidth), 0));
                            g.DrawImage(imageNext, sp.nZoomRectangle, sp.nRectangle, GraphicsUnit.Pixel);
                            sliding_end = false;
                        }
                        else
                            sliding_end = true;
                    }
                }
            }
        }
    }
}
