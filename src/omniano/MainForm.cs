/*
 * Runs a full-screen form that owns one screen-sized off-screen bitmap. The main menu, piano,
 * flute, drum, info, message box and configuration objects all draw into that bitmap, and OnPaint
 * copies it to the screen. A mode switch is requested by setting evSet.PAINTMODE and invalidating
 * the form. When OnPaint sees PAINTMODE differ from PAINTMODE_PREV, it sets up the new mode, draws
 * the side tab strip for instrument modes and slides from a saved copy of the previous screen to
 * the new one. A 10 ms timer polls the tab buttons, optionally follows the motion sensor to rotate
 * the screen, and passes each tick to the active mode's own button check.
 */
using System;
using System.Xml.Serialization;
using System.Threading;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Net;
using System.Windows.Forms;

namespace omniano
{
	public class MainForm: System.Windows.Forms.Form
	{
		/// <summary>
		/// Screen-sized back buffer shared by every mode object; gxBuffer draws into it, and
		/// nothing reaches the display until OnPaint copies it.
		/// </summary>
		public System.Drawing.Bitmap offBitmap;
		public System.Drawing.Graphics gxBuffer; // 그래픽 버퍼
		slidingImage si;
		private mainmenu mMenu;
		private InsPiano ipiano;
		private InsFlute iflute;
		private InsDrum idrum;
		private Configure cf;
		private InfoForm iInfo;
		private MsgBox msg;
		private splashImage spImg;
		private System.Reflection.Assembly asm;
		private System.Windows.Forms.Timer timerCheckButton;
		private MotionSensor ms;
		/// <summary>
		/// Last sensor angle acted on, so the screen is rotated only when a new 270 or 90 reading
		/// arrives, not on every tick.
		/// </summary>
		private int MotionAngle = 0;
		
		UserConfig uCfg = new UserConfig();
		ENV_SET evSet = new ENV_SET();
		
		/// <summary>
		/// Five side tab buttons. Index 0 selects the main menu, 1 the piano and 4 the drum, while
		/// 2 and 3 open the message window.
		/// </summary>
		private InsControl[] btnTab = new InsControl[5];
		private Bitmap[] tabImages = new Bitmap[5];
		private Bitmap[] tabImages_pressed = new Bitmap[5];
		
		private SystemCommander sc = new SystemCommander();
		private System.ComponentModel.IContainer components;
		
		public MainForm()
		{
			// FullScreen으로 설정
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			// The size must be set here because DeviceSetupProcess classifies the resolution from
			// these dimensions.
			this.Size = Screen.PrimaryScreen.Bounds.Size;
			
			// Free Memory
			sc.checkFreeMemory();
			
			// 로컬디바이스의 기본속성정보를 저장한다.
			evSet.env_sHeight = this.Size.Height;
			evSet.env_sWidth = this.Size.Width;
			evSet.env_deviceName = Dns.GetHostName();
			// Runs before any mode object is built, because they all receive evSet and its
			// resolution scale factors; an unsupported size ends the application here.
			DeviceSetupProcess();
			string skinfoler = "omniano.SKIN." + uCfg.cfg_skin + ".";

			asm = Assembly.GetExecutingAssembly();
			offBitmap = new System.Drawing.Bitmap(this.Width,this.Height);
			gxBuffer = Graphics.FromImage(offBitmap);

			// 현재 Mode(mainmenu, flute,piano,config, message)의 Object를 초기화
			mMenu  = new mainmenu(this,gxBuffer,offBitmap,evSet);
			ipiano = new InsPiano(this,gxBuffer,offBitmap,evSet,uCfg);
			iflute = new InsFlute(this,gxBuffer,offBitmap,evSet,uCfg);
			idrum  = new InsDrum(this,gxBuffer,offBitmap,evSet,uCfg);
			iInfo  = new InfoForm(this,gxBuffer,offBitmap,evSet,uCfg);
			msg      = new MsgBox   (this,gxBuffer,offBitmap,evSet,uCfg);
			cf     = new Configure(this,gxBuffer,offBitmap,evSet,uCfg);
			
			// Draws the startup screen into the buffer so the backup below, and the first slide,
			// start from the main menu.
			set_mainmenumode();	// 기본화면화
			// 상단에 이미지가 남을 것을 방지하기 위해서 버퍼백업
			evSet.OffBitmap_prev = new Bitmap(offBitmap);
			InitializeComponent();

			timerCheckButton = new System.Windows.Forms.Timer();
			// Ten milliseconds between polls of button presses and sensor state.
			timerCheckButton.Interval = 10;
			timerCheckButton.Tick += new EventHandler(timerCheckButton_Tick);
			timerCheckButton.Enabled = true;
		}
		void set_mainmenumode()
		{
			mMenu.resetAllObject();
			mMenu.SetImage();
		}
		void set_infomode()
		{
			iInfo.resetAllObject();
			iInfo.SetImage();
		}
		/// <summary>
		/// Clears the instrument, info and configuration objects and then draws the box with the
		/// two texts stored by messgeWindow; the main menu object is not reset here.
		/// </summary>
		void setMessage()
		{
			if (cf        != null) {cf.resetAllObject();}
			if (ipiano    != null) {ipiano.resetAllObject();}
			if (iflute    != null) {iflute.resetAllObject();}
			if (idrum     != null) {idrum.resetAllObject();}
			if (iInfo       != null) {iInfo.resetAllObject();}
			msg.SetImage(evSet.message1, evSet.message2);
		}
		
		/// <summary>
		/// Only records the request. The box appears on the next OnPaint where PAINTMODE differs
		/// from PAINTMODE_PREV, for example after the Invalidate in the timer tick.
		/// </summary>
		void messgeWindow (string message1, string message2)
		{
			evSet.PAINTMODE = Constomniano.PAINTMODE_MSG;
			evSet.message1 = message1;
			evSet.message2 = message2;
		}
		
		void set_optionsmode()
		{
			cf.resetAllObject();
			cf.drawUI();
		}
		void set_pianomode(bool libSoundLoad)
		{
			// A splash is shown while the piano resets and loads its settings, and is removed once
			// that work returns.
			spImg = new splashImage(this,uCfg,evSet);
			ipiano.resetAllObject();
			ipiano.doSetting();
			spImg.KillSplash();
		}
		void set_drummode()
		{
			spImg = new splashImage(this,uCfg,evSet);
			idrum.resetAllObject();
			idrum.doSetting();
			spImg.KillSplash();
		}
		
		void set_flutemode(bool libSoundLoad)
		{
			spImg = new splashImage(this,uCfg,evSet);
			// Sound is loaded only when asked; the drawing calls then run in order, each layer
			// painted over the previous one.
			if (libSoundLoad) iflute.setupSound();
			iflute.initialize_piano();
			iflute.draw_background();
			iflute.draw_controls();
			iflute.draw_keybutton();
			iflute.draw_keycodename();
			spImg.KillSplash();
		}
		
		private void MainForm_Load(object sender, System.EventArgs e)
		{
		}
		
		
		/// <summary>
		/// Loads the normal and pressed tab images from embedded resources under the current skin;
		/// for i = 2 the names end in top_tab_3.png and top_tab_3_p.png.
		/// </summary>
		private void initializeTopMainTab()
		{
			string skinfoler = "omniano.SKIN." + uCfg.cfg_skin + ".";
			
			asm = Assembly.GetExecutingAssembly();

			for (int i=0; i<tabImages.Length; i++)
			{
				tabImages[i]         = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinfoler + "top_tab_" + (i+1) + ".png"));
				tabImages_pressed[i] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinfoler + "top_tab_" + (i+1) + "_p.png"));
			}
			// Level 1 means the images are loaded but the buttons do not exist yet.
			evSet.initializedLevel[8] = 1;
		}
		private void clearTopMainTab()
		{
			for (int i=btnTab.Length-1 ; i>=0; i--)
			{
				if (btnTab[i] != null)
				{
					btnTab[i].resetAllObject();
				}
			}
		}
		/// <summary>
		/// Uses initializedLevel[8] as a state: 0 loads the images, below 2 creates the buttons,
		/// and 2 only moves and repaints the existing buttons.
		/// </summary>
		private void drawTopMainTab()
		{
			if (evSet.initializedLevel[8] == 0)
			{
				initializeTopMainTab();
			}
			int gap = 5;
			// Math.Round rounds half to even, so a rate of 1 gives x = 8 but a rate of 0.5 rounds
			// to 0 and puts the tabs at the left edge.
			int tabX = 8 * (int)Math.Round(evSet.env_resRateX,0);
			// Centres the column of five tabs vertically. With a height of 800 and a 95 pixel tab:
			// 400 - (95+5)*5/2 = 150.
			int tabY = evSet.env_sHeight/2 - (tabImages[0].Size.Height+gap)*5/2;
			// Runs from index 4 down while tabY grows, so the fifth tab is placed at the top and
			// the first at the bottom.
			for (int i=btnTab.Length-1 ; i>=0; i--)
			{
				if (evSet.initializedLevel[8] < 2 )
				{
					btnTab[i] = new InsControl(this,new Point(tabX,tabY),"",999,null,uCfg,evSet);
				}else{
					btnTab[i].reDraw(new Point(tabX,tabY));
				}
				btnTab[i].Env_resRateX = evSet.env_resRateX;
				btnTab[i].Env_resRateY = evSet.env_resRateY;
				// The tab whose one-based position equals PAINTMODE shows its pressed image even
				// when idle, marking the current mode.
				if ((i+1) == evSet.PAINTMODE)
				{
					btnTab[i].Image = tabImages_pressed[i];
					btnTab[i].ImageDown = tabImages_pressed[i];
				}else{
					btnTab[i].Image = tabImages[i];
					btnTab[i].ImageDown = tabImages_pressed[i];
				}
				tabY += tabImages[0].Size.Height+gap;
				// Paints into the back buffer, so the tab appears on screen only at the next
				// OnPaint copy.
				btnTab[i].Paint(gxBuffer);
			}
			evSet.initializedLevel[8] = 2;
		}
		
		/// <summary>
		/// Builds a LogFont with escapement and orientation in tenths of a degree. The height is
		/// scaled by DpiY/96, so a size of 10 at 192 dpi becomes 20. The returned Font is built
		/// from the face name, the absolute height in pixels and the bold weight.
		/// </summary>
		private Font CreateRotatedFont(String fontname, 
			int angleInDegrees, float fontSize)
		{	
			Microsoft.WindowsCE.Forms.LogFont logFont =
				new Microsoft.WindowsCE.Forms.LogFont();
			// A temporary Graphics is used only to read DpiY and is disposed before returning.
			Graphics graphics = this.CreateGraphics();
			int fontSizeInLogicalUnits = 96;
			logFont.Height =(int)(fontSize * graphics.DpiY /
				fontSizeInLogicalUnits);
			logFont.Escapement = angleInDegrees*10;    
			logFont.Orientation = angleInDegrees*10;
			logFont.FaceName = fontname;
			logFont.Weight = Microsoft.WindowsCE.Forms.LogFontWeight.Bold;   
			logFont.CharSet = Microsoft.WindowsCE.Forms.LogFontCharSet.Default;
			logFont.OutPrecision =
				Microsoft.WindowsCE.Forms.LogFontPrecision.Default;
			logFont.ClipPrecision =
				Microsoft.WindowsCE.Forms.LogFontClipPrecision.Default;
			logFont.Quality = Microsoft.WindowsCE.Forms.LogFontQuality.ClearType;
			logFont.PitchAndFamily = Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Default;
			graphics.Dispose();
			return new Font(logFont.FaceName, Math.Abs(logFont.Height), logFont.Weight == Microsoft.WindowsCE.Forms.LogFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
		}
		// Override  OnPaintBackground를 비움과 더불어 OnPaint에서 배경을
		// 실제로 그림으로써 Painting이 일어나는 동안 Flcikering이
		// 발생하지 않게함.
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		
		// 계산된 이미지를 실제 화면으로 출력하여 줌
		protected override void OnPaint(PaintEventArgs e)
		{
			// Default slide direction, replaced in each mode case below.
			int idx = Constomniano.SLIDING_TOTOP;
			// Setup and the transition run only on a mode change; otherwise the buffer is copied
			// to the screen unchanged.
			if (evSet.PAINTMODE_PREV != evSet.PAINTMODE)
			{
				// SlidingOFF set to 1 suppresses one transition; it is cleared below, so it covers
				// only this change.
				if (evSet.SlidingOFF != 1)
				{
					evSet.SlidingON = 1;
				}
				switch (evSet.PAINTMODE)
				{
					case Constomniano.PAINTMODE_MAINMENU:
						// The main menu has no side tabs, so they are cleared. Instrument modes
						// draw the tabs after their own setup so the tabs are painted over the
						// instrument screen.
						clearTopMainTab();
						set_mainmenumode();
						idx = Constomniano.SLIDING_TOTOP;
						break;
					case Constomniano.PAINTMODE_INSPIANO:
						set_pianomode(true);
						drawTopMainTab();
						idx = Constomniano.SLIDING_GROW_LB;
						break;
					case Constomniano.PAINTMODE_INSDRUM:
						set_drummode();
						drawTopMainTab();
						idx = Constomniano.SLIDING_GROW_LT;
						break;
					case Constomniano.PAINTMODE_INSFLUTE:
						set_flutemode(true);
						drawTopMainTab();
						idx = Constomniano.SLIDING_TOBOTTOM;
						break;
					case Constomniano.PAINTMODE_CONFIG:
						set_optionsmode();
						idx = Constomniano.SLIDING_TOBOTTOM;
						break;
					case Constomniano.PAINTMODE_INFO:
						set_infomode();
						idx = Constomniano.SLIDING_TOBOTTOM;
						break;
					case Constomniano.PAINTMODE_MSG:
						idx = Constomniano.SLIDING_TOTOP;
						setMessage();
						break;
				}
				evSet.SlidingOFF = 0;
				if (evSet.SlidingON  == 1)
				{
					// With no saved copy, the slide starts from the current buffer itself.
					if (evSet.OffBitmap_prev == null)
					{
						evSet.OffBitmap_prev = offBitmap;
					}
					si = new slidingImage(this,0,idx);
					// Maps the speed setting to a pixel step per frame. "off" uses a large step of
					// 200 so the slide ends in few frames, and an unknown value leaves
					// Interval_pixel as the object already had it.
					switch (uCfg.cfg_slidespeed)
					{
						case "off": si.Interval_pixel = 200; break;
						case "slow": si.Interval_pixel = 15;  break;
						case "normal": si.Interval_pixel = 25; break;
						case "fast"  : si.Interval_pixel = 45; break;
						default : break;
					}
					si.ImagePrev = evSet.OffBitmap_prev;
					si.ImageNext = offBitmap;
					si.sliding_process();
					evSet.SlidingON = 0;
					// Keep a copy, not the live buffer, so the next switch slides from this screen
					// while the new mode draws into offBitmap. The copy it replaces is released.
					if (evSet.OffBitmap_prev != offBitmap) evSet.OffBitmap_prev.Dispose();
					evSet.OffBitmap_prev = new Bitmap(offBitmap);
				}
			}
			// Runs on every paint, whether or not the mode changed.
			e.Graphics.DrawImage(offBitmap, 0,0);
		}

		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void MainForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
		}

		private void MainForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void MainForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Blends the whole image onto gx at (x, y) with one constant alpha, from 0 transparent to
		/// 255 opaque. AlphaFormat 0 ignores per-pixel alpha. Both device contexts are released
		/// before the temporary Graphics is disposed.
		/// </summary>
		public void DrawAlpha(Graphics gx, Bitmap image, byte transp, int x, int y)
		{
			using (Graphics g = Graphics.FromImage(image))
			{
				IntPtr hdc1 = gx.GetHdc();
				IntPtr hdc2 = g.GetHdc();

				//AlphaBlend을 통해 이미지를 그림
				BlendFunction bf = new BlendFunction();
				bf.BlendOp = PlatformAPIs.AC_SRC_OVER;
				bf.BlendFlags = 0;
				bf.SourceConstantAlpha = transp;
				bf.AlphaFormat = 0;
				PlatformAPIs.AlphaBlend(hdc1, x, y, image.Width, image.Height,hdc2, 0, 0, image.Width, image.Height, bf);
				gx.ReleaseHdc(hdc1);
				g.ReleaseHdc(hdc2);
			}
		}
		/// <summary>
		/// Tab polling starts only once the first tab exists, that is after drawTopMainTab has run
		/// for an instrument mode.
		/// </summary>
		public void timerCheckButton_Tick(object sender, EventArgs e)
		{
			if (btnTab[0] != null)
			{
				if (btnTab != null)
				{
					for (int i = 0; i < btnTab.Length; i++)
					{
						if (btnTab[i].IsPressedOneTime == true)
						{
							// Tabs are cleared first; the new mode redraws them in OnPaint if it
							// uses them.
							clearTopMainTab();
							switch (i)
							{
								case 0 :
									evSet.PAINTMODE = Constomniano.PAINTMODE_MAINMENU;
									// The objects of the modes being left drop their state so the
									// next switch rebuilds them from scratch.
									if (cf        != null) {cf.resetAllObject();}
									if (ipiano    != null) {ipiano.resetAllObject();}
									if (iflute    != null) {iflute.resetAllObject();}
									if (idrum     != null) {idrum.resetAllObject();}
									break;
								case 1 :
									evSet.PAINTMODE = Constomniano.PAINTMODE_INSPIANO;
									if (cf        != null) {cf.resetAllObject();}
									if (iflute    != null) {iflute.resetAllObject();}
									if (idrum     != null) {idrum.resetAllObject();}
									if (mMenu != null) {mMenu.resetAllObject();}
									break;
								case 2 :
									messgeWindow ("Sorry, You can play this on next release! ", " rah-rah to me please on site(http://music-site.example)");
									break;
								case 3 :
									messgeWindow ("Sorry, You can play this on next release! ", " rah-rah to me please on site(http://music-site.example)");
									break;
								case 4 :
									evSet.PAINTMODE = Constomniano.PAINTMODE_INSDRUM;
									if (cf        != null) {cf.resetAllObject();}
									if (iflute    != null) {iflute.resetAllObject();}
									if (ipiano    != null) {ipiano.resetAllObject();}
									if (mMenu != null) {mMenu.resetAllObject();}
									break;
							}
							// Clearing the flag makes each press act once. Invalidate then lets
							// OnPaint carry out the switch.
							btnTab[i].IsPressedOneTime = false;
							this.Invalidate();
						}
					}
				}
			}
			
			if (uCfg.cfg_motion == "1")
			{
				motion_check();
			}
			// Only piano, flute, drum and main menu receive ticks; configuration, info and message
			// modes get none here.
			if (evSet.PAINTMODE == Constomniano.PAINTMODE_INSPIANO)
			{
				ipiano.timerCheckButton(sender, e);
			}
			if (evSet.PAINTMODE == Constomniano.PAINTMODE_INSFLUTE)
			{
				iflute.timerCheckButton(sender, e);
			}
			if (evSet.PAINTMODE == Constomniano.PAINTMODE_INSDRUM)
			{
				idrum.timerCheckButton(sender, e);
			}
			if (evSet.PAINTMODE == Constomniano.PAINTMODE_MAINMENU)
			{
				mMenu.timerCheckButton(sender, e);
			}
		}

		/// <summary>
		/// Creates the sensor on first use. A reading of 255 from GetValue(1) turns the
		/// accelerometer rotation on and clears originalMotionOn. A 270 reading rotates the screen
		/// to 0 degrees and a 90 reading to 180; other readings change nothing.
		/// </summary>
		private void motion_check()
		{
			if (uCfg.cfg_motion == "1")
			{
				int	OriginalMotionAngle;
				if (ms == null)
				{
					ms = new MotionSensor();
					OriginalMotionAngle = ms.GetValue(1);
					if (OriginalMotionAngle == 255)
					{
						// 180도에서 실행되던 프로그램을 다시 0도로 회전 확인
						evSet.originalMotionOn = false;
						ms.ACCOnRot();
					}
				}
				int checkMotionAngle = ms.getAngle();
				if (MotionAngle != checkMotionAngle && checkMotionAngle == 270)
				{
					MotionAngle = checkMotionAngle;
					setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0);
				}else if (MotionAngle != checkMotionAngle && checkMotionAngle == 90)
				{
					MotionAngle = checkMotionAngle;
					setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180);
				}
			}
		}
		
		/// <summary>
		/// Saves the orientation so it can be restored on close, forces 0 degrees, and then matches
		/// the screen in either orientation against four resolution families. The scale factors are
		/// relative to 480x800: 480x640 gives Y 640/800 = 0.8 and X 1, and 240x320 gives Y 0.4 and
		/// X 0.5.
		/// </summary>
		private void DeviceSetupProcess()
		{
			evSet.originalOrientation = (int)Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation;
			setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0);
			
			if ((evSet.env_sWidth == 480 && evSet.env_sHeight == 800) ||
				(evSet.env_sWidth == 800 && evSet.env_sHeight == 480))
			{
				evSet.env_resType = "WVGA";
				evSet.env_TopBar = 114;
				evSet.env_resRateY = 1;
				evSet.env_resRateX = 1;
			}else if ((evSet.env_sWidth == 480 && evSet.env_sHeight == 640) ||
				(evSet.env_sWidth == 640 && evSet.env_sHeight == 480))
			{
				evSet.env_resType = "VGA";
				evSet.env_TopBar = 114;
				evSet.env_resRateY = 0.8;
				evSet.env_resRateX = 1;
			}else if ((evSet.env_sWidth == 240 && evSet.env_sHeight == 400)||
				(evSet.env_sWidth == 400 && evSet.env_sHeight == 240))
			{
				evSet.env_resType = "WQVGA";
				evSet.env_TopBar = 57;
				evSet.env_resRateY = 0.5;
				evSet.env_resRateX = 0.5;
			}else if ((evSet.env_sWidth == 240 && evSet.env_sHeight == 320) ||
				(evSet.env_sWidth == 320 && evSet.env_sHeight == 240) ||
				(evSet.env_sWidth == 320 && evSet.env_sHeight == 320) )
			{
				evSet.env_resType = "QVGA";
				evSet.env_TopBar = 57;
				evSet.env_resRateY = 0.4;
				evSet.env_resRateX = 0.5;
			}else{
				string x = "지원하지 않는 해상도 이거나 세로모드로 변경해 주시기 바랍니다.";
				MessageBox.Show(x,"해상도 이상("+evSet.env_sHeight+"x"+evSet.env_sWidth+")" );
				// Any other size, including 320x320 variants not listed, reaches this branch; the
				// message shows height before width.
				Application.Exit();
			}
		}
		// 화면회면- 180 or 0 or 90
		private void setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation so)
		{
			// Changes the orientation for the whole device, not just this form, until it is set
			// again.
			Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = so;
		}

		/// <summary>
		/// Restores the orientation saved at startup; a saved value other than 0, 90, 180 or 270
		/// leaves the current orientation as is.
		/// </summary>
		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			if (evSet.originalOrientation == 0)
			{
				setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0);
			}else if (evSet.originalOrientation == 90){	
				setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle90);
			}else if (evSet.originalOrientation == 180){	
				setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle180);
			}else if (evSet.originalOrientation == 270){	
				setRotate(Microsoft.WindowsCE.Forms.ScreenOrientation.Angle270);
			}
			if (uCfg.cfg_motion == "1")	
			{
				ms.ACCOffRot(); // Manualrot로의 회전을 더이상 지원하지 않음
			}
		}

		/// <summary> 
		/// 사용되고 있는 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases designer components only on an explicit dispose; the base class then
			// releases the form itself.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			
			this.SuspendLayout();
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


	}
	
}
