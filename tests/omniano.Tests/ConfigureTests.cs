/*
 * Drives the preferences screen of a fresh run through taps and drags at fixed 480x800 positions.
 * Each check matches a screen pixel against a one-colour skin image or reads config.xml back from
 * the run's copied folder. Preferences starts the run with the given settings, opens the screen
 * from the main menu and waits for its title image before it returns, so every test begins on a
 * drawn list scrolled to the top. Toggles and option arrows are expected to save at once, so those
 * checks poll Config through App.Wait instead of reading it once.
 */
using System.Threading;
using Xunit;

namespace omniano.Tests
{
    public class ConfigureTests
    {
        // Rows of config.xml at 480x800, as Configure.SetImage lays them out from y 50: a group
        // title of 60 px, then rows of 60 px with the toggle or option button at the right.
        const int ToggleX = 420, DragPlayY = 140, TwoRowsY = 260, DrumStyleY = 380, VibrationY = 740;
        /// <summary>
        /// PrevX and NextX are the two arrows of an option row, and OptionX is a point on the
        /// option button between them. DoneX, DoneY is the Done button near the top of the screen.
        /// </summary>
        const int PrevX = 320, NextX = 440, OptionX = 350, DoneX = 420, DoneY = 25;

        /// <summary>
        /// The settings are written into config.xml before the program starts. The half-second
        /// pause after the title shows gives the rows below it time to draw before any pixel is
        /// read.
        /// </summary>
        static App Preferences(params string[] settings)
        {
            App app = StartTests.Start(settings);
            app.Tap(StartTests.InfoX, StartTests.PrefY);
            Assert.True(app.Shows(240, 5, "config.configuration_top"), app.Output);
            Thread.Sleep(500);
            return app;
        }

        [Fact]
        public void Lists_each_group_and_item_with_its_current_value()
        {
            using (App app = Preferences("keymode=1", "row_mode=0", "vibrate=off"))
            {
                // A set toggle shows the on image and an unset one shows the off image, so
                // keymode=1 and row_mode=0 give one of each.
                Assert.Equal(App.Skin("config.configuration_on"), App.Pixel(ToggleX, DragPlayY));
                Assert.Equal(App.Skin("config.configuration_off"), App.Pixel(ToggleX, TwoRowsY));
                // Option buttons are sampled 15 px above their row's y. With vibrate=off that row
                // shows options_off, while drum_mode shows the plain options image.
                Assert.Equal(App.Skin("config.configuration_options"), App.Pixel(OptionX, DrumStyleY - 15));
                Assert.Equal(App.Skin("config.configuration_options_off"), App.Pixel(OptionX, VibrationY - 15));
                // At x 100 the pixel falls on the row's bar, left of any button.
                Assert.Equal(App.Skin("config.configuration_bar_top"), App.Pixel(100, DragPlayY));
            }
        }

        [Fact]
        public void A_toggle_flips_and_is_saved_at_once()
        {
            using (App app = Preferences("row_mode=0"))
            {
                // The tap must both redraw the toggle and save row_mode. The second tap checks
                // that flipping back to 0 is saved too.
                app.Tap(ToggleX, TwoRowsY);
                Assert.True(App.Wait(() => app.Config("row_mode") == "1"));
                Assert.Equal(App.Skin("config.configuration_on"), App.Pixel(ToggleX, TwoRowsY));
                app.Tap(ToggleX, TwoRowsY);
                Assert.True(App.Wait(() => app.Config("row_mode") == "0"));
                Assert.Equal(App.Skin("config.configuration_off"), App.Pixel(ToggleX, TwoRowsY));
            }
        }

        [Fact]
        public void Option_arrows_step_to_the_previous_and_next_option_and_stop_at_either_end()
        {
            using (App app = Preferences("drum_mode=POP"))
            {
                // POP is the first option, so the previous arrow must change nothing. The fixed
                // pause gives any wrong save time to land before the read.
                app.Tap(PrevX, DrumStyleY);
                Thread.Sleep(500);
                Assert.Equal("POP", app.Config("drum_mode"));
                app.Tap(NextX, DrumStyleY);
                Assert.True(App.Wait(() => app.Config("drum_mode") == "ROCK"));
                // From ROCK, three steps pass JAZZ and HIPHOP to reach TECHNO, the last option,
                // and the fourth step is refused. One step back then gives HIPHOP.
                for (int i = 0; i < 4; i++) app.Tap(NextX, DrumStyleY);
                Thread.Sleep(500);
                Assert.Equal("TECHNO", app.Config("drum_mode"));
                app.Tap(PrevX, DrumStyleY);
                Assert.True(App.Wait(() => app.Config("drum_mode") == "HIPHOP"));
            }
        }

        /// <summary>
        /// The pointer is pressed, moved through the midpoint, moved to the end and released, so
        /// the list sees a held drag with a move in between. The one-second pause lets the scroll
        /// settle before pixels are read.
        /// </summary>
        static void Drag(App app, int fromY, int toY)
        {
            app.Press(240, fromY);
            app.Move(240, fromY + (toY - fromY) / 2);
            app.Move(240, toY);
            app.Release();
            Thread.Sleep(1000);
        }

        [Fact]
        public void A_held_drag_of_more_than_30_px_scrolls_within_the_list_and_a_short_one_does_not()
        {
            using (App app = Preferences())
            {
                // A 20 px drag is under the threshold, so the first toggle stays at DragPlayY.
                Drag(app, 500, 480);
                Assert.Equal(App.Skin("config.configuration_on"), App.Pixel(ToggleX, DragPlayY));
                // Up: the list ends 1130 px down, so it stops 328 px up, with its last row
                // (sndmemcpy, on) at the bottom.
                Drag(app, 500, 380);
                Assert.True(app.Shows(ToggleX, 772, "config.configuration_on"));
                // A second upward drag at the end of the list must leave the last row where it is.
                Drag(app, 500, 380);
                Assert.Equal(App.Skin("config.configuration_on"), App.Pixel(ToggleX, 772));
                // A 400 px drag down scrolls back past the top, and the list stops with its first
                // row at DragPlayY again.
                Drag(app, 300, 700);
                Assert.True(app.Shows(ToggleX, DragPlayY, "config.configuration_on"));
            }
        }

        [Fact]
        public void Done_saves_rereads_the_settings_and_returns_to_the_main_menu_where_they_take_effect()
        {
            using (App app = Preferences("row_mode=0", "drum_mode=POP", "crack_glass=0"))
            {
                // One toggle tap sets row_mode to 1, and two next taps step drum_mode from POP
                // through ROCK to JAZZ.
                app.Tap(ToggleX, TwoRowsY);
                app.Tap(NextX, DrumStyleY);
                app.Tap(NextX, DrumStyleY);
                app.Tap(DoneX, DoneY);
                Assert.True(app.Shows(10, 10, "main.main_bg"));
                Assert.Equal("1", app.Config("row_mode"));
                Assert.Equal("JAZZ", app.Config("drum_mode"));

                // The saved settings must apply without a restart. The piano opens with the
                // two-row button pressed, and the drum tab shows JAZZ selected.
                app.Tap(StartTests.InsX, StartTests.PianoY);
                Assert.True(app.Shows(84, 775, "piano.mode_2row_p"), "two rows");
                app.Tap(PianoTests.TabX, PianoTests.TabDrum);
                Assert.True(app.Shows(89, 398, "drum.drum_top_3_p"), "JAZZ selected");
                int mark = app.Mark;
                // Pad 0 is hit at its top-left (124, 640) plus (52, 70), and it must play from the
                // JAZZ bank.
                app.Tap(124 + 52, 640 + 70);
                Assert.True(app.WaitOutput("drum\\JAZZ\\JAZZ_0.hsv"), app.Since(mark));
            }
        }

        [Fact]
        public void Motion_toggle_switches_the_sensor_on_and_off()
        {
            using (App app = Preferences("motion=0"))
            {
                Drag(app, 500, 380);
                // After the scroll the motion row's toggle sits at y 512.
                int mark = app.Mark;
                app.Tap(ToggleX, 532);
                // The driver is handed the test ID, 248, and an output buffer.
                Assert.True(App.Wait(() => app.Since(mark).Contains("coredll: ACS1: on, input 248")), app.Since(mark));
                Assert.Equal("1", app.Config("motion"));
                app.Tap(ToggleX, 532);
                Assert.True(App.Wait(() => app.Since(mark).Contains("coredll: ACS1: off, input 248")), app.Since(mark));
            }
        }

        [Fact]
        public void With_motion_on_the_screen_turns_with_the_system_angle_and_is_restored_on_exit()
        {
            using (App app = StartTests.Start("motion=1"))
            {
                // Writing ACCSAngle 90 into this run's registry must turn the screen. The
                // SystemSettings setter prints a line only when the orientation changes.
                app.SetMotionAngle(90);
                Assert.True(app.WaitOutput("ScreenOrientation: Angle180"), app.Output);
                int mark = app.Mark;
                app.Tap(StartTests.InfoX, StartTests.ExitY);
                // Exit must switch the sensor off and set the orientation back to Angle0.
                // WaitOutput still runs after exit so that output read asynchronously can arrive.
                Assert.True(app.WaitExit());
                Assert.True(app.WaitOutput("coredll: ACS1: off"), app.Since(mark));
                Assert.Contains("ScreenOrientation: Angle0", app.Since(mark));
            }
        }
    }
}
