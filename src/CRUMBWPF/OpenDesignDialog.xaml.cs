/*
 * Runs the start window for a design session: recent designs listed from a "recent.log" file in
 * the roaming application data folder, a fixed set of built-in example designs, and buttons to
 * browse for a .cru file or start a new design. Opening or creating a design sends a message
 * through CRUMB_IPC, then updates the window title and the current file; opening also rewrites the
 * recent log. A window hook answers WM_GETMINMAXINFO so that a maximized window fills the work
 * area of its nearest monitor. Resizing is switched on only after the first render. A static
 * reference to the latest dialog lets CloseWindow close it from elsewhere.
 */
using CRUMBWPF.Controls;
using CRUMBWPF.Hints;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using static System.Environment;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for OpenDesignDialog.xaml
    /// </summary>
    public partial class OpenDesignDialog : Window
    {
        /// <summary>
        /// Set once by the constructor and read only by the Closed handler, which shows the
        /// viewport hint only when it is true.
        /// </summary>
        private bool welcome;
        /// <summary>
        /// Holds the most recently constructed dialog; each new dialog overwrites it, and
        /// CloseWindow needs at least one dialog to have been constructed.
        /// </summary>
        private static OpenDesignDialog inst;

        /// <summary>
        /// Recent paths, most recent first, as read from the log. The list can hold more than 15
        /// entries and paths that no longer exist; only the first 15 are written back.
        /// </summary>
        private List<string> recentFiles;

        /// <summary>
        /// Mirrors the Win32 POINT. Sequential layout keeps the fields in declaration order, which
        /// is the layout native code expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// A class rather than a struct, so it is passed to GetMonitorInfo by reference and the
        /// native call can fill it. The field initializer sets cbSize to the marshalled size, which
        /// the API requires before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        /// <summary>
        /// Mirrors the Win32 RECT, which stores edge coordinates rather than a position and a size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public static readonly RECT Empty = new RECT();

            /// <summary>
            /// Width takes the absolute value, so swapped edges still give a positive width. Height
            /// does not: top 100 and bottom 40 give -60.
            /// </summary>
            public int Width
            {
                get { return Math.Abs(right - left); }
            }

            public int Height
            {
                get { return bottom - top;  }
            }

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True when either extent is zero or negative. For example, (10, 10, 10, 50) is empty
            /// because left equals right.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return left >= right || top >= bottom;
                }
            }

            public override string ToString()
            {
                // Only the all-zero rectangle prints as "RECT {Empty}". A rectangle such as (5, 5,
                // 5, 5) is IsEmpty but still prints its four edges.
                if (this == RECT.Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            /// <summary>
            /// Only a boxed RECT can be equal; any other type, and null, gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                {
                    return false;
                }
                return (this == (RECT)obj);
            }

            /// <summary>
            /// The sum of the four edges is the same for equal rectangles, so this stays consistent
            /// with == and Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }

            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        /// <summary>
        /// Must match the layout Windows passes in lParam for WM_GETMINMAXINFO, because the whole
        /// struct is read from and written back to that memory. Reordering the fields would corrupt
        /// the values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// A flags value of 2 makes the call return the monitor nearest to the window instead of a
        /// null handle.
        /// </summary>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Installed as an HwndSource hook, so it sees each message before WPF handles it. It acts
        /// on message 0x0024 only; all other messages pass through with handled unchanged. The
        /// return value of zero is what Windows expects after WM_GETMINMAXINFO is processed.
        /// </summary>
        static IntPtr WindowProc(
              IntPtr hwnd,
              int msg,
              IntPtr wParam,
              IntPtr lParam,
              ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    /* WM_GETMINMAXINFO */
                    WmGetMinMaxInfo(hwnd, lParam);
                    // Marking the message handled stops WPF from processing it again and
                    // overwriting the adjusted limits.
                    handled = true;
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Copies the native struct into managed memory, changes only the maximized position and
        /// size, and writes it back into the same buffer. The position is relative to the monitor's
        /// origin. For example, if a 40-pixel taskbar sits on the left of a 1920-wide monitor, the
        /// work area left is 40, so x becomes 40 and the width becomes 1880.
        /// </summary>
        static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {      
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

              // Adjust the maximized size and position to fit the work area of the correct monitor
              int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // With no monitor, the struct is written back without changes, so the default limits
            // apply.
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            // Writing back into lParam is what makes Windows use the new limits. Changes to the
            // managed copy alone would be lost.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Create an instance of the Dialog with state that is not the welcome view
        /// </summary>
        public OpenDesignDialog(bool isWelcome = false) 
        {
            // Both the hook and the hint depend on this flag: it is read later by the Closed
            // handler.
            welcome = isWelcome;

            // Assigned before InitializeComponent, so CloseWindow refers to this dialog from the
            // moment construction starts.
            inst = this;

            InitializeComponent();

            CloseButton.Click += (s, e) => 
            { 
                Close(); 
            };

            // The native handle exists only once the source is initialized. In the constructor the
            // handle would still be zero, so the hook is attached from this event instead.
            SourceInitialized += (s, e) =>
            {
                IntPtr handle = (new WindowInteropHelper(this)).Handle;
                HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
            };

            // Both loaders fill panels created by InitializeComponent, so they must run after it.
            LoadRecentFiles();

            LoadExamples();

            // The dialog always opens on the welcome view, whatever the welcome flag says.
            WelcomeGrid.Visibility = Visibility.Visible;
            ExamplesGrid.Visibility = Visibility.Collapsed;

            ContentRendered += (s, e) =>
            {
                Rendered();
            };
        }
        
        /// <summary>
        /// Close the dialog
        /// </summary>
        public static void CloseWindow()
        {
            // Closing triggers the Closed handler, so a welcome dialog closed this way still shows
            // the hint.
            inst.Close();
        }

        /// <summary>
        /// The order of the Add calls sets the order in which the examples appear. Each control
        /// receives a path relative to the built-in examples folder, along with its description
        /// text.
        /// </summary>
        private void LoadExamples()
        {
            ExampleControl control = new ExampleControl("BuiltinExamples/Resistors.cru", "Learn how Resistors work in series and parallel, and also how their values affect voltage and current within a circuit. Try selecting a resistor to change its Ohm rating and see its effect on the circuit. Resistors have colour coded bands on them, changing the Ohm rating with alter the colour code to suit.");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Capacitors and Inductors.cru", "Capacitors and Inductors, along Resistors, are the 3 fundamental elementary circuit elements. Capacitors store electrical charge and Inductors resist changes in current. Make use of the Scope Tool and Interaction tool to take a look at how each of the components interacts within the circuit");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Battery Level.cru", "This particular example demonstrates how a special type of Diode called a Zener can be used to create a passive battery level indicator. Use the Interaction Tool and drag across the voltage knob on the power supply and watch how the LEDs change their brightness. This circuit is an example of what can be found on music amplifiers and mixers, which give an indicator of the Decibel level");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Transistor Logic.cru", "Transistors are a fundamental part of all modern electronic devices. In this example you can see how Transistors form basic Logical Operations. Use the Interaction Tool to change the switch positions and see the change in Logic output. Logic Operations form the basics of binary computing");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Multiplexed Display.cru", "Here you can see how a typical Numerical Display might work on an electronic device. Circuity can be complicated to display all the digits at the same time, not to mention power consuming. With this example you can see how it is possible to create the illusion of all the digits being displayed at the same time. Use the Interaction Tool on the potentiometer to adjust the speed at which the Seven Segment Displays update");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/LCD Display.cru", "The HD44780 is a popular display that can be found in a vast number of electronic devices and hobby projects. In this example a Program Counter drives the address pins on an EEPROM that contains the instructions to write a simple message on the display. In this particular configuration the display is being used in 4bit mode. Select the EEPROM to open up the Hex Editor to view the Hexadecimal instructions. Select the HD44780 Display to view the Instruction and Character reference");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Synth Sound.cru", "Two LM555 timer integrated circuits can be used to generate a basic synthetic sound. Using the Interaction Tool adjust the two potentiometers to change the frequency and modulation of the tone. To increase the accuracy of the sound generation, increase the Simulation Frequency from the settings menu (gear icon top right) as far as possible");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Shift Register.cru", "This example demostrates how it is possible to use a 74HC273 as a Shift Register. There are variety of different ways that electronic devices/components can communicate with each other and this particular circuit shows how it is possible to create a parallel output from a serial input. For example if you wanted to load an 8bit address into RAM/EEPROM, but only have a single bit input, you can load 8 bits into the register which then go to the memory location");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/SR Latches.cru", "A 'Set/Reset' Latch is one of the simplest ways to store a single bit of information. The two SR Latch examples in this circuit are constructed from NOR and NAND gates which are two Universal Logic gates. The SR Latches work by feedback loops and it is possible to have invalid states in certain input conditions");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/4bit Register.cru", "This example demonstrates the versatile behaviour of the 74HC173 which can store 4bits of information. Functioning as Random Access Memory, the 74HC173 also has output control so that the integrated circuit can be isolated from the rest of the circuit. A typical use for this would be on the bus of computer/processing unit");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/EEPROM Programmer.cru", "This complex demonstration makes use of multiple components to program single instructions on an EEPROM. By switching between read/write modes it is possible to view the instruction at a particular address, but also program into it. Move the EEPROM over to the other breadboard and use the DIP Switches to change the address and see how it is possible to use an EEPROM to decode binary numbers on a Seven Segment Display. You can also view the hexadecimal data in the EEPROM by selecting it");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Binary Addition.cru", "Two 74HC283s are combined together to create a circuit that can add together two 8bit binary numbers. A 28C16 EEPROM is used as a binary decoder for the multiplexed Seven Segment Display");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Arduino Happy Birthday.cru", "This example is a real test of the processing speed of your device. Running this simulation at 10,000Hz will create the tone waveforms in the circuit to generate sound. No tricks here! There are a couple of duff notes in the tune... See if you can use the code editor to change the frequency of some of them");
            ExampleStack.Children.Add(control);
            control = new ExampleControl("BuiltinExamples/Arduino Pong Game.cru", "A demonsration of how versatile the Arduino Microcontroller is. Simply press the Reset button on the Arduino using the interaction tool to begin the program. Use the potentiometer to control the player paddle. Select the Arduino to access the code editor and take a look at how the game functions. Have a go at creating your own?");
            ExampleStack.Children.Add(control);
        }

        /// <summary>
        /// Waits about 10 ms on a pool thread and then posts the change to the UI dispatcher.
        /// Window properties may only be set on the dispatcher thread. Until the change runs,
        /// ResizeMode keeps its XAML value.
        /// </summary>
        private void Rendered()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(10);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ResizeMode = ResizeMode.CanResize;
                }));

            });
        }

        private void LoadRecentFiles()
        {
            // This capacity is replaced when the log exists, because ToList below builds a new
            // list.
            if (recentFiles == null)
                recentFiles = new List<string>() { Capacity = 15 };

            var recentPath = Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), "recent.log");
            if (File.Exists(recentPath))
            {
                // The "no recent" label is hidden whenever the log exists, however many controls
                // are added afterwards.
                NoRecentLabel.Visibility = Visibility.Hidden;

                var recent = File.ReadAllLines(recentPath);
                recentFiles = recent.ToList();
                for (int i = 0; i < recent.Length; i++)
                {
                    // Only indexes 0 to 14 are examined. Missing files still count toward the 15:
                    // if entries 3 and 7 no longer exist, only 13 controls appear.
                    if (i > 14) return;

                    if (File.Exists(recent[i]))
                        RecentFilesStack.Children.Add(new RecentFileControl(recent[i], File.GetLastWriteTime(recent[i]), this));
                }
            }
            else
            {
                NoRecentLabel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Moves the opened path to the front. The path is removed first, so it never appears
        /// twice. For example, [a, b, c] with b opened becomes [b, a, c]. Contains and Remove
        /// compare strings exactly, including case.
        /// </summary>
        private void UpdateRecentFiles(string openedFile)
        {
            if (recentFiles.Contains(openedFile))
                recentFiles.Remove(openedFile);
            recentFiles.Insert(0, openedFile);
            // The whole list is rewritten on every open, most recent first, at most the 15 that
            // LoadRecentFiles shows.
            File.WriteAllLines(Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), "recent.log"), recentFiles.Take(15).ToArray());
        }

        /// <summary>
        /// Filters to .cru files and starts in the user's Documents folder. The dialog closes only
        /// when a file is chosen; cancelling leaves it open.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "CRUMB Designs|*.cru";
            open.InitialDirectory = GetFolderPath(SpecialFolder.Personal);
            if (open.ShowDialog() == true)
            {
                // The design is opened, and the recent log updated, before this window closes.
                OpenDesign(open.FileName);

                Close();
            }
        }

        /// <summary>
        /// Open a Design which is at the file path location
        /// </summary>
        /// <param name="fileName">The Path the file</param>
        public void OpenDesign(string fileName) 
        {
            // OPENFILE carries the path in stringMsg. Title, current file and recent list are
            // updated only after the message is sent.
            CRUMB_IPC.SendData(new CRUMB_IPC.IPCData()
            {
                msgCode = (int)MessageCode.OPENFILE,
                stringMsg = fileName,
            });
            // The title shows the file name without its folder or extension. For example,
            // "Designs/Resistors.cru" becomes "Resistors".
            CRUMB_IPC.SetTitleText(Path.GetFileNameWithoutExtension(fileName));
            CRUMB_IPC.CurrentFile = fileName;
            // Rewrites the recent log on disk each time a design is opened from this dialog.
            UpdateRecentFiles(fileName);
        }

        /// <summary>
        /// Unlike opening a file, this leaves the recent list and the log unchanged.
        /// </summary>
        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            // NEWDESIGN carries no path. The new design starts dirty and with an empty current
            // file.
            CRUMB_IPC.SendData(new CRUMB_IPC.IPCData()
            {
                msgCode = (int)MessageCode.NEWDESIGN,
            });
            CRUMB_IPC.SetTitleText("New Design");
            CRUMB_IPC.SetDirty(true);
            CRUMB_IPC.CurrentFile = "";
            // The close is posted back to the UI thread after about a 50 ms wait on a pool thread,
            // so the dialog stays up briefly after the message is sent.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(50);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Close();
                }));

            });
        }

        private void BrowseExamplesButton_Click(object sender, RoutedEventArgs e)
        {
            // Switching views only toggles visibility. Both grids stay loaded, so the examples
            // keep their state when going back and forth.
            WelcomeGrid.Visibility = Visibility.Collapsed;
            ExamplesGrid.Visibility = Visibility.Visible;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            WelcomeGrid.Visibility = Visibility.Visible;
            ExamplesGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs however the window is closed: by the close button, Browse, New, or CloseWindow.
        /// </summary>
        private void OpenDesignDialogWindow_Closed(object sender, EventArgs e)
        {
            if (!welcome)
                return;

            // The hint instance is not stored here. It is created only for dialogs constructed as
            // the welcome view.
            new ViewportHint();
        }
    }
}
