/*
 * Runs the main window's message loop on a single-threaded apartment.
 */
using System;
using System.Windows.Forms;

namespace SymeTro
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
