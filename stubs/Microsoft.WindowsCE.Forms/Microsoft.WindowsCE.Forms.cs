// Stand-in for the Compact Framework's Microsoft.WindowsCE.Forms: the LOGFONT description the
// program fills in, and this stand-in phone's screen orientation, which is kept in memory and
// written to standard output when it changes.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public enum LogFontWeight { Normal = 400, Bold = 700 }
    public enum LogFontCharSet { Default = 1 }
    public enum LogFontPrecision { Default = 0 }
    public enum LogFontClipPrecision { Default = 0 }
    public enum LogFontQuality { ClearType = 5 }
    public enum LogFontPitchAndFamily { Default = 0 }

    public class LogFont
    {
        public int Height;
        public int Escapement;
        public int Orientation;
        public string FaceName;
        public LogFontWeight Weight;
        public LogFontCharSet CharSet;
        public LogFontPrecision OutPrecision;
        public LogFontClipPrecision ClipPrecision;
        public LogFontQuality Quality;
        public LogFontPitchAndFamily PitchAndFamily;
    }

    public enum ScreenOrientation { Angle0 = 0, Angle90 = 90, Angle180 = 180, Angle270 = 270 }

    public static class SystemSettings
    {
        private static ScreenOrientation orientation = ScreenOrientation.Angle0;

        public static ScreenOrientation ScreenOrientation
        {
            get { return orientation; }
            set
            {
                if (value != orientation)
                {
                    Console.WriteLine("ScreenOrientation: " + value);
                }
                orientation = value;
            }
        }
    }
}
