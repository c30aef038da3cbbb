/*
 * Opens the piano in a fresh run, plays it through taps, drags and swipes at fixed 480x800
 * positions, and reads the played note files from the output. Played builds a grand_piano path
 * from a note number, and each test works out its expected numbers from the octave and layout. At
 * octave 4 the bottom key plays 40, the next two play 42 and 44, each octave adds 12, and a
 * half-octave swipe adds 5 from C to F or 7 from F to the next C. Count counts literal matches, so
 * a drag can be shown to play each key exactly once. Vibrator and fade checks read coredll and
 * hssNET lines, and button states are read as skin images.
 */
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace omniano.Tests
{
    public class PianoTests
    {
        // Piano at 480x800 in one row: eight white keys of 100 px from the top (bottom key first
        // in InsPiano's tables), the navigation bar at x 60 with octave 0 at the bottom (y 550),
        // the row buttons and the damper on the left, the chord bar on the right edge.
        const int KeyX = 420, Bottom = 750, Second = 650, Third = 550;
        /// <summary>
        /// Octave n's button sits on NaviX at y 550 - 50n + 25, so octave 0 is at 575 and octave 7
        /// at 225.
        /// </summary>
        const int NaviX = 75, Row1X = 28, Row2X = 84, RowY = 775, DamperX = 91, DamperY = 65;
        /// <summary>
        /// The tab positions are also used by DrumTests and ConfigureTests to switch instruments.
        /// </summary>
        internal const int TabX = 30, TabDrum = 268, TabGuitar = 333, TabFlute = 398, TabPiano = 463, TabHome = 528;

        /// <summary>
        /// Waits for the home tab in its plain image and for the bottom white key before returning,
        /// so taps reach a drawn keyboard.
        /// </summary>
        internal static App Piano(params string[] settings)
        {
            App app = StartTests.Start(settings);
            app.Tap(StartTests.InsX, StartTests.PianoY);
            Assert.True(app.Shows(TabX, TabHome, "top_tab_1"), app.Output);
            Assert.True(app.Shows(KeyX, Bottom, "piano.white_key"));
            return app;
        }

        static string Played(int key) { return "grand_piano\\" + key + ".hsv"; }

        /// <summary>
        /// Regex.Escape keeps the dots and backslashes in a path literal.
        /// </summary>
        static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

        [Fact]
        public void Key_press_plays_its_note_pulses_the_vibrator_and_release_fades_slowly_or_fast_by_damper()
        {
            using (App app = Piano("multic=0"))
            {
                int mark = app.Mark;
                // The wait is for LED 1 state 0, which ends the pulse, so by then the state 1 line
                // that starts it must also be present.
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(40)));
                Assert.True(App.Wait(() => app.Since(mark).Contains("coredll: LED 1 state 0")), "vibrator pulse");
                Assert.Contains("coredll: LED 1 state 1", app.Since(mark));
                // Damper on: 64 steps of 300 ms.
                Thread.Sleep(1500);
                // 1.5 s is far short of the 19.2 s slow fade (64 × 300 ms), so no channel should
                // be stopped yet.
                Assert.DoesNotContain("hssNET: stop channel", app.Since(mark));

                // With the damper off, the released note's channel must be stopped within 2 s.
                app.Tap(DamperX, DamperY);
                Assert.True(app.Shows(DamperX, DamperY, "piano.damper_off"));
                mark = app.Mark;
                app.Tap(KeyX, Second);
                Assert.True(app.WaitOutput(Played(42)));
                Assert.True(App.Wait(() => app.Since(mark).Contains("hssNET: stop channel"), 2000), "fast fade with the damper off");

                // The damper goes back on and shows its on image.
                app.Tap(DamperX, DamperY);
                Assert.True(app.Shows(DamperX, DamperY, "piano.damper_on"));
            }
        }

        [Fact]
        public void Without_vibration_a_key_press_leaves_the_vibrator_alone()
        {
            // With vibrate=off, no LED 1 line may appear in the 500 ms after the note.
            using (App app = Piano("vibrate=off"))
            {
                int mark = app.Mark;
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(40)));
                Thread.Sleep(500);
                Assert.DoesNotContain("LED 1", app.Since(mark));
            }
        }

        [Fact]
        public void Drag_play_sounds_each_key_entered_once_only_with_keymode_1()
        {
            // The first move stays on the bottom key, 20 px higher. Count then shows 40 and 42
            // once each, so moving within a key does not sound it again.
            using (App app = Piano("keymode=1"))
            {
                int mark = app.Mark;
                app.Press(KeyX, Bottom);
                app.Move(KeyX, Bottom - 20);
                app.Move(KeyX, Second);
                app.Move(KeyX, Third);
                app.Release();
                Assert.True(app.WaitOutput(Played(44)));
                string s = app.Since(mark);
                Assert.Equal(1, Count(s, Played(40)));
                Assert.Equal(1, Count(s, Played(42)));
            }
            // With keymode=0 the drag onto the second key must not sound 42.
            using (App app = Piano("keymode=0"))
            {
                int mark = app.Mark;
                app.Press(KeyX, Bottom);
                app.Move(KeyX, Second);
                app.Release();
                Assert.True(app.WaitOutput(Played(40)));
                Thread.Sleep(500);
                Assert.DoesNotContain(Played(42), app.Since(mark));
            }
        }

        [Fact]
        public void Octave_button_and_swipes_on_the_navigation_bar_move_the_keys_and_light_the_C_or_F_led()
        {
            // led=1 makes start-up print LED 0 on. The C5 to F5 swipe must print LED 2 on.
            using (App app = Piano("led=1"))
            {
                Assert.Contains("coredll: LED 0 state 1", app.Output);
                // Octave 5 is the sixth button from the bottom.
                app.Tap(NaviX, 550 - 5 * 50 + 25);
                Thread.Sleep(1000);
                int mark = app.Mark;
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(52)), app.Since(mark));

                // A quick swipe up: half an octave, C5 to F5.
                mark = app.Mark;
                // From y 420 to 380 is 40 px up the bar.
                Swipe(app, 420, 380);
                Assert.True(App.Wait(() => app.Since(mark).Contains("coredll: LED 2 state 1")), app.Since(mark));
                Thread.Sleep(1000);
                mark = app.Mark;
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(57)), app.Since(mark));

                // Down twice: F5 to C5 to F4.
                Swipe(app, 380, 420);
                Swipe(app, 380, 420);
                mark = app.Mark;
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(45)), app.Since(mark));
            }
        }

        /// <summary>
        /// The whole gesture runs in one xdotool call, so it is quicker than Press, Move and
        /// Release with their sleeps. The second's pause lets the keys redraw.
        /// </summary>
        static void Swipe(App app, int fromY, int toY)
        {
            app.XDo("mousemove " + NaviX + " " + fromY + " mousedown 1 mousemove " + NaviX + " " + toY + " mouseup 1");
            Thread.Sleep(1000);
        }

        [Fact]
        public void At_either_end_of_the_keyboard_swipes_and_the_two_row_button_keep_the_keys_on_it()
        {
            using (App app = Piano("multic=0"))
            {
                // Octave 0 in the C layout has no half octave below it: the swipe down is refused.
                app.Tap(NaviX, 575);
                // The top key at y 50 must then play 4, the eighth white key at octave 0 (52 -
                // 48), which shows the octave did not move.
                Swipe(app, 380, 420);
                int mark = app.Mark;
                app.Tap(KeyX, 50);
                Assert.True(App.Wait(() => app.Since(mark).Contains(Played(4))), app.Since(mark));

                // Octave 7, then two rows: they show octaves 6 and 7.
                app.Tap(NaviX, 225);
                Thread.Sleep(1000);
                // With two rows at octave 7 the two x positions play 64 and 76.
                app.Tap(Row2X, RowY);
                Assert.True(app.Shows(Row2X, RowY, "piano.mode_2row_p"));
                mark = app.Mark;
                app.Tap(400, Bottom);
                app.Tap(200, Bottom);
                Assert.True(App.Wait(() => app.Since(mark).Contains(Played(76))), app.Since(mark));
                Assert.Contains(Played(64), app.Since(mark));

                // Up to F6, whose second row is F7; F7 has no row above it: the next swipe up is refused.
                Swipe(app, 420, 380);
                Swipe(app, 420, 380);
                mark = app.Mark;
                app.Tap(400, Bottom);
                app.Tap(200, Bottom);
                Assert.True(App.Wait(() => app.Since(mark).Contains(Played(81))), app.Since(mark));
                Assert.Contains(Played(69), app.Since(mark));
            }
        }

        [Fact]
        public void Without_preloading_keys_load_the_notes_of_a_new_octave_on_their_first_press()
        {
            // Octave 2's button is at 550 - 100 + 25 = 475. Its keys play 16 and 18, 24 below 40
            // and 42, and 42 from octave 4 must not play.
            using (App app = Piano("sndmemcpy=0", "multic=0"))
            {
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(40)));
                // Octave 2 is the third button from the bottom.
                app.Tap(NaviX, 550 - 2 * 50 + 25);
                Thread.Sleep(1000);
                int mark = app.Mark;
                app.Tap(KeyX, Bottom);
                Assert.True(app.WaitOutput(Played(16)), app.Since(mark));
                app.Tap(KeyX, Second);
                Assert.True(app.WaitOutput(Played(18)), app.Since(mark));
                Assert.DoesNotContain(Played(42), app.Since(mark));
            }
        }

        [Fact]
        public void Row_buttons_switch_between_two_rows_of_curPos_and_curPos_plus_1_and_one_row()
        {
            // At octave 4 two rows give 40 and 52 from the two x positions. Back in one row, x 200
            // plays 40 and never 52.
            using (App app = Piano("multic=0"))
            {
                app.Tap(Row2X, RowY);
                Assert.True(app.Shows(Row2X, RowY, "piano.mode_2row_p"));
                int mark = app.Mark;
                app.Tap(400, Bottom);
                app.Tap(200, Bottom);
                Assert.True(app.WaitOutput(Played(52)), app.Since(mark));
                Assert.Contains(Played(40), app.Since(mark));

                app.Tap(Row1X, RowY);
                Assert.True(app.Shows(Row1X, RowY, "piano.mode_1row_p"));
                mark = app.Mark;
                app.Tap(200, Bottom);
                Assert.True(app.WaitOutput(Played(40)), app.Since(mark));
                Assert.DoesNotContain(Played(52), app.Since(mark));
            }
        }

        [Fact]
        public void Chord_bar_then_two_keys_sounds_both()
        {
            // After a tap on the chord bar, the first key is held back: 40 does not sound within
            // 500 ms. The second key then sounds both notes.
            using (App app = Piano("multic=1"))
            {
                app.Tap(460, 400);
                Thread.Sleep(300);
                int mark = app.Mark;
                app.Tap(KeyX, Bottom);
                Thread.Sleep(500);
                Assert.DoesNotContain(Played(40), app.Since(mark));
                app.Tap(KeyX, Second);
                Assert.True(app.WaitOutput(Played(42)), app.Since(mark));
                Assert.Contains(Played(40), app.Since(mark));
            }
        }

        [Fact]
        public void Side_tabs_go_home_to_drum_and_show_next_release_for_flute_and_guitar()
        {
            // Flute and guitar each raise a message box that a tap dismisses, and the piano's home
            // tab shows plain again. Drum and piano then show their tabs pressed, and home returns
            // to the main menu background.
            using (App app = Piano())
            {
                foreach (int y in new[] { TabFlute, TabGuitar })
                {
                    app.Tap(TabX, y);
                    Assert.True(app.Shows(240, 100, "messagebox"));
                    app.Tap(240, 400);
                    Assert.True(app.Shows(TabX, TabHome, "top_tab_1"));
                }
                app.Tap(TabX, TabDrum);
                Assert.True(app.Shows(TabX, TabDrum, "top_tab_5_p"));
                app.Tap(TabX, TabPiano);
                Assert.True(app.Shows(TabX, TabPiano, "top_tab_2_p"));
                app.Tap(TabX, TabHome);
                Assert.True(app.Shows(10, 10, "main.main_bg"));
            }
        }
    }
}
