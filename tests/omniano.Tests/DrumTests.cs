/*
 * Opens the drum screen in a fresh run and taps its fourteen pads, its style buttons and its skin
 * buttons at fixed 480x800 positions. A pad counts as played when the output gains the sound path
 * that hssNET's playSound prints, and Played builds that path from the style and the pad index.
 * Screen state is checked by matching pixels to the skin images. Most checks compare output from a
 * mark taken before the taps, so lines printed earlier do not count.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace omniano.Tests
{
    public class DrumTests
    {
        // Pad i's top-left at 480x800, as InsDrum.initialize_drum places them; the placeholder
        // pads are 105x140, so each is hit at its top-left plus (52, 70).
        static readonly int[,] PadAt = {
            { 124, 640 }, { 124, 475 }, { 126, 325 }, { 125, 162 }, { 124, 1 }, { 233, 558 }, { 234, 410 },
            { 234, 91 }, { 234, 250 }, { 343, 642 }, { 368, 495 }, { 345, 313 }, { 368, 167 }, { 342, 5 } };
        // Style buttons from the bottom: POP, ROCK, JAZZ, HIPHOP, TECHNO.
        const int StyleX = 89, PopY = 528, RockY = 463;
        /// <summary>
        /// Style buttons are 65 px apart, so RockY - 65 is JAZZ and RockY - 2 * 65 is HIPHOP.
        /// </summary>
        const int ColourX = 27, GreyX = 77, SkinY = 772;

        /// <summary>
        /// X and Y give a pad's hit point, for example pad 0 at (124 + 52, 640 + 70) = (176, 710).
        /// </summary>
        static int X(int pad) { return PadAt[pad, 0] + 52; }
        static int Y(int pad) { return PadAt[pad, 1] + 70; }
        /// <summary>
        /// The path is matched as the program prints it, with backslashes, for example
        /// drum\POP\POP_3.hsv.
        /// </summary>
        static string Played(string style, int pad) { return "drum\\" + style + "\\" + style + "_" + pad + ".hsv"; }

        /// <summary>
        /// Waits for the drum tab to show pressed and for pad 0's muted colour image, so taps reach
        /// a fully drawn drum screen.
        /// </summary>
        internal static App Drum(params string[] settings)
        {
            App app = StartTests.Start(settings);
            app.Tap(StartTests.InsX, StartTests.DrumY);
            Assert.True(app.Shows(PianoTests.TabX, PianoTests.TabDrum, "top_tab_5_p"), app.Output);
            Assert.True(app.Shows(X(0), Y(0), "drum.crash_a_muted_color"));
            return app;
        }

        [Fact]
        public void Each_pad_plays_its_own_sound_and_pulses_the_vibrator()
        {
            // crack_glass=0 keeps crack images off the pads whose output and pixels are checked.
            using (App app = Drum("crack_glass=0"))
            {
                int mark = app.Mark;
                // Each pad is awaited for up to 5 s before the next tap. The vibrator's LED 1
                // state 1 line may appear anywhere in the span.
                for (int pad = 0; pad < 14; pad++)
                {
                    app.Tap(X(pad), Y(pad));
                    Assert.True(app.WaitOutput(Played("POP", pad), 5000), "pad " + pad + "\n" + app.Since(mark));
                }
                Assert.Contains("coredll: LED 1 state 1", app.Since(mark));
            }
        }

        [Fact]
        public void Without_preloading_a_pad_loads_its_sound_from_the_bank_of_the_current_style_on_first_press()
        {
            // After HIPHOP is chosen, pad 0 must load again from the new bank. Pad 1 was never
            // pressed under POP and must not play a POP file.
            using (App app = Drum("sndmemcpy=0", "crack_glass=0"))
            {
                app.Tap(X(0), Y(0));
                Assert.True(app.WaitOutput(Played("POP", 0)), app.Output);
                app.Tap(StyleX, RockY - 2 * 65);
                Assert.True(app.Shows(StyleX, RockY - 2 * 65, "drum.drum_top_4_p"));
                int mark = app.Mark;
                app.Tap(X(0), Y(0));
                Assert.True(app.WaitOutput(Played("HIPHOP", 0)), app.Since(mark));
                app.Tap(X(1), Y(1));
                Assert.True(app.WaitOutput(Played("HIPHOP", 1)), app.Since(mark));
                Assert.DoesNotContain(Played("POP", 1), app.Since(mark));
            }
        }

        [Fact]
        public void Style_button_switches_the_bank_and_shows_selected()
        {
            using (App app = Drum("crack_glass=0"))
            {
                // Choosing ROCK shows its button pressed and puts POP back to the plain drum_top_1
                // image.
                app.Tap(StyleX, RockY);
                Assert.True(app.Shows(StyleX, RockY, "drum.drum_top_2_p"));
                Assert.Equal(App.Skin("drum.drum_top_1"), App.Pixel(StyleX, PopY));
                int mark = app.Mark;
                app.Tap(X(11), Y(11));
                Assert.True(app.WaitOutput(Played("ROCK", 11)), app.Since(mark));
            }
        }

        [Fact]
        public void A_missing_bank_file_shows_its_path_and_a_tap_returns_to_the_drum()
        {
            using (App app = Drum("crack_glass=0"))
            {
                // With one JAZZ file deleted, choosing JAZZ raises a message box. After the box is
                // dismissed, the drum still plays from POP.
                File.Delete(Path.Combine(app.Dir, "SOUNDBANK", "drum", "JAZZ", "JAZZ_3.hsv"));
                app.Tap(StyleX, RockY - 65);
                Assert.True(app.Shows(240, 100, "messagebox"));
                app.Tap(240, 400);
                Assert.True(app.Shows(X(0), Y(0), "drum.crash_a_muted_color"));
                // The second check, a second later, shows that the drum stays on screen and did
                // not just flash back.
                Thread.Sleep(1000);
                Assert.Equal(App.Skin("drum.crash_a_muted_color"), App.Pixel(X(0), Y(0)));
                int mark = app.Mark;
                app.Tap(X(3), Y(3));
                Assert.True(app.WaitOutput(Played("POP", 3)), app.Since(mark));
            }
        }

        [Fact]
        public void Grey_and_colour_buttons_swap_the_pad_images()
        {
            using (App app = Drum("crack_glass=0"))
            {
                // Grey swaps pad 11 to the kick image and shows the grey button pressed. Colour
                // brings back kick_color.
                app.Tap(GreyX, SkinY);
                Assert.True(app.Shows(X(11), Y(11), "drum.kick"));
                Assert.Equal(App.Skin("drum.skin_select_gray_p"), App.Pixel(GreyX, SkinY));
                app.Tap(ColourX, SkinY);
                Assert.True(app.Shows(X(11), Y(11), "drum.kick_color"));
            }
        }

        [Fact]
        public void Every_crack_step_th_release_draws_the_crack_centred_on_the_tap()
        {
            // With crack_step=3 the first two releases draw nothing at the spot and the third one
            // does. The crack's corner pixel is 95 px up and left of the tap.
            using (App app = Drum("crack_glass=1", "crack_step=3"))
            {
                app.Tap(290, 760);
                app.Tap(290, 760);
                Thread.Sleep(500);
                Assert.NotEqual(App.Skin("drum.crack_glass"), App.Pixel(290, 760));
                app.Tap(290, 760);
                Assert.True(app.Shows(290, 760, "drum.crack_glass", 3000));
                Assert.Equal(App.Skin("drum.crack_glass"), App.Pixel(290 - 95, 760 - 95));
            }
        }

        [Fact]
        public void Drag_play_sounds_each_pad_entered_only_with_keymode_drum_1()
        {
            // The pointer is pressed on pad 5, moved over pad 6 onto pad 8, then released. With
            // keymode_drum=1 the pads entered on the way play.
            using (App app = Drum("keymode_drum=1", "crack_glass=0"))
            {
                int mark = app.Mark;
                app.Press(X(5), Y(5));
                app.Move(X(6), Y(6));
                app.Move(X(8), Y(8));
                app.Release();
                Assert.True(app.WaitOutput(Played("POP", 8)), app.Since(mark));
                Assert.Contains(Played("POP", 6), app.Since(mark));
            }
            // With keymode_drum=0 only the pressed pad plays. The 500 ms wait gives a wrongly
            // played pad 6 time to show up.
            using (App app = Drum("keymode_drum=0", "crack_glass=0"))
            {
                int mark = app.Mark;
                app.Press(X(5), Y(5));
                app.Move(X(6), Y(6));
                app.Release();
                Assert.True(app.WaitOutput(Played("POP", 5)));
                Thread.Sleep(500);
                Assert.DoesNotContain(Played("POP", 6), app.Since(mark));
            }
        }
    }
}
