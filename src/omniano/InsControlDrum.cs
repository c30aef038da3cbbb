/*
 * Runs one drum pad on the owner form: a bitmap at a location whose rectangle is tested against
 * the form's mouse events, which are hooked in the constructor. A tap inside the pad, or a
 * left-button drag into it when the drum key mode is "1", draws the pressed image. It then plays
 * the pad's Sound through the shared Speaker, either on a new thread or inline, and pulses the
 * vibration LED on a thread of its own. MouseUp draws the released image again when MouseUpReDraw
 * is set. Image must be assigned before taps can land, because the hit rectangle comes from it.
 * resetAllObject and Dispose unhook the events.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using hssNET;

namespace omniano
{
    public class InsControlDrum : IDisposable
    {
        /// <summary>
        /// Allows for repeat IDisposable.Dispose calls
        /// </summary>
        private bool _alreadyDisposed = false;
        /// <summary>
        /// Records whether the current Sound has been given its load attempt; assigning a new Sound
        /// clears it.
        /// </summary>
        private bool soundloaded = false;
        private Rectangle clientArea;
        private Form owner;
        private Bitmap image;
        private Bitmap imageDown;
        private bool pushed;
        private Point location;
        private Point start;
        private string strSoundfile;
        /// <summary>
        /// A value of 999 means the pad has no sound, so a press only draws the pressed image.
        /// </summary>
        private int soundChannel;
        private int hssReturnChannel = new int();
        private bool fadeOUTStart;
        private ledStatus ls;
        public Graphics gx;
        private ENV_SET evSet;
        /// <summary>
        /// The paint mode at construction. Paint draws only while evSet.PAINTMODE still has this
        /// value, so the pad stays hidden while another mode, such as the info panel, is active.
        /// </summary>
        private int cPAINT_MODE;
        /// <summary>
        /// Set to the pad's channel when a sound starts and back to 999 on release. MouseMove
        /// compares against it, so dragging inside a pad that is already sounding does not
        /// retrigger it.
        /// </summary>
        private int currentSoundChannel = 999;
        private bool mouseUpReDraw = true;
        public bool MouseUpReDraw
        {
            get { return mouseUpReDraw; }
            set { mouseUpReDraw = value; }
        }
        private double env_resRateY;
        private double env_resRateX;
        private String filepath;
        private Speaker speaker;
        private Sound sound;

        public Sound Sound
        {
            get { return sound; }
            set { sound = value; soundloaded = false; }
        }
        private Channel channel;
        internal bool pushedOneTime;
        public Rectangle getClientArea
        {
            get { return this.clientArea; }
        }
        private UserConfig uCfg;
        public bool IsPressedOneTime
        {
            get { return pushedOneTime; }
            set { pushedOneTime = value; }
        }
        public double Env_resRateY
        {
            get { return env_resRateY; }
            set { env_resRateY = value; }
        }
        public double Env_resRateX
        {
            get { return env_resRateX; }
            set { env_resRateX = value; }
        }
        /// <summary>
        /// Events are hooked at once, but clientArea stays an empty rectangle until Image is set,
        /// so HitTest is false until then.
        /// </summary>
        public InsControlDrum(Form owner, Point Location, String strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, ENV_SET evSet)
        {
            this.owner = owner;
            Attach(owner);
            this.location = Location;
            this.soundChannel = channelthis;
            // Example: drum mode "a" and file "kick" give "<exe dir>\SOUNDBANK\drum\a\a_kick.hsv".
            this.strSoundfile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUNDBANK\\drum\\" + uCfg.cfg_drum_mode + "\\" + uCfg.cfg_drum_mode + "_" + strSoundfile + ".hsv";
            this.speaker = speaker;
            this.uCfg = uCfg;
            this.evSet = evSet;
            cPAINT_MODE = evSet.PAINTMODE;
        }

        public Bitmap Image
        {
            get { return image; }
            set
            {
                image = value;
                // A null image leaves the previous hit rectangle in place.
                if (image != null)
                    clientArea = new Rectangle(location.X, location.Y, image.Width, image.Height);
            }
        }
        public Bitmap ImageDown
        {
            get { return imageDown; }
            set
            {
                imageDown = value;
            }
        }
        public bool HitTest(int x, int y)
        {
            return (clientArea.Contains(x, y));
        }
        /// <summary>
        /// Each call adds one more set of handlers. reDraw calls this again, so without an
        /// AttachRelease in between every event would be handled twice.
        /// </summary>
        private void Attach(Form owner)
        {
            owner.MouseDown += new MouseEventHandler(owner_MouseDown);
            owner.MouseUp += new MouseEventHandler(owner_MouseUp);
            owner.MouseMove += new MouseEventHandler(owner_MouseMove); 
        }

        public void AttachRelease(Form owner)
        {
            owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
            owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
            owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
        }

        /// <summary>
        /// Only a pad that is currently pushed reacts. Resetting currentSoundChannel lets a later
        /// drag into this pad trigger it again.
        /// </summary>
        public virtual void owner_MouseUp(object sender, MouseEventArgs e)
        {
            if (pushed == true)
            {

                using (Graphics x = owner.CreateGraphics())
                {
                    currentSoundChannel = 999;
                    fadeOUTStart = true;
                    pushed = false;

                    if(mouseUpReDraw)
                        Paint(x);
                }
                pushed = false; 
            }
        }
        /// <summary>
        /// HitTest is checked here and again inside mouseClickProcess.
        /// </summary>
        public virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y))
            {
                pushed = true;
                IsPressedOneTime = true;
                mouseClickProcess(e);
            }
        }
        /// <summary>
        /// A drag triggers the pad only with the left button, in drum key mode "1", and when this
        /// pad is not already the one sounding.
        /// </summary>
        public virtual void owner_MouseMove(object sender, MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y) && e.Button == MouseButtons.Left && uCfg.cfg_keymode_drum == "1" && currentSoundChannel != soundChannel)
                mouseClickProcess(e);
        }
        /// <summary>
        /// The pressed image is drawn before the sound starts, and the press point is stored in
        /// start.
        /// </summary>
        public void mouseClickProcess(MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y))
            {
                using (Graphics x = owner.CreateGraphics())
                {
                    pushed = true;
                    IsPressedOneTime = true;
                    Paint(x);
                    if (soundChannel != 999)
                    {
                        currentSoundChannel = soundChannel;

                        // When cfg_soundthread is "1", each press gets its own thread; otherwise
                        // the sound is loaded and played on the UI thread.
                        if (uCfg.cfg_soundthread == "1")
                        {
                            Thread keyDnSound = new Thread(new ThreadStart(keyDownSoundProcess));
                            keyDnSound.Start();
                        }
                        else
                            keyDownSoundProcess();
                        // Any vibrate setting other than "off" or "0" starts a vibration pulse.
                        if (uCfg.cfg_vibrate != "off" && uCfg.cfg_vibrate != "0")
                        {
                            Thread vibThread = new Thread(new ThreadStart(keyDownVibrateProcess));
                            vibThread.Start();
                        }
                    }
                }
                start = new Point(e.X, e.Y);
            }
        }
        
        /// <summary>
        /// Plays the given Sound and keeps the channel index that comes back.
        /// </summary>
        private void keyDownChordProcess(Sound soundPrev)
        {
            if (soundPrev != null && speaker != null && soundPrev != null)
            {
                hssReturnChannel = speaker.playSound(soundPrev, 0x10000000u);
            }
        }

        private void keyDownSoundProcess()
        {
            // With cfg_sndmemcpy "0" the sample loads on the first press after the pad is handed
            // its Sound. The flag is set even when sound is null, so the load is tried only once
            // for each Sound.
            if (this.uCfg.cfg_sndmemcpy == "0")
            {
                if (!soundloaded)
                {
                    if (sound != null)
                        sound.load(strSoundfile);
                    soundloaded = true;
                }
            }
            if (sound != null)
            {
            
                // The index returned by playSound is used to fetch the Channel object that is now
                // playing.
                hssReturnChannel = speaker.playSound(sound, 0x10000000u);
                channel = speaker.channel(hssReturnChannel);
            }
        }
        /// <summary>
        /// Holds the LED on for 30, 60 or 100 ms for "little", "normal" or "strong"; any other
        /// value gets 30 ms. UInt32.Parse throws when cfg_vibrateid is not a number.
        /// </summary>
        private void keyDownVibrateProcess()
        {
            int vibrateTime = 30;

            if (uCfg.cfg_vibrate == "little")
                vibrateTime = 30;
            if (uCfg.cfg_vibrate == "normal")
                vibrateTime = 60;
            if (uCfg.cfg_vibrate == "strong")
                vibrateTime = 100;
                
                
            ls = new ledStatus();
            ls.SetLedStatus(UInt32.Parse(uCfg.cfg_vibrateid), 1);
            System.Threading.Thread.Sleep(vibrateTime);
            ls.SetLedStatus(UInt32.Parse(uCfg.cfg_vibrateid), 0);
        }

        public int SoundChannel
        {
            get { return soundChannel; }
            set { soundChannel = value; }
        }
        /// <summary>
        /// The getter returns the full path, not the short name that was passed to the setter.
        /// </summary>
        public String SoundFile
        {
            get { return strSoundfile; }
            set
            {
                // The drum path of the constructor, for the style picked at runtime if there is one.
                // Example: style "ROCK" and "3" give "<exe dir>\SOUNDBANK\drum\ROCK\ROCK_3.hsv".
                string mode = (evSet.Cur_drum_mode == "" || evSet.Cur_drum_mode == null) ? uCfg.cfg_drum_mode : evSet.Cur_drum_mode;
                filepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUNDBANK\\drum\\" + mode + "\\" + mode + "_" + value + ".hsv";
                strSoundfile = filepath;
            }
        }        
        /// <summary>
        /// Reads image.Width, so Image must already be set. It also hooks the events again.
        /// </summary>
        public void reDraw(Point Location)
        {
            Attach(owner);
            this.location = Location;
            clientArea = new Rectangle(location.X, location.Y, image.Width, image.Height);
        }
        /// <summary>
        /// The source rectangle uses image's size for both states, so imageDown is read over the
        /// same width and height.
        /// </summary>
        public void Paint(Graphics gx)
        {
            ImageAttributes transparency = new ImageAttributes();
            transparency.SetColorKey(Color.Magenta, Color.Magenta);

            if (cPAINT_MODE == evSet.PAINTMODE)
            {
                if (pushed == false || imageDown == null)//Image Up Status
                    gx.DrawImage(
                        image,
                        clientArea,
                        0, 0,
                        image.Size.Width, image.Size.Height,
                        GraphicsUnit.Pixel, transparency);
                else//Image Down Status
                    gx.DrawImage(
                        imageDown,
                        clientArea,
                        0, 0,
                        image.Size.Width, image.Size.Height,
                        GraphicsUnit.Pixel, transparency);
            }
            transparency = null;
        }
        /// <summary>
        /// Takes the pixel at (1, 1) as the transparent colour.
        /// </summary>
        internal Color GetTransparentColor(Bitmap image)
        {
            return image.GetPixel(1, 1);
        }

        
        /// <summary>
        /// After this call HitTest is always false, because the rectangle is empty and the handlers
        /// are removed.
        /// </summary>
        public void resetAllObject()
        {
            AttachRelease(owner);
            clientArea = new Rectangle(0,0,0,0);
        }
        ~InsControlDrum()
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
        /// Disposal only unhooks the handlers and empties the hit area; it does not dispose the
        /// bitmaps or the Sound.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed) return;
            if (isDisposing)
            {
                this.resetAllObject();
            }

            _alreadyDisposed = true;
        }
    }
}
