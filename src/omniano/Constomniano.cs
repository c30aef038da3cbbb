/*
 * Holds the app's shared named constants as compile-time values. There are integer codes for paint
 * modes, main-form buttons, piano rows, sliding transitions, init levels and drum styles, plus
 * string codes for resolution modes and the piano. Each group numbers its members from 0, so the
 * same number appears in several groups and only means something within its group. slidingImage
 * compares its cur_method against the SLIDING_ values.
 */
namespace omniano
{
    public class Constomniano
    {
        /// <summary>
        /// The PAINTMODE_ codes run from 0 to 8 with no gaps, and each must stay distinct within
        /// the group.
        /// </summary>
        public const int PAINTMODE_MAINMENU = 0;
        public const int PAINTMODE_CONFIG = 1;
        public const int PAINTMODE_INSPIANO = 2;
        public const int PAINTMODE_INSFLUTE = 3;
        public const int PAINTMODE_INSGUITAR = 4;
        public const int PAINTMODE_INSDRUM = 5;
        public const int PAINTMODE_INFO = 6;
        public const int PAINTMODE_MSG = 7;
        public const int PAINTMODE_MAINFORM = 8;
        //Resolution Mode
        public const string RESMODE_WVGA = "WVGA";
        public const string RESMODE_WQVGA = "WQVGA";
        public const string RESMODE_VGA = "VGA";
        public const string RESMODE_QVGA = "QVGA";

        //Main Form Button
        public const int MAIN_BTN_INFO = 0;
        public const int MAIN_BTN_PREFERENCES = 1;
        public const int MAIN_BTN_EXIT = 2;
        public const int MAIN_BTN_FLUTE = 3;
        public const int MAIN_BTN_DRUM = 4;
        public const int MAIN_BTN_PIANO = 5;
        public const int MAIN_BTN_GUITAR = 6;

        //piano
        public const int PIANO_1ROW = 0;
        public const int PIANO_2ROW = 1;
        public const string PIANO_CODE_F = "F";
        public const string PIANO_CODE_C = "C";

        //Sliding
        public const int SLIDING_TOTOP = 0;
        public const int SLIDING_TOBOTTOM = 1;
        public const int SLIDING_TOLEFT = 2;
        public const int SLIDING_TORIGHT = 3;
        /// <summary>
        /// In slidingImage the four GROW codes scale only ImageNext out of one corner, while the
        /// four codes above slide both images edge to edge.
        /// </summary>
        public const int SLIDING_GROW_LB = 4;
        public const int SLIDING_GROW_RB = 5;
        public const int SLIDING_GROW_LT = 6;
        public const int SLIDING_GROW_RT = 7;

        //INITLEVEL
        public const int INIT_LEVEL_0 = 0;
        public const int INIT_LEVEL_1 = 1;
        public const int INIT_LEVEL_2 = 2;

        //DRUM MODE
        public const int DRUM_MODE_POP = 0;
        public const int DRUM_MODE_ROCK = 1;
        public const int DRUM_MODE_JAZZ = 2;
        public const int DRUM_MODE_HIPHOP = 3;
        public const int DRUM_MODE_TECHNO = 4;
    }
}
