/*
 * Shows a borderless, screen-sized popup that blends an overlay over the screen once, then draws a
 * centered image with one color keyed out as transparent. The first paint alpha-blends a
 * screen-sized bitmap at constant alpha 180. Every paint redraws the image, and background erasing
 * is suppressed so the blended overlay stays visible. A left click anywhere closes the form, and
 * both Dispose paths free the overlay bitmap.
 */
using System;
using omniano;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Omniano
{
    public class aboutForm : System.Windows.Forms.Form, System.IDisposable
    {
        private Rectangle rectangle;
        private Rectangle closebtn;
        private Bitmap background;
        private Bitmap outerBackground;
        private ImageAttributes transparency;
        private bool isOuterBackgroundPainted;

        /// <summary>
        /// Centering uses the form's current Width and Height, so the form must already have its
        /// final size; for example, a 240x320 form and a 200x100 image give a rectangle at (20,
        /// 110).
        /// </summary>
        public Bitmap Background
        {           
            set
            {
                background = value;
                rectangle = new Rectangle(
                    this.Width / 2 - value.Width / 2,
                    this.Height / 2 - value.Height / 2,
                    value.Width, value.Height);                
            }
        }

        public aboutForm(Bitmap background, Color transparentcolor)
        {
            InitializeComponent();

            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            // The size is set to the screen before Background is assigned, so the image is
            // centered on the full screen and the overlay bitmap covers the whole screen.
            this.Size = Screen.PrimaryScreen.Bounds.Size;
            outerBackground = new Bitmap(this.Size.Width, this.Size.Height);            
            
            this.Background = background;

            this.transparency = new ImageAttributes();
            // The low and high keys are the same color, so only pixels of exactly that color are
            // skipped when the image is drawn.
            this.transparency.SetColorKey(transparentcolor, transparentcolor);

            this.closebtn = new Rectangle(90, 105, 45, 75);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The overlay is blended only on the first paint; repeating it on each repaint would
            // mix it again over pixels that are already blended.
            if (!this.isOuterBackgroundPainted)
            {
                isOuterBackgroundPainted = true;
                DrawAlpha(e.Graphics, outerBackground, 180, 0, 0);
            }
            
            e.Graphics.DrawImage(this.background, rectangle, 0, 0, this.background.Width, this.background.Height,
                GraphicsUnit.Pixel, this.transparency);                        

            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty so the form is never cleared before painting, which keeps the overlay from
        /// the first paint on screen.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Blends the whole image onto gx at (x, y) by calling GDI AlphaBlend on both device
        /// contexts. With AlphaFormat 0 only SourceConstantAlpha applies, so transp 180 lays the
        /// image over the target at about 180/255, roughly 71 percent.
        /// </summary>
        public void DrawAlpha(Graphics gx, Bitmap image, byte transp, int x, int y)
        {
            using (Graphics g = System.Drawing.Graphics.FromImage(image))
            {
                IntPtr gxdc = gx.GetHdc();
                IntPtr gdc = g.GetHdc();
                omniano.BlendFunction func = new omniano.BlendFunction();
                func.BlendOp = PlatformAPIs.AC_SRC_OVER;
                func.BlendFlags = 0;
                func.SourceConstantAlpha = transp;
                func.AlphaFormat = 0;
                PlatformAPIs.AlphaBlend(gxdc, x, y, image.Width, image.Height
                    , gdc, 0, 0, image.Width, image.Height, func);
                // Both device contexts are released before the Graphics objects are used or
                // disposed again.
                gx.ReleaseHdc(gxdc);
                g.ReleaseHdc(gdc);
            }
        }
        
        /// <summary>
        /// Only the left button closes the form; the click position is not checked.
        /// </summary>
        private void aboutForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        	if(e.Button == MouseButtons.Left)
        	{
				this.Close();
        	}
        }
        /** <summary> 
        /// Required designer variable.
        /// </summary> */
        private System.ComponentModel.IContainer components = null;

        /** <summary> 
        /// Clean up any resources being used.
        /// </summary> */
        protected override void Dispose( bool disposing )
        {
            // The designer container and the overlay bitmap are disposed only when called with
            // disposing true, not from a finalizer.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            if( disposing && (outerBackground != null) )
            {
                outerBackground.Dispose();
            }
            base.Dispose( disposing );
        }

        /** <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary> */
        private void InitializeComponent()
        {
        	this.SuspendLayout();
        	// 
        	// aboutForm
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        	this.AutoScroll = true;
        	this.ClientSize = new System.Drawing.Size(240, 294);
        	this.Name = "aboutForm";
        	this.Text = "aboutForm";
        	this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.aboutForm_MouseDown);
        	this.ResumeLayout(false);
        }
        /// <summary>
        /// Releases the full-screen overlay bitmap, as Dispose(bool) also does.
        /// </summary>
        void System.IDisposable.Dispose()
        {            
            // Runs when the form is disposed through an IDisposable reference, such as a using
            // block. After freeing the bitmap it calls Form's Dispose(bool) directly, so the
            // override above does not run on this path.
            if (this.outerBackground != null)
            {
                this.outerBackground.Dispose();
            }
            base.Dispose(true);
        }
    }
}
