using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

namespace omniano.Tests
{
    /// <summary>
    /// Runs the built program as the README starts it (mono, MONO_IOMAP=all) from a copy of its
    /// folder, taps it through xdotool on the test display and reads what it printed and drew.
    /// </summary>
    sealed class App : IDisposable
    {
        static readonly string Built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "omniano");
        static readonly Assembly Program = Assembly.LoadFile(Path.Combine(Built, "omniano.exe"));

        public readonly string Dir;
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();
        readonly string display;

        /// <param name="settings">ID=VALUE pairs written to the copy's config.xml before the start.</param>
        public App(string display = null, params string[] settings)
        {
            this.display = display ?? Environment.GetEnvironmentVariable("DISPLAY");
            Dir = Path.Combine(Path.GetTempPath(), "omniano-" + Guid.NewGuid().ToString("N"));
            Copy(Built, Dir);
            foreach (string s in settings)
            {
                string[] kv = s.Split('=');
                SetConfig(kv[0], kv[1]);
            }
            ProcessStartInfo psi = new ProcessStartInfo("mono", "omniano.exe");
            psi.WorkingDirectory = Dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["DISPLAY"] = this.display;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Mono keeps the registry under HOME: each run has its own.
            psi.EnvironmentVariables["HOME"] = Dir;
            process = Process.Start(psi);
            process.OutputDataReceived += (o, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (o, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public string ConfigPath { get { return Path.Combine(Dir, "config.xml"); } }

        public string Config(string id)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ConfigPath);
            return doc.SelectSingleNode("//ITEM[@ID='" + id + "']/VALUE").InnerText;
        }

        public void SetConfig(string id, string value)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ConfigPath);
            doc.SelectSingleNode("//ITEM[@ID='" + id + "']/VALUE").InnerText = value;
            doc.Save(ConfigPath);
        }

        /// <summary>Writes the angle that the phone's system keeps, into Mono's registry of this run.</summary>
        public void SetMotionAngle(int angle)
        {
            // The key is written beside the registry and moved into place in one step: a key that
            // Mono reads before its values are there stays empty for the rest of the run.
            string key = Path.Combine(Dir, ".mono", "registry", "CurrentUser", "controlpanel", "motionsensor");
            string written = Path.Combine(Dir, "motionsensor");
            Directory.CreateDirectory(written);
            File.WriteAllText(Path.Combine(written, "values.xml"), "<values>\n<value name=\"ACCSAngle\"\ntype=\"int\">" + angle + "</value>\n</values>\n");
            Directory.CreateDirectory(Path.GetDirectoryName(key));
            Directory.Move(written, key);
        }

        public string Output { get { lock (output) return output.ToString(); } }
        public bool Exited { get { return process.HasExited; } }

        public static bool Wait(Func<bool> condition, int ms = 20000)
        {
            for (int t = 0; t < ms; t += 100)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        public bool WaitOutput(string text, int ms = 20000) { return Wait(() => Output.Contains(text), ms); }
        public bool WaitExit(int ms = 20000) { return process.WaitForExit(ms); }

        /// <summary>Lines printed after the mark, so a test sees only what its own taps caused.</summary>
        public string Since(int mark) { return Output.Substring(mark); }
        public int Mark { get { return Output.Length; } }

        public void XDo(string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("xdotool", args);
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["DISPLAY"] = display;
            Process.Start(psi).WaitForExit();
        }

        public void Tap(int x, int y) { XDo("mousemove " + x + " " + y + " click 1"); Thread.Sleep(300); }
        public void Press(int x, int y) { XDo("mousemove " + x + " " + y + " mousedown 1"); Thread.Sleep(200); }
        public void Release() { XDo("mouseup 1"); Thread.Sleep(300); }
        public void Move(int x, int y) { XDo("mousemove " + x + " " + y); Thread.Sleep(100); }

        /// <summary>The first pixel of an embedded skin image: each placeholder is one colour.</summary>
        public static Color Skin(string name)
        {
            using (Bitmap b = new Bitmap(Program.GetManifestResourceStream("omniano.SKIN.DEFAULT." + name + ".png")))
            {
                Color c = b.GetPixel(0, 0);
                return Color.FromArgb(c.R, c.G, c.B);
            }
        }

        public static Color Pixel(int x, int y)
        {
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.CopyFromScreen(x, y, 0, 0, new Size(1, 1));
                Color c = b.GetPixel(0, 0);
                return Color.FromArgb(c.R, c.G, c.B);
            }
        }

        public bool Shows(int x, int y, string skin, int ms = 10000) { return Wait(() => Pixel(x, y) == Skin(skin), ms); }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
            Directory.Delete(Dir, true);
        }
    }
}
