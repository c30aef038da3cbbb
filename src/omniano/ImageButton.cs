/*
 * Turns a pair of bitmaps into a touchable piano-style key that shows its pressed image while
 * held, plays a WAV through the Speaker it was given, and pulses a device LED. A press that lands
 * inside the image goes through OnMouseDown to mouseDownProcess, which starts two threads: one
 * plays the sound, one drives the LED. The value 999 in soundChannel and currentSoundChannel marks
 * "no key". OnMouseMove reuses the down and up handlers so a held pointer can press and release
 * the key as it crosses the edge.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.IO;
using hssNET;
using System.Reflection;
using Omniano;
namespace Omniano
{
    class ImageButton : Control
    {
        private Image image;
        private Image imagePressed;
        private Boolean isPressed = false;
        private string strSoundfile;
        private int soundChannel;
        /// <summary>
        /// Holds the channel of the press in progress; 999 means none, which lets OnMouseMove fire
        /// a new press only once per entry.
        /// </summary>
        private int currentSoundChannel = 999;
        private ledStatus ls;
        private Speaker speaker;
        private Sound sound;
        private Channel channelThis;
        private Boolean soundLoaded = false;
        private System.Windows.Forms.Timer playFTimer;
        private Boolean isPlaying = false;
        public ImageButton(Bitmap image, Bitmap imagePressed, string strSoundfile, int soundChannel)
        {
            this.image = image;
            this.imagePressed = imagePressed;
            // With strSoundfile "c4" this gives <exe dir>\SOUND\piano_1\c4.wav.
            this.strSoundfile = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUND\\piano_1\\" + strSoundfile + ".wav";
            this.soundChannel = soundChannel;
            this.Size = new Size(image.Width, image.Height);
        }
        public ImageButton(Bitmap image, Bitmap imagePressed, string strSoundfile, int soundChannel, Speaker pSpeaker)
        {
            speaker = pSpeaker;
            this.image = image;
            this.imagePressed = imagePressed;
            this.strSoundfile = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SOUND\\piano_1\\" + strSoundfile + ".wav"; 
            this.soundChannel = soundChannel;
            this.Size = new Size(image.Width, image.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Presses outside the image bounds are ignored, so the pressed state and sound start
            // only for hits.
            if (this.HitTest(e.X, e.Y))
            {
                isPressed = true;
                Invalidate();
                this.mouseDownProcess(e);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Resetting to 999 lets the next move back over the key count as a fresh press.
            this.currentSoundChannel = 999;
            isPressed = false;
            Invalidate();            
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!this.HitTest(e.X, e.Y))
            {
                OnMouseUp(e);
            }
            else if (e.Button == MouseButtons.Left && this.currentSoundChannel != this.soundChannel)
            {
                OnMouseDown(e);
            }
            base.OnMouseMove(e);
        }


        private void mouseDownProcess(MouseEventArgs e)
        {
            // A key built with soundChannel 999 still shows its pressed image but plays nothing.
            if (this.soundChannel != 999)
            {

                this.currentSoundChannel = this.soundChannel;
                Thread firstThread1 = new Thread(new ThreadStart(this.keyDownSoundProcess));
                firstThread1.Start();

                Thread firstThread = new Thread(new ThreadStart(this.keyDownVibrateProcess));
                firstThread.Start();

            }
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            if (isPressed) e.Graphics.DrawImage(this.imagePressed, 0, 0);
            else e.Graphics.DrawImage(this.image, 0, 0);
        }
        /// <summary>
        /// Left empty so no background is drawn; OnPaint's image covers the control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        private void keyDownSoundProcess()
        {
            isPlaying = true;
            // The WAV is loaded once, on the first press; later presses reuse the same Sound.
            if (!soundLoaded)
            {
                this.sound = new Sound();
                this.sound.load(this.strSoundfile, 0);
                soundLoaded = true;
            }
            int startChannel = speaker.playSound(this.sound, 1 << 28);
            this.channelThis = speaker.channel(startChannel);
            // The previous press's timer is disposed before a new one-second timer is started.
            if (playFTimer != null) playFTimer.Dispose();
            playFTimer = new System.Windows.Forms.Timer();
            this.playFTimer.Enabled = true;
            this.playFTimer.Interval = 1000;
            this.playFTimer.Tick += new System.EventHandler(this.soundPlayTick);




        }
        private void soundPlayTick(object sender, EventArgs eargs)
        {
            // Playback end is found on one tick and the timer disposed on the next, so it runs at
            // least one second past the sound.
            if (!isPlaying && playFTimer != null) playFTimer.Dispose();
            if (!this.channelThis.playing()) 
            { 
                isPlaying = false;
            }
            
        }
        private void keyDownVibrateProcess()
        {
            ls = new ledStatus();
            // SetLedStatus turns LED 9 on with flag 1 and off with flag 0, giving a 50 ms pulse.
            ls.SetLedStatus(9, 1);
            Thread.Sleep(50);
            ls.SetLedStatus(9, 0);
        }
        private Boolean HitTest(int x, int y)
        {
            // Edges are inclusive: for a 40-pixel-wide image, x = 40 still hits.
            if (x >= 0 && x <= image.Width && y >= 0 && y <= image.Height)
            {
                return true;
            }
            return false;
        }
    }
}
