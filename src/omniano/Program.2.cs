using System;
using System.Windows.Forms;

using FMOD;

namespace Omniano
{
    static class Program
    {
        /**<summary> The main entry point for the application. </summary>*/
        [MTAThread]
        static void Main()
        {
            // Blocks until MainForm closes.
            Application.Run(new MainForm());
        }
    }
}
