/*
 * Paints a message screen into a shared off-screen buffer and dismisses it on the next tap on the
 * owner form. The first SetImage call loads the skin background from embedded resources and
 * centers it on the owner. Each SetImage then clears the buffer and draws the background with
 * magenta treated as transparent. It adds two caller-supplied lines and two fixed footer lines,
 * and subscribes to the owner's MouseDown. A tap restores the previous paint mode in the shared
 * ENV_SET, unsubscribes, and invalidates the owner so it repaints. Progress is kept in
 * evSet.initializedLevel[7]: 0 means not loaded, 1 loaded, 2 drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using System.Reflection;

namespace omniano
{
	public class MsgBox : IDisposable
	{
		// global var begin
        private bool _alreadyDisposed = false;

		// owner
		private System.Windows.Forms.Form owner;


		// drawing-related var
		private System.Drawing.Graphics
			gxBuffer;
		/// <summary>
		/// Passed in by the owner together with gxBuffer; the message is painted through gxBuffer,
		/// and the owner presents the result.
		/// </summary>
		private System.Drawing.Bitmap
			offBitmap;
		/// <summary>
		/// Supplies cfg_skin, which picks the resource folder the background image is loaded from.
		/// </summary>
		private UserConfig
			uCfg;

		/// <summary>
		/// Shared state: initializedLevel[7] tracks this box's setup, PAINTMODE/PAINTMODE_PREV
		/// choose what the owner paints, and rWidth/rHeight scale the text positions.
		/// </summary>
		private ENV_SET evSet;
		// loaded image
		private System.Reflection.Assembly
			asm;
		/// <summary>
		/// Splits on every comma, used to break the assembly full name into its comma-separated
		/// fields.
		/// </summary>
		private Regex OptionSeperator=new Regex(",");
		private Bitmap 
			background,
			outerBackground;
		/// <summary>
		/// Filled on each SetImage with the fields of the executing assembly's full name, the
		/// assembly name first.
		/// </summary>
		private String[] version;

		/// <summary>
		/// Screen area the background is drawn into, recomputed whenever Background is set.
		/// </summary>
		private Rectangle rectangle;

		private ImageAttributes 
			transparency;

		public MsgBox(System.Windows.Forms.Form owner, System.Drawing.Graphics in_gxbuffer, System.Drawing.Bitmap in_offBitmap, ENV_SET evSet, UserConfig uCfg)
		{

			this.gxBuffer = in_gxbuffer;
			this.offBitmap = in_offBitmap;
			this.owner = owner;
			this.evSet = evSet;
			this.uCfg = uCfg;
			// Sized to the owner at construction time; it is released in Dispose.
			outerBackground = new Bitmap(owner.Width,owner.Height);
		}
		/// <summary>
		/// Write-only: storing an image also centers it on the owner. For example, a 480x640 owner
		/// and a 400x200 image give the rectangle (40, 220, 400, 200).
		/// </summary>
		public Bitmap Background{
			set{
				background = value;
				rectangle = new System.Drawing.Rectangle(
					owner.Width/2 - value.Width/2, 
					owner.Height/2 - value.Height/2, 
					value.Width, value.Height);
			}
		}
		/// <summary>
		/// Loads the skin background and marks level 1. SetImage calls it only while the level is
		/// 0, so the resource is read once per reset of that flag.
		/// </summary>
		public void initializeMsg()
		{

			asm = System.Reflection.Assembly.GetExecutingAssembly();
			// Manifest resource names are dotted: with cfg_skin "X" the image is read from
			// "omniano.SKIN.X.messagebox.png".
			string skinFolder = "omniano.SKIN." + uCfg.cfg_skin + ".";

			// background
			this.Background = new Bitmap(
												asm.GetManifestResourceStream(skinFolder+"messagebox.png")
											);

			evSet.initializedLevel[7] = 1;
		}

		// draw message box
		public void SetImage(string message, string message2)
		{
			// Null messages become empty strings, so DrawString always gets a string.
			if (message == null)
				message = "";

			if (message2 == null)
				message2 = "";

			// initializing
			if(evSet.initializedLevel[7] == 0)
			{
				this.initializeMsg();
			}

			// add transparency
			transparency = new ImageAttributes();
			// Pixels that are exactly magenta are skipped when drawing, so the parts of the image
			// outside the box keep the white clear color.
			transparency.SetColorKey(Color.Magenta, Color.Magenta);
			
			// background paint
			gxBuffer.Clear(Color.White);
			gxBuffer.DrawImage(background, rectangle, 0, 0, background.Width, background.Height, GraphicsUnit.Pixel, transparency);

			Assembly VERassembly=Assembly.GetExecutingAssembly();
			version=OptionSeperator.Split(VERassembly.FullName);
			System.Drawing.Font fnt;
			SolidBrush brs = new SolidBrush(System.Drawing.Color.Black);
			// Two device names get a different font face; every other device uses Arial.
			if(evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
			{
				fnt = CreateRotatedFont("삼성 고딕체", 90, -8);
			}
			else
			{
				fnt  = CreateRotatedFont("Arial", 90, -8);
			}
			
			// NoWrap and NoClip let each line run past its layout rectangle instead of wrapping or
			// being cut off. The two message lines differ only in their scaled x offset (250 vs
			// 270).
			gxBuffer.DrawString(message, fnt,  brs, 
				new Rectangle(evSet.rWidth(250),
				evSet.rHeight(670),
				evSet.rWidth(50),
				evSet.rHeight(570)),
				new StringFormat(StringFormatFlags.NoWrap|StringFormatFlags.NoClip));

			gxBuffer.DrawString(message2, fnt,  brs, 
				new Rectangle(evSet.rWidth(270),
				evSet.rHeight(670),
				evSet.rWidth(50),
				evSet.rHeight(570)),
				new StringFormat(StringFormatFlags.NoWrap|StringFormatFlags.NoClip));

			gxBuffer.DrawString("http://www.site.example", fnt, brs, evSet.rWidth(385), evSet.rHeight(690), new StringFormat(StringFormatFlags.NoWrap|StringFormatFlags.NoClip));
			gxBuffer.DrawString("author@mail.example in beautiful South Korea", fnt, brs, evSet.rWidth(405), evSet.rHeight(690), new StringFormat(StringFormatFlags.NoWrap|StringFormatFlags.NoClip));

			// The font and brush are created on every call, so they are released here once the
			// drawing is done.
			fnt.Dispose();
			brs.Dispose();
            
			// Hooks the owner's taps so that the next tap closes the box through CloseInfo.
			owner.MouseDown += new MouseEventHandler(owner_MouseDown);

			evSet.initializedLevel[7] = 2;
		}

		/// <summary>
		/// Builds a bold, pixel-sized Font. The height is scaled from 96 DPI to the screen DPI and
		/// taken as an absolute value, so -8 on a 192 DPI screen becomes -16 and then a 16-pixel
		/// font. The escapement and orientation are set on the LogFont (90 degrees becomes 900),
		/// but the returned Font is built only from its face name, height and weight.
		/// </summary>
		private System.Drawing.Font CreateRotatedFont(string fontname, int angleInDegrees, float fontSize)
		{
            Microsoft.WindowsCE.Forms.LogFont Objlf=new Microsoft.WindowsCE.Forms.LogFont();
            Graphics g=owner.CreateGraphics();
            int nDPI=96;

            Objlf.Height = (int)(fontSize * g.DpiY / nDPI);
            Objlf.Escapement = angleInDegrees*10;
            Objlf.Orientation = Objlf.Escapement;

            Objlf.FaceName = fontname;
            Objlf.Weight = Microsoft.WindowsCE.Forms.LogFontWeight.Bold;
            Objlf.CharSet = Microsoft.WindowsCE.Forms.LogFontCharSet.Default;
            Objlf.OutPrecision = Microsoft.WindowsCE.Forms.LogFontPrecision.Default;
            Objlf.ClipPrecision = Microsoft.WindowsCE.Forms.LogFontClipPrecision.Default;
            Objlf.Quality =Microsoft.WindowsCE.Forms.LogFontQuality.ClearType;
            Objlf.PitchAndFamily = Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Default;

            g.Dispose();
            return new System.Drawing.Font(Objlf.FaceName, Math.Abs(Objlf.Height), Objlf.Weight == Microsoft.WindowsCE.Forms.LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
		}

		// mouse/key event area
		public virtual void owner_MouseDown(object sender, MouseEventArgs e)
		{
            CloseInfo();
		}

		// tick area
		public void timerCheckButton(object sender, System.EventArgs e)
		{
			
		}

		private void CloseInfo()
		{
			// Returns the owner to whatever screen was recorded in PAINTMODE_PREV before the
			// message was shown.
			evSet.PAINTMODE = evSet.PAINTMODE_PREV;
			this.resetAllObject();
			owner.Invalidate();
		}

		public void resetAllObject()
		{
			// Removal works with a new delegate instance because delegates compare equal by target
			// and method. Each call removes only one subscription.
			owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
		}

        // class for dispose
        ~MsgBox()
        {
            // Finalizer path: only the disposed flag is set, and no managed objects are touched.
            this.Dispose(false);		
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool isDisposing)
        {
            // Makes repeated Dispose calls harmless.
            if (_alreadyDisposed) return;
            if (isDisposing)
            {
                this.resetAllObject();
                if (outerBackground != null) outerBackground.Dispose();
            }
            _alreadyDisposed = true;
        }


	} // end class
} // end namespace
