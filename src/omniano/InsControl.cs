/*
 * A clickable image region drawn straight onto a Windows Forms owner form. Each instance hooks the
 * owner's mouse events when built and hit-tests the pointer against a rectangle made from its
 * location and image size. It repaints itself as pressed or released with a Graphics taken from
 * the owner. The pushed flag is shared by the mouse handlers, reDraw and Paint, while
 * pushedOneTime stays set after a press until a caller clears it. Dispose or resetAllObject
 * unhooks the handlers and empties the hit rectangle, so the control stops responding; Image must
 * be set before any press or reDraw, because Paint and reDraw read its size.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using hssNET;
 


namespace omniano
{
    //入力コントロールクラス
    public class InsControl : IDisposable
    {
        #region " IDisposable Support "

        // Flag to detect redundant calls
        private bool _alreadyDisposed = false;

        #region " Private implementations "


        private int currentSoundChannel = 999;

        #endregion

        //Finalize method
        ~InsControl()
        {
            // Passing false only marks the object disposed; the handlers are removed only on an
            // explicit Dispose call.
            Dispose(false);
        }
    
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing) {

            // Guards later calls so cleanup runs at most once.
            if(_alreadyDisposed) {
                return;
            }

            if(isDisposing) {
                // Release all resources.
                
                resetAllObject();
            }

            _alreadyDisposed = true;
        }
        #endregion

        public bool MouseDownReDraw
        {
            get { return mouseDownReDraw; }
            set { this.mouseDownReDraw = value; }
        }
        public bool MouseUpReDraw
        {
            get { return mouseUpReDraw; }
            set { this.mouseUpReDraw = value; }
        }




        //コンストラクタ
        public InsControl(Form owner, Point Location, string strSoundfile, int channelthis, Speaker speaker)
        {
            this.owner = owner;
            Attach(owner);
            
            this.location = Location;
            
            this.soundChannel = channelthis;
            // The sound path is the executable's folder plus SOUND\piano_1\ plus the name plus
            // .wav, so "C4" becomes ...\SOUND\piano_1\C4.wav. clientArea stays empty here, so
            // HitTest returns false until Image is assigned.
            this.strSoundfile = (System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUND\\piano_1\\" + strSoundfile + ".wav");
        }
        public InsControl(Form owner, Point Location, string strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, ENV_SET evSet)
        {
            this.owner = owner;
            Attach(owner);

            this.location = Location;

            this.soundChannel = channelthis;

            this.strSoundfile = (System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUND\\piano_1\\" + strSoundfile + ".wav");

            this.uCfg = uCfg;
            this.evSet = evSet;

            // Reads evSet at once, so a null evSet throws during construction.
            this.cPAINT_MODE = evSet.PAINTMODE;
        }
        public InsControl(Form owner, Point Location, string strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, ENV_SET evSet, int inchordModeSize)
        {
            this.owner = owner;
            Attach(owner);

            this.location = Location;

            this.soundChannel = channelthis;

            this.strSoundfile = (System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUND\\piano_1\\" + strSoundfile + ".wav");

            this.uCfg = uCfg;
            this.evSet = evSet;

            this.cPAINT_MODE = evSet.PAINTMODE;
        }
        
        public InsControl(Form owner,Point location) {
            this.owner = owner;

            Attach(owner);
            this.location = location;
            // A 30x30 hit area is used until an Image is assigned.
            clientArea = new Rectangle(location.X, location.Y, 30, 30);
           
        }
        
        public Bitmap Image {
            get { return this.image; }
            set { this.image = value;
            // Assigning null keeps the previous rectangle. Otherwise the rectangle takes the
            // location current at assignment, so a later move needs reDraw.
            if (image != null) {
                clientArea = new Rectangle(location.X, location.Y, image.Width, image.Height);
            } 
            }
        }
	
        public Bitmap ImageDown {
            get { return this.imageDown; }
            set { this.imageDown = value; }
        }

        public bool HitTest(int x,int y) {
            // Contains includes the left and top edges but not the right and bottom ones: at
            // (10,20) with a 30x30 image, x from 10 to 39 hits.
            return clientArea.Contains(x, y);
        }

        public Rectangle getClientArea
        {
            get { return clientArea; }
        }

       //------------------------------------------------- Attachments
        private void Attach(Form owner) {
           // Each call adds one more subscription per event, so the handlers run once for every
           // Attach made.
           owner.MouseDown += new MouseEventHandler(owner_MouseDown);
            owner.MouseUp += new MouseEventHandler(owner_MouseUp);
            owner.MouseMove += new MouseEventHandler(owner_MouseMove);
        }

        public void AttachRelease(Form owner)
        {
            // Each call removes one matching subscription; a new delegate with the same target and
            // method compares equal to the one added.
            owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
            owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
            owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
        }

        public virtual void owner_MouseUp(object sender, MouseEventArgs e) {
            // A release anywhere on the form restores the up image, as long as this control was
            // pressed.
            if(pushed) {
                Graphics gx = owner.CreateGraphics();
                // The flag is cleared before Paint so that the up image is drawn.
                pushed = false;
                Paint(gx);
                gx.Dispose();
            }
        }

        public bool IsPressedOneTime
        {
            get { return pushedOneTime; }
            set { this.pushedOneTime = value; }
        }

        public virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            // Every control on the same form gets this event and checks only its own rectangle.
            if (HitTest(e.X, e.Y))
            {
                pushed = true;
                IsPressedOneTime = true;
                
                Graphics gx = owner.CreateGraphics();
                Paint(gx);
                gx.Dispose();

                // Repeats the hit test and sets the same flags, so the down image is painted
                // again.
                mouseClickProcess(e);

            }
        }
        public virtual void owner_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Public, so a caller can press the control at a given point without a real mouse event.
        /// </summary>
        public void mouseClickProcess(MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y))
            {

                Graphics g = owner.CreateGraphics();
                pushed = true;
                IsPressedOneTime = true;
                Paint(g);
                g.Dispose();
                
                        
            }
        }
        
        public void reDraw(Point Location)
        {
            Attach(owner);
            // A pressed control is first repainted released at its old position, then moved.
            if (pushed)
            {
                Graphics g =owner.CreateGraphics();
                pushed = false;
                Paint(g);
                g.Dispose();
            }
            this.location = Location;
            // The new hit rectangle takes its size from image, which must not be null here.
            clientArea = new Rectangle(location.X, location.Y, image.Width, image.Height);
        }
	
        public void Paint(Graphics gx) {

            ImageAttributes ia = new ImageAttributes();
            // Pixels that are exactly magenta are drawn transparent.
            ia.SetColorKey(Color.Magenta, Color.Magenta);
            // Falls back to the up image when no down image is set.
            if (!pushed || imageDown == null) {
                gx.DrawImage(image, clientArea, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, ia);
            
            }
            else {
                // The source rectangle uses the up image's size, so the down image is read at
                // those dimensions and scaled into clientArea.
                gx.DrawImage(imageDown, clientArea, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, ia);
            }
        }

        internal Color GetTransparentColor(Bitmap image) {
            // Reads the pixel at (1,1); GetPixel throws if the bitmap is smaller than 2x2.
            Color transparent = image.GetPixel(1, 1);
            return transparent;

        }
        public void resetAllObject()
        {

            AttachRelease(owner);
            // An all-zero rectangle contains no point, so HitTest always returns false after a
            // reset.
            this.clientArea = new Rectangle(0, 0, 0, 0);
            
        }

        //------------------------------------------------- Variables
        private int soundChannel;
        private Form owner;
        private Bitmap image;
        private Bitmap imageDown;
        private bool pushed;
        private bool mouseDownReDraw = true;
        private bool mouseUpReDraw = true;
        private Point location;
        private string strSoundfile;

        private Rectangle clientArea;

        public Graphics gx;
        
        private ENV_SET evSet;
        private int cPAINT_MODE = 0;
        private double env_resRateY;
        private double env_resRateX;
        /// <summary>
        /// Set on every hit press and never cleared in this class; callers reset it through
        /// IsPressedOneTime.
        /// </summary>
        internal bool pushedOneTime = false;

        private UserConfig uCfg;
        private Sound sound;
        public Sound Sound
        {
            get { return sound; }
            set { sound = value; }
        }
        public double Env_resRateY
        {
            get { return env_resRateY; }
            set { this.env_resRateY = value; }
        }
        public double Env_resRateX
        {
            get { return env_resRateX; }
            set { this.env_resRateX = value; }
        }
        
        
    }
}
