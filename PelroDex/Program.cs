/*
 * Starts the Windows Forms application: it marks the process DPI-aware on NT-based Windows, turns
 * on visual styles and runs MotorGUIForm until that form closes.
 */
using System;
using System.Windows.Forms;

namespace PelroDex
{
    static class Program
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SetProcessDPIAware();

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Called before any window is created, so the DPI setting applies to every form.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) SetProcessDPIAware();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MotorGUIForm());
        }
    }
}
