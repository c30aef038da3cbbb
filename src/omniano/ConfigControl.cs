/*
 * Draws two kinds of image buttons directly onto a WinForms Form and handles the form's mouse
 * events without being child controls. Each instance subscribes to the owner's MouseDown, MouseUp
 * and MouseMove events and hit-tests every event against its own clientArea. ConfigControl
 * switches between an up image and a down image, driven by a pressed flag or, for toggle items, a
 * toggled flag. InsControlPiano is a piano key: a press plays its Sound on the shared Speaker, and
 * the shared ENV_SET object carries chord state between keys. After release, a timer lowers the
 * volume until the note stops. Image must be set before reDraw or a hit can occur, and
 * resetAllObject or Dispose unhooks the form events.
 */
namespace omniano
{
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using hssNET;
using omniano;

    /// <summary>
    /// A settings button. Its Item_* fields hold one config item, and only item_type changes how it
    /// is drawn: "TOGGLE" items show the state kept between presses, and other items show the down
    /// image only while the button is held.
    /// </summary>
    public class ConfigControl : IDisposable
    {

        /// <summary>
        /// Lets Dispose(bool) run resetAllObject at most once, however many times Dispose is
        /// called.
        /// </summary>
        private bool _alreadyDisposed = false;
        /// <summary>
        /// Serves as both the hit-test region and the drawing destination. It stays 0x0 until Image
        /// is assigned, so HitTest returns false until then.
        /// </summary>
        private Rectangle clientArea;
        private Form owner;
        private Bitmap image;
        private Bitmap imageDown;
        /// <summary>
        /// True from a press inside clientArea until the next mouse-up anywhere on the form.
        /// </summary>
        private bool pushed;
        /// <summary>
        /// When false, a press still updates pushed and toggled but is not repainted.
        /// </summary>
        private bool mouseDownReDraw = true;
        private bool mouseUpReDraw = true;
        private Point location;
        /// <summary>
        /// Point of the most recent press that landed inside clientArea.
        /// </summary>
        private Point start;
        /// <summary>
        /// The mouse handlers create their own local Graphics, which hides this field inside them.
        /// </summary>
        public Graphics gx;
        private omniano.ENV_SET evSet;
        /// <summary>
        /// Copied from evSet.PAINTMODE once, in the constructor.
        /// </summary>
        int cPAINT_MODE = 1;
        /// <summary>
        /// Both rates are copied from evSet at construction. Here the Image setter sizes clientArea
        /// from the raw bitmap without applying them.
        /// </summary>
        double env_resRateY;
        double env_resRateX;
        /// <summary>
        /// Set by each press inside the area and never cleared by this class, so callers reset it
        /// through IsPressedOneTime.
        /// </summary>
        internal bool pushedOneTime = false;
        private UserConfig uCfg;
        public bool MouseDownReDraw
        {
            get
            {
                return mouseDownReDraw;
            }
            set
            {
                mouseDownReDraw = value;
            }
        }
        public bool MouseUpReDraw
        {
            get
            {
                return mouseUpReDraw;
            }
            set
            {
                mouseUpReDraw = value;
            }
        }
        public Rectangle getClientArea
        {
            get
            {
                return this.clientArea;
            }
        }
        public bool IsPressedOneTime
        {
            get
            {
                return pushedOneTime;
            }
            set
            {
                pushedOneTime = value;
            }
        }
        public double Env_resRateY
        {
            get
            {
                return env_resRateY;
            }
            set
            {
                env_resRateY = value;
            }
        }
        public double Env_resRateX
        {
            get
            {
                return env_resRateX;
            }
            set
            {
                env_resRateX = value;
            }
        }
        /// <summary>
        /// Flips on every press inside the area, whatever the item type. Paint reads it only for
        /// "TOGGLE" items.
        /// </summary>
        bool toggled = false;
        int item_no = 0;
        public int Item_no
        {
            get
            {
                return item_no;
            }
            set
            {
                item_no = value;
            }
        }
        string item_id = "";
        public string Item_id
        {
            get
            {
                return item_id;
            }
            set
            {
                item_id = value;
            }
        }
        string item_title = "";
        public string Item_title
        {
            get
            {
                return item_title;
            }
            set
            {
                item_title = value;
            }
        }
        string item_value = "";
        public string Item_value
        {
            get
            {
                return item_value;
            }
            set
            {
                item_value = value;
            }
        }
        string item_type = "";
        public string Item_type
        {
            get
            {
                return item_type;
            }
            set
            {
                item_type = value;
            }
        }
        string optionlist = "";
        public string Optionlist
        {
            get
            {
                return optionlist;
            }
            set
            {
                optionlist = value;
            }
        }

        /// <summary>
        /// Hooks the form's mouse events before anything else is set. These events cannot hit until
        /// Image sizes clientArea. evSet must be non-null because its fields are read here.
        /// </summary>
        public ConfigControl(System.Windows.Forms.Form owner, Point Location, UserConfig uCfg, omniano.ENV_SET evSet)
        {
            this.owner = owner;
            Attach(owner);
            this.location = Location;
            this.uCfg = uCfg;
            this.evSet = evSet;
            this.Env_resRateX = evSet.env_resRateX;
            this.Env_resRateY = evSet.env_resRateY;

            this.cPAINT_MODE = evSet.PAINTMODE;
        }
        public Bitmap Image
        {
            get
            {
                return image;
            }

            // Rebuilds clientArea at the current location from the bitmap's size. For example,
            // location (10,20) and a 40x30 image give Rectangle(10,20,40,30). Assigning null keeps
            // the previous area.
            set
            {
                image = value;
                if (image != null)
                {
                    clientArea = new Rectangle(location.X, location.Y, image.Width, image.Height);
                }
            }
        }
        public Bitmap ImageDown
        {
            get
            {
                return imageDown;
            }
            set
            {
                imageDown = value;
            }
        }
        /// <summary>
        /// Rectangle.Contains includes the left and top edges and excludes the right and bottom
        /// ones. For Rectangle(10,20,40,30), x = 10..49 hits and x = 50 misses.
        /// </summary>
        public bool HitTest(int x, int y)
        {
            return clientArea.Contains(x, y);
        }
        /// <summary>
        /// Each call adds one more subscription to each event, so it is balanced by AttachRelease,
        /// which resetAllObject calls.
        /// </summary>
        private void Attach(Form owner)
        {
            owner.MouseDown += new MouseEventHandler(owner_MouseDown);
            owner.MouseUp += new MouseEventHandler(owner_MouseUp);
            owner.MouseMove += new MouseEventHandler(owner_MouseMove);
        }
        /// <summary>
        /// Removing a freshly created delegate works because delegates compare equal by target and
        /// method. Each call removes one subscription per event.
        /// </summary>
        public void AttachRelease(Form owner)
        {
            owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
            owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
            owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
        }

        /// <summary>
        /// Receives every release on the form, not only releases inside the area, so a drag that
        /// leaves the button still un-presses it. pushed is cleared before Paint so the up image is
        /// drawn.
        /// </summary>
        public virtual void owner_MouseUp(object sender, MouseEventArgs e)
        {
            if (pushed)
            {
                using (Graphics gx = owner.CreateGraphics())
                {
                    pushed = false;
                    if (mouseUpReDraw == true)
                    {
                        Paint(gx);
                    }
                }
                pushed = false;
            }
        }
        /// <summary>
        /// toggled is flipped before painting, so a "TOGGLE" item immediately shows its new state
        /// and any other item shows imageDown.
        /// </summary>
        public virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y))
            {
                if (this.toggled == true)
                {
                    this.toggled = false;
                }
                else
                {
                    this.toggled = true;
                }
                using (Graphics gx = owner.CreateGraphics())
                {
                    pushed = true;
                    IsPressedOneTime = true;
                    if (mouseDownReDraw == true)
                    {
                        Paint(gx);
                    }
                }
                start = new Point(e.X, e.Y);
            }
        }
        public virtual void owner_MouseMove(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Stores the item's data in one call. Nothing repaints, so a change of item_type shows on
        /// the next Paint.
        /// </summary>
        public void setItemValue(int item_no, string item_id, string item_title, string item_value, string item_type, string optionlist)
        {
            this.item_no = item_no;
            this.item_id = item_id;
            this.item_title = item_title;
            this.item_value = item_value;
            this.item_type = item_type;
            this.optionlist = optionlist;
        }
        /// <summary>
        /// Requires image to be set, because its Width and Height are read. It moves the area and
        /// re-subscribes the mouse handlers, so it is meant to follow resetAllObject, which
        /// unsubscribes them.
        /// </summary>
        public void reDraw(Point Location)
        {
            this.location = Location;
            this.clientArea = new Rectangle(location.X, location.Y, image.Width, image.Height);
            Attach(owner);
        }
        /// <summary>
        /// Always draws the up image, whatever pushed or toggled say. The color key turns magenta
        /// pixels transparent.
        /// </summary>
        public void PaintForce(Graphics gx)
        {
            ImageAttributes imgAttr = new ImageAttributes();
            imgAttr.SetColorKey(Color.Magenta, Color.Magenta);

            gx.DrawImage(this.image, clientArea, 0, 0, clientArea.Width, clientArea.Height, GraphicsUnit.Pixel, imgAttr);
        }
        /// <summary>
        /// Picks the bitmap to draw. The source rectangle uses clientArea's size, which equals the
        /// bitmap's size from the Image setter, so the image is copied 1:1.
        /// </summary>
        public void Paint(Graphics gx)
        {
            ImageAttributes imgAttr = new ImageAttributes();
            imgAttr.SetColorKey(Color.Magenta, Color.Magenta);

            // ToUpper makes the match case-insensitive, so "toggle" also counts.
            if (this.item_type.ToUpper() == "TOGGLE")
            {
                // A toggled item with no imageDown falls back to the up image.
                if (this.toggled == false || this.imageDown == null)
                {
                    gx.DrawImage(this.image, clientArea, 0, 0, clientArea.Width, clientArea.Height, GraphicsUnit.Pixel, imgAttr);
                }
                else if (this.toggled == true)
                {
                    gx.DrawImage(this.imageDown, clientArea, 0, 0, clientArea.Width, clientArea.Height, GraphicsUnit.Pixel, imgAttr);
                }
            }
            else if (!pushed || imageDown == null)
            {
                gx.DrawImage(this.image, clientArea, 0, 0, clientArea.Width, clientArea.Height, GraphicsUnit.Pixel, imgAttr);
            }
            else
            {
                gx.DrawImage(this.imageDown, clientArea, 0, 0, clientArea.Width, clientArea.Height, GraphicsUnit.Pixel, imgAttr);
            }

            imgAttr = null;
        }

        /// <summary>
        /// Unhooks the form events and empties clientArea, so HitTest fails until reDraw rebuilds
        /// the area.
        /// </summary>
        public void resetAllObject()
        {

            AttachRelease(owner);
            clientArea = new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Only marks the object disposed, because Dispose(false) skips resetAllObject. While the
        /// form's events still reference this object it stays reachable, so the finalizer cannot
        /// run before it is unhooked.
        /// </summary>
        ~ConfigControl()
        {
            Dispose(false);
        }

        public void Dispose() // called directly to explicitly free both the parent and child
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set on both the explicit and the finalizer path.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!_alreadyDisposed)
            {
                if (isDisposing)
                {
                    this.resetAllObject();
                }
            }
            _alreadyDisposed = true;
        } // dispose() 

    }

    /// <summary>
    /// A piano key. A press paints the down image, plays the key's Sound on the Speaker and can
    /// pulse a LED. A release sets fadeOUTStart, and the fade timer then lowers the channel volume
    /// by one per tick until it reaches zero and stops the channel.
    /// </summary>
    public class InsControlPiano : IDisposable
    {
        private bool _alreadyDisposed = false;
        private Rectangle clientArea;
        private Form owner;
        private Bitmap image;
        private Bitmap imageDown;
        private bool pushed;
        private bool mouseUpReDraw = true;
        private Point location;
        private Point start;
        /// <summary>
        /// Full path of the key's sample, built by the constructors or by the SoundFile setter.
        /// </summary>
        private string strSoundfile;
        /// <summary>
        /// This key's channel number. A value of 999 turns off sound and chord handling for the
        /// key.
        /// </summary>
        private int soundChannel;
        /// <summary>
        /// Value returned by speaker.playSound, which is used to look up the Channel.
        /// </summary>
        private int hssReturnChannel;
        /// <summary>
        /// Set on release, and cleared on a chord press or when the fade reaches volume zero.
        /// </summary>
        private bool fadeOUTStart;
        /// <summary>
        /// Equals 999 after a release and soundChannel while this key sounds. MouseMove compares
        /// the two, so a drag retriggers this key at most once before the button is released.
        /// </summary>
        private int currentSoundChannel = 999;
        private ledStatus ls;
        public Graphics gx;
        private omniano.ENV_SET evSet;
        int cPAINT_MODE = 1;
        double env_resRateY;
        double env_resRateX;
        /// <summary>
        /// Records whether the sample has been loaded since the last Sound assignment. It is only
        /// consulted when cfg_sndmemcpy is "0".
        /// </summary>
        private bool soundloaded = false;
        private SystemCommander sc = new SystemCommander();
        /// <summary>
        /// A WinForms timer, so fadeOUT runs on the UI thread. Only the nine-argument constructor
        /// and reDraw create one.
        /// </summary>
        private System.Windows.Forms.Timer timerFadeOut;
        /// <summary>
        /// Amount subtracted from the key width, divided by twice the number of piano rows.
        /// </summary>
        private int chordModeSize;
        private string filepath;

        private Speaker speaker;
        private Sound sound;
        /// <summary>
        /// The channel of this key's latest playSound. fadeOUT and the chord press act on it.
        /// </summary>
        private Channel channel;
        internal bool pushedOneTime = false;
        private UserConfig uCfg;

        public int ChordModeSize
        {
            get
            {
                return chordModeSize;
            }
            set
            {
                chordModeSize = value;
            }
        }
        public bool MouseUpReDraw
        {
            get
            {
                return mouseUpReDraw;
            }
            set
            {
                mouseUpReDraw = value;
            }
        }
        /// <summary>
        /// Resetting soundloaded makes the next press reload the sample from strSoundfile when
        /// cfg_sndmemcpy is "0".
        /// </summary>
        public Sound Sound
        {
            get
            {
                return this.sound;
            }
            set
            {
                this.sound = value;
                this.soundloaded = false;
            }
        }
        public Rectangle getClientArea
        {
            get
            {
                return this.clientArea;
            }
        }
        public bool IsPressedOneTime
        {
            get
            {
                return pushedOneTime;
            }
            set
            {
                pushedOneTime = value;
            }
        }
        public double Env_resRateY
        {
            get
            {
                return env_resRateY;
            }
            set
            {
                env_resRateY = value;
            }
        }
        public double Env_resRateX
        {
            get
            {
                return env_resRateX;
            }
            set
            {
                env_resRateX = value;
            }
        }
        /// <summary>
        /// Builds no fade timer, so a release does not fade until reDraw creates one, and
        /// chordModeSize stays 0. With cfg_source "DEFAULT" and name "C4", the path is &lt;exe
        /// folder&gt;\SOUNDBANK\grand_piano\C4.hsv. Any other cfg_source is used as the folder
        /// instead.
        /// </summary>
        public InsControlPiano(System.Windows.Forms.Form owner, Point Location, string strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, omniano.ENV_SET evSet)
        {
            this.owner = owner;
            Attach(owner);
            this.location = Location;
            this.soundChannel = channelthis;
            this.speaker = speaker;

            if (uCfg.cfg_source == "DEFAULT")
                this.strSoundfile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SOUNDBANK\\grand_piano\\" + strSoundfile + ".hsv";
            else
                this.strSoundfile = uCfg.cfg_source + "\\grand_piano\\" + strSoundfile + ".hsv";

            this.uCfg = uCfg;
            this.evSet = evSet;
            cPAINT_MODE = evSet.PAINTMODE;
        }
        /// <summary>
        /// The timer interval depends on the damper. For example, a volume of 64 falls one unit per
        /// tick and reaches 0 after 64 ticks: 19.2 s at 300 ms, or 320 ms at 5 ms. The timer starts
        /// at once, but ticks do nothing until a release sets fadeOUTStart.
        /// </summary>
        public InsControlPiano(System.Windows.Forms.Form owner, Point Location, string strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, omniano.ENV_SET evSet, int inchordModeSize, bool damperON)
        {
            this.owner = owner;
            Attach(owner);
            if (damperON)
                FadetimerStart(300);
            else
                FadetimerStart(5);

            this.location = Location;
            this.soundChannel = channelthis;
            this.speaker = speaker;
            if (uCfg.cfg_source == "DEFAULT")
                this.strSoundfile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SOUNDBANK\\grand_piano\\" + strSoundfile + ".hsv";
            else
                this.strSoundfile = uCfg.cfg_source + "\\grand_piano\\" + strSoundfile + ".hsv";

            this.uCfg = uCfg;
            this.evSet = evSet;
            cPAINT_MODE = evSet.PAINTMODE;
            chordModeSize = inchordModeSize;
        }
        /// <summary>
        /// Uses a fixed 30x30 area. uCfg and evSet stay null, so a press only paints: there is no
        /// sound, no vibration and no chord step.
        /// </summary>
        public InsControlPiano(System.Windows.Forms.Form owner, Point location)
        {
            this.owner = owner;
            Attach(owner);
            this.location = location;
            clientArea = new Rectangle(location.X, location.Y, 30, 30);
        }
        /// <summary>
        /// Creates a new timer on each call, with the interval in milliseconds.
        /// </summary>
        private void FadetimerStart(int fadeBound)
        {
            this.timerFadeOut = new System.Windows.Forms.Timer();
            this.timerFadeOut.Interval = fadeBound;
            this.timerFadeOut.Tick += new System.EventHandler(this.fadeOUT);
            this.timerFadeOut.Enabled = true;
        }

        public Bitmap Image
        {
            get
            {
                return image;
            }

            // Needs evSet. For example, width 40 with rate 1.5, chordModeSize 12 and PianoRowMode
            // 1 gives lastRow 2, 12/(2*2) = 3, and a width of 60-3 = 57. A negative PianoRowMode
            // counts as one row. The division is integer division, and the height is only scaled.
            set
            {
                image = value;
                if (image != null)
                {
                    int lastRow;
                    if (evSet.PianoRowMode < 0)
                        lastRow = 1;
                    else
                        lastRow = evSet.PianoRowMode + 1;
                    clientArea = new Rectangle(location.X, location.Y, (int)Math.Round((image.Width * env_resRateX), 0) - (this.chordModeSize / (lastRow * 2)), (int)Math.Round((image.Height * env_resRateY), 0));
                }
            }
        }
        public Bitmap ImageDown
        {
            get
            {
                return imageDown;
            }
            set
            {
                imageDown = value;
            }
        }
        public bool HitTest(int x, int y)
        {
            return clientArea.Contains(x, y);
        }
        private void Attach(System.Windows.Forms.Form owner)
        {
            owner.MouseDown += new MouseEventHandler(owner_MouseDown);
            owner.MouseUp += new MouseEventHandler(owner_MouseUp);
            owner.MouseMove += new MouseEventHandler(owner_MouseMove);
        }
        /// <summary>
        /// Also stops the fade timer, so a note that is fading stays at its current volume.
        /// </summary>
        public void AttachRelease(System.Windows.Forms.Form owner)
        {
            if (this.timerFadeOut != null)
            {
                this.timerFadeOut.Enabled = false;
            }
            owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
            owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
            owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
        }
        /// <summary>
        /// Runs for any release on the form while this key is pushed. Resetting currentSoundChannel
        /// lets the next drag sound the key again, and fadeOUTStart hands the note to the timer.
        /// </summary>
        public virtual void owner_MouseUp(object sender, MouseEventArgs e)
        {
            if (pushed)
            {
                using (Graphics gx = owner.CreateGraphics())
                {
                    currentSoundChannel = 999;
                    this.fadeOUTStart = true;
                    pushed = false;
                    if (mouseUpReDraw == true)
                    {
                        Paint(gx);
                    }
                }
                pushed = false;
            }
        }

        /// <summary>
        /// The chord path applies only when cfg_multic is "1" and the key has a channel. In that
        /// mode a press outside the area does nothing here. In the other path, mouseClickProcess
        /// does its own hit test.
        /// </summary>
        public virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            if (uCfg != null && uCfg.cfg_multic == "1" && (this.SoundChannel != 999))
            {
                if (HitTest(e.X, e.Y))
                {
                    pushed = true;
                    IsPressedOneTime = true;
                    this.fadeOUTStart = false;
                    // Restores the volume of this key's last channel, which a previous fade may
                    // have lowered.
                    if (this.channel != null)
                        this.channel.volume(64);

                    evSet.debug_print("코드셋/코드파일", evSet.ChordSetted.ToString() + "-" + this.soundChannel.ToString());
                    // The shared evSet.ChordSetted works as a step counter. At 1, this key's Sound
                    // is stored, the step becomes 2 and the key paints pressed without sounding.
                    // At 2, the stored note plays, this key plays, the step returns to 0 and the
                    // chord bar is marked for redraw. Any other value is an ordinary press.
                    switch (evSet.ChordSetted)
                    {
                        case 1:
                            evSet.ChordPreSound = this.sound;
                            evSet.ChordSetted = 2;
                            currentSoundChannel = this.soundChannel;

                            using (Graphics gx = owner.CreateGraphics())
                            {
                                Paint(gx);
                            }
                            break;
                        case 2:
                            this.keyDownChordProcess(evSet.ChordPreSound);
                            this.mouseClickProcess(e);
                            evSet.ChordSetted = 0;
                            evSet.redrawChordBar = true;
                            break;
                        default:
                            this.mouseClickProcess(e);
                            break;
                    }
                }
            }
            else
            {
                this.mouseClickProcess(e);
            }
        }
        /// <summary>
        /// Drag-to-play needs cfg_keymode "1" and the left button held. Because currentSoundChannel
        /// stays set until release, each key sounds at most once per drag.
        /// </summary>
        public virtual void owner_MouseMove(object sender, MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y) == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (uCfg != null && uCfg.cfg_keymode == "1")
                    {
                        if (currentSoundChannel != this.soundChannel)
                        {
                            this.mouseClickProcess(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests and paints the down image, then plays the sound either on a new thread
        /// (cfg_soundthread "1") or inline on the UI thread. The inline path blocks until load and
        /// playSound return. Vibration always runs on its own thread.
        /// </summary>
        public void mouseClickProcess(MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y))
            {
                using (Graphics gx = owner.CreateGraphics())
                {
                    pushed = true;
                    IsPressedOneTime = true;

                    Paint(gx);

                    if (uCfg != null && this.soundChannel != 999)
                    {
                        currentSoundChannel = this.soundChannel;

                        if (uCfg.cfg_soundthread == "1")
                        {
                            Thread tKeyDown = new Thread(new ThreadStart(this.keyDownSoundProcess));
                            tKeyDown.Start();
                        }
                        else
                        {
                            this.keyDownSoundProcess();
                        }
                        if (uCfg.cfg_vibrate != "off" && uCfg.cfg_vibrate != "0")
                        {
                            Thread tKeyDownVibrate = new Thread(new ThreadStart(this.keyDownVibrateProcess));
                            tKeyDownVibrate.Start();
                        }
                    }
                }
                start = new Point(e.X, e.Y);
            }
        }
        /// <summary>
        /// Plays the stored first chord note. Its channel is not kept in channel, so the fade timer
        /// does not act on it.
        /// </summary>
        private void keyDownChordProcess(Sound soundPrev)
        {
            if (soundPrev != null && speaker != null && soundPrev != null)
            {
                this.hssReturnChannel = speaker.playSound(soundPrev, 0x10000000);
            }
        }
        private void keyDownSoundProcess()
        {
            // When cfg_sndmemcpy is "0", the sample is loaded from strSoundfile on the first press
            // after the key is handed its Sound. soundloaded is set even when sound is null, so
            // the load is not attempted again until the next Sound.
            if (uCfg.cfg_sndmemcpy == "0")
            {
                if (this.soundloaded == false)
                {
                    if (sound != null)
                    {
                        sound.load(strSoundfile);
                    }
                    this.soundloaded = true;
                }
            }

            // channel is replaced on each press, so the fade acts on the most recent note of this
            // key.
            if (this.sound != null)
            {
                this.hssReturnChannel = speaker.playSound(this.sound, 0x10000000);
                this.channel = this.speaker.channel(this.hssReturnChannel);
            }
            sc.ShowFreeMemory();
        }
        /// <summary>
        /// Lowers the volume one unit per tick. Checking for a value above zero before subtracting
        /// keeps the uint from wrapping. At zero the channel is stopped and the fade ends.
        /// </summary>
        private void fadeOUT(System.Object sender, System.EventArgs e)
        {
            if (fadeOUTStart == true && speaker != null && (channel != null))
            {
                if ((channel.volume()) > 0)
                {
                    channel.volume((uint)(channel.volume() - 1));
                }
                else
                {
                    channel.stop();
                    fadeOUTStart = false;
                }
            }
        }
        /// <summary>
        /// "little" gives 30 ms, "normal" 60 ms and "strong" 100 ms, and any other value keeps 30
        /// ms. cfg_vibrateid must parse as an unsigned integer, or uint.Parse throws.
        /// </summary>
        private void keyDownVibrateProcess()
        {
            int t = 30;
            if (uCfg.cfg_vibrate == "little")
            {
                t = 30;
            }
            if (uCfg.cfg_vibrate == "normal")
            {
                t = 60;
            }
            if (uCfg.cfg_vibrate == "strong")
            {
                t = 100;
            }
            // Switches the LED on, sleeps this worker thread (not the UI thread) for t ms, then
            // switches it off.
            ls = new ledStatus();
            ls.SetLedStatus((uint.Parse(uCfg.cfg_vibrateid)), 1);
            System.Threading.Thread.Sleep(t);
            ls.SetLedStatus((uint.Parse(uCfg.cfg_vibrateid)), 0);
        }

        public int SoundChannel
        {
            get
            {
                return this.soundChannel;
            }
            set
            {
                this.soundChannel = value;
            }
        }
        /// <summary>
        /// The getter returns the full path the setter builds, not the bare name that was assigned.
        /// Assigning the name does not reset soundloaded.
        /// </summary>
        public string SoundFile
        {
            get
            {
                return this.strSoundfile;
            }
            set
            {
                // The same file as the constructors build, so a key re-laid for another note loads
                // that note.
                if (uCfg.cfg_source == "DEFAULT")
                    filepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SOUNDBANK\\grand_piano\\" + value + ".hsv";
                else
                    filepath = uCfg.cfg_source + "\\grand_piano\\" + value + ".hsv";
                this.strSoundfile = filepath;
            }
        }
        /// <summary>
        /// Creates a new fade timer using the current DamperON setting and recomputes the area with
        /// the same formula as the Image setter, so image must be set. It then re-subscribes the
        /// handlers and is meant to follow resetAllObject.
        /// </summary>
        public void reDraw(Point Location)
        {
            if (evSet.DamperON)
                FadetimerStart(300);
            else
                FadetimerStart(5);

            this.location = Location;

            int lastRow;

            if (evSet.PianoRowMode < 0)
                lastRow = 1;
            else
                lastRow = evSet.PianoRowMode + 1;

            clientArea = new Rectangle(location.X, location.Y, (int)Math.Round((image.Width * env_resRateX), 0) - (this.chordModeSize / (lastRow * 2)), (int)Math.Round((image.Height * env_resRateY), 0));
            Attach(owner);
        }
        /// <summary>
        /// Returns early when the form's paint mode has moved away from the one captured at
        /// construction, so keys of another mode do not draw. Both bitmaps use the up image's size
        /// as the source rectangle and are scaled into clientArea. Drawing errors are logged
        /// through debug_print.
        /// </summary>
        public void Paint(Graphics gx)
        {
            ImageAttributes imgAttr = new ImageAttributes();
            imgAttr.SetColorKey(Color.Magenta, Color.Magenta);
            if (evSet != null && cPAINT_MODE != evSet.PAINTMODE) return;

            try
            {
                if (!pushed || imageDown == null)
                {
                    if (image != null)
                        gx.DrawImage(this.image, clientArea, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, imgAttr);
                }
                else
                {
                    if (imageDown != null)
                        gx.DrawImage(this.imageDown, clientArea, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, imgAttr);
                }
            }
            catch (Exception er)
            {
                evSet.debug_print(er.Message);
            }
        }

        /// <summary>
        /// Reads the pixel at (1,1), so the bitmap must be at least 2x2.
        /// </summary>
        internal Color GetTransparentColor(Bitmap image)
        {
            return image.GetPixel(1, 1);
        }

        /// <summary>
        /// Unhooks the events, stops and disposes the fade timer and empties clientArea. reDraw
        /// creates a new timer and area.
        /// </summary>
        public void resetAllObject()
        {

            AttachRelease(this.owner);

            if (this.timerFadeOut != null)
            {
                this.timerFadeOut.Enabled = false;
                this.timerFadeOut.Dispose();
            }
            clientArea = new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Dispose(false) only marks the object disposed and leaves unhooking to an explicit
        /// Dispose.
        /// </summary>
        ~InsControlPiano()
        {
            Dispose(false);
        }

        public void Dispose() // called directly to explicitly free both the parent and child
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit path runs resetAllObject and then disposes the timer.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!this._alreadyDisposed)
            {
                if (isDisposing)
                {
                    this.resetAllObject();
                    if (this.timerFadeOut != null)
                    {
                        this.timerFadeOut.Dispose();
                    }
                }
            }

            _alreadyDisposed = true;
        } // dispose() 


    }
}
