/*
 * End-to-end tests that start the program through App, tap the main menu and compare screen pixels
 * with skin colours to see which screen is up. Start is the shared entry point: it builds an App,
 * waits for the main background and hands the App to the test, which disposes it with using.
 * Buttons are hit by fixed coordinates for the 480x800 layout. The last test runs its own X
 * display and window manager at 640x640 and looks for the message box's window by its title.
 */
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// One display for all tests: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace omniano.Tests
{
    public class StartTests
    {
        // Main menu buttons at 480x800, as mainmenu.SetImage places them.
        internal const int InfoX = 400, InfoY = 110, PrefY = 180, ExitY = 690;
        /// <summary>
        /// InsX is the single x shared by the instrument column, whose buttons differ only in y.
        /// </summary>
        internal const int InsX = 240, DrumY = 250, GuitarY = 380, FluteY = 510, PianoY = 640;

        /// <summary>
        /// A null display and the given settings go to App; a failed wait fails the test with the
        /// program's output attached, then a half-second pause follows before the App is returned.
        /// </summary>
        internal static App Start(params string[] settings)
        {
            App app = new App(null, settings);
            Assert.True(app.Shows(10, 10, "main.main_bg", 30000), "main menu not shown\n" + app.Output);
            Thread.Sleep(500);
            return app;
        }

        [Fact]
        public void Start_passes_memory_and_screen_checks_and_shows_main_menu()
        {
            using (App app = Start())
            {
                // A button counts as drawn when the pixel at its spot equals the colour App.Skin
                // gives for its image.
                Assert.Equal(App.Skin("main.main_btn_info"), App.Pixel(InfoX, InfoY));
                Assert.Equal(App.Skin("main.main_btn_piano"), App.Pixel(InsX, PianoY));
                Assert.False(app.Exited);
            }
        }

        [Fact]
        public void Info_button_opens_info_screen_and_a_tap_returns()
        {
            using (App app = Start())
            {
                app.Tap(InfoX, InfoY);
                Assert.True(app.Shows(240, 100, "info"));
                // The centre tap at 240,400 is the one used to leave both the info screen and the
                // message box.
                app.Tap(240, 400);
                Assert.True(app.Shows(10, 10, "main.main_bg"));
                Assert.Equal(App.Skin("main.main_btn_info"), App.Pixel(InfoX, InfoY));
            }
        }

        [Fact]
        public void Flute_and_guitar_show_next_release_message_and_a_tap_returns()
        {
            using (App app = Start())
            {
                // Flute and guitar open the same message box, so one check serves both in turn.
                foreach (int y in new[] { FluteY, GuitarY })
                {
                    app.Tap(InsX, y);
                    Assert.True(app.Shows(240, 100, "messagebox"));
                    app.Tap(240, 400);
                    Assert.True(app.Shows(10, 10, "main.main_bg"));
                }
            }
        }

        [Fact]
        public void Screens_slide_in_at_the_slidespeed_setting()
        {
            using (App app = Start("slidespeed=slow"))
            {
                // The info screen slides down from the top: until it has arrived, the top rows show
                // its lower part, the info image, where the finished screen shows the background.
                // The watch starts before the tap, as the slide may be over within a few frames.
                Color info = App.Skin("info");
                // Polls the pixel in a tight loop for up to 5000 ms and returns true at the first
                // frame showing the info colour.
                Task<bool> sliding = Task.Run(() =>
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    while (watch.ElapsedMilliseconds < 5000) if (App.Pixel(240, 30) == info) return true;
                    return false;
                });
                app.XDo("mousemove " + InfoX + " " + InfoY + " click 1");
                Assert.True(sliding.Result, "no slide seen");
                // Once the slide ends, the top row shows the background again and the middle shows
                // the info image.
                Assert.True(app.Shows(240, 30, "main.main_bg"));
                Assert.Equal(App.Skin("info"), App.Pixel(240, 400));
            }
        }

        [Fact]
        public void Exit_button_ends_the_program()
        {
            using (App app = Start())
            {
                // The exit button sits at InfoX, in the same column as the info button.
                app.Tap(InfoX, ExitY);
                Assert.True(app.WaitExit());
            }
        }

        [Fact]
        public void Unsupported_screen_size_is_reported_and_the_program_ends()
        {
            // A second X server on :71 with a 640x640 screen, a size other than the 480x800
            // layout; the one-second sleep gives it time to come up.
            using (Process xvfb = Process.Start("Xvfb", ":71 -screen 0 640x640x24"))
            {
                Thread.Sleep(1000);
                // Titlebars are off, so windows on :71 are managed without them.
                Process wm = Process.Start(new ProcessStartInfo("matchbox-window-manager", "-display :71 -use_titlebar no") { UseShellExecute = false });
                try
                {
                    using (App app = new App(":71"))
                    {
                        // The message box's title names the size it found.
                        Assert.True(App.Wait(() => { app.XDo("search --name 640x640"); return WindowFound(app, "640x640"); }, 30000), app.Output);
                        // Return again until it ends: a key sent before the box has the focus is lost.
                        Assert.True(App.Wait(() => { app.XDo("key Return"); return app.WaitExit(1000); }));
                    }
                }
                finally
                {
                    // Killed in finally so the window manager and server end even when an
                    // assertion fails.
                    wm.Kill();
                    xvfb.Kill();
                }
            }
        }

        /// <summary>
        /// Runs xdotool on display :71 and reports true when it prints any window id for the name.
        /// </summary>
        static bool WindowFound(App app, string name)
        {
            ProcessStartInfo psi = new ProcessStartInfo("xdotool", "search --name " + name) { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["DISPLAY"] = ":71";
            Process p = Process.Start(psi);
            string s = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return s.Trim().Length > 0;
        }
    }
}
