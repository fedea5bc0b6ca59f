/*
 * Starts the application: turns on visual styles and GDI+ text rendering, then runs the main
 * programming window until it closes.
 */
using System;
using System.Windows.Forms;

namespace BTProg
{
    static class Program
    {
        /// <summary>
        /// Główny punkt wejścia dla programu.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
