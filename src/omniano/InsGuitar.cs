/*
 * Builds and runs a keyboard screen whose keys are stacked top to bottom. It loads skin bitmaps
 * from embedded resources, loads 88 note samples from files, and paints keys, arrows and an octave
 * navigator into a Graphics buffer handed in by the owning form. The constructor loads the
 * bitmaps, and setupSound must run before draw_keybutton for the key controls to receive the
 * speaker and samples. timerCheckButton polls the controls' one-shot press flags, changes the
 * shared curPos and pianoRowMode fields, and invalidates the owner so the next drawing pass
 * rebuilds the keys from that state. resetAllObject and Dispose release the controls and the
 * speaker.
 */
using System;
using hssNET;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;
using Microsoft.WindowsCE.Forms;
using System.Xml.Serialization;

namespace omniano
{
    public class InsGuitar : IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) at the end of its first run, so later calls return at once.
        /// </summary>
        bool _alreadyDisposed = false;
        Form owner;
        Bitmap offBitmap;
        Graphics gxBuffer;
        Bitmap top_board;

        /// <summary>
        /// Black key y offsets, one row of six per octave position and indexed by curPos.
        /// setBlackYPos fills every row with the same six values for the current resolution. The
        /// first value is negative, so the top black key starts above the buffer's top edge.
        /// </summary>
        public int[][] bBtnKeyYpos = new int[8][];

        Bitmap arrow_left;
        Bitmap arrow_right;
        Bitmap arrow_left_pressed;
        Bitmap arrow_right_pressed;
        Bitmap arrow_left2;
        Bitmap arrow_right2;
        Bitmap arrow_left_pressed2;
        Bitmap arrow_right_pressed2;
        Bitmap info_button;
        Bitmap exit_button;
        Bitmap info_button_pressed;
        Bitmap exit_button_pressed;
        public Bitmap whiteNormal;
        public Bitmap whitePressed;
        public Bitmap whiteDumm;
        public Bitmap blackNormal;
        public Bitmap blackPressed;
        public InsControl infoBtn = null;
        public InsControl exitBtn = null;
        /// <summary>
        /// Indexed by key code 1 to 88 as loaded by setupSound. Index 0 is never loaded and stays
        /// null, and that is the slot a black key with the padding code 0 picks up.
        /// </summary>
        Sound[] sound = new Sound[89]; //피아노음 88개
        Speaker speaker = null;
        /// <summary>
        /// 0 draws one column of keys at full width. 1 draws two adjacent columns at half width,
        /// and the second column is taken from the next octave row.
        /// </summary>
        int pianoRowMode = 0;
        /// <summary>
        /// Six black and eight white key controls per column. The arrays ending in 2 hold the
        /// second column, which is filled only in two-row mode.
        /// </summary>
        InsControl[] bBtnKey = new InsControl[6];
        InsControl[] wBtnKey = new InsControl[8];
        InsControl[] bBtnKey2 = new InsControl[6];
        InsControl[] wBtnKey2 = new InsControl[8];
        InsControl arrowLeftBtn = null;
        InsControl arrowRightBtn = null;
        InsControl arrowLeftBtn2 = null;
        InsControl arrowRightBtn2 = null;
        /// <summary>
        /// One navigator button per octave row, from the bottom for row 0 to the top for row 6.
        /// draw_controls fills it, and draw_keycodename and timerCheckButton read it.
        /// </summary>
        InsControl[] naviBtnR = new InsControl[7];
        /// <summary>
        /// Note letter placed before the octave number in the label. draw_background sets it to
        /// "C"; until then the label shows only the number.
        /// </summary>
        string pianocode = "";
        Bitmap naviBtn, naviBar;
        Bitmap naviBtnRImg;
        Bitmap chordBar;
        /// <summary>
        /// Octave row index into the key code tables. The default 3 shows white codes 40 to 52 and
        /// the label C4.
        /// </summary>
        int curPos = 3; //기본 누르고 있는 위치

        ledStatus ls;
        Assembly asm;

        ENV_SET evSet;
        UserConfig uCfg;

        /// <summary>
        /// Only stores the shared drawing targets and settings and loads the skin bitmaps. No sound
        /// or control exists until setupSound and the draw methods run.
        /// </summary>
        public InsGuitar(Form owner, Graphics in_gxbuffer, Bitmap in_offBitmap, ENV_SET evSet, UserConfig uCfg)
        {
            this.gxBuffer = in_gxbuffer;
            this.offBitmap = in_offBitmap;
            this.owner = owner;
            this.evSet = evSet;
            this.uCfg = uCfg;
            // 피아노 자료 초기화
            initialize_piano();
        }

        /// <summary>
        /// Opens a new Speaker on every call but loads only sample slots that are still null. A
        /// second call after resetAllObject therefore reuses the samples already loaded.
        /// </summary>
        public void setupSound()
        {
            speaker = new Speaker();
            speaker.open(44100,
                                16,
                                false,
                                16,
                                16);

            string spath = "";

            for (int i = 1; i <= 88; i++)
            {
                if (sound[i] == null)
                {
                    sound[i] = new Sound();
                    // Key code i maps to file i.hsv in the flute folder under cfg_source; for
                    // example, code 40 loads cfg_source plus \flute\40.hsv.
                    spath = uCfg.cfg_source + "\\flute\\" + i + ".hsv";
                    sound[i].load(spath);
                }

            }
           
        }

        

        /// <summary>
        /// Fills every octave row with the same six y offsets, chosen by env_resType. Only WVGA,
        /// VGA, WQVGA and QVGA are matched. On a first call with any other value the rows stay
        /// null, so draw_keybutton would throw a NullReferenceException when it reads
        /// bBtnKeyYpos[curPos].
        /// </summary>
        private void setBlackYPos()
        {
            if (evSet.env_resType == "WVGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                    bBtnKeyYpos[i] = new int[6] { -25, 148, 256, 366, 551, 669 };
            }
            else if (evSet.env_resType == "VGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                    bBtnKeyYpos[i] = new int[6] { -20, 118, 205, 293, 441, 535 };
            }
            else if (evSet.env_resType == "WQVGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                    bBtnKeyYpos[i] = new int[6] { -17, 74, 128, 183, 276, 335 };
            }
            else if (evSet.env_resType == "QVGA")
            {
                for (int i = 0; i < bBtnKeyYpos.Length; i++)
                    bBtnKeyYpos[i] = new int[6] { -10, 59, 102, 146, 220, 268 };
            }

        }

        // 피아노 랙일때
        public void initialize_piano()
        {
            asm = Assembly.GetExecutingAssembly();
            string path = "omniano.SKIN." + uCfg.cfg_skin + ".piano.";

            // Top 상단보드
            top_board = new Bitmap(asm.GetManifestResourceStream(path + "top_board.png"));

            // 흰건반
            whiteNormal = new Bitmap(asm.GetManifestResourceStream(path + "white_key.png"));
            whitePressed = new Bitmap(asm.GetManifestResourceStream(path + "white_key_pressed.png"));
            whiteDumm = new Bitmap(asm.GetManifestResourceStream(path + "white_key_dumm.png"));
            // 검정건반
            blackNormal = new Bitmap(asm.GetManifestResourceStream(path + "black_key.png"));
            blackPressed = new Bitmap(asm.GetManifestResourceStream(path + "black_key_pressed.png"));

            // 전후 버튼 피아노 하단의 
            arrow_left = new Bitmap(asm.GetManifestResourceStream(path + "arrow_left.png"));
            arrow_right = new Bitmap(asm.GetManifestResourceStream(path + "arrow_right.png"));
            arrow_left_pressed = new Bitmap(asm.GetManifestResourceStream(path + "arrow_left_pressed.png"));
            arrow_right_pressed = new Bitmap(asm.GetManifestResourceStream(path + "arrow_right_pressed.png"));

            arrow_left2 = new Bitmap(asm.GetManifestResourceStream(path + "arrow_left2.png"));
            arrow_right2 = new Bitmap(asm.GetManifestResourceStream(path + "arrow_right2.png"));
            arrow_left_pressed2 = new Bitmap(asm.GetManifestResourceStream(path + "arrow_left_pressed2.png"));
            arrow_right_pressed2 = new Bitmap(asm.GetManifestResourceStream(path + "arrow_right_pressed2.png"));

            // 종료 버튼 / 정보 버튼
            info_button = new Bitmap(asm.GetManifestResourceStream(path + "infoButton.png"));
            exit_button = new Bitmap(asm.GetManifestResourceStream(path + "exitButton.png"));
            info_button_pressed = new Bitmap(asm.GetManifestResourceStream(path + "infoButton_pressed.png"));
            exit_button_pressed = new Bitmap(asm.GetManifestResourceStream(path + "exitButton_pressed.png"));

            // 건반 내비게이트

            naviBar = new Bitmap(asm.GetManifestResourceStream(path + "navigate_bar.png"));
            naviBtn = new Bitmap(asm.GetManifestResourceStream(path + "navigate_button.png"));
            naviBtnRImg = new Bitmap(asm.GetManifestResourceStream(path + "navigate_rectangle.png"));
            naviBtnRImg = new Bitmap(asm.GetManifestResourceStream(path + "navigate_rectangle.png"));
            
            chordBar = new Bitmap(asm.GetManifestResourceStream(path + "chord_bar.png")); 
        }

        // 건반 그리기
        public void draw_keybutton()
        {
            // Rebuilds every key control from curPos and pianoRowMode and paints it into gxBuffer.
            // White keys are stacked downward from y 0, one white key height apart, against the
            // right edge of the screen, with the highest note at the top. Black keys sit at the
            // fixed offsets in bBtnKeyYpos.
            int keyYyApply = evSet.rHeight(whiteNormal);
            int tmpPosWhitKey = 0; // 건반을 그리기 위한 임시변수 화이트키의 x 좌표값
            int keyCode;
            // 피아노 건반 코드를 가진 배열
            int[][] wBtnKeyCode = new int[7][] {
                    new int[]{4, 6, 8, 9, 11, 13, 15, 16 } ,
                    new int[] { 16, 18, 20, 21, 23, 25, 27, 28 } ,
                    new int[] { 28, 30, 32, 33, 35, 37, 39, 40 } ,
                    new int[] { 40, 42, 44, 45, 47, 49, 51, 52 } ,
                    new int[] { 52, 54, 56, 57, 59, 61, 63, 64 } ,
                    new int[] { 64, 66, 68, 69, 71, 73, 75, 76 } ,
                    new int[] { 76, 78, 80, 81, 83, 85, 87, 88 } };

            // Each row has six black key codes. The sixth repeats the first code of the next row,
            // so it pairs with bBtnKeyYpos, which also has six entries per row; the last row has
            // none above it and pads with 0.
            int[][] bBtnKeyCode = new int[7][] {
                                                new int[]{5, 7, 10, 12, 14, 17 },
                                                new int[]{ 17, 19, 22, 24, 26, 29 } ,
                                                new int[] { 29, 31, 34, 36, 38, 41 } ,
                                                new int[] { 41, 43, 46, 48, 50, 53 } ,
                                                new int[] { 53, 55, 58, 60, 62, 65 } ,
                                                new int[] { 65, 67, 70, 72, 74, 77 } ,
                                                new int[] { 77, 79, 82, 84, 86, 0 }
            };

            // Called on each pass, so a change of env_resType is picked up before the black keys
            // are placed.
            setBlackYPos();
            // 컨트롤 이벤트 해제
            for (int i = 0; i < wBtnKey.Length; i++)
            {
                // The key arrays are overwritten below, so each old control gets
                // AttachRelease(owner) first while it is still reachable. In one-row mode the
                // second-column arrays keep their last controls, and those are passed here again
                // on the next call.
                if (wBtnKey[i] != null)
                    wBtnKey[i].AttachRelease(owner);
            }

            for (int i = 0; i < bBtnKey.Length; i++)
            {
                if (bBtnKey[i] != null)
                    bBtnKey[i].AttachRelease(owner);
            }

            for (int i = 0; i < wBtnKey2.Length; i++)
            {
                if (wBtnKey2[i] != null)
                    wBtnKey2[i].AttachRelease(owner);
            }

            for (int i = 0; i < bBtnKey2.Length; i++)
            {
                if (bBtnKey2[i] != null)
                    bBtnKey2[i].AttachRelease(owner);
            }

            double dis_rate;
            // Two-row mode halves both the drawn width and the controls' X rate, so two columns
            // fit in the width of one full-width column.
            if (pianoRowMode == 1)
            {
                dis_rate = 0.5;
            }
            else
            {
                dis_rate = 1;
            }

            // 흰건반
            for (int i = 0; i < wBtnKey.Length; i++)
            {
                // Reading the row backward puts the highest code at the top. With curPos 3, i 0
                // gives code 52 at y 0 and i 7 gives code 40 at the bottom.
                keyCode = wBtnKeyCode[curPos][wBtnKey.Length - i - 1];
                // The dummy white bitmap is painted under each key first, scaled from its full
                // source size to the target rectangle. The control then paints its own image over
                // it.
                gxBuffer.DrawImage(whiteDumm,
                    new Rectangle(evSet.env_sWidth - (int)(evSet.rWidth(whiteDumm) * dis_rate),
                                    tmpPosWhitKey,
                                    (int)(evSet.rWidth(whiteDumm) * dis_rate),
                                    evSet.rHeight(whiteDumm)),
                    new Rectangle(0,
                                  0,
                                  whiteDumm.Size.Width,
                                  whiteDumm.Size.Height),
                    GraphicsUnit.Pixel);

                // Right-aligned: x is env_sWidth minus the scaled key width. With env_sWidth 480,
                // rWidth 200 and dis_rate 0.5, the key starts at x 380.
                wBtnKey[i] = new InsControl(owner,
                                            new Point(evSet.env_sWidth - (int)(evSet.rWidth(whiteNormal) * dis_rate),
                                                        tmpPosWhitKey),
                                                                      keyCode.ToString(),
                                                                      keyCode,
                                                                      speaker,
                                                                      uCfg,
                                                                      evSet);

                wBtnKey[i].Env_resRateX = evSet.env_resRateX * dis_rate;
                wBtnKey[i].Env_resRateY = evSet.env_resRateY;
                wBtnKey[i].Image = whiteNormal;
                wBtnKey[i].ImageDown = whitePressed;
                wBtnKey[i].Sound = sound[keyCode];
                wBtnKey[i].Paint(gxBuffer);

                // Each white key moves down by the scaled height of whiteNormal, so eight steps
                // make up the column.
                tmpPosWhitKey += keyYyApply;
            }

            if (pianoRowMode == 1)
            {
                // The second column restarts at the top, so its keys line up row by row with the
                // first column.
                tmpPosWhitKey = 0;
                for (int i = 0; i < wBtnKey.Length; i++)
                {
                    // Two-row mode reads row curPos + 1, so it needs curPos to be at most 5;
                    // naviBtnR_Click and row_two_mode keep it there.
                    keyCode = wBtnKeyCode[curPos + 1][wBtnKey.Length - i - 1];

                    // The dummy sits one scaled width further left, at env_sWidth minus twice the
                    // width. The int cast is applied before the doubling, so the truncated half
                    // width is what gets doubled.
                    gxBuffer.DrawImage(whiteDumm,
                        new Rectangle(evSet.env_sWidth -
                                            (int)(evSet.rWidth(whiteDumm) * dis_rate) * 2,
                                        tmpPosWhitKey,
                                        (int)(evSet.rWidth(whiteDumm) * dis_rate),
                                        evSet.rHeight(whiteDumm)),
                        new Rectangle(0,
                                      0,
                                      whiteDumm.Size.Width,
                                      whiteDumm.Size.Height),
                        GraphicsUnit.Pixel);

                    // The key's x subtracts the scaled widths of both the normal and the dummy
                    // bitmap, which places it directly left of the first column.
                    wBtnKey2[i] = new InsControl(owner,
                                           new Point(evSet.env_sWidth -
                                                (int)(evSet.rWidth(whiteNormal) * dis_rate) -
                                                    (int)(evSet.rWidth(whiteDumm) * dis_rate),
                                                        tmpPosWhitKey),
                                           keyCode.ToString(),
                                           keyCode,
                                           speaker,
                                           uCfg,
                                           evSet);

                    wBtnKey2[i].Env_resRateX = evSet.env_resRateX * dis_rate;
                    wBtnKey2[i].Env_resRateY = evSet.env_resRateY;
                    wBtnKey2[i].Image = whiteNormal;
                    wBtnKey2[i].ImageDown = whitePressed;
                    wBtnKey2[i].Sound = sound[keyCode];
                    wBtnKey2[i].Paint(gxBuffer);

                    tmpPosWhitKey += keyYyApply;
                }
            }


            // 검정건반
            int keyYPosition = 0;
            for (int i = 0; i < bBtnKey.Length; i++)
            {
                // The six codes are also read backward against the y offsets. With curPos 3, i 0
                // takes code 53 at offset -25 on WVGA, partly above the top, and i 5 takes code
                // 41. On row 6, i 0 takes the padding code 0, whose sound slot is null.
                keyCode = bBtnKeyCode[curPos][bBtnKey.Length - i - 1];
                keyYPosition = bBtnKeyYpos[curPos][i];  
                // In two-row mode the first black column is placed halfway between env_TopBar and
                // the right edge; for example, env_sWidth 800 and env_TopBar 100 give x 450. The
                // second column then uses env_TopBar, which is the x of the single column in
                // one-row mode.
                if (pianoRowMode == 1)
                {
                    bBtnKey[i] = new InsControl(owner,
                                                            new Point(evSet.env_sWidth - (evSet.env_sWidth - evSet.env_TopBar) / 2,
                                                                        keyYPosition),
                                                                          keyCode.ToString(),
                                                                          keyCode,
                                                                          speaker,
                                                                          uCfg,
                                                                          evSet);
                }
                else
                {
                    bBtnKey[i] = new InsControl(owner,
                                                            new Point(evSet.env_TopBar,
                                                                        keyYPosition),
                                                                          keyCode.ToString(),
                                                                          keyCode,
                                                                          speaker,
                                                                          uCfg,
                                                                          evSet);
                }

                bBtnKey[i].Env_resRateX = evSet.env_resRateX * dis_rate;
                bBtnKey[i].Env_resRateY = evSet.env_resRateY;
                bBtnKey[i].Image = blackNormal;
                bBtnKey[i].ImageDown = blackPressed;
                bBtnKey[i].Sound = sound[keyCode];
                bBtnKey[i].Paint(gxBuffer);
            }

            // 검정건반
            if (pianoRowMode == 1)
            {
                for (int i = 0; i < bBtnKey.Length; i++)
                {

                    keyCode = bBtnKeyCode[curPos + 1][bBtnKey.Length - i - 1];
                    // Both black columns use the offsets of row curPos, which hold the same values
                    // as every other row.
                    keyYPosition = bBtnKeyYpos[curPos][i];

                    bBtnKey2[i] = new InsControl(owner,
                                                            new Point(evSet.env_TopBar,
                                                                        keyYPosition),
                                                                          keyCode.ToString(),
                                                                          keyCode,
                                                                          speaker,
                                                                          uCfg,
                                                                          evSet);

                    bBtnKey2[i].Env_resRateX = evSet.env_resRateX * dis_rate;
                    bBtnKey2[i].Env_resRateY = evSet.env_resRateY;
                    bBtnKey2[i].Image = blackNormal;
                    bBtnKey2[i].ImageDown = blackPressed;
                    bBtnKey2[i].Sound = sound[keyCode];
                    bBtnKey2[i].Paint(gxBuffer);
                }
            }
        }

        /// <summary>
        /// Fills a LogFont description, then returns a Font built only from its face name, its
        /// absolute height and its bold flag, with the size in pixels.
        /// </summary>
        private Font CreateRotatedFont(string fontname, int angleInDegrees, float fontSize)
        {
            LogFont lf = new LogFont();
            Graphics g = owner.CreateGraphics();
            const int LOGPIXELSY = 96;
            // A negative fontSize gives a negative height, scaled by DpiY over 96. At 96 dpi, -8
            // stays -8; at 192 dpi it becomes -16. Math.Abs below turns these into 8 and 16
            // pixels.
            lf.Height = (int)(fontSize * g.DpiY / LOGPIXELSY);
            // Escapement is counted in tenths of a degree, so 90 degrees becomes 900, and
            // Orientation copies that value.
            lf.Escapement = angleInDegrees * 10;
            lf.Orientation = lf.Escapement;
            lf.FaceName = fontname;
            lf.Weight = LogFontWeight.Bold;
            lf.CharSet = LogFontCharSet.Default;
            lf.OutPrecision = LogFontPrecision.Default;
            lf.ClipPrecision = LogFontClipPrecision.Default;
            lf.Quality = LogFontQuality.ClearType;
            lf.PitchAndFamily = LogFontPitchAndFamily.Default;

            // The form's Graphics is needed only for DpiY and is released before the Font is
            // built.
            g.Dispose();

            return new Font(lf.FaceName, Math.Abs(lf.Height), lf.Weight == LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Paints the top board scaled by the resolution rates and sets the label's note letter.
        /// When cfg_led is "1", it switches off four LEDs through a new ledStatus created on each
        /// call.
        /// </summary>
        public void draw_background()
        {

            // 상단보드 그리기
            if (uCfg.cfg_led == "1")
            {
                ls = new ledStatus();
            }
            uint ledId = 99;

            // The target size is the source size times each rate, rounded; a 480 by 100 board at
            // rates 1.5 and 1.6 becomes 720 by 160.
            gxBuffer.DrawImage(top_board,
                        new Rectangle(0,
                                  0,
                                  (int)Math.Round((top_board.Size.Width * evSet.env_resRateX), 0),
                                  (int)Math.Round((top_board.Size.Height * evSet.env_resRateY), 0)),
                        new Rectangle(0,
                                  0,
                                  top_board.Size.Width,
                                  top_board.Size.Height),
                        GraphicsUnit.Pixel);


            pianocode = "C";
            // ledId stays 99, so the branch that turns one LED on is not taken and only the
            // switch-off loop runs.
            ledId = 99;

            // ledStatus : ledOff = 0, ledOn = 1
            if (uCfg.cfg_led == "1")
            {
                for (uint i = 0; i < 4; i++)
                {
                    ls.SetLedStatus(i, 0);
                }

                if (ledId < 99)
                {
                    ls.SetLedStatus(ledId, 1);
                }
            }

        }

        /// <summary>
        /// Draws the current octave label near the bottom left and a C1 to C7 label beside each
        /// navigator button. It reads naviBtnR without null checks, so draw_controls must have
        /// filled that array first.
        /// </summary>
        public void draw_keycodename()
        {
            // Rows are counted from 0 and labels from 1, so curPos 3 prints C4 once
            // draw_background has set pianocode.
            int row_pos = curPos + 1;
            Font fontSolfa;

            
             SolidBrush brush_size = new SolidBrush(Color.Black);

             if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
             {
                 fontSolfa = new System.Drawing.Font(
                      "삼성 고딕체",
                      20.0f,
                      FontStyle.Bold);
             }
             else
             {
                 fontSolfa = new System.Drawing.Font(
                      "Arial",
                      14.0f,
                      FontStyle.Bold);
             }

            // Distance of the label from the bottom of the screen; the label is drawn at x twice
            // env_TopBar. WVGA and VGA get 50 pixels instead of 25, so env_sHeight 800 on WVGA
            // puts the label at y 750.
            int hcount = 25;
            if (evSet.env_resType == "WVGA" || evSet.env_resType == "VGA")
            {
                hcount = 50;
            }
            gxBuffer.DrawString(pianocode + row_pos.ToString(), fontSolfa, brush_size, evSet.env_TopBar * 2, evSet.env_sHeight - hcount);


            // 회전되는 문자를 출력해야 합니다.
            Font psfront;
            if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
            {
                psfront = CreateRotatedFont(
                      "삼성 고딕체",
                      90,
                      -8);
            }
            else
            {
                psfront = CreateRotatedFont(
                      "Arial",
                      90,
                      -8);
            }

            // Label i + 1 matches navigator row i. It is drawn at the button's x and 4 pixels
            // above its bottom edge, with wrapping and clipping turned off.
            for (int i = 0; i < naviBtnR.Length; i++)
            {
                gxBuffer.DrawString("C" + (i + 1).ToString(), psfront, brush_size, naviBtnR[i].getClientArea.X, (naviBtnR[i].getClientArea.Y+naviBtnR[i].getClientArea.Height)-4, new StringFormat(StringFormatFlags.NoWrap|StringFormatFlags.NoClip));
            }
            // All three GDI objects are created on each call and released here, so repeated
            // repaints do not pile them up.
            fontSolfa.Dispose();
            brush_size.Dispose();
            psfront.Dispose();
        }

        // 피아노 관련 버튼들 그리기
        public void draw_controls()
        {



            //하단 화살표 코드
            arrowRightBtn = new InsControl(owner,
                                    new Point(evSet.env_TopBar / 2 - (arrow_right.Size.Width / 2), 10 + arrow_right2.Size.Height + 10),
                                                                              "",
                                                                              999,
                                                                              speaker,
                                                                              uCfg,
                                                                              evSet);

            // This lower arrow sits 10 px below the upper one at y 10. In
            // timerCheckButton it selects one-row mode, and the upper arrow selects two-row mode.
            arrowRightBtn.Env_resRateX = evSet.env_resRateX;
            arrowRightBtn.Env_resRateY = evSet.env_resRateY;
            arrowRightBtn.Image = arrow_right;
            arrowRightBtn.ImageDown = arrow_right_pressed;
            arrowRightBtn.Paint(gxBuffer);


            
            //상단 화살표 코드
            arrowRightBtn2 = new InsControl(owner,
                                    new Point(evSet.env_TopBar / 2 - (arrow_right2.Size.Width / 2), 10),
                                    "", // SWITCH
                                    999,
                                    speaker,
                                    uCfg,
                                    evSet);

            // The upper arrow is centred in the env_TopBar strip like the lower one. Both use key
            // code 999 with no Sound, and both are recreated on every call.
            arrowRightBtn2.Env_resRateX = evSet.env_resRateX;
            arrowRightBtn2.Env_resRateY = evSet.env_resRateY;
            arrowRightBtn2.Image = arrow_right2;
            arrowRightBtn2.ImageDown = arrow_right_pressed2;
            arrowRightBtn2.Paint(gxBuffer);
            
            


            // 건반 nav 바 설정
            ImageAttributes ia = new ImageAttributes();
            // Magenta pixels in the navigator bitmaps are drawn as transparent with these
            // attributes.
            ia.SetColorKey(Color.Magenta, Color.Magenta);

            
            // The bar is drawn unscaled at x 60, with its bottom 4 pixels above the bottom of the
            // owner form.
            Rectangle naviArea = new Rectangle(60,
                                                owner.Size.Height - naviBar.Size.Height - 4,
                                                naviBar.Size.Width,
                                                naviBar.Size.Height);

            gxBuffer.DrawImage(naviBar,
                    naviArea,
                    0,
                    0,
                    naviBar.Size.Width,
                    naviBar.Size.Height,
                    GraphicsUnit.Pixel,
                    ia);

            
            // A fixed 68-pixel step, not scaled by the resolution rates. Button i sits (i + 1)
            // steps above the bar's bottom: with the bar ending at y 796, button 0 starts at 728
            // and button 6 at 320.
            int heightAdd = 68;
            for (int i = 0; i < naviBtnR.Length; i++)
            {
                naviBtnR[i] = new InsControl(owner,
                                                    new Point(60,
                                                              naviArea.Y + naviArea.Height - ((i + 1) * heightAdd)),
                                                              "", // SWITCH
                                                              999,
                                                              speaker,
                                                              uCfg,
                                                              evSet);

                naviBtnR[i].Env_resRateX = evSet.env_resRateX;
                naviBtnR[i].Env_resRateY = evSet.env_resRateY;
                naviBtnR[i].Image = naviBtnRImg;
                naviBtnR[i].ImageDown = naviBtnRImg;
                naviBtnR[i].Paint(gxBuffer);
            }

            // 건반 nav에 표시되는 버튼 이미지
            Rectangle cbrect = new Rectangle();
            // The indicator bitmap is stretched over the button of the current row, so every pass
            // of draw_controls also shows where curPos points.
            Rectangle cPreButton = naviBtnR[curPos].getClientArea;
            cbrect = new Rectangle(cPreButton.X,
                                    naviBtnR[curPos].getClientArea.Y,
                                    naviBtnR[curPos].getClientArea.Width,
                                    naviBtnR[curPos].getClientArea.Height);

            gxBuffer.DrawImage(naviBtn,
               cbrect,
               0,
               0,
               naviBtn.Size.Width,
               naviBtn.Size.Height,
               GraphicsUnit.Pixel,
               ia);

        }

        /// <summary>
        /// Polls one-shot press flags, and each flag is cleared before its handler runs so one
        /// press acts once. arrowRightBtn and arrowRightBtn2 are read without null checks, so
        /// draw_controls must run before the first poll. If both arrows were pressed since the last
        /// poll, two-row mode wins because it is handled after one-row mode.
        /// </summary>
        public void timerCheckButton(object sender, EventArgs e)
        {
            if (infoBtn != null && infoBtn.IsPressedOneTime == true)
            {
                infoBtn.IsPressedOneTime = false;
                infoBtn_Click(sender, e);
            }

            for (int i = 0; i < naviBtnR.Length; i++)
            {
                if (naviBtnR[i] != null && naviBtnR[i].IsPressedOneTime == true)
                {
                    naviBtnR[i].IsPressedOneTime = false;
                    // The loop index is the octave row, so tapping button 2 selects curPos 2.
                    naviBtnR_Click(sender, e, i, naviBtnR[i]);
                }
            }

            if (arrowRightBtn.IsPressedOneTime == true)
            {
                arrowRightBtn.IsPressedOneTime = false;
                row_one_mode();
                
            }
            if (arrowRightBtn2.IsPressedOneTime == true)
            {
                arrowRightBtn2.IsPressedOneTime = false;

                row_two_mode();
            }
            

            if (exitBtn != null && exitBtn.IsPressedOneTime == true)
            {
                exitBtn.IsPressedOneTime = false;
                exitBtn_Click(sender, e);
            }
        }

        /// <summary>
        /// Switches to two columns and asks the form to repaint. The keys change only when
        /// draw_keybutton next rebuilds them.
        /// </summary>
        private void row_two_mode()
        {
            pianoRowMode = 1;
            // The second row reads curPos + 1, so the top position 6 moves down to 5.
            if (curPos == 6) curPos = 5;
            owner.Invalidate();
        }

        /// <summary>
        /// Returning to one column leaves curPos unchanged, so a row moved from 6 to 5 stays at 5.
        /// </summary>
        private void row_one_mode()
        {
            pianoRowMode = 0;
            owner.Invalidate();
        }

        /// <summary>
        /// Empty: an info press is consumed by timerCheckButton and has no further effect.
        /// </summary>
        private void infoBtn_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 우측 하단 버튼 클릭시 앞마디로 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void arrowLeftBtn_Click(object sender, EventArgs e)
        {
            // Moves one octave row down and stops at row 0.
            if (curPos > 0)
                curPos -= 1;

            owner.Invalidate();
        }

        /// <summary>
        /// 좌측 nav 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="sCurPos">현재 position</param>
        /// <param name="naviBtnR"></param>
        private void naviBtnR_Click(object sender, EventArgs e, int sCurPos, InsControl naviBtnR)
        {
            // The indicator is drawn at once on the tapped button, and the invalidate then redraws
            // the keys for the new octave. In two-row mode the top position 6 has no row above it
            // for the second row and is refused.
            if (pianoRowMode == 1 && sCurPos == 6) return;
            // The naviBtnR parameter hides the field array, so here it is the single tapped
            // control whose area receives the indicator.
            curPos = sCurPos;
            ImageAttributes ia = new ImageAttributes();
            ia.SetColorKey(Color.Magenta, Color.Magenta);

            Rectangle cbrect = new Rectangle();
            Rectangle cPreButton = naviBtnR.getClientArea;
            cbrect = new Rectangle(cPreButton.X,
                                    naviBtnR.getClientArea.Y,
                                    naviBtnR.getClientArea.Width,
                                    naviBtnR.getClientArea.Height);

            gxBuffer.DrawImage(naviBtn,
               cbrect,
               0,
               0,
               naviBtn.Size.Width,
               naviBtn.Size.Height,
               GraphicsUnit.Pixel,
               ia);
            owner.Invalidate();	
        }

        private void arrowLeftBtn2_Click(object sender, EventArgs e)
        {
            // Moves two rows down only when curPos is at least 2, so row 1 stays at 1 instead of
            // reaching 0.
            if (curPos > 1)
                curPos -= 2;

            owner.Invalidate();
        }

        private void arrowRightBtn_Click(object sender, EventArgs e)
        {
            // These arrow handlers change only curPos and request a repaint. The new row is read
            // when draw_keybutton next runs.
            if (curPos < 7)
                curPos += 1;

            owner.Invalidate();
        }

        private void arrowRightBtn2_Click(object sender, EventArgs e)
        {
            // Moves up two rows when curPos is below 6; for example, row 3 becomes row 5.
            if (curPos < 6)
                curPos += 2;

            owner.Invalidate();
        }

        /// <summary>
        /// ExitButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitBtn_Click(object sender, EventArgs e)
        {
            // LED를 모두 끕니다 (ledOff = 0)
            if (uCfg.cfg_led == "1")
            {
                // A fresh ledStatus is created here instead of reusing ls, so the LEDs are
                // switched off even if draw_background never created one.
                ls = new ledStatus();
                for (uint i = 0; i < 4; i++)
                {
                    ls.SetLedStatus(i, 0);
                }
            }

            // 프로그램을 종료합니다.
            owner.Close();
            // The form is closed and disposed before Application.Exit, so nothing may use owner
            // after this handler returns.
            owner.Dispose();
            System.Windows.Forms.Application.Exit();
        }

        // 설정 초기화
        public void resetAllObject()
        {

            // Drops the references to every control without calling Dispose or AttachRelease on
            // them, then closes and clears the speaker. The bitmaps and loaded samples stay, so
            // setupSound and the draw methods can rebuild the screen; setupSound then opens a new
            // speaker but loads no sample again. timerCheckButton must not run until draw_controls
            // has recreated the arrows.
            if (arrowLeftBtn != null) arrowLeftBtn = null;
            if (arrowRightBtn != null) arrowRightBtn = null;
            if (arrowLeftBtn2 != null) arrowLeftBtn2 = null;
            if (arrowRightBtn2 != null) arrowRightBtn2 = null;

            // 검정건반
            for (int i = 0; i < bBtnKey.Length; i++)
            {
                if (bBtnKey[i] != null) bBtnKey[i] = null ;
                if (bBtnKey2[i] != null) bBtnKey2[i] = null;
            }

            // 흰 건반
            for (int i = 0; i < wBtnKey.Length; i++)
            {
                if (wBtnKey[i] != null) wBtnKey[i] = null;
                if (wBtnKey2[i] != null) wBtnKey2[i] = null;
            }

            for (int i = 0; i < naviBtnR.Length; i++)
            {
                if (naviBtnR[i] != null) naviBtnR[i] = null;
            }

            if (speaker != null)
            {
                speaker.close();
                speaker = null;
            }
        }

        #region Dispose

        /// <summary>
        /// Runs only if Dispose was never called. Dispose(false) then skips the controls and the
        /// speaker and only sets the flag.
        /// </summary>
        ~InsGuitar()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the controls and the speaker, and stops the finalizer from running later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Guards against repeat calls, so a second Dispose does nothing.
            if (_alreadyDisposed)
                return;

            if (isDisposing)
            {
                if (arrowLeftBtn != null)
                    arrowLeftBtn.Dispose();

                if (arrowRightBtn != null)
                    arrowRightBtn.Dispose();

                if (arrowLeftBtn2 != null)
                    arrowLeftBtn2.Dispose();

                if (arrowRightBtn2 != null)
                    arrowRightBtn2.Dispose();

                // 검정건반
                for (int i = 0; i < bBtnKey.Length; i++)
                {
                    if (bBtnKey[i] != null)
                        bBtnKey[i].Dispose();

                    if (bBtnKey2[i] != null)
                        bBtnKey2[i].Dispose();
                }

                // 흰 건반
                for (int i = 0; i < wBtnKey.Length; i++)
                {
                    if (wBtnKey[i] != null)
                        wBtnKey[i].Dispose();

                    if (wBtnKey2[i] != null)
                        wBtnKey2[i].Dispose();
                }

                for (int i = 0; i < naviBtnR.Length; i++)
                {
                    if (naviBtnR[i] != null)
                        naviBtnR[i].Dispose();
                }

                // The speaker is closed before it is disposed. After resetAllObject it is null,
                // and both steps are skipped.
                if (speaker != null)
                    speaker.close();

                if (speaker != null)
                speaker.Dispose();                
            }

            _alreadyDisposed = true;
        }

        #endregion // Dispose
    }
}
