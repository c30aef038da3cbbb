/*
 * Shows a scrollable options screen built from config.xml and writes the user's changes back to
 * that file. drawUI loads the document and the skin images, then runs SetImage twice. The first
 * pass draws onto the screen buffer and creates or moves a ConfigControl for each titled toggle or
 * option row. The second pass draws onto backBitmap, a full-height copy of the list that slideDraw
 * uses while scrolling. A 50 ms timer polls the controls' one-shot press flags, turns presses into
 * setConfigValue calls, and repaints changed option values; drags longer than 30 pixels start
 * slideDraw, and Done saves, resets and returns to the main menu.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using Timer = System.Windows.Forms.Timer;

namespace omniano
{
	/// <summary>
	/// Draws into the Graphics and Bitmap handed to the constructor but never disposes them; only
	/// its own timers and controls are released by Dispose.
	/// </summary>
	public class Configure : IDisposable
	{

	#region 자원의해제
		// Flag: Has Dispose already been called?
		bool _alreadyDisposed = false;

		/// <summary>
		/// The finalizer passes false, so it only marks the object as disposed and touches none of
		/// the managed controls or timers.
		/// </summary>
		~Configure()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Managed cleanup happens only for an explicit Dispose call; a second call returns at once
		/// because of the flag.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (_alreadyDisposed) return;

			if (isDisposing)
			{
				// resetAllObject detaches the mouse handlers from the owner form and resets every
				// control before the timers are disposed.
				resetAllObject();
			
				if (this.mTimer != null)
					this.mTimer.Dispose();
				if (this.timerCheckButton != null)
					this.timerCheckButton.Dispose();
			}

			_alreadyDisposed = true;
		}
	#endregion

		/// <summary>
		/// Indexes into each inner array of cImgBtn_Option, and the pos argument that picks the
		/// direction in OptionValueByIndex.
		/// </summary>
		private const int OPTION_PREV = 0;
		private const int OPTION_NEXT = 1;

		private Form owner;
		private Bitmap offBitmap;
		private Graphics gxBuffer;
		private UserConfig uCfg;
		private ENV_SET evSet;

		private Assembly asm;
		
		/// <summary>
		/// config.xml is expected in the same folder as the running assembly; initXML, saveXML and
		/// every setConfigValue use this path.
		/// </summary>
		private string XmlPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\config.xml";

		private ConfigControl btnDone;
		private ConfigControl btnCancel;

		/// <summary>
		/// One slot per titled ITEM row, indexed by the itemIndex counter in SetImage; sized to the
		/// ITEM count plus one, so untitled rows leave trailing slots null.
		/// </summary>
		private ConfigControl[] cImgBtn;
		/// <summary>
		/// Non-null only at indexes of OPTIONS rows, each holding the previous and next arrow
		/// controls.
		/// </summary>
		private ConfigControl[][] cImgBtn_Option;
		private int[] OptionListIndex;      //각 옵션들의 설정된 옵션의 순번을 지니는 배열
		private string[][] OptionList;      //각 옵션들의 설정가능한 옵션값 배열
		/// <summary>
		/// Splits the comma-joined option texts built in SetImage back into an array, so an option
		/// text that itself contains a comma becomes separate entries.
		/// </summary>
		private Regex OptionSeperator = new Regex(",");

		MotionSensor ms;
		
		private XmlDocument xmldoc = null;

		private Timer timerCheckButton;

		private Bitmap curBitmap = null;                   // 현재이미지 <전 화면이미지>

		private Bitmap backBitmap = null;                  // 옵션의 옵션 값 이미지
		private Graphics backBuffer = null;                // 옵션의 옵션을 그리기 위한 GDI
		/// <summary>
		/// Starts at env_sHeight on the first drawUI, grows by 4 per scroll step toward
		/// Op_Form_Height, and never drops below env_sHeight when scrolling back.
		/// </summary>
		private int curMaxYpos = 0;                        // 현재 위치 위쪽 끝에 설정값
		private bool isSliding = false;                    // 마우스 슬라이드 체크
		private int Op_Form_Height = 0;                    // 그려진 영역 크기
		private bool Options_Height_setted = false;        // 최초 한번만 그려진 영역 크기에 설정값
		private int margin_top = 0;                        // 목록최상위에 여백여부
		/// <summary>
		/// Set in SetImage as env_sHeight - curMaxYpos + margin_top; with height 320, margin 40 and
		/// curMaxYpos 400 it is -40, shifting the list up by 80 from its resting place at 40.
		/// </summary>
		private int yPositionOffset = 0;                   // y좌표기준점

		private Bitmap cImg_top =  null;
		private Bitmap cImg_bar_top =  null;
		private Bitmap cImg_bar_mid =  null;
		private Bitmap cImg_bar_bottom =  null;
		private Bitmap cImg_on =  null;
		private Bitmap cImg_off =  null;
		private Bitmap cImg_options =  null;
		private Bitmap cImg_options_off =  null;
		private Bitmap cImg_options_L_p =  null;
		private Bitmap cImg_options_R_p =  null;
		private Bitmap cImg_options_dumm =  null;
		private Bitmap cImg_done =  null;
		private Bitmap cImg_done_pressed =  null;
		private Bitmap cImg_cancel =  null;
		private Bitmap cImg_cancel_pressed =  null;

		/// <summary>
		/// Counts 10 ms ticks only while the left button is down, so MouseMove can tell a drag from
		/// a quick tap.
		/// </summary>
		private Timer mTimer;
		private int mouseMoveTick = 0;
		/// <summary>
		/// Y of the last left-button press; drag distance is measured from here.
		/// </summary>
		private int mouseMoveFirstY = -1;
		/// <summary>
		/// Set after one slide per press so further moves in the same drag are ignored until the
		/// next press.
		/// </summary>
		private bool mouseMoveCompleted = false;
		
		/// <summary>
		/// The button-polling timer starts here, before drawUI has built any controls; the tick
		/// handler copes with that by skipping while cImgBtn is null.
		/// </summary>
		public Configure(Form owner, Graphics in_gxbuffer, Bitmap in_offBitmap, ENV_SET evSet, UserConfig uCfg) {

			this.gxBuffer = in_gxbuffer;
			this.offBitmap = in_offBitmap;
			this.owner = owner;
			this.evSet = evSet;
			this.uCfg = uCfg;

			timerCheckButton = new Timer();
			timerCheckButton.Interval = 50;
			timerCheckButton.Tick += new System.EventHandler(timerCheckButton_tick);
			timerCheckButton.Enabled = true;

		}

		
		/// <summary>
		/// config.xml파일을 로딩합니다.
		/// </summary>
		private void initXML() {

			// Loading Config.XML ---------------
				xmldoc = new XmlDocument();
				// The stream is opened with read-write sharing and closed right after loading, so
				// saveXML can later overwrite the file; each call replaces xmldoc with a fresh
				// document.
				FileStream fs = new FileStream(this.XmlPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
				xmldoc.Load(fs);
				fs.Close();

		}

		/// <summary>
		/// Writes the whole in-memory document over config.xml; setConfigValue calls this after
		/// every change.
		/// </summary>
		private void saveXML() {
			xmldoc.Save(this.XmlPath);
		}

		/// <summary>
		/// 이미지를 로딩합니다.
		/// </summary>
		private void loadImageFile() {
			
			this.asm = Assembly.GetExecutingAssembly();
			// Loading image File
			string base_url = "omniano.SKIN." + uCfg.cfg_skin + ".config.";
			cImg_top =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_top.png"));
			cImg_bar_top =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_bar_top.png"));
			cImg_bar_mid =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_bar_mid.png"));
			cImg_bar_bottom =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_bar_bottom.png"));
			cImg_on =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_on.png"));
			cImg_off =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_off.png"));
			cImg_options =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_options.png"));
			cImg_options_off =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_options_off.png"));
			cImg_options_L_p =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_options_L_p.png"));
			cImg_options_R_p =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_options_R_p.png"));
			cImg_options_dumm =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_options_dumm.png"));
			cImg_done =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_done.png"));
			cImg_done_pressed =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_done_pressed.png"));
			cImg_cancel =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_cancel.png"));
			cImg_cancel_pressed =  new Bitmap(asm.GetManifestResourceStream(base_url + "configuration_cancel_pressed.png"));
			
			//디스플레이 속도개선
			curBitmap = new Bitmap(evSet.env_sWidth, evSet.env_sHeight);
			
			// Stage 1 means images are loaded; drawUI raises it to 2 once the controls exist, and
			// code that checks for < 2 creates controls instead of moving them.
			evSet.initializedLevel[1] = 1;


		}

		/// <summary>
		/// 화면을 출력합니다.
		/// </summary>
		public void drawUI() {

			// Reloaded on every call because resetAllObject sets xmldoc to null.
			initXML();
			if(evSet.initializedLevel[1] == 0) this.loadImageFile();
			// Runs before SetImage sets margin_top, so on a fresh start curMaxYpos becomes exactly
			// env_sHeight and the list begins right under the title bar.
			if(curMaxYpos == 0) curMaxYpos = evSet.env_sHeight - margin_top;
			//-----------------옵션 목록을 가장 먼저그려서 그려진 영역의 사이즈를 구함.
			gxBuffer.Clear(Color.Blue);
			// The visible pass runs first: it creates or moves the controls, and its return value
			// is the bottom y of the list, used as the list height.
			int toBottom = SetImage(gxBuffer, false);
			if(backBuffer != null) backBuffer.Dispose();
			// The height and backBitmap are fixed on the first draw after a reset; later redraws
			// reuse them, so a list that changes length is only remeasured after btnDone_click
			// clears the flag.
			if(!Options_Height_setted) {
				Op_Form_Height = toBottom;
				Options_Height_setted = true;
				if(backBitmap != null) backBitmap.Dispose();
				backBitmap = new Bitmap(owner.Width, Op_Form_Height);
				evSet.debug_print("[OPTIONS] 그려진영역 크기",Op_Form_Height);
			}
			
			backBuffer = Graphics.FromImage(backBitmap);

			backBuffer.Clear(Color.Blue);
			
			// The buffer pass must follow the visible pass, because it reads sizes from the
			// cImgBtn controls that pass created.
			SetImage(backBuffer, true);
			
			// Drawn last so the title bar and Done button cover any rows scrolled up underneath
			// them.
			SetTitleBottom(gxBuffer);
			
			// Hooks the mouse handlers and builds the drag timer; AttachRelease, called from
			// resetAllObject, undoes the hooks.
			Attach(this.owner);
			
			// From now on SetImage and SetTitleBottom move existing controls with reDraw instead
			// of making new ones.
			evSet.initializedLevel[1] = 2;
		}





		/// <summary>
		/// 옵션의 타이틀과 아래 메뉴바를 그립니다.
		/// </summary>
		/// <param name="gx">GDI+</param>
		private void SetTitleBottom(Graphics gx) {
			Font f, f2;
			// Two device names get a different font family and sizes; every other device uses
			// Tahoma.
			if(evSet.env_deviceName.Equals("SCH-M490") || evSet.env_deviceName.Equals("SCH-M495")) {
				f = new Font("삼성 고딕체", 14, FontStyle.Bold);
				f2 = new Font("삼성 고딕체", 8, FontStyle.Bold);
			} else {
				f = new Font("Tahoma", 12, FontStyle.Bold);
				f2 = new Font("Tahoma", 10, FontStyle.Bold);
			}
			// 타이틀바
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorKey(Color.Magenta, Color.Magenta);
			// The title image is centered horizontally, and Magenta pixels are made transparent by
			// the color key.
			Rectangle rect = new Rectangle(
					(evSet.env_sWidth/2 - cImg_top.Width/2),
					0,
					cImg_top.Width,
					cImg_top.Height); // 줄 기준으로 y 좌표를 그림,
			gx.DrawImage(cImg_top, rect, 0,0, cImg_top.Size.Width,cImg_top.Size.Height, GraphicsUnit.Pixel, ia);
			SolidBrush fontColor = new SolidBrush(Color.White);
			gx.DrawString("Options", f, fontColor, rect.X+10, rect.Size.Height/2-10);
			

			// Bottom
			int y = cImg_top.Size.Height/2-cImg_done.Size.Height/2;
			// Right-aligned 20 pixels from the screen edge and vertically centered in the title
			// bar: a 40-pixel title and 30-pixel button give y = 5.
			if(evSet.initializedLevel[1] < 2) btnDone = new ConfigControl(owner, new Point(evSet.env_sWidth-cImg_done.Width-20,y), uCfg, evSet);
			else btnDone.reDraw(new Point(evSet.env_sWidth-cImg_done.Width-20,y));
			
			btnDone.Image = cImg_done;
			btnDone.ImageDown = cImg_done_pressed;
			btnDone.Paint(gx);
			// Set after Paint so the button is not repainted on release; the press is still picked
			// up by timerCheckButton_tick through IsPressedOneTime.
			btnDone.MouseUpReDraw = false;
			f.Dispose();
			f2.Dispose();
			ia.Dispose();
			fontColor.Dispose();
		}

		/// <summary>
		/// The 10 ms timer is created disabled; owner_MouseDown enables it and owner_MouseUp
		/// disables it again.
		/// </summary>
		private void Attach(Form owner) {
			owner.MouseDown += new MouseEventHandler(owner_MouseDown);
			owner.MouseUp += new MouseEventHandler(owner_MouseUp);
			owner.MouseMove += new MouseEventHandler(owner_MouseMove);

			mTimer = new Timer();
			mTimer.Interval = 10;
			mTimer.Tick += new EventHandler(monitorMouseMove);

		}

		/// <summary>
		/// Removal works with new delegate objects because delegates to the same method on the same
		/// instance compare equal.
		/// </summary>
		public void AttachRelease(Form owner) {
			owner.MouseDown -= new MouseEventHandler(owner_MouseDown);
			owner.MouseUp -= new MouseEventHandler(owner_MouseUp);
			owner.MouseMove -= new MouseEventHandler(owner_MouseMove);
		}


		/// <summary>
		/// 이미지를 셋팅합니다.
		/// </summary>
		/// <param name="gx">gdi+</param>
		/// <returns>y좌표 마지막</returns>
		private int SetImage(Graphics gx,bool isBuffer) {
			

			// The title-bar height becomes the top margin once per reset; btnDone_click sets it
			// back to zero.
			if(margin_top == 0) margin_top = cImg_top.Size.Height;
			//-----

			yPositionOffset = evSet.env_sHeight - curMaxYpos + margin_top;

			Rectangle rect;
			int y;
			// The screen pass starts at the scroll offset, while the buffer pass starts at 0 so
			// backBitmap holds the whole list from its top.
			if(!isBuffer) y = yPositionOffset;
			else y = 0;
			
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorKey(Color.Magenta, Color.Magenta);

			// Clears the target to the form's background, replacing the blue fill drawUI applies
			// just before.
			gx.Clear(owner.BackColor);
			
			Font defaultFont, smallDefaultFont, normalFont;
			StringFormat strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Center;
			strFormat.LineAlignment = StringAlignment.Center;
			if(evSet.env_deviceName.Equals("SCH-M490") || evSet.env_deviceName.Equals("SCH-M495")) {
				defaultFont = new Font("삼성 고딕체", 14F, FontStyle.Bold);
				smallDefaultFont = new Font("삼성 고딕체", 7F, FontStyle.Bold);
				normalFont = new Font("삼성 고딕체", 10F, FontStyle.Bold);
			} else {
				defaultFont = new Font("Tahoma", 12F, FontStyle.Bold);
				smallDefaultFont = new Font("Tahoma", 9F, FontStyle.Bold);
				normalFont = new Font("Tahoma", 10F, FontStyle.Bold);
			}
			
			// GROUP elements give the section headers and their child nodes are the rows; the ITEM
			// list is used only for its count to size the arrays.
			XmlNodeList groupList = xmldoc.GetElementsByTagName("GROUP");
			XmlNodeList itemList = xmldoc.GetElementsByTagName("ITEM");
			
			// -------------------------------- itemList를 담을 배열을 선언------------------------
			if(evSet.initializedLevel[1] < 2 && !isBuffer) {
				// Control arrays are allocated only on the first visible pass after a reset; later
				// passes move the controls already in them.
				cImgBtn = new ConfigControl[itemList.Count+1];
				cImgBtn_Option = new ConfigControl[itemList.Count+1][];
			}
			//----------------------------------------------
			this.OptionList = new string[itemList.Count + 1][];
			// Both option arrays are rebuilt on every pass, so the index the timer handler steps
			// from is the value read from the current document.
			this.OptionListIndex = new int[itemList.Count + 1];

			int itemIndex = 0;
			// These locals are not cleared between rows, so a row lacking TITLE, VALUE or TYPE
			// carries over the previous row's value.
			string id = "",title = "",type = "", value = "", opList = "";
			
			SolidBrush drawBrush, drawBrush_white;
			drawBrush = new SolidBrush(Color.Black);
			drawBrush_white = new SolidBrush(Color.White);
			for(int gpI = 0;gpI < groupList.Count; gpI++) {
				XmlAttributeCollection groupAttr = groupList[gpI].Attributes;
				rect = new Rectangle(
					owner.Width/2 - cImg_top.Width/2,
					y,
					cImg_top.Width,
					cImg_top.Height); // 줄 기준으로 y 좌표를 그림,
				// 중앙의 글자1
				gx.DrawString(groupAttr["TITLE"].Value, smallDefaultFont,drawBrush, rect.X+10, y + rect.Size.Height/2-5);
				// Each group header takes the title image height plus 10 pixels of space before
				// its first row.
				y+= rect.Size.Height + 10;
				
				// The brush is recreated with the same color, so drawing is unchanged.
				drawBrush.Dispose();
				drawBrush = new SolidBrush(Color.Black);

				id = "";
				// Each child node of a GROUP is one row; a child with no child nodes of its own
				// draws nothing and takes no height.
				for(int itI=0;itI<groupList[gpI].ChildNodes.Count;itI++) {
					XmlAttributeCollection attr = groupList[gpI].ChildNodes[itI].Attributes;
					id = attr["ID"].Value;
					// ID is always taken from the row's own attribute; a row without an ID
					// attribute makes this throw.
					if(id == null || id == "" || itI == 0) id = attr["ID"].Value;
					
					// Element names are compared after ToUpper, so TITLE, Title and title are all
					// accepted.
					for(int childI=0;childI<groupList[gpI].ChildNodes[itI].ChildNodes.Count;childI++) {
						if(groupList[gpI].ChildNodes[itI].ChildNodes[childI].Name.ToUpper().Equals("TITLE"))
							title = groupList[gpI].ChildNodes[itI].ChildNodes[childI].InnerText;
						if(groupList[gpI].ChildNodes[itI].ChildNodes[childI].Name.ToUpper().Equals("VALUE"))
							value = groupList[gpI].ChildNodes[itI].ChildNodes[childI].InnerText;
						if(groupList[gpI].ChildNodes[itI].ChildNodes[childI].Name.ToUpper().Equals("TYPE"))
							type = groupList[gpI].ChildNodes[itI].ChildNodes[childI].InnerText;
						// OPTIONLIST is read only when it has children; each child's inner text is
						// joined with commas and then split again.
						if((groupList[gpI].ChildNodes[itI].ChildNodes[childI].Name.ToUpper().Equals("OPTIONLIST")) && groupList[gpI].ChildNodes[itI].ChildNodes[childI].HasChildNodes) {
							/////////////////////////////////
							opList = "";
							for(int i=0;i<groupList[gpI].ChildNodes[itI].ChildNodes[childI].ChildNodes.Count;i++) {
								XmlAttributeCollection attrI = groupList[gpI].ChildNodes[itI].ChildNodes[childI].ChildNodes[i].Attributes;
								if(opList != "") opList = opList + ",";
								opList = opList + groupList[gpI].ChildNodes[itI].ChildNodes[childI].ChildNodes[i].InnerText;
							}

							// Stored at the current itemIndex, which is only advanced after the
							// row is drawn, so it lines up with the row's controls.
							this.OptionList[itemIndex] = OptionSeperator.Split(opList);
							// Example: options {off, 1, 2} with VALUE 1 give index 1; a VALUE not
							// in the list gives -1.
							OptionListIndex[itemIndex] = OptionIndexByValue(OptionList[itemIndex],value);
							
							/////////////////////////////////
						}
						
						if(childI == groupList[gpI].ChildNodes[itI].ChildNodes.Count-1) {
							// A row is drawn only after its last child node has been read, so
							// TITLE, VALUE, TYPE and OPTIONLIST are all known by then. A row whose
							// title is empty still takes height but gets no itemIndex, so control
							// slots count titled rows, not ITEM elements.
							// The bar image depends on the row's position in the group: first,
							// last or middle. A one-item group gets the top image.
							if(itI == 0) { //최상단그룹
								rect = new Rectangle(owner.Width/2 - cImg_bar_top.Width/2, y,
									cImg_bar_top.Width,	cImg_bar_top.Height);
								
								gx.DrawImage(cImg_bar_top, rect, 0, 0,	cImg_bar_top.Size.Width,
									cImg_bar_top.Size.Height, GraphicsUnit.Pixel, ia); //배경투명화처리

							} else if(itI == groupList[gpI].ChildNodes.Count -1) { //최하단그룹
								rect = new Rectangle(owner.Width/2 - cImg_bar_bottom.Width/2, y,
									cImg_bar_bottom.Width,	cImg_bar_bottom.Height);
								
								gx.DrawImage(cImg_bar_bottom, rect, 0, 0,	cImg_bar_bottom.Size.Width,
									cImg_bar_bottom.Size.Height, GraphicsUnit.Pixel, ia); //배경투명화처리
							} else {
								rect = new Rectangle(owner.Width/2 - cImg_bar_mid.Width/2, y,
									cImg_bar_mid.Width,	cImg_bar_mid.Height);
								
								gx.DrawImage(cImg_bar_mid, rect, 0, 0,	cImg_bar_mid.Size.Width,
									cImg_bar_mid.Size.Height, GraphicsUnit.Pixel, ia); //배경투명화처리
							}
							
							// 배경 text1
							if(!title.Equals("")) {
								gx.DrawString(title, smallDefaultFont, drawBrush,
									rect.X + 10, y + rect.Size.Height/2-10);
								// Only the screen pass makes controls; the buffer pass paints the
								// same images straight into backBitmap.
								if(!isBuffer) {
									if(type.ToUpper().Equals("TOGGLE")) {
										// The x is the bar's width minus the switch width,
										// measured from 0 rather than from the bar's left edge.
										if(evSet.initializedLevel[1] < 2) cImgBtn[itemIndex] = new ConfigControl(owner,
												new Point(
													rect.Size.Width-cImg_on.Size.Width,
													y + rect.Height/2-cImg_on.Size.Height/2
												), uCfg, evSet);
										else cImgBtn[itemIndex].reDraw(
												new Point(
													rect.Size.Width-cImg_on.Size.Width,
													y + rect.Height/2-cImg_on.Size.Height/2
												)
											);
										
										// ImageDown is the opposite state, so while pressed the
										// switch shows the value it will change to.
										if(value == "0") {
											cImgBtn[itemIndex].Image = cImg_off;
											cImgBtn[itemIndex].ImageDown = cImg_on;
										} else {
											cImgBtn[itemIndex].Image = cImg_on;
											cImgBtn[itemIndex].ImageDown = cImg_off;
										}
										// Toggles get 999 in place of a row index, as they use no
										// option list.
										cImgBtn[itemIndex].setItemValue(999,id,title,value, type, opList);

										// Moved controls are repainted with PaintForce; a control
										// painted the first time uses Paint.
										if (evSet.initializedLevel[1] < 2) cImgBtn[itemIndex].Paint(gx);
										else
										{
											cImgBtn[itemIndex].PaintForce(gx);
										}

										// A switch whose top is above the title-bar margin is
										// reset, and only its state image is painted, since it
										// sits under the title bar.
										if(y + rect.Height/2-cImg_on.Size.Height/2 < this.margin_top) {
											cImgBtn[itemIndex].resetAllObject();
											if(value == "0") gx.DrawImage(cImg_off,cImgBtn[itemIndex].getClientArea.Left,cImgBtn[itemIndex].getClientArea.Top);
											else gx.DrawImage(cImg_on,cImgBtn[itemIndex].getClientArea.Left,cImgBtn[itemIndex].getClientArea.Top);
										}
									} else if(type.ToUpper().Equals("OPTIONS")) {
										// The options button is vertically placed with the switch
										// image height, not the options image height.
										if(evSet.initializedLevel[1] < 2) cImgBtn[itemIndex]= new ConfigControl(owner,
												new Point(
													rect.Size.Width-cImg_options.Size.Width,
													y + rect.Height/2-cImg_on.Size.Height/2
												), uCfg, evSet);
										else cImgBtn[itemIndex].reDraw(
												new Point(
													rect.Size.Width-cImg_options.Size.Width,
													y + rect.Height/2-cImg_on.Size.Height/2
												)
											);
										
										// VALUE 0 or off, in any case, shows the dimmed options
										// image and no value text.
										if(value == "0" || value.ToLower().Equals("off")) {
											cImgBtn[itemIndex].Image = cImg_options_off;
											
										} else {
											cImgBtn[itemIndex].Image = cImg_options;
										}

										// Both redraw flags are off, so pressing the button body
										// changes nothing; only the arrows change the value.
										cImgBtn[itemIndex].ImageDown = cImg_options;
										
										cImgBtn[itemIndex].setItemValue(itemIndex, id,title,value, type, opList);
										cImgBtn[itemIndex].Paint(gx);
										// From here on both arrow controls share the main
										// control's id and option list, so the timer handler can
										// save through either one.
										cImgBtn[itemIndex].MouseUpReDraw = false;
										cImgBtn[itemIndex].MouseDownReDraw = false;

										if(evSet.initializedLevel[1] < 2) cImgBtn_Option[itemIndex]= new ConfigControl[2];

										// The previous arrow sits at the button's top-left corner,
										// so its client area also gives the origin used to repaint
										// the whole button.
										if(evSet.initializedLevel[1] < 2) cImgBtn_Option[itemIndex][OPTION_PREV]= new ConfigControl(owner,
												new Point(
													cImgBtn[itemIndex].getClientArea.X,
													cImgBtn[itemIndex].getClientArea.Top
												), uCfg, evSet);
										else cImgBtn_Option[itemIndex][OPTION_PREV].reDraw(//page down is previous
												new Point(
													cImgBtn[itemIndex].getClientArea.X,
													cImgBtn[itemIndex].getClientArea.Top
												)
											);
						
										cImgBtn_Option[itemIndex][OPTION_PREV].Image = cImg_options_dumm;
										cImgBtn_Option[itemIndex][OPTION_PREV].ImageDown = cImg_options_L_p;
										cImgBtn_Option[itemIndex][OPTION_PREV].setItemValue(itemIndex, id,title,value, type, opList);
										cImgBtn_Option[itemIndex][OPTION_PREV].Paint(gx);

										// The next arrow sits at the right end: the button's x
										// plus its width minus one arrow width.
										if(evSet.initializedLevel[1] < 2) cImgBtn_Option[itemIndex][OPTION_NEXT]= new ConfigControl(owner,
												new Point(
													cImgBtn[itemIndex].getClientArea.X+cImgBtn[itemIndex].getClientArea.Width-cImg_options_dumm.Width,
													cImgBtn[itemIndex].getClientArea.Top
												), uCfg, evSet);
										else cImgBtn_Option[itemIndex][OPTION_NEXT].reDraw(//page up is next
												new Point(
													cImgBtn[itemIndex].getClientArea.X+cImgBtn[itemIndex].getClientArea.Width-cImg_options_dumm.Width,
													cImgBtn[itemIndex].getClientArea.Top
												)
											);
										cImgBtn_Option[itemIndex][OPTION_NEXT].Image = cImg_options_dumm;
										cImgBtn_Option[itemIndex][OPTION_NEXT].ImageDown = cImg_options_R_p;
										cImgBtn_Option[itemIndex][OPTION_NEXT].setItemValue(itemIndex, id,title,value, type, opList);
										cImgBtn_Option[itemIndex][OPTION_NEXT].Paint(gx);
										
										// Arrows of a row scrolled under the title bar are reset.
										if(cImgBtn[itemIndex].getClientArea.Top < this.margin_top) {
											cImgBtn_Option[itemIndex][OPTION_PREV].resetAllObject();
											cImgBtn_Option[itemIndex][OPTION_NEXT].resetAllObject();
										}
									}
									if(type.ToUpper().Equals("OPTIONS")) {
										if(value != "0" && !value.ToLower().Equals("off")) {
											// The value is centered in a box inset by half an
											// arrow width on each side of the button.
											gx.DrawString(value, smallDefaultFont, drawBrush_white, 
												new Rectangle(cImgBtn[itemIndex].getClientArea.Left + cImg_options_dumm.Width/2, 
												cImgBtn[itemIndex].getClientArea.Top, 
												cImgBtn[itemIndex].getClientArea.Width-cImg_options_dumm.Width, 
												cImgBtn[itemIndex].getClientArea.Height), 
												strFormat);
										}
									}
								} else { //isBuffer
									// Buffer pass: the same x as the screen pass, but y counts
									// from 0, and no color key is applied to these images.
									if(type.ToUpper().Equals("TOGGLE")) {
										Rectangle destRect =
												new Rectangle(
													rect.Size.Width-cImg_on.Size.Width,
													y + rect.Height/2-cImg_on.Size.Height/2,
													cImg_on.Width,
													cImg_on.Height
												);
										Rectangle innerRect =
												new Rectangle(
													0,
													0,
													cImg_on.Width,
													cImg_on.Height
												);
										
										if(value == "0") {
											gx.DrawImage(cImg_off, destRect ,innerRect ,GraphicsUnit.Pixel);
										} else {
											gx.DrawImage(cImg_on, destRect ,innerRect ,GraphicsUnit.Pixel);
										}
									} else if(type.ToUpper().Equals("OPTIONS")) {
										Rectangle destRect =
												new Rectangle(
													rect.Size.Width-cImg_options.Size.Width,
													y + rect.Height/2-cImg_options.Size.Height/2,
													cImg_options.Width,
													cImg_options.Height
												);
										Rectangle innerRect =
												new Rectangle(
													0,
													0,
													cImg_options.Width,
													cImg_options.Height
												);
										
										if(value == "0" || value.ToLower().Equals("off")) {
											gx.DrawImage(cImg_options_off, destRect ,innerRect ,GraphicsUnit.Pixel);
										} else {
											gx.DrawImage(cImg_options, destRect ,innerRect ,GraphicsUnit.Pixel);
										}
			
										if(type.ToUpper().Equals("OPTIONS")) {
											if(value != "0" && !value.ToLower().Equals("off")) {
												// The text box size comes from the control built by
												// the screen pass at the same itemIndex.
												gx.DrawString(value, smallDefaultFont, drawBrush_white, new Rectangle(
													rect.Size.Width-cImg_options.Size.Width + cImg_options_dumm.Width/2,
													y + rect.Height/2-cImg_options.Size.Height/2,
													cImgBtn[itemIndex].getClientArea.Width - cImg_options_dumm.Width,
													cImgBtn[itemIndex].getClientArea.Height),
													strFormat);
											}
										}
			
										destRect =
												new Rectangle(0, 0, 0, 0);
										innerRect =
												new Rectangle(0, 0, 0, 0);
									}
								}
								// Only titled rows use a control slot and an option-list slot.
								itemIndex++;
							}
							// Every row that was read adds its bar height, titled or not; the
							// final y is the bottom of the list.
							y+= rect.Size.Height;
						}
					}
				}
			}

			normalFont.Dispose();

			smallDefaultFont.Dispose();
			defaultFont.Dispose();
			//--------------------------------------------
			//투명화ImageAttribute 소거
			ia.Dispose();

			drawBrush.Dispose();
			drawBrush_white.Dispose();

			strFormat.Dispose();
			
			// On the screen pass this is the bottom in screen coordinates, which drawUI takes as
			// the list height on the first draw after a reset.
			return y;
		}

		/// <summary>
		/// Returns the last position whose text equals value exactly, or -1: {off, 1, 2} and 2 give
		/// 2.
		/// </summary>
		private int OptionIndexByValue(string[] splitOption, string value) {
			int res = -1;
			for(int i=0;i<splitOption.Length;i++) {
				if(value == splitOption[i]) res = i;
			}
			return res;
		}
		/// <summary>
		/// PREV returns the entry before index and NEXT the entry after it, else CANNOTMOVE; for
		/// {off, 1, 2}, index 1 gives off or 2, index 2 with NEXT gives CANNOTMOVE, and index -1
		/// with NEXT gives off.
		/// </summary>
		private string OptionValueByIndex(string[] splitOption, int index, int pos) {
			string res = "CANNOTMOVE";

			if(index > 0 && pos == OPTION_PREV) res = splitOption[index-1];
			// index is increased here after the PREV check has used its old value.
			if((++index) < splitOption.Length && pos == OPTION_NEXT) res = splitOption[index];

			return res;
		}
		/// <summary>
		/// Counted only while mTimer runs, that is between a left press and the release.
		/// </summary>
		private void monitorMouseMove(Object sender, EventArgs e) {
			mouseMoveTick++;
		}
		/// <summary>
		/// A new MotionSensor is made on every call; true calls ACCOnRot and false ACCOffRot.
		/// </summary>
		public void motionAction(bool isOpen) {
			ms = new MotionSensor();
			if(isOpen) {
				ms.ACCOnRot();
			} else {
				ms.ACCOffRot();
			}
		}
		
		

		private DateTime currentTime = DateTime.Now;
		/// <summary>
		/// Runs every 50 ms; each IsPressedOneTime flag is cleared as soon as it is read, so each
		/// press is acted on once.
		/// </summary>
		public void timerCheckButton_tick(Object sender, EventArgs e)
		{

			Font smallDefaultFont;
			SolidBrush drawBrush_white = new SolidBrush(Color.White);
			StringFormat strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Center;
			strFormat.LineAlignment = StringAlignment.Center;
			if(evSet.env_deviceName.Equals("SCH-M490") || evSet.env_deviceName.Equals("SCH-M495")) {
				smallDefaultFont = new Font("삼성 고딕체", 7F, FontStyle.Bold);
			} else {
				smallDefaultFont = new Font("Tahoma", 9F, FontStyle.Bold);
			}
			//--만일누르면 옵션값저장
			if(cImgBtn != null) {
				// The loop does nothing until drawUI has allocated the controls.
				int cImgBtnLen = cImgBtn.Length;
				for(int i = 0; i < cImgBtnLen; i++) {
					if(cImgBtn[i] != null && !_alreadyDisposed) {
						if(cImgBtn[i].IsPressedOneTime) {
							cImgBtn[i].IsPressedOneTime = false;

							// A pressed TOGGLE flips its value: "0" becomes "1", and any other
							// value becomes "0". An OPTIONS button also takes the presses of the
							// arrows over its ends; those steps are handled below.
							if(!cImgBtn[i].Item_type.ToUpper().Equals("TOGGLE")) continue;
							if(cImgBtn[i].Item_value == "0") {
								cImgBtn[i].Item_value = "1";
							} else {
								cImgBtn[i].Item_value = "0";
							}
							// Writes the new value to the document and saves it to disk at once;
							// for the item with id motion the sensor is then turned on for 1 and
							// off for 0.
							setConfigValue(cImgBtn[i].Item_id, cImgBtn[i].Item_value);

							/* 모션센서 추가 --- s */
							if(cImgBtn[i].Item_id.Equals("motion") && cImgBtn[i].Item_value.Equals("1")) {
								motionAction(true);
							}
							if(cImgBtn[i].Item_id.Equals("motion") && cImgBtn[i].Item_value.Equals("0")) {
								motionAction(false);
							}
							/* 모션센서 추가 --- e */
						}
					}
				}
				
				// cImgBtn_Option is allocated together with cImgBtn, so it is not null here.
				int cImgBtn_OptionLen = this.cImgBtn_Option.Length;

				for(int i = 0; i < cImgBtn_OptionLen; i++) {
					if(cImgBtn_Option[i] != null && !_alreadyDisposed) { //버튼을 눌렀으면,
						if(cImgBtn_Option[i][OPTION_PREV].IsPressedOneTime) {

							cImgBtn_Option[i][OPTION_PREV].IsPressedOneTime = false;
							
							// The previous value is looked up from the stored index, not from the
							// control's own value.
							string nextVal = OptionValueByIndex(OptionList[i], OptionListIndex[i],OPTION_PREV); //다음옵션을 이전옵션으로...
							// At the first option nothing happens: no save and no repaint.
							if(nextVal!="CANNOTMOVE") {
								setConfigValue(cImgBtn_Option[i][OPTION_PREV].Item_id, nextVal);
								OptionListIndex[i] = OptionIndexByValue(OptionList[i], nextVal);
								
								// Repaints directly on the form and also into backBuffer, so a
								// later slide shows the new value too.
								Graphics gx = this.owner.CreateGraphics();
								if(nextVal == "0" || nextVal.ToLower().Equals("off")) {
									gx.DrawImage(cImg_options_off, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, cImgBtn_Option[i][OPTION_PREV].getClientArea.Top);
									// Screen y is turned into backBitmap y as curMaxYpos -
									// (env_sHeight - top) - margin_top: with 400, 320, 100 and 40
									// that is 140, which the scroll offset of -40 maps back to
									// 100.
									this.backBuffer.DrawImage(cImg_options_off, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, curMaxYpos - (evSet.env_sHeight - cImgBtn_Option[i][OPTION_PREV].getClientArea.Top) - margin_top);
								} else {
									gx.DrawImage(cImg_options, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, cImgBtn_Option[i][OPTION_PREV].getClientArea.Top);
									gx.DrawString(nextVal, smallDefaultFont, drawBrush_white, new Rectangle(
										cImgBtn[i].getClientArea.Left + cImg_options_dumm.Width,
										cImgBtn[i].getClientArea.Top,
										cImgBtn[i].getClientArea.Width - cImg_options_dumm.Width*2,
										cImgBtn[i].getClientArea.Height),
										strFormat);
				
				
									this.backBuffer.DrawImage(cImg_options, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, curMaxYpos - (evSet.env_sHeight - cImgBtn_Option[i][OPTION_PREV].getClientArea.Top) - margin_top);
									backBuffer.DrawString(nextVal, smallDefaultFont, drawBrush_white, new Rectangle(
										cImgBtn[i].getClientArea.Left + cImg_options_dumm.Width,
										curMaxYpos - (evSet.env_sHeight - cImgBtn[i].getClientArea.Top) - margin_top,
										cImgBtn[i].getClientArea.Width - cImg_options_dumm.Width*2,
										cImgBtn[i].getClientArea.Height),
										strFormat);

								}
								gx.Dispose();
							}
						}
						// Checked separately, so a previous and a next press in the same tick are
						// both applied, previous first.
						if(cImgBtn_Option[i][OPTION_NEXT].IsPressedOneTime) {

							cImgBtn_Option[i][OPTION_NEXT].IsPressedOneTime = false;
							
							string prevVal = OptionValueByIndex(OptionList[i], OptionListIndex[i],OPTION_NEXT); //이전옵션을 다음옵션으로...
							// At the last option, stepping from index - 1 returns the current last
							// value, so it is saved again and stays put.
							if(prevVal == "CANNOTMOVE") prevVal = OptionValueByIndex(OptionList[i], OptionListIndex[i]-1,OPTION_NEXT);
							// Unlike the previous case this always saves, since the fallback above
							// never yields CANNOTMOVE for a value that is in the list.
							setConfigValue(cImgBtn_Option[i][OPTION_NEXT].Item_id, prevVal);
							OptionListIndex[i] = OptionIndexByValue(OptionList[i], prevVal);

							using(Graphics gx = this.owner.CreateGraphics()) {
								if(prevVal == "0" || prevVal.ToLower().Equals("off")) {
									// The previous arrow's client area is used because it holds
									// the button's top-left corner.
									gx.DrawImage(cImg_options_off, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, cImgBtn_Option[i][OPTION_PREV].getClientArea.Top);
									this.backBuffer.DrawImage(cImg_options_off, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, curMaxYpos - (evSet.env_sHeight - cImgBtn_Option[i][OPTION_PREV].getClientArea.Top) - margin_top);
								} else {
									gx.DrawImage(cImg_options, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, cImgBtn_Option[i][OPTION_PREV].getClientArea.Top);
									gx.DrawString(prevVal, smallDefaultFont, drawBrush_white, new Rectangle(
										cImgBtn[i].getClientArea.Left + cImg_options_dumm.Width,
										cImgBtn[i].getClientArea.Top,
										cImgBtn[i].getClientArea.Width - cImg_options_dumm.Width*2,
										cImgBtn[i].getClientArea.Height),
										strFormat);
									
									this.backBuffer.DrawImage(cImg_options, cImgBtn_Option[i][OPTION_PREV].getClientArea.Left, curMaxYpos - (evSet.env_sHeight - cImgBtn_Option[i][OPTION_PREV].getClientArea.Top) - margin_top);
									backBuffer.DrawString(prevVal, smallDefaultFont, drawBrush_white, new Rectangle(
										cImgBtn[i].getClientArea.Left + cImg_options_dumm.Width,
										curMaxYpos - (evSet.env_sHeight - cImgBtn[i].getClientArea.Top) - margin_top,
										cImgBtn[i].getClientArea.Width - cImg_options_dumm.Width*2,
										cImgBtn[i].getClientArea.Height),
										strFormat);

								}
							}
						}
					}
				}
			}
			//--만일누르면 옵션값저장 END

			if (this.btnDone != null && !_alreadyDisposed)
			{
				if (this.btnDone.IsPressedOneTime)
				{
					// Handled after the row buttons, so a value change in the same tick is saved
					// before Done writes the file again.
					this.btnDone_click(sender, e);
                        
					this.btnDone.IsPressedOneTime = false;
				}
			}
			smallDefaultFont.Dispose();
			drawBrush_white.Dispose();
			strFormat.Dispose();

		}
		



		//-------------------Event Handler Function 구현부


		private void btnDone_click(object sender, EventArgs e)
		{
			// Saves first, as resetAllObject below drops the in-memory document.
			saveXML();
			
			// Clearing these makes the next drawUI start at the top, measure the list again and
			// rebuild backBitmap.
			curMaxYpos = 0;
			isSliding = false;
			Op_Form_Height = 0;
			Options_Height_setted = false;
			margin_top = 0;
			yPositionOffset = 0;
			// Releases the mouse hooks and the drag timer and resets all controls.
			resetAllObject();
			evSet.PAINTMODE = Constomniano.PAINTMODE_MAINMENU;
			// The document is loaded again because resetAllObject set it to null; getConfigValue
			// and setConfigValue would throw on a null document.
			this.initXML();
			// UserConfig then reads its values again.
			uCfg.getAllValue();
			owner.Invalidate();
		}
		// -----


		private void slideDraw(int movement_level) { //1:위, -1:아래
			// The current off-screen image is the source for the part of the view still visible
			// during the slide.
			curBitmap = offBitmap; // 기존 이미지를 현재이미지로

			// A slide already running is not restarted; a new left press sets isSliding to false
			// to stop it.
			if(!isSliding) {
				isSliding = true;

				Rectangle rect, rectBak;
				int tmp_curMaxYpos = curMaxYpos;
				// Each step scrolls 4 pixels, so movement_level / 4 steps are tried: a drag of 40
				// pixels gives 400 and up to 100 steps.
				int movement = 4;
				
				using(Graphics gx = owner.CreateGraphics()){
					for(int i=0;i<Math.Abs(movement_level/movement);i++) {
						Application.DoEvents(); //cpu점유율에 대한 딜레이값 주지 않았을시 이전에 그린 컨트롤이 그대로 남아있는 오류 해결
						// A press during DoEvents ends the slide and sets SlidingOFF, and
						// invalidates the form so the form repaints.
						if(!isSliding) {
							evSet.SlidingOFF = 1;
							owner.Invalidate();
							break;
						}
						
						// Negative values come from upward drags and scroll the content up,
						// stopping before curMaxYpos reaches Op_Form_Height.
						if(movement_level < 0) { //올리기
							if(curMaxYpos + movement < Op_Form_Height) { //올리기
								// The pause grows by 1 ms every 15 steps, so a long slide slows
								// toward its end.
								Thread.Sleep((int)Math.Floor((float)i/15));
								curMaxYpos += movement;

								// The old view is shifted up by (i + 1) * 4 pixels below the title
								// bar.
								rect = new Rectangle(0, margin_top+i*movement+movement, curBitmap.Width, curBitmap.Height - (i*movement) - margin_top); //기존이미지
								gx.DrawImage(curBitmap, 0,margin_top, rect, GraphicsUnit.Pixel);

								// The strip opened at the bottom is copied from backBitmap,
								// starting just past the row that was at the screen bottom when
								// the slide began.
								rectBak = new Rectangle(0, tmp_curMaxYpos - margin_top + movement, backBitmap.Width, i*movement); //뒷이미지
								gx.DrawImage(backBitmap, 0,evSet.env_sHeight- (i * movement), rectBak, GraphicsUnit.Pixel);
							}
						} else if(movement_level > 0) { //내리기
							// Downward slides stop once curMaxYpos is back at env_sHeight, the
							// position of the list's top.
							if(curMaxYpos > evSet.env_sHeight ) { //내리기
								Thread.Sleep((int)Math.Floor((float)i/15));
								curMaxYpos -= movement;
								// The old view moves down by i * 4 pixels while keeping the title
								// bar clear.
								rect = new Rectangle(0, margin_top, curBitmap.Width, evSet.env_sHeight - (i*movement)); //기존이미지
								gx.DrawImage(curBitmap, 0, (i*movement)+margin_top, rect, GraphicsUnit.Pixel);
				
								//뒷이미지 startX를 계속늘림
								rectBak = new Rectangle(0, tmp_curMaxYpos - evSet.env_sHeight - (i*movement) - movement, backBitmap.Width, i*movement); //뒷이미지
								// The strip opened under the title bar comes from backBitmap rows
								// above the view as it stood when the slide began.
								gx.DrawImage(backBitmap, 0, margin_top, rectBak, GraphicsUnit.Pixel);


							}
						}
					}
				}
				// The shared off-screen bitmap is only referenced during the slide, never disposed
				// here.
				curBitmap = null;
				isSliding = false;
				// A full repaint follows only when the slide stopped strictly between env_resRateY
				// and Op_Form_Height.
				if(curMaxYpos < Op_Form_Height && curMaxYpos > evSet.env_resRateY) {
					evSet.SlidingOFF = 1;
					owner.Invalidate();
				}
			}
		}



		/// <summary>
		/// config.xml에서 설정된 값을 읽어옵니다.
		/// </summary>
		/// <param name="item">조회할 node</param>
		/// <returns></returns>
		public string getConfigValue(string item) {
			// ID must match exactly, case included; the last VALUE of the last matching ITEM wins
			// and an unknown id gives an empty string.
			XmlNodeList itemList = xmldoc.GetElementsByTagName("ITEM");
			int itemLen = itemList.Count;
			string res = "";
			for(int i = 0; i < itemLen; i++)
			{
				XmlAttributeCollection attr = itemList[i].Attributes;
				// Only ITEMs with child nodes are checked; reading attr["ID"] throws if an ITEM
				// has no ID attribute.
				if(itemList[i].HasChildNodes && (attr["ID"].Value == item))
				{
					for(int itemI=0;itemI<itemList[i].ChildNodes.Count;itemI++)
					{
						if(itemList[i].ChildNodes[itemI].Name.ToUpper().Equals("VALUE"))
							res = itemList[i].ChildNodes[itemI].InnerText;
					}
				}
			}
			// Needs xmldoc loaded by drawUI or btnDone_click; a null document throws.
			return res;
		}

		/// <summary>
		/// config.xml에서 설정값을 변경합니다.
		/// </summary>
		/// <param name="item">변경할 node</param>
		/// <param name="value">변경할 값</param>
		/// <returns></returns>
		public bool setConfigValue(string item, string value) {

			// Unlike getConfigValue, the id match ignores case, so Motion and motion name the same
			// item.
			XmlNodeList itemList = xmldoc.GetElementsByTagName("ITEM");


			int itemLen = itemList.Count;
			for(int i = 0; i < itemLen; i++)
			{
				XmlAttributeCollection attr = itemList[i].Attributes;
				// Every matching ITEM and every VALUE child in it is set, not just the first.
				if(itemList[i].HasChildNodes && (attr["ID"].Value.ToLower() == item.ToLower()))
				{
					for(int itemI=0;itemI<itemList[i].ChildNodes.Count;itemI++)
					{
						if(itemList[i].ChildNodes[itemI].Name.ToUpper().Equals("VALUE")) {
							evSet.debug_print("\n#### 셋팅전:"	+ attr["ID"].Value, itemList[i].ChildNodes[itemI].InnerText);
							itemList[i].ChildNodes[itemI].InnerText = value;
							evSet.debug_print("\n#### 셋팅후:"	+ attr["ID"].Value, itemList[i].ChildNodes[itemI].InnerText);
						}
					}
				}
			}
			
			//------config.xml파일설정값 변경
			
			saveXML();
			
			// Always returns true; the file is saved on each call even when no item matched.
			return true;
		}

		/// <summary>
		/// Only the left button starts drag tracking.
		/// </summary>
		public virtual void owner_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left) {
				mouseMoveCompleted = false;
				mTimer.Enabled = true;
				// The tick counter is not cleared here; owner_MouseUp resets it.
				mouseMoveFirstY = e.Y;
				// Stops a running slideDraw, whose loop checks this flag after each DoEvents.
				if(isSliding)
				{
					isSliding = false;
				}

			}
		}

		/// <summary>
		/// Reacts only after more than ten 10 ms ticks since the press and only once per press.
		/// </summary>
		public virtual void owner_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			// Positive means the pointer moved down from the press point; a drag from y 200 to 150
			// gives -50.
			int currentMY = e.Y - mouseMoveFirstY;
			int useableTick = 30;

			// A drag must exceed 30 pixels either way; -50 becomes slideDraw(-500), which scrolls
			// the content up for up to 125 steps.
			if((mouseMoveTick > 10) && !mouseMoveCompleted) {

				if(currentMY > useableTick)
				{
					slideDraw(currentMY*10);
					mouseMoveCompleted = true;
				}
				if(currentMY < -1*useableTick)
				{
					slideDraw(currentMY*10);
					mouseMoveCompleted = true;
				}
			
			}
		}

		/// <summary>
		/// Ending the gesture here means a later MouseMove without a new press starts no slide.
		/// </summary>
		public virtual void owner_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			mouseMoveCompleted = true;
			mTimer.Enabled = false;
			mouseMoveTick = 0;
		}
		/// <summary>
		/// Used by Dispose and by Done; after it the object needs drawUI again before drag handling
		/// or XML access works.
		/// </summary>
		public void resetAllObject() {
			this.AttachRelease(owner);

			// Dropping the document makes initXML necessary before any later config access.
			if(xmldoc != null) xmldoc = null;

			// The tick handler is removed before the timer is disposed.
			if(mTimer != null) {
				this.mTimer.Tick -= new EventHandler(monitorMouseMove);
				this.mTimer.Dispose();
			}
			
			if(btnDone != null) btnDone.resetAllObject();

			// cImgBtn_Option has the same length as cImgBtn, so both are walked with one index.
			if(cImgBtn != null) {
				for(int i = 0; i < cImgBtn.Length; i++) {
					if(cImgBtn[i] != null) cImgBtn[i].resetAllObject();
					if(cImgBtn[i] != null) {
						if(cImgBtn_Option[i] != null) {
							if(cImgBtn_Option[i][0] != null) cImgBtn_Option[i][0].resetAllObject();
							if(cImgBtn_Option[i][1] != null) cImgBtn_Option[i][1].resetAllObject();
						}
						cImgBtn[i].resetAllObject();
					}
				}
			}
		}


	}

}
