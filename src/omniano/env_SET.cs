/*
 * Holds shared, mutable settings for the app: screen size and resolution ratios, a paint mode that
 * remembers its previous value, and piano, damper, chord, drum and microphone-level values. Most
 * members are plain get/set wrappers with no checks, so any value, including null, passes straight
 * through. The rHeight and rWidth overloads scale sizes by env_resRateY and env_resRateX, so those
 * ratios must be set before any layout code calls them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;


using System.Windows.Forms;
using hssNET;

namespace omniano
{
    public class ENV_SET {
        public bool originalMotionOn = true;
        public String env_resType;
        public String env_deviceName;
        public int env_TopBar;
        public int env_sHeight;
        public int env_sWidth;

        /// <summary>
        /// Both ratios start at 0, so every rWidth and rHeight result is 0 until they are assigned.
        /// </summary>
        public double env_resRateX;
        public double env_resRateY;

        public String message1;
        public String message2;

        private int paintMODE;
        public int SlidingOFF {
            get { return slidingOFF; }
            set { slidingOFF = value; }
        }
        public int SlidingON {
            get { return slidingON; }
            set { slidingON = value; }
        }

        /// <summary>
        /// The setter copies the old mode into PAINTMODE_PREV before overwriting it. Assigning the
        /// same value twice therefore makes the previous and current modes equal.
        /// </summary>
        public int PAINTMODE {
            get { return paintMODE; }
            set {
                PAINTMODE_PREV = paintMODE;
                paintMODE = value; 
            }
        }

        public int PAINTMODE_PREV;

        public Bitmap OffBitmap_prev
        {
            get { return offBitmap_prev; }
            set { offBitmap_prev = value; }
        }

        private int pianoRowMode = -1;
        
        public int PianoRowMode
        {
            get { return pianoRowMode; }
            set { pianoRowMode = value; }
        }


        private bool damperON = true;

        public bool DamperON
        {
            get { return damperON; }
            set { damperON = value; }
        }

        private String pianocode = "C";

        public String Pianocode
        {
            get { return pianocode; }
            set { pianocode = value; }
        }

        public int originalOrientation;
        private int slidingOFF;
        private int slidingON;
        private Bitmap offBitmap_prev;
        private int chordSetted;

        public int ChordSetted
        {
            get { return chordSetted; }
            set { chordSetted = value; }
        }
        public bool redrawChordBar;


        private Sound chordPreSound;

        public Sound ChordPreSound
        {
            get { return chordPreSound; }
            set { chordPreSound = value; }
        }

        private String cur_drum_mode;

        public String Cur_drum_mode
        {
            get { return cur_drum_mode; }
            set { cur_drum_mode = value; }
        }
        private String cur_drum_color;

        public String Cur_drum_color
        {
            get { return cur_drum_color; }
            set { cur_drum_color = value; }
        }

        /// <summary>
        /// All nine entries start at zero; no bounds are checked on access.
        /// </summary>
        public int[] initializedLevel = new int[9];

        /// <summary>
        /// Math.Round on a double rounds halves to the even integer. With a ratio of 1.5, a height
        /// of 45 gives 67.5, which rounds to 68, while a height of 43 gives 64.5, which rounds to
        /// 64.
        /// </summary>
        public int rHeight(Bitmap sImage) {
            return (int)Math.Round(sImage.Height * env_resRateY,0);

        }
        public int rHeight(int height)
        {
            return (int)Math.Round(height * env_resRateY, 0);

        }
        /// <summary>
        /// Uses the horizontal ratio with the same half-to-even rounding as rHeight. For example, a
        /// width of 240 at ratio 0.5 gives 120.
        /// </summary>
        public int rWidth(int width) {
            return (int)Math.Round(width * env_resRateX,0);

        }

        public int rWidth(Bitmap image) {
            return (int)Math.Round(image.Width * env_resRateX,0);
        }

        private double micIN_db;

        public double MicIN_db
        {
            get { return micIN_db; }
            set { micIN_db = value; }
        }


        public void debug_print(String str_debug, String str_content) {
                    
                if (str_debug == null) str_debug = "";
                if (str_content == null) str_content = "";

                DateTime sysTime = DateTime.Now;
        }

        public void debug_print(String str_debug, int str_content)
        {

            DateTime sysTime = DateTime.Now;
        }

        public void debug_print(String str_debug, double str_content)
        {

            DateTime sysTime = DateTime.Now;
        }

        public void debug_print(String str_content) {
            if (str_content == null) str_content = "";

            DateTime sysTime = DateTime.Now;
        }
    }
}
