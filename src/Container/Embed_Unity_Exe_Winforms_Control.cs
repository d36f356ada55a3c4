using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CRUMBWPF;

namespace Container
{
    /// <summary>
    /// The engine's viewport inside MainWindow: the engine program, beside this exe, is started
    /// with the panel's handle as its parent window, its window is kept at the panel's size, and
    /// the engine ends when this control is disposed.
    /// </summary>
    public class Embed_Unity_Exe_Winforms_Control : UserControl
    {
        private const string engineExe = "SimEngine.exe";

        private readonly SelectablePanel panel;
        private Process engine;

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// width and height are in device pixels: WFGrid's size in DIPs times factor.
        /// </summary>
        public Embed_Unity_Exe_Winforms_Control(int width, int height, MainWindow mainWindow, double factor)
        {
            Size = new Size(width, height);
            panel = new SelectablePanel { Dock = DockStyle.Fill };
            Controls.Add(panel);

            // The handle the engine needs exists only once the host has created the panel.
            panel.HandleCreated += (s, e) => StartEngine();
            panel.Resize += (s, e) => FitEngineWindow();
            mainWindow.WFGrid.SizeChanged += (s, e) =>
            {
                Size = new Size((int)(e.NewSize.Width * factor), (int)(e.NewSize.Height * factor));
            };
        }

        private void StartEngine()
        {
            if (engine != null) { return; }
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, engineExe),
                "-parentHWND " + panel.Handle.ToInt64())
            {
                UseShellExecute = false
            };
            engine = Process.Start(start);
        }

        /// <summary>
        /// The engine makes its window a child of the panel, so each direct child is fitted to it;
        /// EnumChildWindows also lists their own children, which are left alone.
        /// </summary>
        private void FitEngineWindow()
        {
            EnumChildWindows(panel.Handle, (child, lParam) =>
            {
                if (GetParent(child) == panel.Handle)
                {
                    MoveWindow(child, 0, 0, panel.Width, panel.Height, true);
                }
                return true;
            }, IntPtr.Zero);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && engine != null)
            {
                if (!engine.HasExited)
                {
                    engine.Kill();
                }
                engine.Dispose();
                engine = null;
            }
            base.Dispose(disposing);
        }
    }
}
