/*
 * Draws a piano keyboard with swappable skins, stacked vertically, into a shared off-screen
 * buffer, and turns each key and control into an InsControlPiano bound to a preloaded Sound and
 * one shared Speaker. doSetting is the entry point. On the first call it loads sounds and images,
 * then draws the background, mode buttons, navigation strip, damper, keys and labels. It then
 * attaches mouse handlers and raises evSet.initializedLevel[2] to 2, after which later calls move
 * existing controls with reDraw instead of creating new ones. curPos (octave position 0 to 7) and
 * evSet.Pianocode ("C" or "F" layout) pick rows from the key tables in draw_keybutton; dragging on
 * the navigation strip shifts by half an octave and tapping a strip button jumps to that position.
 * Position, mode and damper changes set evSet.SlidingOFF and invalidate the owner so the keys are
 * drawn again, while button presses are picked up by polling timerCheckButton.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using hssNET;
using System.Reflection;

namespace omniano
{
	/// <summary>
	/// Description: Piano를 그려주는 Class
	/// </summary>
	public class InsPiano:IDisposable
	{
		private Boolean _alreadyDisposed = false;
		/// <summary>
		/// Form whose mouse events drive navigation and whose Invalidate is called after every
		/// position, mode or damper change.
		/// </summary>
		private Form owner = null;
		Bitmap offBitmap;
		/// <summary>
		/// Buffer and graphics come from the caller; nearly all drawing goes into gxBuffer, except
		/// the direct chord-bar redraw in draw_multic_bar.
		/// </summary>
		Graphics gxBuffer;
		Bitmap topBoard, mode_1row, mode_1row_pressed, mode_2row, mode_2row_pressed;
		public Bitmap whiteNormal, whitePressed, whiteDumm, blackNormal, blackPressed, damper_on, damper_off;
		Bitmap naviBtn, naviBtn2, naviBar, naviBtnRImg, chordBar, chordBar_pressed;

		private Speaker speaker = null;
		/// <summary>
		/// Y offsets of the six black keys per octave row, rebuilt by setBlackYPos for the current
		/// layout; all rows hold the same offsets, so indexing by curPos selects an identical row.
		/// </summary>
		public int[][] bBtnKeyYpos = new int[8][];
		/// <summary>
		/// One slot per key number; setupSound fills 1 to 88 and slot 0 stays null, so a key-table
		/// entry of 0 binds a key to a null Sound.
		/// </summary>
		private Sound[] sound = new Sound[89];
		
		//One Row Button
		private InsControlPiano mode1RowBtn, mode2RowBtn, damperBtn, chordBarBtn;
		/// <summary>
		/// Recreated on each setLedStatus or offLedStatus call.
		/// </summary>
		private ledStatus ls = null;
		/// <summary>
		/// First-row keys, read from the tables at curPos: six black and eight white per row,
		/// matching the row widths of the tables in draw_keybutton. Index 0 is the top of the
		/// screen and holds the highest note.
		/// </summary>
		InsControlPiano[] bBtnKey = new InsControlPiano[6];
		InsControlPiano[] wBtnKey = new InsControlPiano[8];
		/// <summary>
		/// Second-row keys, used only in two-row mode and read at curPos + 1; created on demand, so
		/// they may stay null if the piano never enters two-row mode.
		/// </summary>
		InsControlPiano[] bBtnKey2 = new InsControlPiano[6];
		InsControlPiano[] wBtnKey2 = new InsControlPiano[8];
		/// <summary>
		/// One navigation button per octave position 0 to 7; button i is placed i + 1 image heights
		/// above the bottom of naviRectangle, so button 0 is lowest.
		/// </summary>
		InsControlPiano[] naviBtnR = new InsControlPiano[8];
		Assembly asm;
		Rectangle naviRectangle;
		/// <summary>
		/// Hit area for both drags and taps on the navigation strip; doSetting recomputes it on
		/// each call.
		/// </summary>
		public Rectangle NaviRectangle
		{
			get { return naviRectangle; }
			set { naviRectangle = value; }
		}
		/// <summary>
		/// Counts 10 ms ticks into mouseMoveTick while a press on the navigation strip is held,
		/// which limits how long after the press a drag still counts.
		/// </summary>
		Timer mTimer;
		int mouseMoveTick = 0;
		/// <summary>
		/// Valid range is 0 to 7, and at most 6 in two-row mode, because it indexes the 8-row key
		/// tables and naviBtnR, and the second row reads curPos + 1.
		/// </summary>
		int curPos = 4;//4옥타브로 시작 (한줄키보드)
		int mouseMoveFirstY, mouseMoveFirstX;
		/// <summary>
		/// Set once a drag has shifted the keyboard or the press has ended; it blocks a second
		/// shift in the same drag and suppresses the tap action on release.
		/// </summary>
		Boolean mouseMoveCompleted = false;
		ENV_SET evSet;
		UserConfig uCfg;

		/// <summary>
		/// Only stores references; nothing is loaded, drawn or attached until doSetting runs.
		/// </summary>
		public InsPiano(Form owner, Graphics in_gxbuffer, Bitmap in_offBitmap,ENV_SET evSet,UserConfig uCfg)
		{
			this.gxBuffer = in_gxbuffer;
			this.offBitmap = in_offBitmap;
			this.owner = owner;
			this.evSet = evSet;
			this.uCfg = uCfg;


		}
		#region 피아노 그려주는 함수들
		/// <summary>
		/// Loads the sound bank, then every skin image from embedded resources whose names are
		/// built from the skin name in uCfg, and marks level 1 so doSetting does not load them
		/// again.
		/// </summary>
		public void initialize_piano()
		{
			setupSound();
			asm = Assembly.GetExecutingAssembly();
			// For a cfg_skin of "blue", the top board resource name becomes
			// "omniano.SKIN.blue.piano.top_board.png".
			String skin_rootpath = "omniano.SKIN."+uCfg.cfg_skin+".";
			topBoard = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.top_board.png"));
			whiteNormal = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.white_key.png"));
			whitePressed = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.white_key_pressed.png"));
			whiteDumm = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.white_key_dumm.png"));
			blackNormal = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.black_key.png"));
			blackPressed = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.black_key_pressed.png"));
			mode_1row = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.mode_1row.png"));
			mode_2row = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.mode_2row.png"));
			mode_1row_pressed = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.mode_1row_p.png"));
			mode_2row_pressed = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.mode_2row_p.png"));
			naviBar = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.navigate_bar.png"));
			naviBtn = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.navigate_button.png"));
			naviBtn2 = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.navigate_button2.png"));
			naviBtnRImg = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.navigate_rectangle.png"));
			naviBtnRImg = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.navigate_rectangle.png"));
			chordBar = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.chord_bar.png"));
			chordBar_pressed = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.chord_bar_pressed.png"));
			damper_on = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.damper_on.png"));
			damper_off = new Bitmap(asm.GetManifestResourceStream(skin_rootpath+"piano.damper_off.png"));
			// Level 1 means resources are loaded but no controls exist yet; the draw methods still
			// create controls because they test for a level below 2.
			evSet.initializedLevel[2] = 1;
		}
		/// <summary>
		/// Piano 세팅 시작
		/// </summary>
		public void doSetting()
		{
			// Resources load only on the first call; later calls reuse them and only redraw.
			if (evSet.initializedLevel[2] == 0)
			{
				//이미지 초기화
				initialize_piano();
			}
			// -1 means no row mode chosen yet, so the config sets it once; after that the mode
			// buttons change it. A cfg_row_mode of "1" maps to PIANO_2ROW and any other value,
			// null included, maps to PIANO_1ROW.
			if (evSet.PianoRowMode == -1)
			{
				//EFSelect프라퍼티의 1 줄모드 2줄모드 설정값에 따른 PianoRowMode값 지정.
				if (uCfg.cfg_row_mode == "1")
				{
					evSet.PianoRowMode = Constomniano.PIANO_2ROW;
				}
				else
				{
					evSet.PianoRowMode = Constomniano.PIANO_1ROW;
				}
			}
			//Piano에서 나비게이션 세팅부분
			naviRectangle = new Rectangle(evSet.rHeight(60),
				evSet.env_sHeight / 2 - naviBar.Size.Height / 2,
				naviBar.Size.Width, naviBar.Size.Height);
			// Order matters. naviRectangle is computed just above and centred vertically: a screen
			// height of 640 and a bar height of 400 give Y = 320 - 200 = 120. draw_controls uses
			// that rectangle and creates naviBtnR, which draw_keycodename then reads. The
			// background is drawn first so everything else lands on top of it.
			draw_background();
			draw_controls();
			draw_keybutton();
			draw_keycodename();
			// Attach adds new handlers and a new timer on every call, so resetAllObject has to run
			// between two doSetting calls to keep one handler per event.
			Attach(owner);
			// From here on the draw methods move and repaint the existing controls instead of
			// creating them.
			evSet.initializedLevel[2] = 2;
		}

		/// <summary>
		/// A new Timer starts disabled; owner_MouseDown enables it when a press lands on the
		/// navigation strip.
		/// </summary>
		public void Attach(Form owner)
		{
			mTimer = new Timer();
			mTimer.Interval = 10;
			mTimer.Tick += new EventHandler(monitorMouseMove);
			owner.MouseDown += new MouseEventHandler(owner_MouseDown);
			owner.MouseMove += new MouseEventHandler(owner_MouseMove);
			owner.MouseUp += new MouseEventHandler(owner_MouseUp);
		}
		/// <summary>
		/// Removing freshly constructed delegates works because delegates compare equal by target
		/// and method. The timer's Tick handler is not removed here; resetAllObject disposes the
		/// timer instead.
		/// </summary>
		public void AttachRelease(Form owner)
		{
			owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
			owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
			owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
		}
		/// <summary>
		/// Starts drag tracking only for a left press inside naviRectangle: it records the start
		/// point, clears the tick count and enables the timer.
		/// </summary>
		public virtual void owner_MouseDown(Object sender, MouseEventArgs e)
		{
			if (naviRectangle.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
			{
				mouseMoveCompleted = false;
				mTimer.Enabled = true;
				mouseMoveFirstY = e.Y;
				mouseMoveFirstX = e.X;
				mouseMoveTick = 0;
			}
		}
		public virtual void owner_MouseMove(Object sender, MouseEventArgs e)
		{
			if (naviRectangle.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
			{
				int mouseGapY = e.Y - mouseMoveFirstY;
				int mouseGapX = e.X - mouseMoveFirstX;
				evSet.debug_print("마우스 움직인값", mouseGapY.ToString() + "/" + evSet.Pianocode);
				// A drag counts only while fewer than 8 ticks have passed since the press
				// (nominally 80 ms at the 10 ms interval) and only once per press. Vertical
				// distance beyond 15 pixels sets the direction: a press at Y 200 moved to Y 220
				// gives a gap of 20 and shifts down, while a move to Y 180 gives -20 and shifts
				// up.
				if (mouseMoveTick < 8 && !mouseMoveCompleted)
				{
					if (mouseGapY > 15)
					{
						evSet.debug_print("!!좌로굴리기", mouseGapY.ToString());
						half_octave(-1);
						mouseMoveCompleted = true;
					}
					if (mouseGapY < -15)
					{
						evSet.debug_print("!!우로굴리기", mouseGapY.ToString());
						half_octave(1);
						mouseMoveCompleted = true;
					}
				}
			}

		}
		/// <summary>
		/// A release inside the strip with no completed drag counts as a tap. Each navigation
		/// button whose one-shot press flag is set has the flag cleared and is passed to
		/// naviBtnR_Click. The left-button branch then ends tracking so the next press starts
		/// fresh.
		/// </summary>
		public virtual void owner_MouseUp(Object sender, MouseEventArgs e)
		{
			if (naviRectangle.Contains(e.X, e.Y))
			{
				if (!mouseMoveCompleted)
				{
					for (int i = 0; i < naviBtnR.Length; i++)
					{
						if (naviBtnR[i] != null)
						{
							if (naviBtnR[i].IsPressedOneTime)
							{
								naviBtnR[i].IsPressedOneTime = false;
								naviBtnR_Click(sender, e, i, naviBtnR[i]);
							}
						}
					}
				}
				if (e.Button == MouseButtons.Left)
				{
					mouseMoveCompleted = true;
					mTimer.Enabled = false;
					mouseMoveTick = 0;
				}
			}
		}

		/// <summary>
		/// Moves by half an octave by switching between the C and F layouts. curPos changes only
		/// when the step crosses a C. Up from C4 gives F4, and up again gives C5. Down from C4
		/// gives F3, and down again gives C3. A step past C0 or past the top position (7, or 6 in
		/// two-row mode, whose second row is curPos + 1) is refused.
		/// </summary>
		private void half_octave(int upDown)
		{
			evSet.debug_print("하프octave변경", upDown.ToString());
			if (evSet.Pianocode == "C" && upDown < 0 && curPos == 0) return;
			if (evSet.Pianocode == "F" && upDown > 0 && curPos + evSet.PianoRowMode >= 7) return;
			if (evSet.Pianocode == "C")
			{
				evSet.Pianocode = "F";
				if (upDown < 0 )
				{

					curPos--;
				}
			}
			else if (evSet.Pianocode == "F")
			{
				evSet.Pianocode = "C";
				if (upDown > 0 )
				{
					
					curPos++;
				}
			}
			// The new Pianocode and curPos take effect only when the keys are drawn again;
			// invalidating the owner asks for that repaint.
			evSet.SlidingOFF = 1;
			owner.Invalidate();
		}


		/// <summary>
		/// Only counts ticks; owner_MouseMove compares the count with 8 to decide whether a drag is
		/// still inside its window.
		/// </summary>
		private void monitorMouseMove(Object sender, EventArgs e)
		{
			mouseMoveTick++;
		}

		/// <summary>
		/// Creates the shared Speaker, applies the configured buffer length, opens it and creates
		/// one Sound per key number 1 to 88. Samples are read from files only when cfg_sndmemcpy is
		/// "1"; otherwise the Sound objects are created without loading. Slots that are already
		/// filled are skipped.
		/// </summary>
		public void setupSound()
		{
			speaker = new Speaker();
			try
			{
				// A null or empty setting keeps the Speaker's own default. If int.Parse rejects
				// the value or bufferLength throws, the catch shows the message and sets 180.
				if (uCfg.cfg_sndbuff != null && uCfg.cfg_sndbuff != "")
				{
					speaker.bufferLength(int.Parse(uCfg.cfg_sndbuff));
				}
			}
			catch (Exception e) 
			{
				MessageBox.Show("Sound Buffer error, default value setted\n"+e.Message);
				speaker.bufferLength(180);
			}
			

			

			speaker.open(44100, 16, true, 64, 64);

			String file = "";
			String cfg_sndMemcpy;
			cfg_sndMemcpy = uCfg.cfg_sndmemcpy;
			for (int i = 1; i <= 88; i++)
			{
				if (sound[i] == null)
				{
					sound[i] = new Sound();
					if (cfg_sndMemcpy == "1")
					{
						// Key 40 with the DEFAULT source loads <assembly
						// folder>\SOUNDBANK\grand_piano\40.hsv; with any other cfg_source the path
						// is <cfg_source>\grand_piano\40.hsv.
						if (uCfg.cfg_source == "DEFAULT")
						{
							file = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SOUNDBANK\\grand_piano\\" + i + ".hsv";
						}
						else
						{
							file = uCfg.cfg_source + "\\grand_piano\\" + i + ".hsv";
						}
						sound[i].load(file);
					}
				}
			}
		}

		/// <summary>
		/// 흑색 건반 위치 재오정
		/// 옥타브가 변할때 사용됨.
		/// </summary>
		private void setBlackYPos()
		{
			// Each of the 8 rows gets the same six rHeight-scaled offsets. The C and F layouts use
			// different sets because their white-key runs start on different notes, so the black
			// keys fall between other pairs of white keys.
			int[][] eCmode = new int[8][];
			int[][] eFmode = new int[8][];

			if (evSet.Pianocode == "C")
			{
				for (int j = 0; j < bBtnKeyYpos.Length;j++)
				{
					eCmode[j] = new int[] {evSet.rHeight(-25),evSet.rHeight(148),evSet.rHeight(256),evSet.rHeight(366),evSet.rHeight(551),evSet.rHeight(669) };
				}
				// The whole array is replaced, so any reference kept from an earlier call still
				// holds the old layout.
				bBtnKeyYpos = eCmode;
			}
			else
			{
				for (int j = 0; j < bBtnKeyYpos.Length; j++)
				{
					eFmode[j] = new int[] { evSet.rHeight(-25), evSet.rHeight(160), evSet.rHeight(260), evSet.rHeight(451), evSet.rHeight(559), evSet.rHeight(669) };
				}
				bBtnKeyYpos = eFmode;
			}
		}

		/// <summary>
		/// 키보드 버튼을 그려줌.
		/// </summary>
		public void draw_keybutton()
		{
			// Each white key sits one whiteNormal.Height below the previous one, starting at the
			// top edge; kbXpos2 holds this Y coordinate and kbXpos the X.
			int kbYpos = whiteNormal.Height;
			int kbXpos = 0;
			int kbXpos2 = 0;
			
			int curKey;

			// Rows are octave positions (curPos), and entries are key numbers 1 to 88 used to
			// index sound, with 0 meaning no key. A C-layout white row runs from one C to the
			// next: row 4, labelled C4 by draw_keycodename, holds 40 to 52. Row 0 has zeros for
			// positions below key 1.
			int[][] eArrWKey = new int[8][];
			eArrWKey[0] = new int[] { 0, 0, 0, 0, 0, 1, 3, 4 };
			eArrWKey[1] = new int[] { 4, 6, 8, 9, 11, 13, 15, 16 };
			eArrWKey[2] = new int[] { 16, 18, 20, 21, 23, 25, 27, 28 };
			eArrWKey[3] = new int[] { 28, 30, 32, 33, 35, 37, 39, 40 };
			eArrWKey[4] = new int[] { 40, 42, 44, 45, 47, 49, 51, 52 };
			eArrWKey[5] = new int[] { 52, 54, 56, 57, 59, 61, 63, 64 };
			eArrWKey[6] = new int[] { 64, 66, 68, 69, 71, 73, 75, 76 };
			eArrWKey[7] = new int[] { 76, 78, 80, 81, 83, 85, 87, 88 };

			// Six black keys per row; each row's last entry repeats the first of the next row, and
			// row 7 ends with 0 past key 88.
			int[][] eArrBKey = new int[8][];
			eArrBKey[0] = new int[] { 0, 0, 0, 0, 0, 2 };
			eArrBKey[1] = new int[] { 5, 7, 10, 12, 14, 17 };
			eArrBKey[2] = new int[] { 17, 19, 22, 24, 26, 29 };
			eArrBKey[3] = new int[] { 29, 31, 34, 36, 38, 41 };
			eArrBKey[4] = new int[] { 41, 43, 46, 48, 50, 53 };
			eArrBKey[5] = new int[] { 53, 55, 58, 60, 62, 65 };
			eArrBKey[6] = new int[] { 65, 67, 70, 72, 74, 77 };
			eArrBKey[7] = new int[] { 77, 79, 82, 84, 86, 0 };

			// F-layout rows start five key numbers above the C row at the same position: row 4
			// runs 45 to 57, and row 7 ends in zeros past key 88.
			int[][] arrWKEy2 = new int[8][];
			arrWKEy2[0] = new int[] { 0, 0, 1, 3, 4, 6, 8, 9 };
			arrWKEy2[1] = new int[] { 9, 11, 13, 15, 16, 18, 20, 21 };
			arrWKEy2[2] = new int[] { 21, 23, 25, 27, 28, 30, 32, 33 };
			arrWKEy2[3] = new int[] { 33, 35, 37, 39, 40, 42, 44, 45 };
			arrWKEy2[4] = new int[] { 45, 47, 49, 51, 52, 54, 56, 57 };
			arrWKEy2[5] = new int[] { 57, 59, 61, 63, 64, 66, 68, 69 };
			arrWKEy2[6] = new int[] { 69, 71, 73, 75, 76, 78, 80, 81 };
			arrWKEy2[7] = new int[] { 81, 83, 85, 87, 88, 0, 0, 0 };

			int[][] arrBKEy2 = new int[8][];
			arrBKEy2[0] = new int[] { 0, 0, 2, 5, 7, 10 };
			arrBKEy2[1] = new int[] { 10, 12, 14, 17, 19, 22 };
			arrBKEy2[2] = new int[] { 22, 24, 26, 29, 31, 34 };
			arrBKEy2[3] = new int[] { 34, 36, 38, 41, 43, 46 };
			arrBKEy2[4] = new int[] { 46, 48, 50, 53, 55, 58 };
			arrBKEy2[5] = new int[] { 58, 60, 62, 65, 67, 70 };
			arrBKEy2[6] = new int[] { 70, 72, 74, 77, 79, 82 };
			arrBKEy2[7] = new int[] { 82, 84, 86, 0, 0, 0 };

			int[][] wKeySoundInfo = null;
			int[][] bKeySoundInfo = null;

			// The layout selects both the key tables and the LED that is lit.
			if (evSet.Pianocode == "C")
			{
				if (uCfg.cfg_led == "1")
				{
					setLedStatus(0); //C
				}
				wKeySoundInfo = eArrWKey;
				bKeySoundInfo = eArrBKey;
			}
			else
			{
				if (uCfg.cfg_led == "1")
				{
					setLedStatus(2); //F
				}
				wKeySoundInfo = arrWKEy2;
				bKeySoundInfo = arrBKEy2;
			}
			setBlackYPos();	//black키 높이 재조정

			// PianoRowMode가 0이면 한줄 피아노로 대기
			// PianoRowMode가 1이면 두줄 피아노로 대기
			double baseRate;
			// Two-row mode draws every key at half width (Env_resRateX 0.5), so the two rows fit
			// side by side.
			if (evSet.PianoRowMode == Constomniano.PIANO_2ROW)
			{
				baseRate = 0.5;
			}
			else
			{
				baseRate = 1.0;
			}
			int chordSizeGap = 0;
			// With multi-chord on, the chord bar's width is kept free at the right edge and every
			// key position is shifted by part of it.
			if (uCfg.cfg_multic == "1")
			{
				chordSizeGap = chordBar.Size.Width;
			}

			#region 하얀 건반을 그림. (for)
			for (int i = 0; i < wBtnKey.Length; i++)
			{
				// Entries are read in reverse, so i = 0 at the top of the screen is the highest
				// key: with curPos 4 in the C layout, i = 0 gets 52 and i = 7 gets 40.
				curKey = wKeySoundInfo[curPos][(wBtnKey.Length - i -1)];
				#region [ (하얀 더미를 그림)
				if (evSet.PianoRowMode == Constomniano.PIANO_2ROW)
				{ //2줄모드일땐 우측에 더미를 그려줌
					// whiteDumm is stretched behind each row before its keys are painted; in
					// two-row mode it is narrowed by half the chord gap.
					gxBuffer.DrawImage(whiteDumm,
						new Rectangle(evSet.env_sWidth - (int)(whiteDumm.Width * baseRate) - (chordSizeGap / 2), kbXpos2,
							(int)(whiteDumm.Width * baseRate)-(chordSizeGap / 2), whiteDumm.Height), //이미지 표시될 위치
						new Rectangle(0, 0, whiteDumm.Size.Width, whiteDumm.Size.Height), //잘라낼 이미지 크기
						GraphicsUnit.Pixel);
					if (uCfg.cfg_multic == "1")
					{
						int chorSizeDevider2;	//멀티코드 좌표 축소를 담당
						
						if (evSet.PianoRowMode < 0)
						{
							chorSizeDevider2 = 1;
						}
						else
						{
							chorSizeDevider2 = evSet.PianoRowMode + 1; //2의 배수로 더해줌.
						}
						// In this branch PianoRowMode is the two-row value (1 by the comment
						// above), so the divider is 2 and a quarter of the gap is added back. For
						// a key width of 200 scaled to 100 and a gap of 40: kbXpos = W - 100 - 40
						// + 10 = W - 130.
						kbXpos = evSet.env_sWidth - (int)(whiteNormal.Width * baseRate) - chordSizeGap + chordSizeGap / (chorSizeDevider2 * 2);
					}
					else
					{
						kbXpos = evSet.env_sWidth - (int)(whiteNormal.Width * baseRate) - (chordSizeGap / 2);
					}
					// Below level 2 the controls do not exist yet; afterwards the same objects are
					// moved with reDraw and get the current chord gap.
					if (evSet.initializedLevel[2] < 2)
					{
						wBtnKey[i] = new InsControlPiano(owner, new Point(kbXpos, kbXpos2),
						curKey.ToString(), curKey, speaker, uCfg,evSet,chordSizeGap,evSet.DamperON);
					}
					else
					{
						wBtnKey[i].ChordModeSize = chordSizeGap;
						wBtnKey[i].reDraw(new Point(kbXpos, kbXpos2));
					}
				}
				else
				{
					gxBuffer.DrawImage(whiteDumm,
						new Rectangle(evSet.env_sWidth - (int)(whiteDumm.Width * baseRate), kbXpos2,
						(int)(whiteDumm.Width * baseRate), whiteDumm.Height), //이미지 표시될 위치
						new Rectangle(0, 0, whiteDumm.Size.Width, whiteDumm.Size.Height), //잘라낼 이미지 크기
						GraphicsUnit.Pixel);

					if (evSet.initializedLevel[2] < 2)
					{
						wBtnKey[i] = new InsControlPiano(owner, new Point(evSet.env_sWidth - (int)(whiteNormal.Width * baseRate) - (chordSizeGap/2), kbXpos2),
								curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else
					{
						wBtnKey[i].ChordModeSize = chordSizeGap;
						wBtnKey[i].reDraw(new Point(evSet.env_sWidth - (int)(whiteNormal.Width * baseRate) - (chordSizeGap / 2), kbXpos2));
					}
				}
				// Scale, images and sound are reassigned on every pass because a layout or
				// position change may have given this slot a different key number.
				wBtnKey[i].Env_resRateX = baseRate;
				wBtnKey[i].Env_resRateY = 1;
				wBtnKey[i].Image = whiteNormal;
				wBtnKey[i].ImageDown = whitePressed;
				wBtnKey[i].Sound = sound[curKey];
				wBtnKey[i].SoundFile = curKey.ToString();
				wBtnKey[i].Paint(gxBuffer);
				//다음 Y좌표로 이동
				kbXpos2 += kbYpos;
				#endregion
			}

			if (evSet.PianoRowMode == Constomniano.PIANO_2ROW)
			{
				//두줄 피아노일경우 아래줄까지 계산
				kbXpos2 = 0;
				for (int i = 0; i < wBtnKey.Length; i++)
				{
					// The second row is one octave higher: with curPos 4 in the C layout it reads
					// row 5, from 64 at the top down to 52.
					curKey = wKeySoundInfo[curPos + 1][(wBtnKey.Length - i -1)];
					#region [ (하얀 더미를 그림)
					// The second row's dummy starts two scaled key widths from the right edge,
					// left of the first row.
					gxBuffer.DrawImage(whiteDumm,
						new Rectangle(evSet.env_sWidth - (int)(whiteDumm.Width * baseRate) * 2, kbXpos2,
							((int)(whiteDumm.Width * baseRate)) - (chordSizeGap / 2), whiteDumm.Height), //이미지 표시될 위치
						new Rectangle(0, 0, whiteDumm.Size.Width, whiteDumm.Size.Height), //잘라낼 이미지 크기
						GraphicsUnit.Pixel);
					if (uCfg.cfg_multic == "1")
					{
						// With multi-chord on, the second row uses a fixed scaled X instead of one
						// derived from the key widths.
						kbXpos = evSet.rWidth(200);	
					}
					else
					{
						kbXpos = evSet.env_sWidth - (int)(whiteNormal.Width * baseRate) - (int)(whiteDumm.Width * baseRate);
					}
						
					// The second-row arrays can still be null at level 2 if setup first ran in
					// one-row mode, so the next branch creates them on demand.
					if (evSet.initializedLevel[2] < 2)
					{
						wBtnKey2[i] = new InsControlPiano(owner, new Point(kbXpos, kbXpos2),
							curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else if (wBtnKey2[i] == null)
					{
						wBtnKey2[i] = new InsControlPiano(owner, new Point(kbXpos, kbXpos2),
							curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else
					{
						wBtnKey2[i].ChordModeSize = chordSizeGap;
						wBtnKey2[i].reDraw(new Point(kbXpos, kbXpos2));
					}

					wBtnKey2[i].Env_resRateX = baseRate;
					wBtnKey2[i].Env_resRateY = 1;
					wBtnKey2[i].Image = whiteNormal;
					wBtnKey2[i].ImageDown = whitePressed;
					wBtnKey2[i].Sound = sound[curKey];
					wBtnKey2[i].SoundFile = curKey.ToString();
					wBtnKey2[i].Paint(gxBuffer);
					//다음 Y좌표로 이동
					kbXpos2 += kbYpos;
					#endregion
				}
			}
			#endregion

			#region 흑색 건반을 그림 (for)

			// One-row black keys sit at X env_TopBar; two-row mode uses fixed scaled X positions,
			// 270 with the chord bar and 297 without.
			int temp_init_pos = evSet.env_TopBar;
			for (int i = 0; i < bBtnKey.Length; i++)
			{
				// The key number is read in reverse like the white keys, while Y uses i directly;
				// the offsets grow with i, so i = 0 is the top and highest black key.
				curKey = bKeySoundInfo[curPos][(bBtnKey.Length -i - 1)];
				if (evSet.PianoRowMode == Constomniano.PIANO_2ROW)
				{
					if (uCfg.cfg_multic == "1")
					{
						temp_init_pos = evSet.rWidth(270);
					}
					else
					{
						temp_init_pos = evSet.rWidth(297);
					}
					if (evSet.initializedLevel[2] < 2)
					{
						bBtnKey[i] = new InsControlPiano(owner, new Point(temp_init_pos, bBtnKeyYpos[curPos][i]),
							curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else
					{
						bBtnKey[i].ChordModeSize = chordSizeGap;
						bBtnKey[i].reDraw(new Point(temp_init_pos, bBtnKeyYpos[curPos][i]));
					}
				}
				else
				{
					if (evSet.initializedLevel[2] < 2)
					{
						bBtnKey[i] = new InsControlPiano(owner, new Point(temp_init_pos, bBtnKeyYpos[curPos][i]),
							curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else
					{
						bBtnKey[i].ChordModeSize = chordSizeGap;
						bBtnKey[i].reDraw(new Point(temp_init_pos, bBtnKeyYpos[curPos][i]));
					}
				}
				// Black keys are painted after all the white keys so they overlap them in the
				// buffer.
				bBtnKey[i].Env_resRateX = baseRate;
				bBtnKey[i].Env_resRateY = 1;
				bBtnKey[i].Image = blackNormal;
				bBtnKey[i].ImageDown = blackPressed;
				bBtnKey[i].Sound = sound[curKey];
				bBtnKey[i].SoundFile = curKey.ToString();
				bBtnKey[i].Paint(gxBuffer);
			}
			if (evSet.PianoRowMode == Constomniano.PIANO_2ROW)
			{
				//두줄 피아노일경우 아래줄까지 계산
				for (int i = 0; i < bBtnKey.Length; i++)
				{
					// Second-row black keys take their key numbers from curPos + 1 but reuse the
					// first row's Y offsets, all at X env_TopBar.
					curKey = bKeySoundInfo[curPos + 1][(bBtnKey.Length - i - 1)];
					if (evSet.initializedLevel[2] < 2)
					{
						bBtnKey2[i] = new InsControlPiano(owner, new Point(evSet.env_TopBar, bBtnKeyYpos[curPos][i]),
							curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else if (bBtnKey2[i] == null)
					{
						bBtnKey2[i] = new InsControlPiano(owner, new Point(evSet.env_TopBar, bBtnKeyYpos[curPos][i]),
							curKey.ToString(), curKey, speaker, uCfg, evSet, chordSizeGap, evSet.DamperON);
					}
					else
					{
						bBtnKey2[i].ChordModeSize = chordSizeGap;
						bBtnKey2[i].reDraw(new Point(evSet.env_TopBar, bBtnKeyYpos[curPos][i]));
					}
					bBtnKey2[i].Env_resRateX = baseRate;
					bBtnKey2[i].Env_resRateY = 1;
					bBtnKey2[i].Image = blackNormal;
					bBtnKey2[i].ImageDown = blackPressed;
					bBtnKey2[i].Sound = sound[curKey];
					bBtnKey2[i].SoundFile = curKey.ToString();
					bBtnKey2[i].Paint(gxBuffer);
				}
			}
			#endregion
			// The chord bar is painted last so it sits over the right edge of the keys.
			if (uCfg.cfg_multic == "1")
			{
				draw_multic_bar();
			}
		}

		/// <summary>
		/// Works in two ways, chosen by evSet.redrawChordBar. When the flag is set, it paints the
		/// normal chord bar straight onto the form, with magenta treated as transparent, then
		/// clears the flag and sets ChordSetted to 0 so a new press can register. Otherwise it
		/// creates or moves chordBarBtn at the right edge and paints it into the buffer.
		/// </summary>
		private void draw_multic_bar()
		{
			int chordSizeGap = 0;
			if (uCfg.cfg_multic == "1")
			{
				chordSizeGap = chordBar.Size.Width;
			}
			if (evSet.redrawChordBar)
			{
				// CreateGraphics draws on the visible form rather than the buffer, so this redraw
				// shows without a repaint; the finally block disposes it even if drawing throws.
				Graphics chordgx = owner.CreateGraphics();
				try
				{
					ImageAttributes chordAttr = new ImageAttributes();
					chordAttr.SetColorKey(Color.Magenta, Color.Magenta);
					Rectangle chordRect = new Rectangle(evSet.env_sWidth - chordSizeGap, 0, chordBar.Width, chordBar.Height);
					chordgx.DrawImage(chordBar, chordRect, 0, 0, chordBar.Size.Width, chordBar.Size.Height, GraphicsUnit.Pixel,chordAttr);
					evSet.redrawChordBar = false;
					evSet.ChordSetted = 0;
				}
				finally
				{
					if (chordgx != null)
					{
						chordgx.Dispose();
					}
				}
			}
			else
			{
				if (evSet.initializedLevel[2] < 2)
				{
					chordBarBtn = new InsControlPiano(owner, new Point(evSet.env_sWidth - chordSizeGap, 0),
						"",999, speaker, uCfg, evSet);
				}
				else if (chordBarBtn == null)
				{
					chordBarBtn = new InsControlPiano(owner, new Point(evSet.env_sWidth - chordSizeGap, 0),
						"", 999, speaker, uCfg, evSet);
				}
				else
				{
					chordBarBtn.reDraw(new Point(evSet.env_sWidth - chordSizeGap, 0));
				}
				chordBarBtn.Env_resRateX = 1;
				chordBarBtn.Env_resRateY = 1;
				chordBarBtn.Image = chordBar;
				chordBarBtn.ImageDown = chordBar_pressed;
				chordBarBtn.MouseUpReDraw = false;
				chordBarBtn.Paint(gxBuffer);
			}
			
		}

		#region Text Rotate
		/// <summary>
		/// Returns a Font object that can be rotated by 
		/// passing the angle and font size as parameters  
		/// </summary>
		/// <param name="angleInDegrees">Angle to Rotate the Font</param>
		/// <param name="fontSize">Size of the font</param>
		/// <returns>Font Object</returns>
		private Font CreateRotatedFont(string fontname,int angleInDegrees,float fontSize)
		{
			// Get the LOGFONT object
			LogFont lf = new LogFont();
			// A Graphics is created only to read the vertical DPI. Height is scaled from 96 DPI: a
			// fontSize of -7 at 192 DPI gives -14. The returned Font takes the face name, the
			// absolute height in pixels (14 in that example) and bold or regular from lf.
			Graphics gx = owner.CreateGraphics();
			int dpiY = 96;
			lf.Height = (int)((fontSize * gx.DpiY) / dpiY);
			lf.Escapement = angleInDegrees * 10;		// angle in tenth of degrees
			lf.Orientation = lf.Escapement;					// normal writing direction
			lf.FaceName = fontname;
			lf.Weight = LogFontWeight.Bold;
			lf.CharSet = LogFontCharSet.Default;
			lf.OutPrecision = LogFontPrecision.Default;
			lf.ClipPrecision = LogFontClipPrecision.Default;
			lf.Quality = LogFontQuality.ClearType;
			lf.PitchAndFamily = LogFontPitchAndFamily.Default;
			gx.Dispose();

			return new Font(lf.FaceName, Math.Abs(lf.Height), lf.Weight == LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
		}
		#endregion
		/// <summary>
		/// 배경그림을 그려줌
		/// </summary>
		public void draw_background()
		{
			// Source and destination rectangles have the same size, so the top board is drawn
			// unscaled at the origin.
			gxBuffer.DrawImage(topBoard,
				new Rectangle(0, 0, topBoard.Size.Width, topBoard.Size.Height), //이미지 표시될 위치
				new Rectangle(0, 0, topBoard.Size.Width, topBoard.Size.Height), //잘라낼 이미지 크기
				GraphicsUnit.Pixel);
		}

		#region Key pad 단축키
		/// <summary>
		/// Does nothing unless cfg_led is "1". Otherwise it clears LED ids 0 and 2 and then lights
		/// ledid; an id of 99 or more only clears.
		/// </summary>
		public void setLedStatus(uint ledid)
		{
			if (uCfg.cfg_led == "1")
			{
				ls = new ledStatus();
				if (uCfg.cfg_led == "1")
				{
					ls.SetLedStatus(0, 0x00); //Green
					ls.SetLedStatus(2, 0x00); //Red
					if (ledid < 99)
					{
						ls.SetLedStatus(ledid, 0x01);
					}
				}
			}
		}
		/// <summary>
		/// Clears the same two LED ids that setLedStatus uses; called from resetAllObject.
		/// </summary>
		public void offLedStatus()
		{
			if (uCfg.cfg_led == "1")
			{
				ls = new ledStatus();
				ls.SetLedStatus(0, 0x00); //Green
				ls.SetLedStatus(2, 0x00); //Red
			}
		}
		#endregion

		#region 우측 Navigation 바 세팅
		public void draw_keycodename()
		{
			//하단에 커런트포지션 표시
			int curKeyCode = curPos;
			// Two specific device names get a different face at size 20; every other device gets a
			// bold 14-point font.
			Font pFont;
			if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
			{
				pFont = new Font("삼성 고딕체", 20, FontStyle.Bold);
			}
			else
			{
				pFont = new Font("Arial", 14, FontStyle.Bold);
			}

			SolidBrush sbBlack = new SolidBrush(Color.Black);
			int labelGapY = evSet.rHeight(45);
			int labelX = evSet.rWidth(200);
			int secondRowLabelX = evSet.rWidth(140);
			int firstRowLabelX = evSet.rWidth(300);
			// One row shows a single label such as "C4". Two rows show the higher position, for
			// example "C5", at the left X and the current one, "C4", at the right X.
			if (evSet.PianoRowMode == Constomniano.PIANO_1ROW)
			{
				gxBuffer.DrawString(evSet.Pianocode + curKeyCode.ToString(), pFont, sbBlack, labelX, evSet.env_sHeight - labelGapY - 5);
			}
			else
			{
				gxBuffer.DrawString(evSet.Pianocode + (curKeyCode + 1).ToString(), pFont, sbBlack, secondRowLabelX, evSet.env_sHeight - labelGapY - 5);
				gxBuffer.DrawString(evSet.Pianocode + curKeyCode.ToString(), pFont, sbBlack, firstRowLabelX, evSet.env_sHeight - labelGapY - 5);
			}
			Font cFont;
			if (evSet.env_deviceName == "SCH-M490" || evSet.env_deviceName == "SCH-M495")
			{
				// A size of -7 gives a negative LOGFONT height, which CreateRotatedFont turns into
				// a 7-pixel font at 96 DPI.
				cFont = CreateRotatedFont("삼성 고딕체", 90, -7);
			}
			else
			{
				cFont = CreateRotatedFont("Arial", 90, -7);
				
			}
			// Needs naviBtnR filled by draw_controls; each button gets its position label, such as
			// "F0" to "F7" in the F layout, placed from its client area.
			for (int i = 0; i < naviBtnR.Length; i++)
			{
				gxBuffer.DrawString(evSet.Pianocode + i.ToString(), cFont, sbBlack,
					(naviBtnR[i].getClientArea.X + naviBtn.Width / 2) + evSet.rWidth(8),
					naviBtnR[i].getClientArea.Y + naviBtnR[i].getClientArea.Height - evSet.rHeight(8),
					new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
			}

			// The fonts and brush are created on every call, so they are released here.
			pFont.Dispose();
			sbBlack.Dispose();
			cFont.Dispose();
		}
		#endregion
		/// <summary>
		/// 컨트롤들 그려줌
		/// </summary>
		public void draw_controls()
		{
			//1Row버튼
			if (evSet.initializedLevel[2] < 2)
			{
				// The two mode buttons are centred at one quarter and three quarters of env_TopBar
				// and bottom-aligned rHeight(5) above the screen edge.
				mode1RowBtn = new InsControlPiano(owner, new Point(
					evSet.env_TopBar / 4 - mode_1row.Size.Width / 2,
					evSet.env_sHeight - mode_1row.Size.Height - evSet.rHeight(5)), "", 999, speaker, uCfg,evSet);
			}
			else
			{
				mode1RowBtn.reDraw(new Point(
					evSet.env_TopBar / 4 - mode_1row.Size.Width / 2,
					evSet.env_sHeight - mode_1row.Size.Height - evSet.rHeight(5)));
			}
			mode1RowBtn.Env_resRateX = 1;
			mode1RowBtn.Env_resRateY = 1;
			// The active mode's button uses its pressed image as its normal image, so it appears
			// held down.
			if (evSet.PianoRowMode == Constomniano.PIANO_1ROW)
			{
				//0번(그대로)는 한줄 1번(2배로늘림)은 두줄
				mode1RowBtn.Image = mode_1row_pressed;
			}
			else
			{
				mode1RowBtn.Image = mode_1row;
			}
			mode1RowBtn.ImageDown = mode_1row_pressed;
			mode1RowBtn.Paint(gxBuffer);

			//2Row버튼
			if (evSet.initializedLevel[2] < 2)
			{
				mode2RowBtn = new InsControlPiano(owner, new Point(
					evSet.env_TopBar / 4 * 3 - mode_1row.Size.Width / 2,
					evSet.env_sHeight - mode_2row.Size.Height - evSet.rHeight(5)), "", 999, speaker, uCfg,evSet);
			}
			else
			{
				mode2RowBtn.reDraw(new Point(
					evSet.env_TopBar / 4 * 3 - mode_1row.Size.Width / 2,
					evSet.env_sHeight - mode_2row.Size.Height - evSet.rHeight(5)));
			}

			mode2RowBtn.Env_resRateX = 1;
			mode2RowBtn.Env_resRateY = 1;
			if (evSet.PianoRowMode == Constomniano.PIANO_2ROW)
			{
				mode2RowBtn.Image = mode_2row_pressed;
			}
			else
			{
				mode2RowBtn.Image = mode_2row;
			}
			mode2RowBtn.ImageDown = mode_2row_pressed;
			mode2RowBtn.Paint(gxBuffer);
			// Magenta pixels of the navigation bar are treated as transparent.
			ImageAttributes attr = new ImageAttributes();
			attr.SetColorKey(Color.Magenta, Color.Magenta);
			gxBuffer.DrawImage(naviBar,
				naviRectangle,
				0,0,naviBar.Size.Width,naviBar.Size.Height, GraphicsUnit.Pixel, attr);

			for (int i = 0; i < naviBtnR.Length; i++)
			{
				//우측 나비게이션 버튼그리기
				
				if (evSet.initializedLevel[2] < 2)
				{
					// Button i sits (i + 1) image heights above the rectangle bottom: with a
					// bottom at 520 and 50-pixel images, button 0 is at Y 470 and button 7 at Y
					// 120.
					naviBtnR[i] = new InsControlPiano(owner, new Point(evSet.rWidth(58),
						naviRectangle.Y + naviRectangle.Height - ((i + 1) * naviBtnRImg.Height)), "", 999, speaker, uCfg,evSet);
				}
				else
				{
					naviBtnR[i].reDraw(
					new Point(evSet.rWidth(58),
						naviRectangle.Y + naviRectangle.Height - ((i + 1) * naviBtnRImg.Height)));
				}
				naviBtnR[i].Env_resRateX = 1;
				naviBtnR[i].Env_resRateY = 1;
				naviBtnR[i].Image = naviBtnRImg;
				naviBtnR[i].ImageDown = naviBtnRImg;
				naviBtnR[i].Paint(gxBuffer);
			}
			//나비게이션 위치 지정 앞의 배경색이 들어오는 색이고 뒤의 배경색은 원래 컨트롤의 배경색임. 반전 / not
			PlatformAPIs alpha = new PlatformAPIs();
			// curPos outside 0 to 7 would throw IndexOutOfRangeException here.
			Rectangle bl = naviBtnR[curPos].getClientArea;
			Rectangle blut = new Rectangle(bl.X, naviBtnR[curPos].getClientArea.Y, naviBtnR[curPos].getClientArea.Width, naviBtnR[curPos].getClientArea.Height);

			if (evSet.PianoRowMode == Constomniano.PIANO_1ROW)
			{
				alpha.DrawAlpha(gxBuffer, naviBtn, (byte)Math.Round(152.4, 0), blut.X, blut.Y, naviBtn.Size.Width, naviBtn.Size.Height, 0, 0, naviBtn.Size.Width, naviBtn.Size.Height);
			}
			else
			{
				alpha.DrawAlpha(gxBuffer, naviBtn2, (byte)Math.Round(152.4, 0), blut.X, blut.Y - naviBtn.Height, naviBtn2.Size.Width, naviBtn2.Size.Height, 0, 0, naviBtn2.Size.Width, naviBtn2.Size.Height);
			}


			#region 빨간 Damper 버튼 표시부분

			if (evSet.initializedLevel[2] < 2)
			{
				// Placed just left of env_TopBar, one damper image height plus rHeight(5) from the
				// top.
				damperBtn = new InsControlPiano(owner, new Point(
				evSet.env_TopBar - damper_on.Size.Width - evSet.rWidth(3),
					damper_on.Size.Height + evSet.rHeight(5)), "", 999, speaker, uCfg,evSet);
			}
			else
			{
				damperBtn.reDraw(new Point(
				evSet.env_TopBar - damper_on.Size.Width - evSet.rWidth(3),
					damper_on.Size.Height + evSet.rHeight(5)));
			}
			
			damperBtn.Env_resRateX = 1;
			damperBtn.Env_resRateY = 1;
			{
				// The normal image shows the current damper state and the pressed image shows the
				// state a press will switch to.
				if (evSet.DamperON)
				{
					damperBtn.Image = damper_on;
					damperBtn.ImageDown = damper_off;
				}
				else
				{
					damperBtn.Image = damper_off;
					damperBtn.ImageDown = damper_on;
				}
			}
			damperBtn.Paint(gxBuffer);
			


			#endregion
		}
		#endregion
		#region Button Event
		//버튼 이벤트
		public void timerCheckButton(Object sender, EventArgs e)
		{
			// Each control reports a press through IsPressedOneTime, which is cleared here so each
			// press is handled once. A damper press toggles evSet.DamperON and asks for a repaint;
			// mode presses switch the row layout.
			if (damperBtn != null)
			{
				if (damperBtn.IsPressedOneTime)
				{
					damperBtn.IsPressedOneTime = false;
					if (evSet.DamperON)
					{
						evSet.DamperON = false;
					}
					else
					{
						evSet.DamperON = true;
					}
					evSet.SlidingOFF = 1;
					owner.Invalidate();
				}
			}		
			if (mode1RowBtn != null)
			{
				if (mode1RowBtn.IsPressedOneTime)
				{
					mode1RowBtn.IsPressedOneTime = false;
					row_one_mode();
				}
			}
			if (mode2RowBtn != null)
			{
				if (mode2RowBtn.IsPressedOneTime)
				{
					mode2RowBtn.IsPressedOneTime = false;
					row_two_mode();
				}
			}
			if (chordBarBtn != null)
			{
				// A chord press is taken only while ChordSetted is 0 and sets it to 1. While
				// ChordSetted is 1 the press flag stays set, so the press is taken once
				// draw_multic_bar resets ChordSetted to 0.
				if (chordBarBtn.IsPressedOneTime && evSet.ChordSetted == 0)
				{
					evSet.ChordSetted = 1;//멀티코드 버튼표현(리턴값만 받음)
					chordBarBtn.IsPressedOneTime = false;
				}
				// When redrawChordBar is set, draw_multic_bar takes its direct-to-screen path.
				if (evSet.redrawChordBar)
				{
					draw_multic_bar();	//멀티코드그림 그리는 함수
					evSet.redrawChordBar = false;
				}
			}
		}

		/// <summary>
		/// Switching modes calls resetAllObject to drop handlers, the timer and child state; the
		/// new layout appears when the keys are drawn again after the invalidate.
		/// </summary>
		private void row_two_mode()
		{
			evSet.debug_print("두줄모드 시작");
			evSet.PianoRowMode = Constomniano.PIANO_2ROW;
			// The second row reads curPos + 1, so the top position 7 moves down to 6.
			if (curPos == 7) curPos = 6;
			resetAllObject();
			evSet.SlidingOFF = 1;
			owner.Invalidate();
		}

		/// <summary>
		/// No cap on curPos is needed here, since one row reads only the table row at curPos.
		/// </summary>
		private void row_one_mode()
		{
			evSet.PianoRowMode = Constomniano.PIANO_1ROW;
			resetAllObject();
			evSet.SlidingOFF = 1;
			owner.Invalidate();
		}

		/// <summary>
		/// Position 7 is refused in two-row mode because the second row would read table row 8,
		/// past the 8 rows of the key tables. Otherwise curPos is set and naviBtn is drawn into the
		/// buffer over the tapped button at once, ahead of the full redraw.
		/// </summary>
		private void naviBtnR_Click(Object sender, EventArgs e, int sCurPos,InsControlPiano naviBtnR)
		{
			if ((evSet.PianoRowMode == Constomniano.PIANO_2ROW) && (sCurPos == 7))//두줄피아노에서 -나치일때 두줄을 다못짚으므로 무시
			{
				return;
			}
			curPos = sCurPos;
			ImageAttributes attr = new ImageAttributes();
			attr.SetColorKey(Color.Magenta, Color.Magenta);
			Rectangle bl = naviBtnR.getClientArea;
			Rectangle blut = new Rectangle(bl.X, naviBtnR.getClientArea.Y, naviBtnR.getClientArea.Width, naviBtnR.getClientArea.Height);
			gxBuffer.DrawImage(naviBtn, blut, 0, 0, naviBtn.Size.Width, naviBtn.Size.Height, GraphicsUnit.Pixel, attr);
			evSet.SlidingOFF = 1;
			owner.Invalidate();
		}
		/// <summary>
		/// Undoes Attach and clears per-control state: it removes the mouse handlers, turns the
		/// LEDs off, stops and disposes the timer, then calls resetAllObject on every child control
		/// that exists. Arrays and images are kept, so a later doSetting at level 2 reuses the
		/// controls and Attach supplies a new timer.
		/// </summary>
		public void resetAllObject()
		{
			AttachRelease(owner);
			offLedStatus();
			if (mTimer != null)
			{
				mTimer.Enabled = false;
			}
			if (mTimer != null)
			{
				mTimer.Dispose();
			}
			if (mode1RowBtn != null)
			{
				mode1RowBtn.resetAllObject();
			}
			if (mode2RowBtn != null)
			{
				mode2RowBtn.resetAllObject();
			}
			if (damperBtn != null)
			{
				damperBtn.resetAllObject();
			}
			if (chordBarBtn != null)
			{
				chordBarBtn.resetAllObject();
			}

			for (int i = 0; i < bBtnKey.Length; i++)
			{
				if (bBtnKey[i] != null)
				{
					bBtnKey[i].resetAllObject();
				}
				if (bBtnKey2[i] != null)
				{
					bBtnKey2[i].resetAllObject();
				}
			}
			for (int i = 0; i < wBtnKey.Length; i++)
			{
				if (wBtnKey[i] != null)
				{
					wBtnKey[i].resetAllObject();
				}
				if (wBtnKey2[i] != null)
				{
					wBtnKey2[i].resetAllObject();
				}
			}
			for (int i = 0; i < naviBtnR.Length; i++)
			{
				if (naviBtnR[i] != null)
				{
					naviBtnR[i].resetAllObject();
				}
			}
			// Finalization of this object is suppressed each time a reset runs.
			GC.SuppressFinalize(this);
		}

		#endregion
		/// <summary>
		/// The finalizer passes false, which skips resetAllObject and only sets the disposed flag.
		/// </summary>
		~InsPiano()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);

		}
		protected virtual void Dispose(Boolean isDisposing)
		{
			// Repeated calls do nothing after the first, whichever path triggered it.
			if (_alreadyDisposed) return;
			if (isDisposing)
			{
				resetAllObject();
			}
			_alreadyDisposed = true;
		}


	}
}
