/*
 * Runs a full-screen touch piano on a Windows CE device. The constructor checks free memory, reads
 * config.xml and measures the screen to pick a skin resolution and black-key layout. It then opens
 * the speaker, loads 54 wave samples and loads the skin bitmaps. Every OnPaint rebuilds the
 * background, side buttons, position label and key buttons into the offBitmap back buffer, then
 * copies that buffer to the screen. The shared field curPos (0–7) selects the octave window, and
 * the arrow handlers change it and call Invalidate so the keys are recreated with new sounds. A 50
 * ms timer polls button presses and device rotation, and in key mode "2" a second timer samples
 * the cursor during a drag.
 */
namespace Omniano
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using hssNET;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Reflection;
    using Microsoft.WindowsCE.Forms;

    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Imported from the CE core library; timerMulticPlay_Tick uses it to inject a left-button
        /// press after moving the cursor.
        /// </summary>
        [DllImport("CoreDll.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, int dwExtraInfo);

        /// <summary>
        /// Moves the cursor to screen coordinates so the injected press lands on the finger's
        /// latest sampled position.
        /// </summary>
        [DllImport("CoreDll.dll")]
        private static extern int SetCursorPos(int x, int y);

        /// <summary>
        /// Number of cursor samples timerMulticPlay_Tick collects before deciding; it also sizes
        /// multic_pos_X and multic_pos_Y.
        /// </summary>
        private const int env_multic_sensor = 3;
        /// <summary>
        /// A drag must move more than this many pixels vertically across the samples to trigger a
        /// new press. The same value is the arrow margin in draw_controls and the minimum free
        /// megabytes in checkFreeMemory.
        /// </summary>
        private const int env_multic_bounce = 10;
        /// <summary>
        /// Left-button-down flag for mouse_event, matching the Win32 mouse event constants.
        /// </summary>
        private const UInt32 LBUTTONDOWN = 0x0002;
        private const UInt32 LBUTTONUP = 0x0004;
        private string path = "";
        public string pianocode = "";
        /// <summary>
        /// Selects one of eight octave windows (0–7) and indexes the rows of wBtnWavArray,
        /// bBtnWavArray and bBtnKeyYpos. Starting at 2 shows the window labelled "C4".
        /// </summary>
        private int curPos = 2;

        /// <summary>
        /// Mirrors the native memory status layout filled by GlobalMemoryStatus, so field order and
        /// the uint sizes must stay as they are.
        /// </summary>
        public struct MEMORYSTATUS
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public uint dwTotalPhys;
            public uint dwAvailPhys;
            public uint dwTotalPageFile;
            public uint dwAvailPageFile;
            public uint dwTotalVirtual;
            public uint dwAvailVirtual;
        }

        /// <summary>
        /// Samples indexed by note number 1–54. Slot 0 stays null because the loading loop starts
        /// at 1 and no wave table contains 0.
        /// </summary>
        public Sound[] sound = new Sound[55];

        private Bitmap bgImageC;
        private Bitmap bgImageF;
        /// <summary>
        /// Back buffer for every drawing step; gxBuffer draws into it and OnPaint copies it to the
        /// screen in one call.
        /// </summary>
        private Bitmap offBitmap;
        private Graphics gxBuffer;

        private Bitmap arrowLeft;
        private Bitmap arrowRight;

        private Bitmap arrowLeftPressed;
        private Bitmap arrowRightPressed;

        private Bitmap arrowLeft2;
        private Bitmap arrowRight2;
        private Bitmap arrowLeftPressed2;
        private Bitmap arrowRightPressed2;
        
        /// <summary>
        /// Five black and eight white key buttons, replaced on every paint by draw_keybutton.
        /// </summary>
        private ImageButton2[] bBtnKey = new ImageButton2[5];
        private ImageButton2[] wBtnKey = new ImageButton2[8];

        /// <summary>
        /// Each curPos row holds the sample numbers of the eight white keys from lowest to highest.
        /// Row starts shift alternately by 5 and 7: row 0 starts at 1, row 1 at 6 and row 2 at 13.
        /// </summary>
        private int[][] wBtnWavArray = new int[8][] {
            new int[8] {1,3,5,6,8,10,12,13},
            new int[8] {6,8,10,12,13,15,17,18},
            new int[8] {13,15,17,18,20,22,24,25},
            new int[8] {18,20,22,24,25,27,29,30},
            new int[8] {25,27,29,30,32,34,36,37},
            new int[8] {30,32,34,36,37,39,41,42},
            new int[8] {37,39,41,42,44,46,48,49},
            new int[8] {42,44,46,48,49,51,53,54} };

        /// <summary>
        /// Black-key sample numbers per curPos row. Row 2 gives 14,16,19,21,23, which interleave
        /// with that row's white keys 13,15,17,18,20,22,24,25.
        /// </summary>
        private int[][] bBtnWavArray = new int[8][] {
            new int[5] {2,4,7,9,11},
            new int[5] {7,9,11,14,16},
            new int[5] {14,16,19,21,23},
            new int[5] {19,21,23,26,28},
            new int[5] {26,28,31,33,35},
            new int[5] {31,33,35,38,40},
            new int[5] {38,40,43,45,47},
            new int[5] {43,45,47,50,52} };

        /// <summary>
        /// Orientation found at startup, stored as an int and restored by MainForm_Closed.
        /// </summary>
        private int originalOrientation;

        private Bitmap splashImage;
        private System.Windows.Forms.Timer timerCheckButton;
        private System.Windows.Forms.Timer timerMulticPlay;
        private ImageButton2 infoBtn;
        private ImageButton2 exitBtn;
        private Bitmap infoButton;
        private Bitmap exitButton;
        private Bitmap infoButton_pressed;
        private Bitmap exitButton_pressed;

        /// <summary>
        /// Per curPos, the y coordinates of the five black keys; DeviceSetupProcess fills it for
        /// the detected resolution.
        /// </summary>
        private int[][] bBtnKeyYpos = new int[8][];

        /// <summary>
        /// True until the first paint has drawn the splash. splashSlideEnd then lets the slide
        /// transition run exactly once.
        /// </summary>
        private bool splashFormStatus = true;
        private bool splashSlideEnd;
        private Assembly asm;
        XMLControl xmlc = new XMLControl();
        /// <summary>
        /// Raw values from config.xml; the code compares them against "1" for on, or "2" for key
        /// mode. DeviceSetupProcess may force motion, led and vibrate to "0".
        /// </summary>
        string cfg_vibrate = "";
        string cfg_led = "";
        string cfg_skin = "";
        string cfg_source = "";
        string cfg_motion = "";
        string cfg_soundthread = "";
        string cfg_keymode = "";
        
        /// <summary>
        /// env_resType names the resolution folder used in skin resource names; env_deviceName
        /// holds the host name.
        /// </summary>
        string env_resType = "";
        string env_deviceName = "";

        private System.ComponentModel.IContainer components;

        public void getConfigValue()
        {
            // config.xml is looked up in the directory of the running assembly.
            xmlc.Path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\config.xml";
            xmlc.initXML();

            cfg_vibrate = xmlc.getConfigValue("vibrate");
            cfg_led = xmlc.getConfigValue("led");
            cfg_skin = xmlc.getConfigValue("skin");
            cfg_source = xmlc.getConfigValue("source");
            cfg_motion = xmlc.getConfigValue("motion");
            cfg_soundthread = xmlc.getConfigValue("soundthread");
            cfg_keymode = xmlc.getConfigValue("keymode");
        }

        /// <summary>
        /// One speaker instance is passed to every ImageButton2 the form creates.
        /// </summary>
        public Speaker speaker;
        private ledStatus ls;
        private MotionSensor ms;
        
        /// <summary>
        /// The call order matters. getConfigValue must precede DeviceSetupProcess, which overrides
        /// some settings. DeviceSetupProcess must precede initialize_piano, which needs env_resType
        /// for resource names and the final form size for the back buffer.
        /// </summary>
        public MainForm()
        {
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
          this.WindowState = FormWindowState.Maximized;

          // Runs before anything is loaded, so a low-memory exit happens before samples and
          // bitmaps take up memory.
          checkFreeMemory();

            getConfigValue();

            DeviceSetupProcess();

            InitializeComponent();
            speaker = new Speaker();
            speaker.open(44100, 16, false, 16, 16);
            string window_path = "";

            // Each sample n is read from SOUND\<cfg_source>\<n>.wav beside the assembly; for
            // example, n = 13 loads 13.wav from that folder.
            for (int index = 1; index < 55; index++)
            {
                sound[index] = new Sound();
                window_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + @"\SOUND\" + cfg_source + "\\" + index + ".wav";
                sound[index].load(window_path, 0);
            }

            ShowMemory();

            /**
             * 내부 메서드
             */
            initialize_piano();

            // The motion sensor exists only when cfg_motion is "1", and timerCheckButton_Tick and
            // exitBtn_Click touch ms only under the same check.
            if (cfg_motion == "1")
            {
                ms = new MotionSensor();
                ms.ACCOnRot();
            }
            // Enabled at once and keeps polling every 50 ms for the life of the form.
            timerCheckButton = new System.Windows.Forms.Timer();
            timerCheckButton.Enabled = true;
            timerCheckButton.Interval = 50;
            timerCheckButton.Tick += new EventHandler(timerCheckButton_Tick);

            // timerMulticPlay exists only in key mode "2", and MainForm_MouseMove enables it only
            // under the same condition.
            if (cfg_keymode == "2")
            {
                timerMulticPlay = new System.Windows.Forms.Timer();
                timerMulticPlay.Interval = 1;
                timerMulticPlay.Tick += new EventHandler(timerMulticPlay_Tick);
            }
        }

        private void MainForm_Load(object sender, System.EventArgs e)
        {

        }

        private ImageButton2 arrowLeftBtn;
        private ImageButton2 arrowRightBtn;
        private ImageButton2 arrowLeftBtn2;
        private ImageButton2 arrowRightBtn2;

        public Bitmap whiteNormal;
        public Bitmap whitePressed;
        public Bitmap blackNormal;
        public Bitmap blackPressed;

        public void initialize_piano()
        {
            path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);

            // Sized to the form as measured after DeviceSetupProcess; every draw_* method paints
            // here, never directly on screen.
            offBitmap = new Bitmap(this.Width, this.Height);
            gxBuffer = System.Drawing.Graphics.FromImage(offBitmap);

            /**
             * 리소스 
             */
            asm = Assembly.GetExecutingAssembly();
            // For skin value s on a WVGA screen this yields "Omniano.SKIN.s.WVGA.", and file names
            // such as "bgImage_C.png" are appended.
            string skinResPath = "Omniano.SKIN." + cfg_skin + "." + env_resType + ".";

            splashImage = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "splash_main.png"));
            bgImageC = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "bgImage_C.png"));
            bgImageF = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "bgImage_F.png"));

            whiteNormal = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "white_key.png"));
            whitePressed = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "white_key_pressed.png"));
            blackNormal = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "black_key.png"));
            blackPressed = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "black_key_pressed.png"));

            arrowLeft = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_left.png"));
            arrowRight = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_right.png"));
            arrowLeftPressed = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_left_pressed.png"));
            arrowRightPressed = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_right_pressed.png"));
            arrowLeft2 = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_left2.png"));
            arrowRight2 = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_right2.png"));
            
            arrowLeftPressed2 = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_left_pressed2.png"));
            arrowRightPressed2 = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "arrow_right_pressed2.png"));

            infoButton = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "infoButton.png"));
            exitButton = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "exitButton.png"));
            infoButton_pressed = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "infoButton_pressed.png"));
            exitButton_pressed = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinResPath + "exitButton_pressed.png"));
        }

        /// <summary>
        /// Even curPos values draw the C background and select LED 1; odd values draw the F
        /// background and select LED 3. pianocode is set here for draw_keycodename, so this must
        /// run first in each paint.
        /// </summary>
        public void draw_background()
        {
            
            if (cfg_led == "1")
            {
                // A new ledStatus is created on each call while LEDs are enabled.
                ls = new ledStatus();
            }

            // clear led status
            UInt32 fpos = 99;
            switch(curPos)
            {
                case 0 :
                    gxBuffer.DrawImage(bgImageC, 0, 0);
                    pianocode = "C";        fpos = 1;
                    break;
                case 1 :
                    gxBuffer.DrawImage(bgImageF, 0, 0);
                    pianocode = "F";        fpos = 3;
                    break;
                case 2 :
                    gxBuffer.DrawImage(bgImageC, 0, 0);
                    pianocode = "C";        fpos = 1;
                    break;
                case 3 :
                    gxBuffer.DrawImage(bgImageF, 0, 0);
                    pianocode = "F";        fpos = 3;
                    break;
                case 4 :
                    gxBuffer.DrawImage(bgImageC, 0, 0);
                    pianocode = "C";        fpos = 1;
                    break;
                case 5 :
                    gxBuffer.DrawImage(bgImageF, 0, 0);
                    pianocode = "F";        fpos = 3;
                    break;
                case 6 :
                    gxBuffer.DrawImage(bgImageC, 0, 0);
                    pianocode = "C";        fpos = 1;
                    break;
                case 7 :
                    gxBuffer.DrawImage(bgImageF, 0, 0);
                    pianocode = "F";        fpos = 3;
                    break;
            }

            if (cfg_led == "1")
            {
                // Turns off LEDs 0–3 first, so that exactly one LED (fpos) is lit afterwards.
                for (UInt32 lp = 0; lp < 4; lp++)
                {
                    ls.SetLedStatus(lp, 0);
                }

                if (fpos < 99)
                {
                    ls.SetLedStatus(fpos, 1);
                }
            }
        }

        /// <summary>
        /// Maps curPos to an octave number in pairs: 0–1→3, 2–3→4, 4–5→5, 6–7→6. Any other value
        /// gives 0. With pianocode, curPos 3 is shown as "F4".
        /// </summary>
        public int curPositionByIndex(int index)
        {
            int rtn = 0;

            if (index == 0)
            {
                rtn = 3;
            }
            if (index == 1)
            {
                rtn = 3;
            }
            if (index == 2)
            {
                rtn = 4;
            }
            if (index == 3)
            {
                rtn = 4;
            }
            if (index == 4)
            {
                rtn = 5;
            }
            if (index == 5)
            {
                rtn = 5;
            }
            if (index == 6)
            {
                rtn = 6;
            }
            if (index == 7)
            {
                rtn = 6;
            }

            return rtn;
        }

        private void draw_keycodename()
        {
            int idx = curPositionByIndex(curPos);

            Font f;

            SolidBrush b = new SolidBrush(Color.Black);

            // The font is chosen by host name: a larger font for the two hosts checked in
            // DeviceSetupProcess and Tahoma 14 bold for the rest.
            if (env_deviceName == "SCH-M490" || env_deviceName == "SCH-M495")
            {
                f = new Font("삼성 고딕체", 20, FontStyle.Bold);
            }
            else
            {
                f = new Font("Tahoma", 14, FontStyle.Bold);
            }

            // The label sits 25 pixels above the bottom edge, or 50 on the WVGA and VGA layouts.
            int targetYMargin = 25;
            if (env_resType == "WVGA" || env_resType == "VGA")
            {
                targetYMargin = 50;
            }
            
            // x is twice env_TopBar, which is 228 on WVGA/VGA and 114 on the quarter-size layouts,
            // placing the text right of the control strip.
            gxBuffer.DrawString(pianocode + idx.ToString(), f, b, env_TopBar*2, env_sHeight - targetYMargin);
            // Font and brush are created on every paint, so they are disposed here.
            f.Dispose();
            b.Dispose();
        }

        /// <summary>
        /// Left empty so the form is not erased before OnPaint; the back buffer covers the whole
        /// surface.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {

        }

        /// <summary>
        /// env_TopBar is the width in pixels of the left control strip, and env_sHeight and
        /// env_sWidth are the screen size after rotating to Angle0.
        /// </summary>
        private int env_TopBar;
        private int env_sHeight;
        private int env_sWidth;
        /// <summary>
        /// The first paint only puts the splash into the buffer. Later paints rebuild the full
        /// piano in a fixed order: background, controls, label, keys.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (splashFormStatus)
            {
                gxBuffer.DrawImage(splashImage, 0, 0);
                // Queues a second paint, which takes the piano-drawing branch.
                Invalidate();
                splashFormStatus = false;
            }
            else
            {
                draw_background();
                draw_controls();
                draw_keycodename();
                draw_keybutton();
            }

            e.Graphics.DrawImage(offBitmap, 0, 0);

            // Runs once, on the first paint, right after the splash was shown. It waits one
            // second, renders the piano into offBitmap and slides from the splash to it.
            if (splashFormStatus == false && splashSlideEnd == false)
            {
                splashSlideEnd = true;

                System.Threading.Thread.Sleep(1000);

                slidingImage slide = new slidingImage(this, 0, 1); //0이 side slide, 1이 up side
                slide.Interval_pixel = 15; //slide 할 픽셀 수
                slide.ImagePrev = splashImage; // slide 전 이미지 추가
                
                draw_background();
                draw_controls();
                draw_keycodename();
                draw_keybutton();
                // offBitmap holds the freshly drawn piano only because the four draw calls above
                // ran first.
                slide.ImageNext = offBitmap; // slide 후 이미지 추가
                slide.sliding_process(); //slide 시작하기
                

                Invalidate();
            }
        }

        /// <summary>
        /// Recreates the six side buttons on every paint and draws them into the back buffer.
        /// Arrows are centred in the strip at x = env_TopBar/2 - width/2; for example, TopBar 114
        /// and a 40-pixel image give x = 37.
        /// </summary>
        private void draw_controls()
        {
            // The buttons of the previous paint are released before new ones are made.
            foreach (ImageButton2 old in new ImageButton2[] { arrowLeftBtn, arrowLeftBtn2, arrowRightBtn, arrowRightBtn2, infoBtn, exitBtn })
            {
                if (old != null) old.AttachRelease(this);
            }
            // Single-step left arrow, placed above the double-step one with 10 pixels between
            // them.
            arrowLeftBtn = new ImageButton2(
                                this, 
                                new Point(
                                    (int)env_TopBar / 2 - arrowLeft.Size.Width / 2, 
                                    env_sHeight - arrowLeft2.Size.Height - 20 - arrowLeft.Size.Height), 
                                "", 
                                999, 
                                speaker);
            arrowLeftBtn.Image = arrowLeft;
            arrowLeftBtn.ImageDown = arrowLeftPressed;
            arrowLeftBtn.Paint(gxBuffer);

            // Double-step left arrow, placed 10 pixels above the bottom edge.
            arrowLeftBtn2 = new ImageButton2(
                                this, 
                                new Point(
                                    (int)env_TopBar / 2 - arrowLeft2.Size.Width / 2, 
                                    env_sHeight - env_multic_bounce - arrowLeft2.Size.Height),
                                "", 
                                999, 
                                speaker);
            arrowLeftBtn2.Image = arrowLeft2;
            arrowLeftBtn2.ImageDown = arrowLeftPressed2;
            arrowLeftBtn2.Paint(gxBuffer);

            // Single-step right arrow, below the top one by arrowRight2's height plus two
            // env_multic_bounce margins.
            arrowRightBtn = new ImageButton2(
                                this,
                                new Point(
                                    (int)env_TopBar / 2 - arrowRight.Size.Width / 2,
                                    env_multic_bounce + arrowRight2.Size.Height + env_multic_bounce),
                                "",
                                999,
                                speaker);
            arrowRightBtn.Image = arrowRight;
            arrowRightBtn.ImageDown = arrowRightPressed;
            arrowRightBtn.Paint(gxBuffer);
            
            // Double-step right arrow, 10 pixels below the top edge.
            arrowRightBtn2 = new ImageButton2(
                                this,
                                new Point(
                                (int)env_TopBar / 2 - arrowRight2.Size.Width / 2,
                                env_multic_bounce),
                                "",
                                999,
                                speaker);
            arrowRightBtn2.Image = arrowRight2;
            arrowRightBtn2.ImageDown = arrowRightPressed2;
            arrowRightBtn2.Paint(gxBuffer);

            // Info and exit share the vertical centre of the form. Info is centred on a quarter of
            // the strip width (28 for TopBar 114, integer division) and exit on three quarters.
            infoBtn = new ImageButton2(
                                this,
                                new Point((int)env_TopBar / 4 - infoButton.Size.Width / 2, this.Size.Height / 2 - infoButton.Size.Height / 2),
                                "",
                                999,
                                speaker);
            infoBtn.Image = infoButton;
            infoBtn.ImageDown = infoButton_pressed;
            infoBtn.Paint(gxBuffer);

            exitBtn = new ImageButton2(
                                this,
                                new Point((int)env_TopBar / 4 *3 - infoButton.Size.Width / 2, this.Size.Height / 2 - infoButton.Size.Height / 2),
                                "",
                                999,
                                speaker);
            exitBtn.Image = exitButton;
            exitBtn.ImageDown = exitButton_pressed;
            exitBtn.Paint(gxBuffer);
        }

        /// <summary>
        /// Cursor samples for one drag check, one slot per timer tick.
        /// </summary>
        private int[] multic_pos_X = new int[env_multic_sensor];
        private int[] multic_pos_Y = new int[env_multic_sensor];

        private int cur_multic_tick = 0;
        /// <summary>
        /// The first three ticks record the cursor; the fourth compares the first and last Y. For Y
        /// samples 300, 305, 315 the change is 15 &gt; 10, so the cursor is moved to the last
        /// sample and a left press is injected there; 300 to 308 injects nothing.
        /// </summary>
        private void timerMulticPlay_Tick(object sender, EventArgs e)
        {
            if (cur_multic_tick < env_multic_sensor)
            {
                int pos_x;
                int pos_y;

                pos_x = MousePosition.X;
                pos_y = MousePosition.Y;
                

                this.multic_pos_X[cur_multic_tick] = pos_x;
                this.multic_pos_Y[cur_multic_tick] = pos_y;
                cur_multic_tick++;
            }
            else
            {
                // Resets the counter and stops the timer, so the next MouseMove with the left
                // button held starts a fresh sampling round.
                cur_multic_tick = 0;
                timerMulticPlay.Enabled = false;

                 PointToScreen(this.Location);

                 if (Math.Abs(multic_pos_Y[0] - multic_pos_Y[multic_pos_Y.Length - 1]) > env_multic_bounce)
                 {
                     SetCursorPos(multic_pos_X[multic_pos_X.Length - 1], multic_pos_Y[multic_pos_Y.Length - 1]);
                     mouse_event(LBUTTONDOWN, 0, 0, 0, 0);
                 }
            }
        }

        int MotionAngle = 0;
        /// <summary>
        /// With motion enabled, 270 degrees sets Angle0 only when the angle has changed. 90 degrees
        /// sets Angle180 on every tick it is reported. The button flags are then polled in a fixed
        /// order.
        /// </summary>
        private void timerCheckButton_Tick(object sender, EventArgs e)
        {
            if (cfg_motion == "1")
            {
                int angle = ms.getAngle();

                // MotionAngle holds the last handled angle, so a 270 reading acts only once until
                // the angle changes.
                if (MotionAngle != angle && angle == 270)
                {
                    MotionAngle = angle;
                    setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0);
                }
                else if (angle == 90)
                {
                    MotionAngle = angle;
                    setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180);
                }
            }
            
            if (infoBtn.IsPressedOneTime)
            {
                // The flag is cleared before the handler runs, so each press triggers its handler
                // once.
                infoBtn.IsPressedOneTime = false;
                infoBtn_Click(sender, e);
            }

            if (arrowLeftBtn.IsPressedOneTime)
            {
                arrowLeftBtn.IsPressedOneTime = false;
                arrowLeftBtn_Click(sender, e);
            }

            if (arrowLeftBtn2.IsPressedOneTime)
            {
                arrowLeftBtn2.IsPressedOneTime = false;
                arrowLeftBtn2_Click(sender, e);
            }
            
            if (arrowRightBtn.IsPressedOneTime)
            {
                arrowRightBtn.IsPressedOneTime = false;
                arrowRightBtn_Click(sender, e);
            }

            if (arrowRightBtn2.IsPressedOneTime)
            {
                arrowRightBtn2.IsPressedOneTime = false;
                arrowRightBtn2_Click(sender, e);
            }

            if (exitBtn.IsPressedOneTime)
            {
                exitBtn.IsPressedOneTime = false;
                exitBtn_Click(sender, e);
            }
        }

        private void infoBtn_Click(object sender, System.EventArgs e)
        {
            string skinResPath = "Omniano.SKIN." + cfg_skin + "." + env_resType + ".";

           Bitmap info = new Bitmap(asm.GetManifestResourceStream(skinResPath + "info.png"));
           aboutForm f = new aboutForm(info, Color.Magenta);
            f.ShowDialog();
            f.Dispose();
            info.Dispose();
        }
        
        /// <summary>
        /// Single step down, stopping at 0.
        /// </summary>
        private void arrowLeftBtn_Click(object sender, EventArgs e)
        {
            if (curPos > 0)
            {
                curPos--;
            }

            Invalidate();
        }

        private void arrowLeftBtn2_Click(object sender, EventArgs e)
        {
            // Moves two steps only from 2 or more, so from 1 curPos stays at 1 instead of going to
            // -1.
            if (curPos > 1)
            {
                curPos = curPos - 2;
            }

            Invalidate();
        }
        
        private void arrowRightBtn_Click(object sender, EventArgs e)
        {
            // Single step up, stopping at 7.
            if (curPos < 7)
            {
                curPos++;
            }

            Invalidate();
        }

        private void arrowRightBtn2_Click(object sender, EventArgs e)
        {
            // Moves two steps only from 5 or less, so 5 becomes 7 while 6 and 7 stay put.
            if (curPos < 6)
            {
                curPos = curPos + 2;
            }

            // Every arrow handler ends by invalidating, so the repaint rebuilds keys with the new
            // curPos sounds.
            Invalidate();
        }

        private void MainForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        private void MainForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Dragging with the left button in key mode "2" starts a cursor-sampling round.
            if (e.Button == MouseButtons.Left && cfg_keymode == "2")
            {
                timerMulticPlay.Enabled = true;
            }
        }

        private void MainForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Releases the previous key buttons, then builds five black keys in the control strip and
        /// eight white keys right-aligned on the screen, each bound to a sample from the curPos
        /// row.
        /// </summary>
        public void draw_keybutton()
        {
            int lp;
            for (lp = 0; lp < wBtnKey.Length; lp++)
            {
                if (wBtnKey[lp] != null)
                {
                    wBtnKey[lp].AttachRelease(this);
                }
            }

            int llp;
            for (llp = 0; llp < bBtnKey.Length; llp++)
            {
                if (bBtnKey[llp] != null)
                {
                    bBtnKey[llp].AttachRelease(this);
                }
            }

            int bb=0;
            // Sample indices are read in reverse, so bb = 0, the top button at
            // bBtnKeyYpos[curPos][0], gets the highest note. At curPos 2, bb 0 plays 23 and bb 4
            // plays 14.
            for (bb = 0; bb < bBtnKey.Length; bb++)
            {
                bBtnKey[bb] = new ImageButton2(this,
                                                new Point(
                                                    (int)env_TopBar,
                                                    bBtnKeyYpos[curPos][bb]),
                                                bBtnWavArray[curPos][bBtnKey.Length - (int)bb - 1].ToString(),
                                                bb,
                                                speaker);
                bBtnKey[bb].Image = blackNormal;
                bBtnKey[bb].ImageDown = blackPressed;
                // The button receives a sample from the shared sound array; the same index is also
                // passed as text in the constructor.
                bBtnKey[bb].Sound = sound[bBtnWavArray[curPos][bBtnKey.Length - (int)bb - 1]];
                bBtnKey[bb].Cfg_vibrate = cfg_vibrate;
                bBtnKey[bb].Cfg_soundthread = cfg_soundthread;
                bBtnKey[bb].Cfg_keymode = cfg_keymode;
                
                bBtnKey[bb].Paint(gxBuffer);
            }

            // White keys are stacked downward from y = 0, one bitmap height apart, and are also
            // reversed. At curPos 2, lp2 0 plays 25 and lp2 7 plays 13.
            int sp = (int)whiteNormal.Height;
            int beginYPos = 0;
            for (int lp2 = 0; lp2 < wBtnKey.Length; lp2++)
            {

                wBtnKey[lp2] = new ImageButton2(this, 
                                                new Point(
                                                    (int)env_sWidth - (int)whiteNormal.Size.Width, 
                                                    beginYPos), 
                                                wBtnWavArray[curPos][wBtnKey.Length - (int)lp2 - 1].ToString(),
                                                (int)lp2,
                                                speaker);
                wBtnKey[lp2].Image = whiteNormal;
                wBtnKey[lp2].ImageDown = whitePressed;
                wBtnKey[lp2].Sound = sound[wBtnWavArray[curPos][wBtnKey.Length - (int)lp2 - 1]];
                wBtnKey[lp2].Cfg_vibrate = cfg_vibrate;
                wBtnKey[lp2].Cfg_soundthread = cfg_soundthread;
                wBtnKey[lp2].Cfg_keymode = cfg_keymode;

                wBtnKey[lp2].Paint(gxBuffer);
                beginYPos = beginYPos + sp;
            }
        }

        private void keyPiano_Click(object sender, System.EventArgs e)
        {
            ShowMemory();
        }

        /// <summary>
        /// Blends the whole image onto gx at (x, y) with a single constant alpha. An AlphaFormat of
        /// 0 means per-pixel alpha is ignored, so transp 255 is opaque and 128 is roughly half.
        /// </summary>
        public void DrawAlpha(System.Drawing.Graphics gx, System.Drawing.Bitmap image, byte transp, int x, int y)
        {
            using (Graphics g2 = System.Drawing.Graphics.FromImage(image))
            {
                IntPtr hdcDest = gx.GetHdc();
                IntPtr hdcSrc = g2.GetHdc();

                BlendFunction blendFunction = new BlendFunction();
                blendFunction.BlendOp = 0;
                blendFunction.BlendFlags = 0;
                blendFunction.SourceConstantAlpha = (byte)transp;
                blendFunction.AlphaFormat = 0;

                PlatformAPIs.AlphaBlend(
                    hdcDest,
                    x,
                    y,
                    image.Width,
                    image.Height,
                    hdcSrc,
                    0,
                    0,
                    image.Width,
                    image.Height,
                    blendFunction);

                // Both device contexts are released before the using block disposes g2.
                gx.ReleaseHdc(hdcDest);
                g2.ReleaseHdc(hdcSrc);
            }
        }
        
        /// <summary>
        /// Saves the current orientation, forces Angle0 and measures the screen. It disables
        /// device-specific features on other hosts and picks the resolution type, strip width and
        /// black-key coordinates, exiting on an unknown size.
        /// </summary>
        private void DeviceSetupProcess()
        {
            originalOrientation = (int)Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation;

            // The form is rotated before Size is read, so the measured width and height belong to
            // Angle0.
            setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0);

            this.env_sHeight = this.Size.Height;
            this.env_sWidth = this.Size.Width;
            env_deviceName = System.Net.Dns.GetHostName();

            // Hosts other than the two listed have motion, LED and vibration forced off, whatever
            // config.xml says.
            if (env_deviceName != "SCH-M490" && env_deviceName != "SCH-M495" )
            {
                cfg_motion = "0";
                cfg_led = "0";
                cfg_vibrate = "0";
            }
            
            // Each resolution is accepted in either orientation, for example 480x800 or 800x480.
            if (env_sWidth == 480 && env_sHeight == 800 || env_sWidth == 800 && env_sHeight == 480)
            {
                env_resType = "WVGA";
                env_TopBar = 114;

                // The flag toggles between 1 and -2 through ~ (~1 = -2, ~-2 = 1). Even rows get
                // the first list and odd rows the second, matching the C and F backgrounds of even
                // and odd curPos.
                int lpp = 1;
                for (int jj = 0; jj < bBtnKeyYpos.Length; jj++)
                {
                    if (lpp == 1)
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 148, 256, 366, 551, 669 };
                    }
                    else
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 151, 268, 451, 559, 668 };
                    }
                    lpp = ~lpp;
                }
            }
            else if (env_sWidth == 480 && env_sHeight == 640 || env_sWidth == 640 && env_sHeight == 480)
            {
                env_resType = "VGA";
                env_TopBar = 114;

                int lpvga = 1;
                for (int jj = 0; jj < bBtnKeyYpos.Length; jj++)
                {
                    if (lpvga == 1)
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 118, 205, 293, 441, 535 };
                    }
                    else
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 121, 214, 361, 447, 534 };
                    }
                    lpvga = ~lpvga;
                }
            }
            else if (env_sWidth == 240 && env_sHeight == 400 || env_sWidth == 400 && env_sHeight == 240)
            {
                env_resType = "WQVGA";
                env_TopBar = 57;

                int lpx = 1;
                for (int jj = 0; jj < bBtnKeyYpos.Length; jj++)
                {
                    if (lpx == 1)
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 74, 128, 183, 276, 335 };
                    }
                    else
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 76, 134, 226, 280, 334 };
                    }
                    lpx = ~lpx;
                }
            }
            else if (env_sWidth == 240 && env_sHeight == 320 || env_sWidth == 320 && env_sHeight == 240)
            {
                env_resType = "QVGA";
                env_TopBar = 57;
                int lp = 1;
                for (int jj = 0; jj < bBtnKeyYpos.Length; jj++)
                {
                    if (lp == 1)
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 59, 102, 146, 220, 268 };
                    }
                    else
                    {
                        bBtnKeyYpos[jj] =
                            new int[5] { 60, 107, 180, 224, 267 };
                    }
                    lp = ~lp;
                }
            }
            else
            {
                // An unknown size shows a message that includes height and width, then exits the
                // application.
                string msg = "지원하지 않는 해상도 이거나 세로모드로 변경해 주시기 바랍니다.";
                MessageBox.Show(msg, "해상도 이상(" + env_sHeight.ToString() + "x" + env_sWidth.ToString() + ")");
                Application.Exit();
            }
        }

        /// <summary>
        /// Reads the memory division and the physical memory status, then formats total and
        /// available physical memory in kilobytes into mem.
        /// </summary>
        public void ShowMemory()
        {
            // Get ram and page size used for storage/ram
            uint ramStorage = 0;
            uint ramUsr = 0;
            uint pageSize = 0;
            GetSystemMemoryDivision(ref ramStorage, ref ramUsr, ref pageSize);

            // Get physical memory used
            MEMORYSTATUS ms = new MEMORYSTATUS();
            GlobalMemoryStatus(ref ms);

            //Create string to hold all data
            StringBuilder mem = new StringBuilder();
            mem.Append("Total: " + (ms.dwTotalPhys / 1024).ToString() + "/");
            mem.Append("Avail: " + (ms.dwAvailPhys / 1024).ToString());
        }

        [DllImport("CoreDll.dll")]
        public static extern void GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer);

        [DllImport("CoreDll.dll")]
        public static extern int GetSystemMemoryDivision(
            ref uint lpdwStorePages,
            ref uint lpdwRamPages,
            ref uint lpdwPageSize);

        /// <summary>
        /// Converts available physical memory to whole megabytes with truncation. For example, 9.9
        /// MB becomes 9, which is below 10, so a message is shown and the application exits.
        /// </summary>
        public void checkFreeMemory()
        {
            // Get ram and page size used for storage/ram
            uint ramStorage = 0;
            uint ramUsr = 0;
            uint pageSize = 0;
            GetSystemMemoryDivision(ref ramStorage, ref ramUsr, ref pageSize);

            // Get physical memory used
            MEMORYSTATUS ms = new MEMORYSTATUS();
            GlobalMemoryStatus(ref ms);

            int vmem = (int)(ms.dwAvailPhys / 1024 / 1024);

            if (vmem < env_multic_bounce)
            {
                MessageBox.Show("10M 이상의 메모리에서 실행을 권장합니다. 메모리 확보 후 다시 실행해주세요", "메모리 부족");
                Application.Exit();
            }
        }

        /// <summary>
        /// Turns the LEDs off and stops rotation sensing before closing, disposing and exiting.
        /// </summary>
        private void exitBtn_Click(object sender, System.EventArgs e)
        {
            if (cfg_led == "1")
            {
                ls = new ledStatus();
                for (UInt32 lp = 0; lp < 4; lp++)
                {
                    ls.SetLedStatus(lp, 0);
                }
            }

            if (cfg_motion == "1")
            {
                ms.ACCOffRot();
            }

            this.Close();
            this.Dispose();
            Application.Exit();
        }

        /// <summary>
        /// Sets the system-wide screen orientation, not just this form's.
        /// </summary>
        private void setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation so)
        {
            Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = so;
        }

        /// <summary>
        /// Restores the startup orientation if it matches one of the four angles, then turns LEDs
        /// 0–3 off.
        /// </summary>
        private void MainForm_Closed(object sender, System.EventArgs e)
        {
            if (originalOrientation == (int)Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0)
            {
                setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0);
            }

            if (originalOrientation == (int)Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90)
            {
                setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90);
            }

            if (originalOrientation == (int)Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180)
            {
                setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180);
            }

            if (originalOrientation == (int)Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270)
            {
                setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270);
            }

            if (cfg_led == "1")
            {
                ls = new ledStatus();
                for (UInt32 lp = 0; lp < 4; lp++)
                {
                    ls.SetLedStatus(lp, 0);
                }
            }
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base form
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "MainForm";
            this.Text = "omniano";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            this.Closed += new System.EventHandler(this.MainForm_Closed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
