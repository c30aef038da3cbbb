/*
 * Shows an info panel and closes it on the next tap. SetImage loads the skin's info.png from the
 * embedded resources and centres it on the owner through the Background setter. It draws the image
 * with magenta treated as transparent, then writes the assembly name, its version part and several
 * fixed text lines into the shared buffer. It also hooks the owner's MouseDown. A tap anywhere
 * restores the previous paint mode in the shared ENV_SET, unhooks the handler, frees the bitmaps
 * and invalidates the owner so the form repaints.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using System.Timers;
using System;
using Microsoft.WindowsCE.Forms;
using System.Text.RegularExpressions;

namespace omniano
{
    public class InfoForm : IDisposable
    {
        /// <summary>
        /// Allows for repeat IDisposable.Dispose calls
        /// </summary>
        private bool _alreadyDisposed = false;

        private Form owner;
        private Bitmap offBitmap;
        /// <summary>
        /// All drawing in SetImage goes into this Graphics rather than onto the form directly.
        /// </summary>
        private Graphics gxBuffer;
        private UserConfig uCfg;
        private ENV_SET evSet;
        /// <summary>
        /// Splits Assembly.FullName at its commas, so element 0 holds the simple name and element 1
        /// holds the " Version=…" part with its leading space.
        /// </summary>
        readonly Regex OptionSeperator = new Regex(",");

        public InfoForm(Form owner, Graphics in_gxbuffer, Bitmap in_offBitmap, ENV_SET evSet, UserConfig uCfg)
        {
            this.gxBuffer = in_gxbuffer;
            this.offBitmap = in_offBitmap;
            this.owner = owner;
            this.evSet = evSet;
            this.uCfg = uCfg;
            // This bitmap is as large as the owner form and is released in resetAllObject.
            outerBackground = new Bitmap(owner.Width, owner.Height);
        }
        
        private Assembly asm;
        private Bitmap background;
        /// <summary>
        /// Setting the image also computes a rectangle that centres it on the owner. For example,
        /// an owner of 480x640 and an image of 400x300 give a top-left corner of (40, 170).
        /// </summary>
        public Bitmap Background
        {
            set
            {
                background = value;
                rectangle = new Rectangle(owner.Width / 2 - value.Width / 2, owner.Height / 2 - value.Height / 2, value.Width, value.Height);
            }
        }

        private Rectangle rectangle;
        private Bitmap outerBackground;
        private ImageAttributes transparency; 
        public void SetImage()
        {
            // image push to the backgournd
            asm = Assembly.GetExecutingAssembly();
            // The resource name is built from the configured skin, so a skin "blue" reads
            // "omniano.SKIN.blue.info.png". GetManifestResourceStream returns null when no
            // resource has that name.
            string skinNameSpace = "omniano.SKIN." + uCfg.cfg_skin + ".";
            this.Background = new Bitmap(asm.GetManifestResourceStream(skinNameSpace + "info.png"));
            transparency = new ImageAttributes();
            // Both ends of the key range are magenta, so only pixels of exactly that colour are
            // left undrawn.
            transparency.SetColorKey(Color.Magenta, Color.Magenta);

            // This must come after the Background assignment, because the target rectangle is set
            // there.
            gxBuffer.DrawImage(
                background,
                rectangle,
                0, 0,
                background.Width, background.Height,
                GraphicsUnit.Pixel, transparency);


            // Each call to SetImage adds one more handler to the owner.
            owner.MouseDown += new MouseEventHandler(owner_MouseDown);
            Assembly assembly = Assembly.GetExecutingAssembly();
            version = OptionSeperator.Split(assembly.FullName);
            Font fMine;
            SolidBrush myBrush = new SolidBrush(Color.Black);
            // Two particular device names get a different face name; all other devices get Arial.
            if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
                fMine = CreateRotatedFont("삼성 고딕체", 90, -7);
            else
                fMine = CreateRotatedFont("Arial", 90, -7);

            // The caption is the assembly name followed by the raw version part, including its
            // "Version=" prefix. Coordinates pass through evSet.rWidth and rHeight.
            gxBuffer.DrawString(version[0] + " 'The band " + version[1],
                fMine,
                myBrush,
                evSet.rWidth(200),evSet.rHeight(431),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));

            // NoWrap and NoClip keep each line on one row even when it is longer than its
            // rectangle.
            gxBuffer.DrawString("This is designed by considering the characteristics of Windows Mobile.",
                fMine,
                myBrush,
                new Rectangle(evSet.rWidth(265),evSet.rHeight(678),evSet.rWidth(98),evSet.rHeight(591)),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            gxBuffer.DrawString("Therefore, the actual work with the instrument has a different way.",
                fMine,
                myBrush,
                    new Rectangle(evSet.rWidth(282), evSet.rHeight(678), evSet.rWidth(98), evSet.rHeight(591)),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            gxBuffer.DrawString("omniano ‘The band  copyright 2009 Jane Doe All rights reserved.",
                fMine,
                myBrush,
                    new Rectangle(evSet.rWidth(308), evSet.rHeight(678), evSet.rWidth(98), evSet.rHeight(591)),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            gxBuffer.DrawString("Programming, Graphics and Sound Recording produced by Jane Doe ;)",
                fMine,
                myBrush,
                    new Rectangle(evSet.rWidth(325), evSet.rHeight(678), evSet.rWidth(98), evSet.rHeight(591)),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            gxBuffer.DrawString("http://author.example",
                fMine,
                myBrush,
                evSet.rWidth(385), evSet.rHeight(690),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            gxBuffer.DrawString("author@mail.example in beautiful South Korea",
                fMine,
                myBrush,
                    evSet.rWidth(405), evSet.rHeight(690),
                new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            // The font and brush are freed only after the last DrawString call has used them.
            fMine.Dispose();
            myBrush.Dispose();
        }
        /// <summary>
        /// Turns a size given at 96 dpi into pixels for the real screen. For example, -7 at a DpiY
        /// of 192 gives a height of -14, which becomes a 14-pixel font. The Font that is returned
        /// uses only the face, the absolute height and the bold weight from the LogFont.
        /// </summary>
        private Font CreateRotatedFont(String fontname, int angleInDegrees, float fontSize)
        {
            // Initialize a LOGFONT structure and specify the angle 
            // and height of the font
            LogFont logFont = new LogFont();
            // A Graphics is created only to read DpiY, and it is disposed once the height is
            // known.
            Graphics g = owner.CreateGraphics();
            int nDpi = 96;  // A constant

            logFont.Height = (int)(fontSize * g.DpiY / nDpi);
            // The escapement is given in tenths of a degree, so 90 becomes 900.
            logFont.Escapement = angleInDegrees * 10;
            logFont.Orientation = logFont.Escapement;
            logFont.FaceName = fontname;
            logFont.Weight = LogFontWeight.Bold;
            logFont.CharSet = LogFontCharSet.Default;
            logFont.OutPrecision = LogFontPrecision.Default;
            logFont.ClipPrecision = LogFontClipPrecision.Default;
            logFont.Quality = LogFontQuality.ClearType;
            logFont.PitchAndFamily = LogFontPitchAndFamily.Default;
            g.Dispose();

            return new Font(logFont.FaceName, Math.Abs(logFont.Height), logFont.Weight == LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }

        private string[] version;

        /// <summary>
        /// No hit test is done here; a tap anywhere on the owner closes the panel.
        /// </summary>
        public virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            CloseInfo();
        }
       
        public void timerCheckButton(object sender, System.EventArgs e)
        {
               
        }
        /// <summary>
        /// The paint mode is restored before Invalidate so that the repaint draws the screen that
        /// was shown before. Removing a handler with a new delegate works because delegates compare
        /// equal by target and method.
        /// </summary>
        private void CloseInfo()       
        {
            this.evSet.PAINTMODE = evSet.PAINTMODE_PREV;
            owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
            this.resetAllObject();
            owner.Invalidate();
        }

        /// <summary>
        /// The fields are set to null, so a second call finds nothing and does nothing.
        /// </summary>
        public void resetAllObject()
        {
            // The bitmaps are released before the fields are cleared.
            if (background != null)
            {
                background.Dispose();
                background = null;
            }

            if (outerBackground != null)
            {
                outerBackground.Dispose();
                outerBackground = null;
            }
           
        }
        /// <summary>
        /// The finalizer passes false, so no managed objects are touched while finalizing.
        /// </summary>
        ~InfoForm()
        {
            Dispose(false);
        }
        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The flag makes repeated calls do nothing. resetAllObject already sets both bitmaps to
        /// null, so the two null checks after it find nothing to dispose.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;
            if (isDisposing)
            {
                this.resetAllObject();
                if (this.background != null)
                    this.background.Dispose();
                if (this.outerBackground != null)
                    this.outerBackground.Dispose();
            }

            _alreadyDisposed = true;
        }
    }
}
