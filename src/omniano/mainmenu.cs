/*
 * Builds and runs the main menu screen: seven skinned buttons (info, preferences, exit and four
 * instruments) painted into a shared off-screen buffer, then polled from a timer. SetImage loads
 * the images once (initializedLevel[0] = 1). It creates the InsControl buttons on the first paint
 * and only repositions them afterwards (level 2). timerCheckButton looks for a button press,
 * switches the shared PAINTMODE, and invalidates the owner so its paint routine shows the chosen
 * screen. Instruments that are not available, and other requests for a message, set PAINTMODE_MSG
 * and store two strings in ENV_SET. Every exit from the menu calls resetAllObject first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using System.Reflection;

using hssNET;

namespace omniano
{
    public class mainmenu : IDisposable
    {
        private bool _alreadyDisposed = false;

        // global var begin

		// owner
		private System.Windows.Forms.Form owner;

		/// <summary>
		/// A fresh UserConfig created with the menu; its cfg_skin and cfg_led decide the skin
		/// folder and whether the LEDs are reset.
		/// </summary>
		private UserConfig
			uCfg = new UserConfig();
		private ENV_SET
			evSet;

		// drawing-related var
		private System.Drawing.Graphics
			gxBuffer;

		private System.Drawing.Bitmap
			offBitmap;
			
		// loaded image
		private System.Reflection.Assembly
			asm;

		// main menu
		private System.Drawing.Bitmap 
			iMain_bg;
		/// <summary>
		/// Normal and pressed images share indices 0..6 in this order: info, preference, exit,
		/// flute, drum, piano, guitar. btnMain uses the same indices, and timerCheckButton maps
		/// them to actions.
		/// </summary>
		private System.Drawing.Bitmap[]
			iMain = new System.Drawing.Bitmap[7];
		private System.Drawing.Bitmap[]
			iMain_p = new System.Drawing.Bitmap[7];
		private InsControl[] 
			btnMain = new InsControl[7] ;

        // function area
        public mainmenu(System.Windows.Forms.Form owner, System.Drawing.Graphics in_gxbuffer, System.Drawing.Bitmap in_offBitmap, ENV_SET evSet)
        {
			this.gxBuffer = in_gxbuffer;
			this.offBitmap = in_offBitmap;
			this.owner = owner;
			this.evSet = evSet;
        }

		// initializeArea
		private void initializeMainMenu()
		{

			asm = System.Reflection.Assembly.GetExecutingAssembly();
			string skinFolder = "omniano.SKIN." + uCfg.cfg_skin + ".main.";

			// background
			this.iMain_bg = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_bg.png"));
			// main button
			this.iMain[0] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_info.png"));
			this.iMain[1] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_preference.png"));
			this.iMain[2] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_exit.png"));
			this.iMain[3] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_flute.png"));
			this.iMain[4] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_drum.png"));
			this.iMain[5] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_piano.png"));
			this.iMain[6] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_guitar.png"));
			// main button - pressed
			this.iMain_p[0] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_info_pressed.png"));
			this.iMain_p[1] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_preference_pressed.png"));
			this.iMain_p[2] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_exit_pressed.png"));
			this.iMain_p[3] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_flute_pressed.png"));
			this.iMain_p[4] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_drum_pressed.png"));
			this.iMain_p[5] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_piano_pressed.png"));
			this.iMain_p[6] = new System.Drawing.Bitmap(asm.GetManifestResourceStream(skinFolder+"main_btn_guitar_pressed.png"));


			// Level 1 means the images are loaded but the buttons are not yet created.
			evSet.initializedLevel[0] = 1;
		}

		// draw main menu
		public void SetImage()
		{
			// initializing
			if(evSet.initializedLevel[0] == 0)
			{
				this.initializeMainMenu();
			}
			
			// draw background
			// define paint position
				System.Drawing.Rectangle rectangle;

			// add transparency
				ImageAttributes transparency = new ImageAttributes();
				// Magenta pixels in the background and button images are treated as transparent
				// when drawn.
				transparency.SetColorKey(Color.Magenta, Color.Magenta);
			
			// background paint
				gxBuffer.Clear(Color.White);

			// main button
				int[] xPosBtn;
				// define x position
				xPosBtn = new int[]{evSet.env_sWidth-iMain[0].Width-evSet.rWidth(50),
									evSet.env_sWidth-iMain[0].Width-evSet.rWidth(50),
									evSet.env_sWidth-iMain[0].Width-evSet.rWidth(50),
                                    evSet.env_sWidth/2-iMain[5].Width/2,
                                    evSet.env_sWidth/2-iMain[5].Width/2,
                                    evSet.env_sWidth/2-iMain[5].Width/2,
                                    evSet.env_sWidth/2-iMain[5].Width/2
                                   };
				// define y position
				int mainHeight = evSet.env_sHeight;
				// The vertical gap between instrument buttons is 30 units, scaled by rHeight.
				int space = evSet.rHeight(30);
				int[] yPosBtn;
				// The first three y values reduce to h0+rHeight(80)-h1, h0+rHeight(90) and
				// sHeight-h2-rHeight(80). Each instrument y is H-(space+h)*k+h-h/2. With H=640,
				// space=30 and h=100, flute (k=3) is at 300, drum (k=5) at 40, piano (k=2) at 430
				// and guitar (k=4) at 170. Top to bottom this gives drum, guitar, flute, piano,
				// 130 pixels apart.
				yPosBtn = new int[]{		// item
											evSet.env_sHeight-(evSet.env_sHeight-iMain[0].Height)
											+evSet.rHeight(80)
											-iMain[1].Height,	
											evSet.env_sHeight-(evSet.env_sHeight-iMain[0].Height)
											+iMain[1].Height+evSet.rHeight(90)
											-iMain[1].Height,	
											evSet.env_sHeight-iMain[2].Height-evSet.rHeight(80),
											// instrument
											((mainHeight-(space + iMain[4].Height)*3 + iMain[4].Height) - iMain[4].Height/2),
											((mainHeight-(space + iMain[5].Height)*5 + iMain[5].Height) - iMain[5].Height/2),
											((mainHeight-(space + iMain[6].Height)*2 + iMain[6].Height) - iMain[6].Height/2),
											((mainHeight-(space + iMain[3].Height)*4 + iMain[3].Height) - iMain[3].Height/2)
									  };

				// main background
                rectangle = new System.Drawing.Rectangle(0, 0, 
                    iMain_bg.Width, iMain_bg.Height);
				gxBuffer.DrawImage(iMain_bg, rectangle, 0, 0, iMain_bg.Width, iMain_bg.Height, GraphicsUnit.Pixel, transparency);

				// The x positions put the first three buttons at the right edge, inset by
				// rWidth(50) and the info button's width, and center the four instrument buttons
				// using the piano button's width.
				for(int i=0; i<xPosBtn.Length; i++)
				{
					// button define
					if(evSet.initializedLevel[0] < 2)
					{
						// Buttons are created on the first paint after loading; once the level
						// reaches 2, later paints only move them with reDraw.
						btnMain[i] = new InsControl(owner, 
													new System.Drawing.Point(xPosBtn[i], yPosBtn[i]), 
													"", 999, null,
													uCfg, evSet);
					}
					else
					{
						btnMain[i].reDraw(new System.Drawing.Point(xPosBtn[i], yPosBtn[i]));
					}
					// The images and scale rates are reassigned on every paint, so both creation
					// and redraw paths end with the same settings.
					btnMain[i].Env_resRateX = evSet.env_resRateX;
					btnMain[i].Env_resRateY = evSet.env_resRateY;
					btnMain[i].Image = iMain[i];
					btnMain[i].ImageDown = iMain_p[i];
					btnMain[i].Paint(gxBuffer);
				}


			evSet.initializedLevel[0] = 2;
		}


		// tick area
		public void timerCheckButton(object sender, System.EventArgs e)
		{
			// Polled from a timer. Before the first paint the buttons are null and are skipped.
			for(int i=0; i<this.btnMain.Length; i++)
				{
					if(this.btnMain[i] != null)
					{
						if(this.btnMain[i].IsPressedOneTime && this.btnMain[i] != null)
						{
							// The loop index is matched against the MAIN_BTN constants, so those
							// constants must equal the button's array index.
							switch(i)
							{
								case Constomniano.MAIN_BTN_INFO:
										evSet.PAINTMODE = Constomniano.PAINTMODE_INFO;
										this.resetAllObject();
										owner.Invalidate();
										break;
								case Constomniano.MAIN_BTN_PREFERENCES:
										evSet.PAINTMODE = Constomniano.PAINTMODE_CONFIG;
										this.resetAllObject();
										owner.Invalidate();
										break;
								case Constomniano.MAIN_BTN_EXIT:
										this.resetAllObject();
										// Reset runs before the owner is closed, while it still
										// exists. Closing raises its Closed event, which restores the
										// screen and the motion sensor, and disposes it.
										owner.Close();
										Application.Exit();
										break;
								case Constomniano.MAIN_BTN_FLUTE:
										this.resetAllObject();
										// Unavailable instruments switch to the message screen
										// instead of changing to an instrument mode.
										messgeWindow("Sorry, You can play this on next release! ", "rah-rah to me please on site(http://www.site.example)");
										break;
								case Constomniano.MAIN_BTN_PIANO:
										evSet.PAINTMODE = Constomniano.PAINTMODE_INSPIANO;
                                        this.resetAllObject();
										// Only the piano branch also sets SlidingOFF to 0 before
										// repainting.
										evSet.SlidingOFF = 0;
										owner.Invalidate();
										break;
								case Constomniano.MAIN_BTN_DRUM:
                                        evSet.PAINTMODE = Constomniano.PAINTMODE_INSDRUM;
                                        this.resetAllObject();
										owner.Invalidate();
										break;
								case Constomniano.MAIN_BTN_GUITAR:
										this.resetAllObject();
										messgeWindow("Sorry, You can play this on next release! ", "rah-rah to me please on site(http://www.site.example)");
										break;
							}
							// Clears the one-shot press so the same tap is not handled again on
							// the next tick.
							if(this.btnMain[i] != null)
							{
								this.btnMain[i].IsPressedOneTime = false;
							}
						}
					}
				}
		}


        // private method area
		private void messgeWindow(string message, string message2)
		{
			// Stores the two lines in ENV_SET and switches to the message mode; the invalidate
			// makes the owner repaint in that mode.
			evSet.PAINTMODE = Constomniano.PAINTMODE_MSG;
			evSet.message1 = message;
			evSet.message2 = message2;
			owner.Invalidate();
		}

        // public method area
		// if unload run this
		public void resetAllObject()
		{

			// When cfg_led is "1", LED indices 0 and 2 are set to 0 before the menu is left.
			if(this.uCfg.cfg_led == "1")
			{
				ledStatus ledSTAT = new ledStatus();
				ledSTAT.SetLedStatus(0, 0);
				ledSTAT.SetLedStatus(2, 0);
			}

			// Each created button is reset; null slots (before the first paint) are skipped.
			for(int i=0; i<this.btnMain.Length; i++)
			{
				if(this.btnMain[i] != null)
				{
					this.btnMain[i].resetAllObject();
				}
			}
		}

        // class for dispose
        ~mainmenu()
        {
            this.Dispose(false);		
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool isDisposing)
        {
            // Makes repeated Dispose calls harmless. On the finalizer path (isDisposing false)
            // only the flag is set.
            if (_alreadyDisposed) return;
            if (isDisposing)
            {
                this.resetAllObject();
                if (iMain_bg != null) iMain_bg.Dispose();
                // iMain and iMain_p have the same length, so one loop releases both the normal and
                // pressed images.
                for (int i = 0; i < iMain.Length; i++)
                {
                    if (iMain[i] != null) iMain[i].Dispose();
                    if (iMain_p[i] != null) iMain_p[i].Dispose();
                }
            }
            _alreadyDisposed = true;
        }


	} // end
} // end
