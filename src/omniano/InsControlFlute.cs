/*
 * Draws a key bitmap on a Windows Forms owner, tracks presses through the owner's mouse events,
 * and plays a sound through the hss Speaker while the key is held and the microphone level is at
 * least 15. Every constructor hooks the owner's MouseDown, MouseUp and MouseMove. All but the
 * two-argument one also start a 5 ms forms timer. The mouse handlers only set the pushed flag and
 * repaint. The timer tick does the playing while the key is pushed and the volume fade after
 * release. Chord mode shares state through the ENV_SET object: a first press stores this key's
 * Sound, and a later press plays the stored one. Env_resRateX/Y must be set before Image, because
 * the Image setter computes the hit and draw rectangle from them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using hssNET;
using System.Reflection;
using System.IO;
using System.Drawing.Imaging;
using Microsoft.WindowsCE.Forms;
using System.Threading;

namespace omniano
{
	/// <summary>
	/// Flute key drawn on a form that plays its sound on microphone input.
	/// </summary>
	public class InsControlFlute : IDisposable
	{
        #region 初期化用設定値

        /// <summary>
        /// Put the object for dispose check.
        /// </summary>
        private bool _alreadyDisposed = false;
        /// <summary>
        /// Rectangle used for both hit-testing and drawing. The Image setter fills it with a scaled
        /// size, the two-argument constructor makes it 30x30, and resetAllObject zeroes it so
        /// HitTest no longer matches.
        /// </summary>
        private Rectangle clientArea;
        private Form owner;
        private System.Drawing.Bitmap image, imageDown;

        /// <summary>
        /// True from a press that hits this key until the next MouseUp; the timer reads it to
        /// choose between playing and fading.
        /// </summary>
        private bool pushed = false;
        private Point location; // 移動ポイント
        private Point start;
        private String strSoundfile;

        /// <summary>
        /// currentSoundChannel starts at 999 and becomes soundChannel once MicInProcess plays. Drag
        /// presses in owner_MouseMove happen only while the two differ.
        /// </summary>
        private int soundChannel;
        private int currentSoundChannel = 999;
        
        /// <summary>
        /// Index returned by speaker.playSound; keyDownSoundProcess turns it into the Channel
        /// object that the fade works on.
        /// </summary>
        private int hssReturnChannel;
        /// <summary>
        /// Set on release and cleared on a new press in the chord branch, or when the fade reaches
        /// volume 0.
        /// </summary>
        private bool fadeOUTStart = false;
        
        private ledStatus ls;
        public Graphics gx;
        
        private ENV_SET evSet;
        /// <summary>
        /// Copy of evSet.PAINTMODE taken at construction. Paint draws only while evSet still has
        /// that mode, so the key stops drawing after the mode changes.
        /// </summary>
        private int cPAINT_MODE = 0;
        /// <summary>
        /// Scale factors applied in the Image setter. They default to 0, so setting Image before
        /// them gives a zero-size clientArea that no click can hit.
        /// </summary>
        private double env_resRateY;
        private double env_resRateX;
        private System.Windows.Forms.Timer ControlTimer;
        private bool mouseUpReDraw = true;
        /// <summary>
        /// Pixels trimmed from the image width before scaling, used for keys shown in chord mode.
        /// </summary>
        private int ChordModeSize = 0;

        private string filepath;
        private Speaker speaker;
        private Sound sound;
        private Channel channel;
        /// <summary>
        /// Set on every press and never cleared in this class; callers read and reset it through
        /// IsPressedOneTime.
        /// </summary>
        internal bool pushedOneTime = false;

        private UserConfig uCfg;

        public bool MouseUpReDraw
        {
            get { return mouseUpReDraw; }
            set { mouseUpReDraw = value; }
        }

        public Sound Sound
        {
            get { return sound; }
            set { sound = value; }
        }
        
        #endregion

        public Rectangle getClientArea
        {
            get { return clientArea; }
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
            get { return env_resRateY; }
            set { env_resRateY = value; }
        }

        public double Env_resRateX
        {
            get { return env_resRateX; }
            set { env_resRateX = value; }
        }
        /// <summary>
        /// Leaves uCfg and evSet null. MouseDown therefore takes the plain click path, and
        /// MicInProcess returns at once, so the timer never plays a sound for a key built this way.
        /// </summary>
        public InsControlFlute(Form owner,Point Location, String strSoundfile, int channelthis,Speaker speaker)
        {
            this.owner = owner;
            Attach(owner);
            FadetimerStart(5);
            this.location = Location;
            this.soundChannel = channelthis;
            this.speaker = speaker;
            // The sound path is the executable's directory plus \SOUND\piano_1\ plus the given
            // name plus .wav; for example "c4" gives "<exe dir>\SOUND\piano_1\c4.wav".
            this.strSoundfile = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                                             +"\\SOUND\\piano_1\\"
                                             + strSoundfile+".wav";


        }

        public InsControlFlute(Form owner, Point Location, String strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, ENV_SET evSet)
        {
            this.owner = owner;
            Attach(owner);
            FadetimerStart(5);
            this.location = Location;
            this.soundChannel = channelthis;
            this.speaker = speaker;
            this.strSoundfile = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                                             + "\\SOUND\\piano_1\\"
                                             + strSoundfile + ".wav";
            this.uCfg = uCfg;
            this.evSet = evSet;
            cPAINT_MODE = evSet.PAINTMODE;

        }
        public InsControlFlute(Form owner, Point Location, String strSoundfile, int channelthis, Speaker speaker, UserConfig uCfg, ENV_SET evSet, int inchordModeSize)
        {
            this.owner = owner;
            Attach(owner);
            FadetimerStart(5);
            this.location = Location;
            this.soundChannel = channelthis;
            this.speaker = speaker;
            this.strSoundfile = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                                             + "\\SOUND\\piano_1\\"
                                             + strSoundfile + ".wav";
            this.uCfg = uCfg;
            this.evSet = evSet;
            cPAINT_MODE = evSet.PAINTMODE;
            ChordModeSize = inchordModeSize;
        }

        /// <summary>
        /// Hooks the mouse events but starts no timer, so this key neither plays nor fades. The
        /// 30x30 area holds until Image is assigned.
        /// </summary>
        public InsControlFlute(Form owner, Point location)
        {
            this.owner = owner;
            Attach(owner);
            this.location = location;
            this.clientArea = new Rectangle(location.X, location.Y, 30, 30);
        }
        /// <summary>
        /// 타이머의 전역 설정
        /// </summary>
        private void FadetimerStart(int fadeBound)
        {
            // A forms timer ticks on the UI thread. With a 5 ms interval and a fade step of 1 per
            // tick, a channel at volume 64 reaches 0 after 64 ticks, about 320 ms nominal.
            ControlTimer = new System.Windows.Forms.Timer();
            ControlTimer.Interval = fadeBound;
            ControlTimer.Tick += new EventHandler(ControlTimer_Tick);
            ControlTimer.Enabled = true;
        }

        public System.Drawing.Bitmap Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
                if (image != null)
                {
                    // Example: a 60x200 image with ChordModeSize 10, rateX 1.5 and rateY 0.5 gives
                    // width round(50*1.5)=75 and height round(200*0.5)=100 at location.
                    clientArea = new Rectangle(location.X, location.Y, (int)Math.Round((image.Width-ChordModeSize) * env_resRateX,0), (int)Math.Round(image.Height * env_resRateY,0));
                }
            }
        }

        public System.Drawing.Bitmap ImageDown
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
        /// Every key attached to the same form receives every mouse event, so this test is what
        /// limits a press to the key under the pointer.
        /// </summary>
        public bool HitTest(int x, int y)
        {
            return clientArea.Contains(x, y);
        }

        #region Event Handling

        // 在Form上面添加相应的消息处理程序
        private void Attach(Form owner)
        {
            owner.MouseDown += new MouseEventHandler(owner_MouseDown);
            owner.MouseUp += new MouseEventHandler(owner_MouseUp);
            owner.MouseMove += new MouseEventHandler(owner_MouseMove);
        }

        /// <summary>
        /// 在Control中去掉相应消息处理程序, release all hook from OmniaNo
        /// </summary>
        /// <param name="owner"></param>
        public void AttachRelease(Form owner)
        {
            // The timer is stopped first so no tick plays or fades after unhooking. The -= works
            // because a new delegate for the same instance method compares equal to the one added.
            if (ControlTimer != null) ControlTimer.Enabled = false;
            owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
            owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
            owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
        }

        public virtual void owner_MouseUp(object sender, MouseEventArgs e)
        {
            // MouseUp reaches every key on the form; the pushed guard confines release handling to
            // the key that was pressed.
            if (pushed)
            {
                    using (Graphics x = owner.CreateGraphics())
                    {
                        // Setting fadeOUTStart before clearing pushed switches the next timer tick
                        // from playing to fading this key's channel.
                        fadeOUTStart = true;
                        pushed = false;
                        if (mouseUpReDraw)
                        {
                            this.Paint(x);
                        }
                    }
                    pushed = false;
                
            }
        }

        /// <summary>
        /// 마우스 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            // Chord-aware path, used only when multichannel config is "1" and the key has a
            // channel other than 999. Any other configuration, including a null uCfg, falls
            // through to the plain click below.
            if (uCfg != null && uCfg.cfg_multic == "1" && SoundChannel != 999)//not mono profile
            {
                if (HitTest(e.X, e.Y))
                {
                    pushed = true;
                    IsPressedOneTime = true;
                    fadeOUTStart = false;
                    if (channel != null)
                    {
                        // Sets the key's last played channel to volume 64 before the new press.
                        channel.volume((uint)64); //soft profile
                    }
                    switch (evSet.ChordSetted)
                    {

                        // First chord key: remember its Sound in shared evSet, advance the chord
                        // state to 2 and draw the key pressed.
                        case 1: //first selected chord
                            evSet.ChordPreSound = sound; 
                            evSet.ChordSetted = 2;
                            using (Graphics x = owner.CreateGraphics())
                            {
                                Paint(x);
                            }
                            break;
                        // Second chord key: play the remembered first sound, then press this key
                        // normally, reset the chord state and ask for the chord bar to be redrawn.
                        case 2: //second selected chord
                            keyDownChordProcess(evSet.ChordPreSound);
                            mouseClickProcess(e);
                            evSet.ChordSetted = 0;
                            evSet.redrawChordBar = true;
                            break;
                        default: //play normal mode
                            mouseClickProcess(e);
                            break;
                    }
                
                }
            }
            else
            {
                mouseClickProcess(e);
            }
            
            
        }

        public virtual void owner_MouseMove(object sender, MouseEventArgs e)
        {
            // Drag-to-play: with the left button held and key mode "1", moving over a key presses
            // it. Once MicInProcess has played this key, currentSoundChannel equals soundChannel,
            // and further drags over it do nothing unless SoundChannel is changed.
            if (e.Button == MouseButtons.Left)
            {
                if(uCfg != null && uCfg.cfg_keymode=="1" && currentSoundChannel!=soundChannel)
                    mouseClickProcess(e);
            }
        }

        public void mouseClickProcess(MouseEventArgs e)
        {
            // Only marks the key pushed and draws the down image. The sound is started later by
            // the timer through MicInProcess.
            if (HitTest(e.X, e.Y))
            {
                using (Graphics x = owner.CreateGraphics())
                {
                    pushed = true;
                    IsPressedOneTime = true;
                    Paint(x);
                }
                start = new Point(e.X, e.Y);
            }
        }


        /// <summary>
        /// Plays the sound of the first selected chord key.
        /// </summary>
        /// <param name="soundPrev"></param>
        private void keyDownChordProcess(Sound soundPrev)
        {
            // Plays the given Sound but keeps no Channel for it, so the release fade does not
            // reach this sound.
            if (soundPrev != null)
            {
                if (speaker != null)
                {
                    if (soundPrev != null)
                    {

                        hssReturnChannel = speaker.playSound(soundPrev, (uint)HSS_PLAY_MODE.DISPOSE_SOUND_AFTER_PLAYING);
                    }
                }
            }
        }


        /// <summary>
        /// Plays the key's sound and keeps its channel for fading out.
        /// </summary>
        private void keyDownSoundProcess()
        {

            // Keeps the returned Channel so the timer can lower its volume after release. This
            // method may run on a worker thread when cfg_soundthread is "1".
            if (sound != null)
            {
                hssReturnChannel = speaker.playSound(sound, (uint)HSS_PLAY_MODE.DISPOSE_SOUND_AFTER_PLAYING);
                
                channel = speaker.channel(hssReturnChannel);
            }
            
        }

        private void ControlTimer_Tick(object sender, System.EventArgs e)
        {
            // While pushed, every tick calls MicInProcess, which starts a playback each time the
            // microphone condition holds.
            if (pushed)
            {
                MicInProcess();
            }
            else
            {
                if (fadeOUTStart)
                {
                    if (speaker != null)
                    {
                        if (channel != null)
                        {
                            // Fade step: volume drops by 1 per tick. At 0 the channel is stopped
                            // and the fade flag cleared, so later ticks do nothing.
                            if (channel.volume() > 0)
                            {
                                channel.volume(channel.volume() - 1);
                            }
                            else
                            {
                                channel.stop();
                                
                                fadeOUTStart = false;
                            }
                        }
                    }
                    
                }
            }
        }

        private void MicInProcess()
        {
            // Plays only when evSet exists, the microphone level is at least 15 dB, the key is
            // still pushed and its channel is not 999.
            if (evSet != null && evSet.MicIN_db >= 15 && pushed && soundChannel!=999)
            {
                currentSoundChannel = soundChannel;
                if (uCfg.cfg_soundthread == "1")
                {
                    Thread t = new Thread(new ThreadStart(keyDownSoundProcess));
                    t.Start();
                }
                else
                {
                    keyDownSoundProcess();
                }

                // Vibration runs on its own thread because keyDownVibrateProcess sleeps, and
                // sleeping here would stall the UI-thread timer.
                if (uCfg.cfg_vibrate != "off")
                {
                    System.Threading.Thread t2 = new System.Threading.Thread(new System.Threading.ThreadStart(keyDownVibrateProcess));
                    t2.Start();
                }
            }
        }

        private void keyDownVibrateProcess(){
            // Maps the config level to milliseconds: little 30, normal 60, strong 100. Any other
            // value keeps the default of 30.
            int vibrateTime=30;
            switch (uCfg.cfg_vibrate)
            {
                case "little":
                    vibrateTime = 30;
                    break;
                case "normal":
                    vibrateTime = 60;
                    break;
                case "strong":
                    vibrateTime = 100;
                    break;
            }
            ls = new ledStatus();
            // Switches the LED or vibrator with the configured numeric id on, waits vibrateTime,
            // then switches it off. uint.Parse throws if the id is not a number.
            ls.SetLedStatus(uint.Parse(uCfg.cfg_vibrateid), 1);
            System.Threading.Thread.Sleep(vibrateTime);
            ls.SetLedStatus(uint.Parse(uCfg.cfg_vibrateid), 0);
        }



        public int SoundChannel
        {
            get { return soundChannel; }
            set { soundChannel = value; }
        }
        public string SoundFile
        {
            get { return strSoundfile; }
            set
            {
                // The getter returns the full path, but the setter takes only a bare name and
                // builds the same path as the constructors.
                filepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                                             + "\\SOUND\\piano_1\\"
                                             + value+".wav";
                strSoundfile = filepath;
            }
        }

        #endregion

        #region Drawing Support

        /// <summary>
        /// 그림 그리기
        /// </summary>
        /// <param name="gx"></param>
        public void Paint(Graphics gx)
        {
            ImageAttributes iiattr = new ImageAttributes();
            // Magenta is the colour key, so magenta pixels in the bitmaps are left undrawn.
            iiattr.SetColorKey(Color.Magenta, Color.Magenta);
            if (evSet == null || cPAINT_MODE == evSet.PAINTMODE)
            {
                // Draws the down image only while pushed and when one exists; otherwise it draws
                // the up image. Both use image's size as the source rectangle and are scaled into
                // clientArea.
                if ((pushed == false) || (imageDown == null))
                {
                    gx.DrawImage(image, clientArea, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, iiattr);
                }
                else
                {
                    gx.DrawImage(imageDown, clientArea, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel, iiattr);
                }
            }
            iiattr = null;
        }

        #region 이미지파일 BMP의 투명색을 MAGENTA(R:255,G:0,B:255)로 처리
        internal Color GetTransparentColor(Bitmap image)
        {
            // Reads the pixel at (1,1) as the colour taken for transparent.
            return image.GetPixel(1, 1);
        }

        #endregion
        #endregion
        #region Dispose

        public void resetAllObject()
        {
            // Unhooks events and stops the timer. The bitmaps are only dropped here, not disposed.
            // clientArea is zeroed explicitly because assigning a null Image leaves the old
            // rectangle in place.
            AttachRelease(owner);


            if (Image != null)
            {
                Image = null;
            }
            if (ImageDown != null)
            {
                ImageDown=null;
            }
            if (ls != null)
            {
                ls = null;
            }
            clientArea = new Rectangle(0, 0,0,0);
        }

        /// <summary>
        /// Destructor called by the garbage collector.
        /// </summary>
        ~InsControlFlute()
        {
            // The finalizer passes false, so only the disposed flag is set and no managed object
            // is touched.
            this.Dispose(false);
        }
        
        /// <summary>
        /// Dispose the graphics.
        /// </summary>
        public void Dispose()
        {
            // After explicit disposal there is nothing left for the finalizer, so it is
            // suppressed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Dispose(Boolean disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// ref : http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx
        /// </summary>
        /// <param name="isDisposing">true if we want to force to dispose all resource. </param>
        protected virtual void Dispose(bool isDisposing)
        {
            //Use a field to avoid multiple resource cleaning. 
            if (_alreadyDisposed) return; 
            
            //Check to clean all resources
            if (isDisposing)
            {
                // The bitmaps are disposed before resetAllObject, because resetAllObject clears
                // the references needed to reach them.
                if (Image != null)
                {
                    Image.Dispose();
                }
                if (ImageDown != null)
                {
                    ImageDown.Dispose();
                }
                resetAllObject();
                if(ControlTimer!=null){ControlTimer.Dispose();}
            }
            // Set on both paths, so later calls to Dispose return at once.
            _alreadyDisposed = true;
        }
        #endregion
    }

    /// <summary>
    /// Blend operation of the blend function.
    /// </summary>
    public enum BlendOperation : byte
    {
        /// <summary>
        /// Source alpha black fill
        /// </summary>
        AC_SRC_OVER = 0x00
    }

    /// <summary>
    /// Zero
    /// </summary>
    public enum BlendFlags : byte
    {
        /// <summary>
        /// Must be zero
        /// </summary>
        Zero = 0x00
    }

    /// <summary>
    /// SourceConstantAlpha is a value between 0 - 255, 0 = transparent, 255 = opaque.
    /// Values between 0 ~ 255 will blend the image with the background.
    /// </summary>
    public enum SourceConstantAlpha : byte
    {
        /// <summary>
        /// 0, Completely transparent
        /// </summary>
        Transparent = 0x00,

        /// <summary>
        /// 255, Completely opaque. (Fully blended)
        /// </summary>
        Opaque = 0xFF
    }

    /// <summary>
    /// AlphaFormat = <see cref="AlphaFormat.AC_SRC_ALPHA"/> will indicate the the source bitmap is 32-bit per pixel, and needs to be per-pixel blended.
    /// The alpha format 32 indicate that each 32-bit in the source bitmap contains the alpha channel.
    /// </summary>
    public enum AlphaFormat : byte
    { 	
        /// <summary>
        /// Read Constant Alpha
        /// </summary>
	    AC_SRC_ALPHA = 0x01,
    }


    #region http://support.microsoft.com/kb/318639
    /// <summary>
    /// Data structure for blend function 
    /// </summary>
    public struct BlendFunction 
    { 	
        /// <summary>
        /// The source blend operation indicate that how it combines the source bitmap with the destination bitmap.
        /// </summary>
        public byte BlendOp; 
        /// <summary>
        /// This value must be zero.
        /// </summary>
        public byte BlendFlags; 
        /// <summary>
        /// This value is a constant of alpha channel.
        /// </summary>
        public byte SourceConstantAlpha; 
        /// <summary>
        /// This value will indicate if each pixel contain its own alpha value
        /// </summary>
        public byte AlphaFormat; 
    }
    #endregion
}
