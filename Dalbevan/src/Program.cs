/*
 * Starts the Windows Forms message loop with a Test form as the main window.
 */
using System;
using System.Windows.Forms;

namespace Dalbevan
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Test());
        }
    }
}
