/*
 * Entry point that runs a new MainForm through Application.Run until that form closes.
 */
namespace omniano
{
    static class Program
    {
        [System.MTAThread]
        static void Main()
        {
            System.Windows.Forms.Application.Run(new MainForm());
        }
    }
}
