/*
 * Builds a vertical on-screen keyboard that plays flute samples, with white and black keys stacked
 * down the right side of the screen and a column of seven octave buttons. The owner calls the
 * constructor to store the form, drawing buffer and settings. setupSound opens the speaker, loads
 * 88 samples and starts a 200 ms microphone timer. initialize_piano loads the skin bitmaps.
 * draw_background, draw_keybutton, draw_controls and draw_keycodename all paint into the shared
 * gxBuffer, and draw_controls must come before draw_keycodename. curPos and pianoRowMode decide
 * which rows of the note tables the keys get; timerCheckButton changes them from button presses
 * and invalidates the owner to request a repaint.
 */
namespace omniano
{
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Microsoft.WindowsCE.Forms;
    using hssNET;
    public class InsFlute : IDisposable
    {
        // * flag to detect redundant calls
        private bool _alreadyDisposed = false;

        /// <summary>
        /// Letter part of the octave label printed by draw_keycodename; it stays empty until
        /// draw_background sets it to "C".
        /// </summary>
        string pianocode="";
        // 건반 출현할 곳
        public int[][] bBtnKeyYpos = new int[8][];

        Form           owner;
        Graphics       gxBuffer;              // 화면 버퍼
        Bitmap         offBitmap;             // 화면 버퍼 이미지
        Bitmap         topBoard;                                                    // for piano;
        
        // 건반 지원을 위한 멤버
        public Bitmap whiteNormal;
        public Bitmap whitePressed;
        /// <summary>
        /// Filler drawn behind each white key column; its scaled width also sets how far left the
        /// second column starts.
        /// </summary>
        public Bitmap whiteDumm;
        public Bitmap blackNormal;
        public Bitmap blackPressed;
        Speaker                speaker;
        /// <summary>
        /// Indexed by note number as used in the key tables, 1 to 88; setupSound never fills slot
        /// 0, and it keeps slots that are already loaded across calls.
        /// </summary>
        Sound[]                sound = new Sound[89];
        /// <summary>
        /// The first column has 6 black and 8 white keys; the arrays ending in 2 form the second
        /// column and are only built in two-column mode. Each pair must keep equal lengths, because
        /// resetAllObject and Dispose walk both arrays with one index.
        /// </summary>
        InsControlFlute[]      bBtnKey = new InsControlFlute[6];
        InsControlFlute[]      wBtnKey = new InsControlFlute[8];
        InsControlFlute[]      bBtnKey2 = new InsControlFlute[6];
        InsControlFlute[]      wBtnKey2 = new InsControlFlute[8];
        /// <summary>
        /// Compared against Constomniano.PIANO_2ROW to choose between one and two key columns; only
        /// row_one_mode and row_two_mode set it.
        /// </summary>
        int pianoRowMode;

        public InsControlFlute infoBtn;
        public InsControlFlute exitBtn;

        InsControlFlute        arrowLeftBtn;
        InsControlFlute        arrowRightBtn;
        InsControlFlute        arrowLeftBtn2;
        InsControlFlute        arrowRightBtn2;
        
        /*   Octave Navigation
         */
        Bitmap                 naviBtn;         // 8음계 버튼 배경
        Bitmap                 naviBar;         // 8음계 네비게이션 바경
        Bitmap                 naviBtnRImg;     // 네비게이션 사각형 
        /// <summary>
        /// One octave button per row of the note tables; pressing button i makes i the new curPos.
        /// </summary>
        InsControlFlute[]      naviBtnR = new InsControlFlute[7];

        Bitmap                 chordBar;        // 화음 배경

        // 현재 위치
        int curPos = 3;
              
        /// <summary>
        /// Created only when cfg_led is "1"; draw_background and exitBtn_Click use it to switch
        /// LEDs 0 to 3 off.
        /// </summary>
        ledStatus ls;
        Assembly asm;
        /// <summary>
        /// Created in setupSound; every MicInTimer tick calls its MicInProc.
        /// </summary>
        MicIN mn;

        System.Windows.Forms.Timer MicInTimer;
        /// <summary>
        /// Disposing the earlier timer first means repeated setupSound calls leave only one timer
        /// ticking. The Windows Forms timer raises Tick on the UI thread.
        /// </summary>
        private void MicInTimer_start()
        {
            //timer setting
            if (MicInTimer != null) MicInTimer.Dispose();
            MicInTimer = new System.Windows.Forms.Timer();

            MicInTimer.Interval = 200;
            MicInTimer.Tick += new EventHandler(MicIn_TICK);

            MicInTimer.Enabled = true;            
        }
        private void MicIn_TICK(object sender, EventArgs e)
        {
            // Each tick runs MicInProc on a new thread, so the UI thread does not wait for it.
            // Nothing here tracks or joins these threads.
            Thread t = new Thread(new ThreadStart(startMicThread));
            t.Start();
        }
        private void startMicThread()
        {
            mn.MicInProc();
        }
        ENV_SET evSet;
        UserConfig uCfg;

        /// <summary>
        /// Only stores references; no sound or bitmap exists until setupSound and initialize_piano
        /// run. Dispose does not dispose owner, gxBuffer or offBitmap, so the caller keeps them.
        /// </summary>
        public InsFlute(Form owner, Graphics in_gxbuffer, Bitmap in_offBitmap,ENV_SET evSet, UserConfig uCfg)
        {
            gxBuffer = in_gxbuffer;
            offBitmap = in_offBitmap;
            this.owner = owner;
            this.evSet = evSet;
            this.uCfg = uCfg;

        }
        public void setupSound()
        {
            // sound setup
            if (speaker != null) speaker.close();
            speaker = new Speaker();
            speaker.open(44100, 16, false, 16, 16);
            string spath = "";
            // The file is named after the note number; for example, note 40 loads cfg_source +
            // "\flute\40.hsv". Slots that are already filled are not reloaded, which is why
            // resetAllObject empties them.
            for (int i = 1; i <= 88; i++)
            {
                if (sound[i] == null)
                {
                    sound[i] = new Sound();
                    spath = uCfg.cfg_source + "\\flute\\" + i + ".hsv";
                    sound[i].load(spath);
                }
            }
            // mn has to exist before the timer starts, because every tick calls into it.
            mn = new MicIN(evSet);
            MicInTimer_start();
        }
        // 검은 건반 y 위치조정 함수
        private void setBlackYPos()
        {
            // All eight rows get the same six y positions for the active resolution, so black keys
            // sit at the same heights on every octave page. If the resolution type is none of
            // these four, the rows stay null.
            if (evSet.env_resType == "WVGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                {
                    // The first y is negative, so the top black key starts above the screen edge.
                    bBtnKeyYpos[i] = new int[] { -25, 148, 256, 366, 551, 669 };
                }
            }
            else if (evSet.env_resType == "VGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                {
                    bBtnKeyYpos[i] = new int[] { -20, 118, 205, 293, 441, 535 };
                }

            }
            else if (evSet.env_resType == "WQVGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                {
                    bBtnKeyYpos[i] = new int[] { -17, 74, 128, 183, 276, 335 };
                }
            }
            else if (evSet.env_resType == "QVGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                {
                    bBtnKeyYpos[i] = new int[] { -10, 59, 102, 146, 220, 268 };
                }
            }
        }

        public void initialize_piano()
        {
            asm = Assembly.GetExecutingAssembly();

            // Resources are read by manifest name, "omniano.SKIN." plus the skin plus ".piano."
            // plus the file name. This must run before any draw_ method, since those read these
            // bitmaps.
            string skinFolder = "omniano.SKIN." + uCfg.cfg_skin + ".piano.";

            topBoard = new Bitmap(asm.GetManifestResourceStream(skinFolder + "top_board.png"));
            whiteNormal = new Bitmap(asm.GetManifestResourceStream(skinFolder + "white_key.png"));
            whitePressed = new Bitmap(asm.GetManifestResourceStream(skinFolder + "white_key_pressed.png"));
            whiteDumm = new Bitmap(asm.GetManifestResourceStream(skinFolder + "white_key_dumm.png"));
            blackNormal = new Bitmap(asm.GetManifestResourceStream(skinFolder + "black_key.png"));
            blackPressed = new Bitmap(asm.GetManifestResourceStream(skinFolder + "black_key_pressed.png"));
            naviBar = new Bitmap(asm.GetManifestResourceStream(skinFolder + "navigate_bar.png"));
            naviBtn = new Bitmap(asm.GetManifestResourceStream(skinFolder + "navigate_button.png"));
            naviBtnRImg = new Bitmap(asm.GetManifestResourceStream(skinFolder + "navigate_rectangle.png"));

            naviBtnRImg = new Bitmap(asm.GetManifestResourceStream(skinFolder + "navigate_rectangle.png"));

            chordBar = new Bitmap(asm.GetManifestResourceStream(skinFolder + "chord_bar.png"));
        }
        public void draw_keybutton()
        {
            // All white keys share this height; key i is placed at y = i * heightPiano, so key 0
            // is at the top.
            int heightPiano = evSet.rHeight(whiteNormal);
            // wIdx is the note number of the key being built. The tables below give, for each
            // octave page, 8 white and 6 black note numbers, and neighbouring pages share one
            // white note (page 0 ends at 16, page 1 starts at 16). The 0 in the last black row
            // points to sound slot 0, which setupSound never loads.
            int wIdx = 0;

            /*
                       KEY SETTING
           */

            // 흰 건반 음 번호
            int[][] pianoStartButtNote = {
                new int[] {  4,  6,  8,  9, 11, 13, 15, 16 },   // 2번 페이지
                new int[] { 16, 18, 20, 21, 23, 25, 27, 28 },   // 3번 페이지
                new int[] { 28, 30, 32, 33, 35, 37, 39, 40 },   // 4번 페이지
                new int[] { 40, 42, 44, 45, 47, 49, 51, 52 },   // 5번 페이지
                new int[] { 52, 54, 56, 57, 59, 61, 63, 64 },   // 6번 페이지
                new int[] { 64, 66, 68, 69, 71, 73, 75, 76 },   // 7번 페이지
                new int[] { 76, 78, 80, 81, 83, 85, 87, 88 }    // 8번 페이지
            };

            // 흑건 음 번호
            int[][] pianoStartButtNote2 = {
                new int[] {  5,  7,   10, 12, 14, 17 }, // 2번 페이지
                new int[] { 17,  19,  22, 24, 26, 29 }, // 3번 페이지
                new int[] { 29,  31,  34, 36, 38, 41 }, // 4번 페이지
                new int[] { 41,  43,  46, 48, 50, 53 }, // 5번 페이지
                new int[] { 53,  55,  58, 60, 62, 65 }, // 6번 페이지
                new int[] { 65,  67,  70, 72, 74, 77 }, // 7번 페이지
                new int[] { 77,  79,  82, 84, 86, 0 }   // 8번 페이지
            };
            setBlackYPos();

            // Buttons from the previous draw are released from the owner before the arrays are
            // refilled. In one-column mode the second-column buttons are released but stay in
            // their arrays.
            for (int i = 0; i < wBtnKey.Length; i++)
            {
                if (wBtnKey[i] != null)
                {
                    wBtnKey[i].AttachRelease(owner);
                }
            }
            for (int i = 0; i < bBtnKey.Length; i++)
            {

                if (bBtnKey[i] != null)
                {
                    bBtnKey[i].AttachRelease(owner);
                }
            }
            for (int i = 0; i < wBtnKey2.Length; i++)
            {
                if (wBtnKey2[i] != null)
                {
                    wBtnKey2[i].AttachRelease(owner);
                }
            }
            for (int i = 0; i < bBtnKey2.Length; i++)
            {

                if (bBtnKey2[i] != null)
                {
                    bBtnKey2[i].AttachRelease(owner);
                }
            }

            double DUMM_CORE = 0;
            // DUMM_CORE halves every key's width in two-column mode. With a screen width of 480
            // and a scaled white key width of 200, the first column starts at x 380 instead of
            // 280.
            if (pianoRowMode == Constomniano.PIANO_2ROW)
            {
                DUMM_CORE = 0.5;
            }
            else
            {
                DUMM_CORE = 1;
            }
            // 흰 건반
            for (int i = 0; i < wBtnKey.Length; i++)
            {
                // Table columns are read right to left, so the top key gets the highest note: at
                // curPos 3, wBtnKey[0] plays note 52 and wBtnKey[7] plays note 40.
                wIdx = pianoStartButtNote[curPos][wBtnKey.Length - i - 1];

                /*
                해상도 때문에 더미라도 붙임
                */
                gxBuffer.DrawImage(whiteDumm,
                    new Rectangle(evSet.env_sWidth - (int)(evSet.rWidth(whiteDumm) * DUMM_CORE), i * heightPiano, (int)(evSet.rWidth(whiteDumm) * DUMM_CORE), evSet.rHeight(whiteDumm)),
                    new Rectangle(0, 0, whiteDumm.Size.Width, whiteDumm.Size.Height),
                    GraphicsUnit.Pixel);

                // The key uses the same right-aligned x as its filler, and the note number serves
                // as both the button text and its note.
                wBtnKey[i] = new InsControlFlute(
                    owner,
                    new System.Drawing.Point(evSet.env_sWidth - (int)(evSet.rWidth(whiteNormal) * DUMM_CORE),
                    i * heightPiano),
                    wIdx.ToString(),
                    wIdx,
                    speaker,
                    uCfg,
                    evSet);
                // The control gets the column's horizontal scale, which is half the screen rate in
                // two-column mode; the vertical scale is unchanged.
                wBtnKey[i].Env_resRateX = evSet.env_resRateX * DUMM_CORE;
                wBtnKey[i].Env_resRateY = evSet.env_resRateY;
                wBtnKey[i].Image = whiteNormal;
                wBtnKey[i].ImageDown = whitePressed;
                wBtnKey[i].Sound = sound[wIdx];
                wBtnKey[i].Paint(gxBuffer);
            }
            if (pianoRowMode == Constomniano.PIANO_2ROW)
            {
                for (int i = 0; i < wBtnKey.Length; i++)
                {
                    // The second column reads the next page up, so curPos can be at most 5 here;
                    // row_two_mode and naviBtnR_Click keep it in that range.
                    wIdx = pianoStartButtNote[curPos + 1][wBtnKey.Length - i - 1];
                    /*
                     해상도 때문에 더미라도 붙임
                    */
                    gxBuffer.DrawImage(whiteDumm,
                        new Rectangle(evSet.env_sWidth - (int)((evSet.rWidth(whiteDumm) * DUMM_CORE)) * 2, i * heightPiano, (int)(evSet.rWidth(whiteDumm) * DUMM_CORE), evSet.rHeight(whiteDumm)),
                        new Rectangle(0, 0, whiteDumm.Size.Width, whiteDumm.Size.Height),
                        GraphicsUnit.Pixel);

                    // This column sits one half-width further left. When the filler and the key
                    // are both 200 wide on a 480 screen, x = 480 - 100 - 100 = 280, so both
                    // columns together span the width of one full-width column.
                    wBtnKey2[i] = new InsControlFlute(
                        owner,
                        new System.Drawing.Point(evSet.env_sWidth - (int)((evSet.rWidth(whiteNormal) * DUMM_CORE)) - (int)(evSet.rWidth(whiteDumm) * DUMM_CORE),
                        i * heightPiano),
                        wIdx.ToString(),
                        wIdx,
                        speaker,
                        uCfg,
                        evSet);
                    wBtnKey2[i].Env_resRateX = evSet.env_resRateX * DUMM_CORE;
                    wBtnKey2[i].Env_resRateY = evSet.env_resRateY;
                    wBtnKey2[i].Image = whiteNormal;
                    wBtnKey2[i].ImageDown = whitePressed;
                    wBtnKey2[i].Sound = sound[wIdx];
                    wBtnKey2[i].Paint(gxBuffer);
                }
            }
            // 검은 색 건반
            for (int i = 0; i < bBtnKey.Length; i++)
            {
                // Black keys use the same reversal on the 6-entry rows: at curPos 3, bBtnKey[0]
                // plays note 53 and bBtnKey[5] plays note 41.
                wIdx = pianoStartButtNote2[curPos][bBtnKey.Length - i - 1];

                // In two-column mode the first column's black keys start halfway between
                // env_TopBar and the right edge: with a width of 480 and a TopBar of 60, x = 480 -
                // 210 = 270. In one-column mode they start at env_TopBar.
                if (pianoRowMode == Constomniano.PIANO_2ROW)
                {
                    bBtnKey[i] = new InsControlFlute(
                        owner,
                        new System.Drawing.Point((evSet.env_sWidth - (evSet.env_sWidth - evSet.env_TopBar) / 2), bBtnKeyYpos[curPos][i]),
                        wIdx.ToString(),
                        wIdx,
                        speaker,
                        uCfg,
                        evSet);
                }
                else
                {
                    bBtnKey[i] = new InsControlFlute(
                        owner,
                        new System.Drawing.Point(evSet.env_TopBar, bBtnKeyYpos[curPos][i]),
                        wIdx.ToString(),
                        wIdx,
                        speaker,
                        uCfg,
                        evSet);
                }
                bBtnKey[i].Env_resRateX = evSet.env_resRateX * DUMM_CORE;
                bBtnKey[i].Env_resRateY = evSet.env_resRateY;
                bBtnKey[i].Image = blackNormal;
                bBtnKey[i].ImageDown = blackPressed;
                bBtnKey[i].Sound = sound[wIdx];
                bBtnKey[i].Paint(gxBuffer);
            }
            if (pianoRowMode == Constomniano.PIANO_2ROW)
            {
                for (int i = 0; i < bBtnKey.Length; i++)
                {
                    // Second-column black keys take their notes from the next page up but their
                    // heights from bBtnKeyYpos[curPos]. That row matches every other row, because
                    // setBlackYPos fills all rows alike.
                    wIdx = pianoStartButtNote2[curPos + 1][bBtnKey.Length - i - 1];
                    // They start at env_TopBar, the same x the first column's black keys use in
                    // one-column mode.
                    bBtnKey2[i] = new InsControlFlute(
                        owner,
                        new System.Drawing.Point(evSet.env_TopBar, bBtnKeyYpos[curPos][i]),
                        wIdx.ToString(),
                        wIdx,
                        speaker,
                        uCfg,
                        evSet);
                    bBtnKey2[i].Env_resRateX = evSet.env_resRateX * DUMM_CORE;
                    bBtnKey2[i].Env_resRateY = evSet.env_resRateY;
                    bBtnKey2[i].Image = blackNormal;
                    bBtnKey2[i].ImageDown = blackPressed;
                    bBtnKey2[i].Sound = sound[wIdx];
                    bBtnKey2[i].Paint(gxBuffer);
                }
            }
        }
        // 문자열 회전함수
        private Font CreateRotatedFont(string fontname, int angleInDegrees,float fontSize)
        {
            LogFont logFont = new LogFont();

            Graphics grfx = owner.CreateGraphics();
            int dpi = 96;
            // The height scales with the device's vertical DPI relative to 96: a size of -8 at 192
            // dpi gives -16.
            logFont.Height = (int)(fontSize * grfx.DpiY / dpi);
            // Escapement and Orientation are given in tenths of a degree, so 90 becomes 900.
            logFont.Escapement = angleInDegrees * 10;
            logFont.Orientation = logFont.Escapement;
            logFont.FaceName = fontname;
            logFont.Weight = LogFontWeight.Bold;
            logFont.CharSet = LogFontCharSet.Default;
            logFont.OutPrecision = 0;
            logFont.ClipPrecision = 0;
            logFont.Quality = LogFontQuality.ClearType;
            logFont.PitchAndFamily = 0;

            grfx.Dispose();

            // The returned Font takes only the face name, the absolute height in pixels and the
            // bold weight from logFont.
            return new Font(logFont.FaceName, Math.Abs(logFont.Height), logFont.Weight == LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }
        public void draw_background()
        {
            uint LED_IDX2C = 99;
            if (uCfg.cfg_led == "1")
            {
                // When LEDs are enabled, each call creates a new ledStatus.
                ls = new ledStatus();                
            }

            // 건반악기 상단 게시판
            gxBuffer.DrawImage(topBoard,
                new Rectangle(0, 0, (int)Math.Round(((topBoard.Size.Width) * evSet.env_resRateX), 0), (int)Math.Round(((topBoard.Size.Height) * evSet.env_resRateY), 0)),
                new Rectangle(0, 0, topBoard.Size.Width, topBoard.Size.Height),
                GraphicsUnit.Pixel);
            // draw_keycodename prints this letter followed by the page number, so this call has to
            // run before that one.
            pianocode = "C";
            LED_IDX2C = 99;
            if (uCfg.cfg_led == "1")
            {
                // Switches LEDs 0 to 3 off.
                for (uint i = 0; i < 4; i++)
                {
                    ls.SetLedStatus(i, 0);
                }

                if (LED_IDX2C < 99)
                {
                    ls.SetLedStatus(LED_IDX2C, 1);
                }
            }
        
        }
        public void draw_keycodename()
        {
            // Pages are shown counting from 1: curPos 3 gives the label "C4".
            int curNum = curPos+1;
            Font f_cname;
            SolidBrush bName = new SolidBrush(Color.Black);

            if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
            {
                f_cname = new System.Drawing.Font("삼성 고딕체", 20, System.Drawing.FontStyle.Bold);
            }
            else
            {
                f_cname = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold);
            }

            // The label is drawn moveY pixels above the bottom edge: 50 on WVGA and VGA, 25 on
            // other resolutions.
            int moveY = 25;
            if (evSet.env_resType == "WVGA" || evSet.env_resType == "VGA")
            {
                moveY = 50;
            }
            gxBuffer.DrawString(pianocode+curNum.ToString(), f_cname, bName, evSet.env_TopBar * 2, evSet.env_sHeight - moveY);

            Font f_octNum;
            if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
            {
                // Asking for size -8 gives an 8 px font at 96 dpi through CreateRotatedFont.
                f_octNum = CreateRotatedFont("삼성 고딕체", 90, -8);
            }
            else
            {
                f_octNum = CreateRotatedFont("Arial", 90, -8);
            }
            // This reads the naviBtnR client areas, so draw_controls must have run first. The 7
            // buttons are labelled "C1" to "C7", each drawn from its left edge 4 px above its
            // bottom.
            for (int i = 0; i < naviBtnR.Length; i++)
            {
                string strNum = "C" + (i + 1).ToString();
                gxBuffer.DrawString(strNum, f_octNum, bName, naviBtnR[i].getClientArea.X, (naviBtnR[i].getClientArea.Y + naviBtnR[i].getClientArea.Height) - 4,
                        new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
            }


            f_cname.Dispose();
            bName.Dispose();
            f_octNum.Dispose();

        }
        public void draw_controls()
        {
            ImageAttributes iaPopup = new ImageAttributes();
            // Magenta pixels in the navigator images are left undrawn by this color key.
            iaPopup.SetColorKey(Color.Magenta, Color.Magenta);

            /*
             * 첫번째 옥타브 버튼부터
             */
            //옥타브 버튼 생성(드로잉에서 숫자가 들어간다)
            Rectangle naviClientArea = new Rectangle(60, owner.Size.Height - naviBar.Size.Height - 4, naviBar.Size.Width, naviBar.Size.Height);
            // The bar is drawn at its unscaled size at x 60, 4 px above the bottom of the owner.
            gxBuffer.DrawImage(naviBar, naviClientArea, 0, 0, naviBar.Size.Width, naviBar.Size.Height, GraphicsUnit.Pixel, iaPopup);

            int heightAdd = 68;
            for (int i = 0; i < naviBtnR.Length; i++)
            {
                // Buttons stack upward from the bar's bottom in unscaled 68 px steps: with a bar
                // bottom of 700, button 0 is at 632 and button 6 at 224. Note number 999 is only a
                // placeholder for buttons that play nothing. The old button is released first.
                if (naviBtnR[i] != null) naviBtnR[i].AttachRelease(owner);
                naviBtnR[i] = new InsControlFlute(owner, new System.Drawing.Point(60, naviClientArea.Y + naviClientArea.Height - ((i + 1) * heightAdd))
                                            , "", 999, speaker, uCfg, evSet);
                naviBtnR[i].Env_resRateX = evSet.env_resRateX;
                naviBtnR[i].Env_resRateY = evSet.env_resRateY;
                naviBtnR[i].Image = naviBtnRImg;
                naviBtnR[i].ImageDown = naviBtnRImg;
                naviBtnR[i].Paint(gxBuffer);
            }

            //네비게이터 소환
            Rectangle cn = naviBtnR[curPos].getClientArea;
            // The highlight image is drawn over the button of the current page.
            Rectangle borderPopUp = new Rectangle(cn.X, naviBtnR[curPos].getClientArea.Y, naviBtnR[curPos].getClientArea.Width, naviBtnR[curPos].getClientArea.Height);
            gxBuffer.DrawImage(naviBtn, borderPopUp, 0, 0, naviBtn.Size.Width, naviBtn.Size.Height, GraphicsUnit.Pixel, iaPopup);

        }
        /// <summary>
        /// Polls the one-shot press flags that the buttons set and clears each flag before acting,
        /// so one press runs its handler once. The right-arrow buttons switch between one and two
        /// columns rather than changing the page. The exit button is checked last, after any other
        /// pending press has been handled.
        /// </summary>
        public void timerCheckButton(object sender, EventArgs e)
        {
            // 도움 클릭시
            if (infoBtn != null && infoBtn.IsPressedOneTime)
            {
                infoBtn.IsPressedOneTime = false;
                infoBtn_Click(sender, e);
            }
            for (int i = 0; i < naviBtnR.Length; i++)
            {
                if (naviBtnR[i] != null && naviBtnR[i].IsPressedOneTime)
                {
                    naviBtnR[i].IsPressedOneTime = false;
                    // The button's index i becomes the new curPos.
                    naviBtnR_Click(sender, e, i, naviBtnR[i]);
                }
            }
            if (arrowRightBtn != null && arrowRightBtn.IsPressedOneTime)
            {
                arrowRightBtn.IsPressedOneTime = false;
                row_one_mode();
            }
            if (arrowRightBtn2 != null && arrowRightBtn2.IsPressedOneTime)
            {
                arrowRightBtn2.IsPressedOneTime = false;
                row_two_mode();
            }

            if (exitBtn != null && exitBtn.IsPressedOneTime)
            {
                exitBtn.IsPressedOneTime = false;
                exitBtn_Click(sender, e);
            }
        }
        // 2단 모드 시작
        private void row_two_mode()
        {
            pianoRowMode = Constomniano.PIANO_2ROW;
            // The second column reads row curPos + 1, so the top position 6 moves down to 5.
            if (curPos == 6) curPos = 5;
            owner.Invalidate();
        }
        /*  1단 모드 시작
         */
        private void row_one_mode()
        {
            // One-column mode can show every page, so curPos is left as it is.
            pianoRowMode = Constomniano.PIANO_1ROW;
            owner.Invalidate();
        }
        /*   도움 버튼 클릭 핸들러
         */
        private void infoBtn_Click(object sender, EventArgs e)
        {
        }
        /* [◀]버튼 클릭시
         */
        private void arrowLeftBtn_Click(object sender, EventArgs e)
        {
            // Stops at page 0.
            if (curPos > 0)
            {
                curPos--;
            }
            
            owner.Invalidate();

        }
        /*  [  ] 버튼 클릭시( 해당 옥타브값이 들어간다)
         */
        private void naviBtnR_Click(object sender, EventArgs e, int sCurPos, InsControlFlute naviBtnR)
        {
            // The highlight is drawn into the buffer at once; the other layers follow on the
            // owner's repaint. In two-column mode the top position 6 has no row above it for the
            // second column and is refused.
            if (pianoRowMode == Constomniano.PIANO_2ROW && sCurPos == 6) return;
            curPos = sCurPos;

            ImageAttributes iaPopup = new ImageAttributes();
            iaPopup.SetColorKey(Color.Magenta, Color.Magenta);
            Rectangle borderPopUp;
            {
                Rectangle ct = naviBtnR.getClientArea;
                borderPopUp = new Rectangle(ct.X, naviBtnR.getClientArea.Y, naviBtnR.getClientArea.Width, naviBtnR.getClientArea.Height);
            }
            gxBuffer.DrawImage(naviBtn, borderPopUp, 0, 0, naviBtn.Size.Width, naviBtn.Size.Height, GraphicsUnit.Pixel, iaPopup);
           
            owner.Invalidate();

        }
        /*  [◀]버튼 클릭 (2칸)
         */
        private void arrowLeftBtn2_Click(object sender, EventArgs e)
        {
            // Moves down two pages only from page 2 or higher; at page 1 it stays where it is
            // rather than stopping at 0.
            if (curPos > 1)
            {
                curPos -= 2; ;
            }

            owner.Invalidate();

        }
        /*  [▶] 버튼 클릭시
         */
        private void arrowRightBtn_Click(object sender, EventArgs e)
        {
            if (curPos < 7)
            {
                curPos += 1;                
            }
                            
            owner.Invalidate();

        }
        private void arrowRightBtn2_Click(object sender, EventArgs e)
        {
            if (curPos < 6)
            {
                curPos += 2;
            }

            owner.Invalidate();
        }
        /* 종료버튼 클릭
         */
        private void exitBtn_Click(object sender, EventArgs e)
        {
            // LEDs are switched off through a new ledStatus before the form closes.
            if (uCfg.cfg_led == "1")
            {
                ls = new ledStatus();
                for (uint i = 0; i < 4; i++)
                {
                    ls.SetLedStatus(i, 0);
                }
            }

            // Closes and disposes the owner, then ends the application's message loop with
            // Application.Exit.
            owner.Close();
            owner.Dispose();
            Application.Exit();         
            
        }
        /*  오토리셋 버튼 생성을 위한 모든 자원 리셋
         */
        public void resetAllObject()
        {
            // The arrow buttons are only set to null, while keys and octave buttons are also
            // released from the owner before being set to null.
            if (arrowLeftBtn != null)
            {
                arrowLeftBtn = null;
            }
            if (arrowRightBtn != null)
            {
                arrowRightBtn = null;
            }
            if (arrowLeftBtn2 != null)
            {
                arrowLeftBtn2 = null;
            }
            if (arrowRightBtn2 != null)
            {
                arrowRightBtn2 = null;
            }
            // One index walks both black arrays here and both white arrays below, which relies on
            // each pair having equal lengths.
            for (int i = 0; i < bBtnKey.Length; i++)
            {

                if (bBtnKey[i] != null)
                {
                    bBtnKey[i].AttachRelease(owner);
                    bBtnKey[i] = null;
                }
                if (bBtnKey2[i] != null)
                {
                    bBtnKey2[i].AttachRelease(owner);
                    bBtnKey2[i] = null;
                }
            }
            for (int i = 0; i < wBtnKey.Length; i++)
            {
                if (wBtnKey[i] != null)
                {
                    wBtnKey[i].AttachRelease(owner);
                    wBtnKey[i] = null;
                }
                if (wBtnKey2[i] != null)
                {
                    wBtnKey2[i].AttachRelease(owner);
                    wBtnKey2[i] = null;
                }
            }
            for (int i = 0; i < naviBtnR.Length; i++)
            {
                if (naviBtnR[i] != null)
                {
                    naviBtnR[i].AttachRelease(owner);
                    naviBtnR[i] = null;

                }
            }
            if (speaker != null)
            {
                speaker.close();
                speaker = null;
            }
            // Emptying every slot makes the next setupSound reload all 88 samples, since it only
            // fills empty slots.
            for (int i = 0; i < sound.Length; i++)
            {
                if (sound[i] != null)
                {
                    sound[i] = null;
                }
            }
        }
        ~InsFlute()
        {
            // The finalizer path only marks the object as disposed and releases nothing itself.
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated calls return at once. Only the isDisposing path releases anything: buttons,
            // speaker, timer and skin bitmaps. owner, gxBuffer and offBitmap stay with the caller.
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                if (arrowLeftBtn != null)
                {
                    arrowLeftBtn.Dispose();
                }
                if (arrowRightBtn != null)
                {
                    arrowRightBtn.Dispose();
                }
                if (arrowLeftBtn2 != null)
                {
                    arrowLeftBtn2.Dispose();
                }
                if (arrowRightBtn2 != null)
                {
                    arrowRightBtn2.Dispose();
                }
                for (int i = 0; i < bBtnKey.Length; i++)
                {
                    if (bBtnKey[i] != null)
                    {
                        bBtnKey[i].Dispose();
                    }
                    if (bBtnKey2[i] != null)
                    {
                        bBtnKey2[i].Dispose();
                    }
                }
                for (int i = 0; i < wBtnKey.Length; i++)
                {
                    if (wBtnKey[i] != null)
                    {
                        wBtnKey[i].Dispose();
                    }
                    if (wBtnKey2[i] != null)
                    {
                        wBtnKey2[i].Dispose();
                    }
                }
                for (int i = 0; i < naviBtnR.Length; i++)
                {
                    if (naviBtnR[i] != null)
                    {
                        naviBtnR[i].Dispose();
                    }
                }
                if (speaker != null)
                {
                    // The speaker is closed before it is disposed.
                    speaker.close();
                }

                if (speaker != null)
                {
                    speaker.Dispose();
                }

                if (MicInTimer != null)
                {
                    MicInTimer.Dispose();
                }
                // Bitmaps that were never loaded are null and are skipped.
                foreach (Bitmap b in new Bitmap[] { topBoard, whiteNormal, whitePressed, whiteDumm, blackNormal, blackPressed, naviBar, naviBtn, naviBtnRImg, chordBar })
                {
                    if (b != null) b.Dispose();
                }
            }

            _alreadyDisposed = true;
        }
        #endregion //IDisposable Member

    }

}
