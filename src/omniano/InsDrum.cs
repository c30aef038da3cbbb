/*
 * Builds and runs the drum screen. It places fourteen pads at positions scaled through evSet,
 * loads the skin bitmaps from embedded resources, opens an hssNET speaker and loads one sound per
 * pad from the SOUNDBANK folder. It then paints the pads, five style buttons and two color buttons
 * into the shared off-screen buffer. evSet.initializedLevel[5] carries the setup state between
 * calls: 0 means nothing is loaded, 1 means the bitmaps are loaded, and 2 means the controls and
 * sounds exist, so later doSetting calls reuse the controls and reload the sounds.
 * timerCheckButton turns one-shot button presses into style or color values in evSet and
 * invalidates the owner so the next paint applies them, while quick vertical swipes in
 * NaviRectangle toggle Pianocode and repeated taps can stamp a crack image.
 */
using System;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Drawing.Imaging;
using hssNET;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace omniano
{
    /// <summary>
    /// Owns the drum screen's bitmaps, pad controls, sounds and speaker; Dispose and resetAllObject
    /// undo what doSetting and Attach set up.
    /// </summary>
    public class InsDrum : IDisposable
    {
        /// <summary>
        /// Parallel per-pad tables indexed by the DR_ constants (0 to 13): idle or pressed image in
        /// each color scheme, and the pad's top-left point.
        /// </summary>
        private Bitmap[] DRColor = new Bitmap[14];
        private Bitmap[] DRGray = new Bitmap[14];
        private Point[] DRPoint = new Point[14];

        /// <summary>
        /// Each index also names the pad's control id and the numeric suffix of its sound file, so
        /// pad i plays "&lt;style&gt;_i.hsv".
        /// </summary>
        protected const int DR_HIHAT_PEDAL = 0;
	    protected const int DR_CRASHA = 1;
	    protected const int DR_HAND_CLAP = 2;
	    protected const int DR_CRASHB = 3;
	    protected const int DR_SPLASH = 4;
        protected const int DR_LOW_MID_TOM = 5;
	    protected const int DR_LOW_TOM = 6;
	    protected const int DR_HIGH_MID_TOM = 7;
	    protected const int DR_MID_TOM = 8;
        protected const int HIHAT_OPEN = 9;
        protected const int DR_SNARE = 10;
        protected const int DR_KICK = 11;
	    protected const int DR_FLOORTOM = 12;
        protected const int DR_RIDE = 13;

		private Bitmap CrackGlass;
		private Bitmap skin_color;
		private Bitmap skin_color_p;
		private Bitmap skin_gray;
		private Bitmap skin_gray_p;

        private bool _alreadyDisposed = false;
        private Form owner = null;
        private Bitmap offBitmap = null;
        private Graphics gxBuffer = null;
        private Bitmap topBoard;
        /// <summary>
        /// Slot i of these menu images belongs to DRTopBtn[i], and draw_controls compares i with
        /// getDrumMode results, so slot i is the style whose DRUM_MODE constant equals i.
        /// </summary>
        private Bitmap[] DRMenu = new Bitmap[5];
        private Bitmap[] DRMenu_p = new Bitmap[5];
        public Bitmap whiteNormal;
        public Bitmap whitePressed;
        public Bitmap whiteDumm;
        public Bitmap blackNormal;
        public Bitmap blackPressed;
        public Bitmap damper_on;
        public Bitmap damper_off;

        private hssNET.Speaker speaker;

        private InsControlDrum[] DRBtn = new InsControlDrum[14];
        private InsControlDrum[] DRTopBtn = new InsControlDrum[5];
        private InsControlDrum DRSkinColor;
        private InsControlDrum DRSkinGray;

        private hssNET.Sound[] sound = new Sound[14];
        public int[][] bBtnKeyYpos = new int[8][];
        /// <summary>
        /// Starts at 4 and moves by one only through half_octave.
        /// </summary>
        private int curPos = 4;

        /// <summary>
        /// Counts mouse-ups toward uCfg.cfg_crack_step and is reset when a crack is drawn and on
        /// every doSetting.
        /// </summary>
        private int crack_click_count = 0;
        
        ledStatus ls;

        Assembly asm;
        /// <summary>
        /// Area where a vertical drag toggles the half octave; while it is left as an empty
        /// rectangle, Contains is false for every point and swipes are ignored.
        /// </summary>
        Rectangle naviRectangle;
        public Rectangle NaviRectangle
        {
            get { return naviRectangle; }
            set { naviRectangle = value; }
        }
        /// <summary>
        /// Ticks nominally every 10 ms and only increments mouseMoveTick, giving the swipe handler
        /// a rough clock since the press.
        /// </summary>
        private System.Windows.Forms.Timer mTimer;  
        private int mouseMoveTick;
        private int mouseMoveFirstY;
        private bool mouseMoveCompleted;

        ENV_SET evSet;
        UserConfig uCfg;

        /// <summary>
        /// Stores references only; nothing is loaded or drawn until doSetting runs.
        /// </summary>
        public InsDrum(Form owner, Graphics in_gxbuffer, Bitmap in_offBitmap, ENV_SET evSet, UserConfig uCfg)
        {
            this.gxBuffer = in_gxbuffer;
            this.offBitmap = in_offBitmap;
            this.owner = owner;
            this.evSet = evSet;
            this.uCfg = uCfg;
        }

        public  void initialize_drum()
        {
           // rWidth and rHeight scale layout-design coordinates to the current screen, so these
           // points follow the device size.
           DRPoint[DR_HIHAT_PEDAL] = new Point(evSet.rWidth(124),evSet.rHeight(640));
           DRPoint[DR_CRASHA] = new Point(evSet.rWidth(124),evSet.rHeight(475));
           DRPoint[DR_HAND_CLAP] = new Point(evSet.rWidth(126),evSet.rHeight(325));
           DRPoint[DR_CRASHB] = new Point(evSet.rWidth(125),evSet.rHeight(162));
           DRPoint[DR_SPLASH] = new Point(evSet.rWidth(124),evSet.rHeight(1));

           DRPoint[DR_LOW_MID_TOM] = new Point(evSet.rWidth(233),evSet.rHeight(558));
           DRPoint[DR_LOW_TOM	 ] = new Point(evSet.rWidth(234),evSet.rHeight(410));
           DRPoint[DR_MID_TOM	 ] = new Point(evSet.rWidth(234),evSet.rHeight(250));
           DRPoint[DR_HIGH_MID_TOM] = new Point(evSet.rWidth(234),evSet.rHeight(91));
            
           DRPoint[HIHAT_OPEN] = new Point(evSet.rWidth(343),evSet.rHeight(642));
           DRPoint[DR_SNARE] = new Point(evSet.rWidth(368),evSet.rHeight(495));
           DRPoint[DR_KICK] = new Point(evSet.rWidth(345),evSet.rHeight(313));
           DRPoint[DR_FLOORTOM] = new Point(evSet.rWidth(368),evSet.rHeight(167));

           DRPoint[DR_RIDE] = new Point(evSet.rWidth(342),evSet.rHeight(5));


            asm = Assembly.GetExecutingAssembly();
            // Skin resources are looked up by manifest name built from cfg_skin, e.g.
            // "omniano.SKIN.<skin>.drum.drum_top.png", so every skin must embed every file named
            // below.
            string path = "omniano.SKIN."+uCfg.cfg_skin+".drum.";
            topBoard = new Bitmap(asm.GetManifestResourceStream(path + "drum_top.png"));     

            // Builds drum_top_1.png to drum_top_5.png and their _p pressed variants for the five
            // style buttons.
            for (int i = 0; i < DRMenu.Length; i++)
            {
                DRMenu[i] = new Bitmap(asm.GetManifestResourceStream(path + "drum_top_" + (i + 1) + ".png"));
                DRMenu_p[i] = new Bitmap(asm.GetManifestResourceStream(path + "drum_top_" + (i + 1) + "_p.png"));
            }

            skin_color = new Bitmap(asm.GetManifestResourceStream(path + "skin_select_color.png"));    
            skin_gray = new Bitmap(asm.GetManifestResourceStream(path + "skin_select_gray.png"));
            skin_color_p = new Bitmap(asm.GetManifestResourceStream(path + "skin_select_color_p.png"));
            skin_gray_p = new Bitmap(asm.GetManifestResourceStream(path + "skin_select_gray_p.png"));

            // Fills each pad slot with its colored image; the gray set below uses the same slots
            // so draw_keybutton can swap them.
            DRColor[DR_HIHAT_PEDAL] = new Bitmap(asm.GetManifestResourceStream(path + "crash_a_muted_color.png"));
            DRColor[DR_CRASHA] = new Bitmap(asm.GetManifestResourceStream(path + "crash_a_color.png"));
            DRColor[DR_HAND_CLAP] = new Bitmap(asm.GetManifestResourceStream(path + "snare_shot_color.png"));
            DRColor[DR_CRASHB] = new Bitmap(asm.GetManifestResourceStream(path + "crash_b_color.png"));
            DRColor[DR_SPLASH] = new Bitmap(asm.GetManifestResourceStream(path + "crash_b_muted_color.png"));
            DRColor[DR_LOW_MID_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "hats_color.png"));
            DRColor[DR_LOW_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "tom1_color.png"));
            DRColor[DR_HIGH_MID_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "tom2_color.png"));
            DRColor[DR_MID_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "ride_color.png"));
            DRColor[HIHAT_OPEN] = new Bitmap(asm.GetManifestResourceStream(path + "hats2_color.png"));
            DRColor[DR_SNARE] = new Bitmap(asm.GetManifestResourceStream(path + "snare_color.png"));
            DRColor[DR_KICK] = new Bitmap(asm.GetManifestResourceStream(path + "kick_color.png"));
            DRColor[DR_FLOORTOM] = new Bitmap(asm.GetManifestResourceStream(path + "floortom_color.png"));
            DRColor[DR_RIDE] = new Bitmap(asm.GetManifestResourceStream(path + "ride_bell_color.png"));

            DRGray[DR_HIHAT_PEDAL] = new Bitmap(asm.GetManifestResourceStream(path + "crash_a_muted.png"));
            DRGray[DR_CRASHA] = new Bitmap(asm.GetManifestResourceStream(path + "crash_a.png"));
            DRGray[DR_HAND_CLAP] = new Bitmap(asm.GetManifestResourceStream(path + "snare_shot.png"));
            DRGray[DR_CRASHB] = new Bitmap(asm.GetManifestResourceStream(path + "crash_b.png"));
            DRGray[DR_SPLASH] = new Bitmap(asm.GetManifestResourceStream(path + "crash_b_muted.png"));
            DRGray[DR_LOW_MID_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "hats.png"));
            DRGray[DR_LOW_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "tom1.png"));
            DRGray[DR_HIGH_MID_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "tom2.png"));
            DRGray[DR_MID_TOM] = new Bitmap(asm.GetManifestResourceStream(path + "ride.png"));
            DRGray[HIHAT_OPEN] = new Bitmap(asm.GetManifestResourceStream(path + "hats2.png"));
            DRGray[DR_SNARE] = new Bitmap(asm.GetManifestResourceStream(path + "snare.png"));
            DRGray[DR_KICK] = new Bitmap(asm.GetManifestResourceStream(path + "kick.png"));
            DRGray[DR_FLOORTOM] = new Bitmap(asm.GetManifestResourceStream(path + "floortom.png"));
            DRGray[DR_RIDE] = new Bitmap(asm.GetManifestResourceStream(path + "ride_bell.png"));

            CrackGlass = new Bitmap(asm.GetManifestResourceStream(path + "crack_glass.png"));
            
           // Level 1 tells setupSound that the speaker still has to be created and opened.
           evSet.initializedLevel[5] = 1;
        }

        /// <summary>
        /// Order matters: bitmaps load only at level 0; setupSound sees level 1 on the first run
        /// and level 2 on later runs; the draw steps create controls while the level is below 2;
        /// raising it to 2 only at the end keeps later calls on the reuse path.
        /// </summary>
        public  void doSetting()
        {
            if (evSet.initializedLevel[5] == 0)
            {
                initialize_drum();
            }
            crack_click_count = 0;
            setupSound();
            // Clears and repaints the buffer first, because the control and pad painting that
            // follows draws over it.
            draw_background();
            draw_controls();
            draw_keybutton();
            // Each call makes a new timer and adds handlers, so resetAllObject must run before
            // doSetting is called again or events fire twice.
            Attach(owner);
            evSet.initializedLevel[5] = 2;
            
        }

        public void Attach(Form owner)
        {
            // The timer stays disabled until a press lands in naviRectangle.
            mTimer = new System.Windows.Forms.Timer();
            mTimer.Interval = 10;
            mTimer.Tick += new EventHandler(monitorMouseMove);

            owner.MouseDown += new System.Windows.Forms.MouseEventHandler(this.owner_MouseDown);
            owner.MouseMove += new System.Windows.Forms.MouseEventHandler(this.owner_MouseMove);
            owner.MouseUp += new System.Windows.Forms.MouseEventHandler(this.owner_MouseUp);
        }

        /// <summary>
        /// Removing a newly built delegate works because C# delegate removal matches on target and
        /// method; the timer is left alone here.
        /// </summary>
        public void AttachRelease(Form owner)
        {
            owner.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.owner_MouseDown);
            owner.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.owner_MouseUp);
            owner.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.owner_MouseMove);
        }
        
        /// <summary>
        /// A left press inside naviRectangle starts a swipe by recording the start Y, zeroing the
        /// tick count and starting the tick timer.
        /// </summary>
        public  virtual void owner_MouseDown(object sender, MouseEventArgs e)
        {
            if (naviRectangle.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
            {
                mouseMoveCompleted = false;
                mTimer.Enabled = true;
                mouseMoveFirstY = e.Y;
                mouseMoveTick = 0;
            }
        }

        public  virtual void owner_MouseMove(object sender, MouseEventArgs e)
        {
            if (naviRectangle.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
            {
                // Positive means the pointer moved down since the press.
                int mouseMoveYdist = e.Y - mouseMoveFirstY;
                evSet.debug_print("마우스 움직인값", mouseMoveYdist + "/" + evSet.Pianocode);

                // A swipe counts only within the first 8 ticks (about 80 ms nominally) and only
                // once per press. For example, a press at Y=100 and a move to Y=120 gives 20,
                // which is over 15, so half_octave(-1) runs. A move to Y=80 gives -20 and
                // half_octave(1).
                if (mouseMoveTick < 8 && mouseMoveCompleted == false)
                {
                    if (mouseMoveYdist > 15)
                    {
                        evSet.debug_print("!!좌로굴리기", mouseMoveYdist.ToString());
                        half_octave(-1);
                        mouseMoveCompleted = true;
                    }
                    if (mouseMoveYdist < -15)
                    {
                        evSet.debug_print("!!우로굴리기", mouseMoveYdist.ToString());
                        half_octave(1);
                        mouseMoveCompleted = true;
                    }
                }
            }
        }

        public virtual void owner_MouseUp(object sender, MouseEventArgs e)
        {
            // Every mouse-up on the owner counts, anywhere on the screen; with cfg_crack_step "3"
            // every third release draws a crack, and a non-numeric step makes int.Parse throw.
            if (uCfg.cfg_crack_glass == "1")
            {
                crack_click_count++;
                
                if (crack_click_count >= int.Parse(uCfg.cfg_crack_step))
                {
                    crackShow(e);
                    crack_click_count = 0;
                }
            }
        }

        /// <summary>
        /// Draws straight onto the owner's screen graphics rather than gxBuffer, centered on the
        /// release point; a 100-pixel-wide image starts at e.X-50.
        /// </summary>
        private  void crackShow(MouseEventArgs e)
        {
            Rectangle rectDestination;
            ImageAttributes imageAttributes = new ImageAttributes();
            // Magenta pixels in the crack image are keyed out, so only the crack shape covers the
            // screen.
            imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);

            using (Graphics gx = owner.CreateGraphics())
            {
                rectDestination = new Rectangle(e.X - CrackGlass.Width / 2, e.Y - CrackGlass.Height / 2, CrackGlass.Width, CrackGlass.Height);

                gx.DrawImage(
                    CrackGlass,                    // Source image to draw
                    rectDestination,               // Rectangle structure that represents the bounds 
                                                    // of the destination image
                    0, 0,                          // Upper-left corner of source rectangle
                    CrackGlass.Size.Width,         // Width of source rectangle
                    CrackGlass.Size.Height,        // Height of source rectangle
                    GraphicsUnit.Pixel,            // Unit of measurement
                    imageAttributes);              // ImageAttribute
            }
        }

        /// <summary>
        /// 하프옥타브변경
        /// </summary>
        /// <param name="upDown"></param>
        private void half_octave(int upDown)
        {
            evSet.debug_print("하프octave변경", upDown.ToString());

            // Each swipe toggles Pianocode between C and F whatever its direction; curPos moves
            // only on C to F upward (4 to 5) or F to C downward (5 to 4). Any other code leaves
            // Pianocode unchanged but still redraws.
            if (evSet.Pianocode == "C")
            {
                evSet.Pianocode = "F";
                if (upDown > 0)
                    curPos++;
            }
            else if (evSet.Pianocode == "F")
            {
                evSet.Pianocode = "C";
                if (upDown < 0)
                    curPos--;
            }

            // SlidingOFF is set before Invalidate, so the next paint sees it.
            evSet.SlidingOFF = 1;

            owner.Invalidate();
        }

        private void monitorMouseMove(object sender, System.EventArgs e)
        {
            // Read by owner_MouseMove to end the swipe window.
            mouseMoveTick++;
        }

        private void messgeWindow(String message, String message2)
        {
            // Switches the shared paint mode to the message screen; the owner's paint draws
            // message1 and message2 after Invalidate.
            evSet.PAINTMODE = Constomniano.PAINTMODE_MSG;   /// 공용 메시지 창
            evSet.message1 = message;
            evSet.message2 = message2;
            owner.Invalidate();
        }

        public void setupSound()
        {
            // The speaker is created only at level 1, i.e. on the first doSetting after the
            // bitmaps load, so later returns keep the open speaker.
            if (evSet.initializedLevel[5] == 1)
            {
                speaker = new hssNET.Speaker();

                try
                {
                    // A null or empty cfg_sndbuff keeps the speaker's own buffer length; a
                    // non-numeric value shows a message and falls back to 180.
                    if (uCfg.cfg_sndbuff != null && uCfg.cfg_sndbuff != "")
                        speaker.bufferLength(int.Parse(uCfg.cfg_sndbuff));
                }
                catch (Exception ex)
                {
                    messgeWindow("Sound Buffer error, default value setted", "");
                    speaker.bufferLength(180);
                }
                speaker.open(44100, 16, true, 64, 64);     
            }

            string soundFilePath = "";
		                    

            string cfg_sndmemcpy = uCfg.cfg_sndmemcpy;

            // At level 2 each slot is cleared so the current style is reloaded; at level 1 the
            // slots are still null and are filled the first time.
            for (int i = 0; i < 14; i++)
            {
                if (evSet.initializedLevel[5] == 2)
                    sound[i] = null;

                if (sound[i] == null)
                {
                    sound[i] = new Sound();
                    // Sound files are loaded only when cfg_sndmemcpy is "1"; otherwise each slot
                    // gets an unloaded Sound object.
                    if (cfg_sndmemcpy == "1")
                    {
                        // evSet.Cur_drum_mode, when set, overrides the configured style. For
                        // example, ROCK and i=3 give "<exe
                        // folder>\SOUNDBANK\drum\ROCK\ROCK_3.hsv".
                        if (evSet.Cur_drum_mode == "" || evSet.Cur_drum_mode == null)
                        {
                            soundFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + 
                                "\\SOUNDBANK\\drum\\" + uCfg.cfg_drum_mode + "\\" + uCfg.cfg_drum_mode + "_" + i + ".hsv";  
                        }
                        else
                        {
                            soundFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                "\\SOUNDBANK\\drum\\" + evSet.Cur_drum_mode + "\\" + evSet.Cur_drum_mode + "_" + i + ".hsv";  
                        }
                        try
                        {
                            sound[i].load(soundFilePath);
                        }
                        catch (Exception ex)
                        {
                            // A failed load shows a message once and goes back to the configured
                            // style, so the tap that closes the message returns to a drum that
                            // loads.
                            messgeWindow("Please check next Sound bank folder or file!!", soundFilePath.ToString());
                            evSet.Cur_drum_mode = null;
                            // Leaving the loop here means slots after the failing one keep
                            // whatever they held before this call.
                            break;
                        }
                    }
                }
            }
        }
        
        // drum button initialize
        public  void draw_keybutton()
        {
            // Controls are created while the level is below 2 and only moved with reDraw
            // afterwards, so their event wiring is made once.
            for (int i = 0; i < DRBtn.Length; i++)
            {
                if (evSet.initializedLevel[5] < 2)
                    DRBtn[i] = new InsControlDrum(owner, DRPoint[i], i + "", i, this.speaker, uCfg, evSet);
                else
                    DRBtn[i].reDraw(DRPoint[i]);

                // A non-empty Cur_drum_color overrides cfg_color_mode. "1" shows the color image
                // at rest and gray when pressed, and any other value swaps the two.
                if (evSet.Cur_drum_color != "" && evSet.Cur_drum_color != null)
                {
                    if (evSet.Cur_drum_color == "1")
                    {
                        DRBtn[i].Image = DRColor[i];
                        DRBtn[i].ImageDown = DRGray[i];
                    }
                    else
                    {
                        
                        DRBtn[i].Image = DRGray[i];
                        DRBtn[i].ImageDown = DRColor[i];
                    }
                }
                else
                {
                    if (uCfg.cfg_color_mode == "1")
                    {
                        DRBtn[i].Image = DRColor[i];
                        DRBtn[i].ImageDown = DRGray[i];
                    }
                    else
                    {
                        DRBtn[i].Image = DRGray[i];
                        DRBtn[i].ImageDown = DRColor[i];
                    }
                }
                // Binds the pad to its sound slot, which setupSound must fill first; the pad id as
                // text is also stored as SoundFile.
                DRBtn[i].Sound = sound[i];
                DRBtn[i].SoundFile = i + "";
                DRBtn[i].Paint(this.gxBuffer);
            }
        }
         
        private Font CreateRotatedFont(
            String fontname,
            int angleInDegrees,
            float fontSize)
        {
            // Height is converted by DPI against a 96 base, so 12 at 192 dpi becomes 24 pixels.
            // Escapement is in tenths of a degree, so 90 becomes 900.
            LogFont logFont = new LogFont();
            Graphics gx = owner.CreateGraphics();
             int basePointSize = 96;

			logFont.Height = (int)(fontSize * gx.DpiY / basePointSize);
			logFont.Escapement = angleInDegrees * 10;
			logFont.Orientation = logFont.Escapement;
			logFont.FaceName = fontname;
			logFont.Weight = LogFontWeight.Bold;
			logFont.CharSet = LogFontCharSet.Default;
			logFont.OutPrecision = LogFontPrecision.Default;
			logFont.ClipPrecision = LogFontClipPrecision.Default;
			logFont.Quality = LogFontQuality.ClearType;
			logFont.PitchAndFamily = LogFontPitchAndFamily.Default;
			gx.Dispose();

            // The returned Font is built from only the face name, absolute height and bold flag,
            // drawn in pixel units.
            return new Font(logFont.FaceName, Math.Abs(logFont.Height), logFont.Weight == LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            
        }

        /// <summary>
        /// Wipes the whole buffer to the owner's back color, then draws topBoard unscaled at the
        /// origin.
        /// </summary>
        public void draw_background()
        {
            gxBuffer.Clear(owner.BackColor);
            gxBuffer.DrawImage(topBoard, new Rectangle(0, 0, topBoard.Size.Width, topBoard.Size.Height), new Rectangle(0, 0, topBoard.Size.Width, topBoard.Size.Height), GraphicsUnit.Pixel);
        }

        public int getDrumMode(string str)
        {
            // Unknown or wrongly cased names give 999, which matches no top-button index, so no
            // style button is shown selected; callers upper-case first.
            int index = 999;
            switch (str)
            {
                case "POP": index = Constomniano.DRUM_MODE_POP; break;
                case "ROCK": index = Constomniano.DRUM_MODE_ROCK; break;
                case "JAZZ": index = Constomniano.DRUM_MODE_JAZZ; break;            
                case "HIPHOP": index = Constomniano.DRUM_MODE_HIPHOP; break;
                case "TECHNO": index = Constomniano.DRUM_MODE_TECHNO; break;
            }
            return index;
        }

        public string getDrumModeString(int index)
        {
            // Unknown indexes give an empty string.
            string str = "";
            switch (index)
            {
                case Constomniano.DRUM_MODE_POP: str = "POP"; break;
                case Constomniano.DRUM_MODE_ROCK: str = "ROCK"; break;
                case Constomniano.DRUM_MODE_JAZZ: str = "JAZZ"; break;
                case Constomniano.DRUM_MODE_HIPHOP: str = "HIPHOP"; break;
                case Constomniano.DRUM_MODE_TECHNO: str = "TECHNO"; break;
            }
            return str;
        }


        public void draw_controls()
        {
            /// 컨트롤 macNaviButton 5개 배열초기화를 위한 명세값
            int spaceHeight = 5;
            // Centers the five buttons vertically. With env_sHeight 480 and a menu image 60 high:
            // 240 - 65*5/2 = 240 - 162 = 78, after which each button is 65 below the last.
            int curTopInit = evSet.env_sHeight/2 - (DRMenu[0].Size.Height+spaceHeight)*DRTopBtn.Length/2;

            int curDrumSet = 0;
            // Cur_drum_mode, when set, overrides cfg_drum_mode, the same rule setupSound uses for
            // the sound folder.
            if (evSet.Cur_drum_mode == null || evSet.Cur_drum_mode == "")
                curDrumSet =  getDrumMode(uCfg.cfg_drum_mode.ToUpper());
            else
                curDrumSet = getDrumMode(evSet.Cur_drum_mode.ToUpper());
            
            //Left Top button

            for (int i = DRTopBtn.Length-1; i > -1; i--)
            {
                // The loop runs from index 4 down to 0, so DRTopBtn[4] sits at the top and
                // DRTopBtn[0] at the bottom.
                if(evSet.initializedLevel[5] < 2)
                    DRTopBtn[i] = new InsControlDrum(owner,new Point(evSet.rWidth(62),curTopInit),i + "", i, this.speaker, uCfg, evSet);
                else
                    DRTopBtn[i].reDraw(new Point(evSet.rWidth(62), curTopInit));

                // The selected style shows its pressed image at rest and swaps back while pressed.
                if (i == curDrumSet)
                {
                    DRTopBtn[i].Image = DRMenu_p[i];
                    DRTopBtn[i].ImageDown = DRMenu[i];
                }
                else
                {
                    DRTopBtn[i].Image = DRMenu[i];
                    DRTopBtn[i].ImageDown = DRMenu_p[i];
                } 
                DRTopBtn[i].Paint(this.gxBuffer);
                curTopInit = curTopInit + DRMenu[0].Size.Height + spaceHeight;
            }
            
            // Placed at the bottom-left with an rHeight(5) margin on both axes and id 999.
            if(evSet.initializedLevel[5] < 2)
                DRSkinColor = new InsControlDrum(owner, new Point(evSet.rHeight(5), evSet.env_sHeight - skin_color.Size.Height - evSet.rHeight(5)), "", 999, this.speaker, uCfg, evSet);
            else
                DRSkinColor.reDraw(new Point(evSet.rHeight(5), evSet.env_sHeight - skin_color.Size.Height - evSet.rHeight(5)));

            // Highlighted only for color "1", with the same Cur_drum_color over cfg_color_mode
            // rule as the pads.
            if (evSet.Cur_drum_color != null && evSet.Cur_drum_color != "")
            {
                if (evSet.Cur_drum_color == "1")
                {
                    DRSkinColor.Image = skin_color_p;
                    DRSkinColor.ImageDown = skin_color;
                }
                else
                {
                    DRSkinColor.Image = skin_color;
                    DRSkinColor.ImageDown = skin_color_p;
                }
            }
            else
            {
                if (uCfg.cfg_color_mode == "1")
                {
                    DRSkinColor.Image = skin_color_p;
                    DRSkinColor.ImageDown = skin_color;
                }
                else
                {
                    DRSkinColor.Image = skin_color;
                    DRSkinColor.ImageDown = skin_color_p;
                }
            }
            DRSkinColor.Paint(this.gxBuffer);


            // Sits to the right of the color button, offset by the color image's height plus two
            // margins.
            if(evSet.initializedLevel[5] < 2)
                DRSkinGray = new InsControlDrum(owner, new Point(evSet.rHeight(5) + skin_color.Size.Height + evSet.rHeight(5), evSet.env_sHeight - skin_gray.Size.Height - evSet.rHeight(5)), "", 999, this.speaker, uCfg, evSet);
            else
                DRSkinGray.reDraw(new Point(evSet.rHeight(5) + skin_color.Size.Height + evSet.rHeight(5), evSet.env_sHeight - skin_gray.Size.Height - evSet.rHeight(5)));

            // Highlighted only for "0"; any other non-empty value highlights neither skin button.
            if (evSet.Cur_drum_color != null && evSet.Cur_drum_color != "")
            {
                if (evSet.Cur_drum_color == "0")
                {
                    DRSkinGray.Image = skin_gray_p;
                    DRSkinGray.ImageDown = skin_gray;
                }
                else
                {
                    DRSkinGray.Image = skin_gray;
                    DRSkinGray.ImageDown = skin_gray_p;
                }
            }
            else
            {
                if (uCfg.cfg_color_mode == "0")
                {
                    DRSkinGray.Image = skin_gray_p;
                    DRSkinGray.ImageDown = skin_gray;
                }
                else
                {
                    DRSkinGray.Image = skin_gray;
                    DRSkinGray.ImageDown = skin_gray_p;
                }
            }
            DRSkinGray.Paint(this.gxBuffer);
        }

        
        /// <summary>
        /// Keydown 상태이면 timerCheckButton함수에서 1:계속눌림, 0: 한번눌림   로 체크된후 undo상태로 변경되도록한다
        /// 즉 Timer 함수에서 계속 체크하는 중에 undo 시키면 즉각 disable 된다
        /// 동작은 처리되고 있는중인데 그것을 체크하는 로직이 없으므로 해봤자 길어지는 경우가 생기므로 1회성으로 바꿈 하지만 
        /// 이런 형태로 바꾸려면 down, up에 대해 길이 체크를 해주어야됨 현재 거의 1회만 반응하는 함수이므로 그대로 간다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void timerCheckButton(System.Object sender, System.EventArgs e)
        {
            // Each one-shot flag is cleared as it is read so a press acts once; evSet changes and
            // redraws happen only when the value actually changes, so tapping the current choice
            // does nothing.
            if (DRSkinColor != null && DRSkinColor.IsPressedOneTime)
            {
                DRSkinColor.IsPressedOneTime = false;
                if (evSet.Cur_drum_color != "1")
                {
                    evSet.Cur_drum_color = "1";
                    evSet.SlidingOFF = 1;
                    owner.Invalidate();
                }
            }

            if (DRSkinGray != null && DRSkinGray.IsPressedOneTime)
            {
                DRSkinGray.IsPressedOneTime = false;
                if (evSet.Cur_drum_color != "0")
                {
                    evSet.Cur_drum_color = "0";
                    evSet.SlidingOFF = 1;
                    owner.Invalidate();
                }
            }

            if (DRTopBtn != null)
            {
                for (int i = 0; i < DRTopBtn.Length; i++)
                {
                    if (DRTopBtn[i] != null && DRTopBtn[i].IsPressedOneTime)
                    {
                        DRTopBtn[i].IsPressedOneTime = false;
                        // The button index is turned into the style name, and the redraw after
                        // Invalidate makes setupSound and draw_controls pick it up.
                        if (getDrumModeString(i) != evSet.Cur_drum_mode)
                        {
                            evSet.Cur_drum_mode = getDrumModeString(i);
                            evSet.SlidingOFF = 1;
                            owner.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// object초기화 
        /// </summary>
        public void resetAllObject()
        {
            // Undoes Attach and disposes the swipe timer, so doSetting can attach again with a
            // fresh timer.
            AttachRelease(owner);

            if (mTimer != null) mTimer.Enabled = false;
            if (mTimer != null) mTimer.Dispose();

            for (int i = 0; i < DRBtn.Length; i++)
                if (DRBtn[i] != null) DRBtn[i].resetAllObject();

            for (int i = 0; i < 5; i++)
                if (DRTopBtn[i] != null) DRTopBtn[i].resetAllObject();
            
            if(DRSkinColor != null) DRSkinColor.resetAllObject();
            if (DRSkinGray != null) DRSkinGray.resetAllObject();
            
            // After this call the finalizer no longer runs; the speaker is closed only through
            // Dispose(true).
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Runs Dispose(false), which only marks the object disposed and touches no other objects.
        /// </summary>
        ~InsDrum()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated calls return here, so resetAllObject and speaker.close run at most once.
            if (_alreadyDisposed) return;

            if (isDisposing)
            {
                resetAllObject();
                if (speaker != null) speaker.close();
            }
            _alreadyDisposed = true;
        }
    }  
}
