/*
 * Hosts the editor or placement panel for a single breadboard component in a separate WPF window
 * whose Win32 frame is adjusted by hand. The constructor picks a tool control through Load and
 * attaches two message hooks. It then overwrites the window style before the window is shown. A
 * data string switches most tools into edit mode and carries their initial value. A
 * collapse/expand pair swaps the window between a narrow strip and the full panel. While the size
 * changes, resizing is turned off and a short timer turns it back on. Closing can send a reset
 * over IPC and also closes the shared code editor window.
 */
using CRUMBWPF.Controls;
using CRUMBWPF.Controls.IC;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for ComponentToolWindow.xaml
    /// </summary>
    public partial class ComponentToolWindow : Window
    {
        /// <summary>
        /// Points at the most recently constructed window; UpdateWindowLabels reads it, so that
        /// method needs a window to have been created first.
        /// </summary>
        public static ComponentToolWindow inst;
        /// <summary>
        /// The component this window was opened for, kept from the constructor argument.
        /// </summary>
        private Component comp;
        /// <summary>
        /// Shared editor window closed together with this tool window in Window_Closed; being
        /// static, it is one slot for all instances.
        /// </summary>
        public static CodeEditorWindow CodeEditorWin;
        /// <summary>
        /// An empty dataString opens the tool for placing a new part, and a non-empty one opens it
        /// as an editor for that data.
        /// </summary>
        public ComponentToolWindow(Component component, string dataString = "")
        {
            // Assigned before InitializeComponent so the static accessor already refers to this
            // window while the XAML content is built.
            inst = this;
            InitializeComponent();

            // Both close buttons, on the open and on the collapsed title bar, go through CloseTool
            // with reset true, so each sends the IPC reset.
            CloseButton.Click += (s, e) => { CloseTool(); };
            CloseButtonClosed.Click += (s, e) => { CloseTool(); };

            // Both hook handlers are attached before EnsureHandle below creates the window source,
            // so they are in place when the native window starts receiving messages.
            SourceInitialized += (s, e) =>
            {
                IntPtr handle = (new WindowInteropHelper(this)).Handle;
                HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
            };
            // A second hook on the same window: WindowProc handles sizing limits and title-bar
            // double clicks, and SourceHook toggles ResizeMode.
            SourceInitialized += (object a, EventArgs b) =>
            {
                IntPtr handle = (PresentationSource.FromVisual(this) as HwndSource).Handle;
                (HwndSource.FromHwnd(handle)).AddHook(new HwndSourceHook(SourceHook));
            };

            // openSize and closedSize are field initializers, so they are already set when Load
            // reads them here even though they are declared further down.
            comp = component;
            Load(comp, dataString);
            // Rendered turns resizing back on once the first frame is drawn.
            ContentRendered += (a, b) => { Rendered(); };

            uint dwStyle = 0;
            dwStyle |= 0x00CF0000; // caption, system menu, sizing frame, minimize and maximize boxes
            // XOR toggles the bit, and it clears it only because 0x00CF0000 already contains it:
            // 0x00CF0000 ^ 0x00040000 gives 0x00CB0000.
            dwStyle ^= 0x00040000; // Resizable Frame off

            var hwnd = new System.Windows.Interop.WindowInteropHelper(this);
            // -16 is GWL_STYLE, so this replaces the whole style value rather than adding bits to
            // it. The window is not shown yet, so EnsureHandle creates its handle.
            SetWindowLong(hwnd.EnsureHandle(), -16, dwStyle);
        }

        /// <summary>
        /// Changes ResizeMode in response to two Win32 messages and never marks them handled, so
        /// normal processing continues.
        /// </summary>
        private IntPtr SourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {

                // WM_SYSCOMMAND: the low four bits of wParam are used internally by Windows, so
                // they are masked off before the command is compared.
                case 0x0112:
                    int command = wParam.ToInt32() & ~0xF;
                    // SC_CLOSE: resizing is switched off as the window starts closing.
                    if (command == 0xF060)
                    {
                        ResizeMode = ResizeMode.NoResize;
                    }
                    break;
                // WM_NCMOUSELEAVE, sent when the pointer leaves the frame or title bar, makes the
                // window resizable again.
                case 0x2A2:
                    ResizeMode = ResizeMode.CanResize;
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the current tool panel with the one for component, sets both heading labels,
        /// and puts the window into its expanded layout.
        /// </summary>
        public void Load(Component component, string dataString = "")
        {
            // Clears first, so calling Load again on an open window swaps the tool instead of
            // stacking a second one below it.
            MainContent.Children.Clear();

            switch (component)
            {
                case Component.BREADBOARD:
                    LoadBreadboard();
                    break;
                case Component.POWERRAIL:
                    LoadPowerRail();
                    break;
                case Component.JUMPERWIRE:
                    // The editor flag always mirrors whether dataString is non-empty, so a caller
                    // cannot pass data without opening edit mode.
                    LoadJumperWire(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.RESISTOR:
                    LoadResistor(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.CAPACITOR:
                    LoadCapacitor(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.INDUCTOR:
                    LoadInductor(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.POTENTIOMETER:
                    LoadPotentiometer(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.TACTILESWITCH:
                    LoadTactSwitch();
                    break;
                case Component.SLIDESWITCH:
                    LoadSlideSwitch();
                    break;
                // DIP switch sizes are passed on as 0 for four bits and 1 for eight bits.
                case Component._4BITDIPSWITCH:
                    LoadDIPSwitch(0);
                    break;
                case Component._8BITDIPSWITCH:
                    LoadDIPSwitch(1);
                    break;
                case Component.DIODE:
                    LoadDiode(false, dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.ZENER:
                    LoadDiode(true, dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.TRANSISTOR:
                    LoadTransistor(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.LED:
                    LoadLED(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.BUZZER:
                    LoadBuzzer(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component._7SEGDISPLAY:
                    Load7SegDisplay(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.HD44780:
                    LoadHD44780(!string.IsNullOrEmpty(dataString));
                    break;
                case Component.DC12:
                    LoadDC12(!string.IsNullOrEmpty(dataString));
                    break;
                case Component.IC:
                    LoadIC(dataString);
                    break;
                case Component.LABEL:
                    LoadLabel(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.NANO:
                    LoadNano(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.ST7735:
                    LoadST7735(!string.IsNullOrEmpty(dataString));
                    break;
                case Component.MOSFET:
                    LoadMOSFET(dataString, !string.IsNullOrEmpty(dataString));
                    break;
                case Component.SCR:
                    LoadSCR(!string.IsNullOrEmpty(dataString));
                    break;
                case Component.SIGNALGEN:
                    LoadSignalGen(!string.IsNullOrEmpty(dataString));
                    break;
                // Unknown components leave MainContent empty but still apply the expanded layout
                // below.
                default:
                    break;
            }
            // Sets the open size first, and SizeToContent then lets the window fit itself to the
            // loaded tool.
            this.Height = openSize.Y;
            this.Width = openSize.X;
            MainContent.Visibility = Visibility.Visible;
            TitleBarOpen.Visibility = Visibility.Visible;
            TitleBarClosed.Visibility = Visibility.Hidden;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            // 32 matches the CaptionHeight that ShowButton_Click sets for the expanded layout; the
            // collapsed layout sets 0.
            ChromeWin.CaptionHeight = 32;
        }

        /// <summary>
        /// Empties the tool area without touching the headings or the window size.
        /// </summary>
        public void ClearPrevious()
        {
            MainContent.Children.Clear();
        }

        /// <summary>
        /// With reset true, a RESET message with empty payloads goes over CRUMB_IPC before the
        /// window closes; pass false to close without it.
        /// </summary>
        public void CloseTool(bool reset = true)
        {
            if (reset)
            {
                CRUMB_IPC.SendData(MessageCode.RESET, "", "");
            }
            Close();
        }

        private void LoadBreadboard()
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "Breadboard Body";
            MainContent.Children.Add(new Controls.BreadboardTool());
        }

        private void LoadPowerRail()
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "Power Rail";
            MainContent.Children.Add(new Controls.PowerRailTool());
        }

        /// <summary>
        /// dataString must be empty or an integer; any other text makes int.Parse throw a
        /// FormatException.
        /// </summary>
        private void LoadJumperWire(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Jumper Wire" : "Jumper Wire";
            MainContent.Children.Add(new Controls.JumperWireTool(string.IsNullOrEmpty(dataString) ? 0 : int.Parse(dataString), editor));
        }

        private void LoadResistor(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Resistor" : "Resistor";
            MainContent.Children.Add(new Controls.ResistorTool(editor, dataString));
        }

        private void LoadCapacitor(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Capacitor" : "Capacitor";
            MainContent.Children.Add(new Controls.CapacitorTool(editor, dataString));
        }

        private void LoadInductor(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Inductor" : "Inductor";
            MainContent.Children.Add(new Controls.InductorTool(editor, dataString));
        }

        private void LoadPotentiometer(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Potentiometer" : "Potentiometer";
            MainContent.Children.Add(new Controls.PotentiometerTool(editor, dataString));
        }

        private void LoadTactSwitch()
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "Tactile Switch";
            MainContent.Children.Add(new Controls.TactSwitchTool());
        }

        private void LoadSlideSwitch()
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "Slide Switch";
            MainContent.Children.Add(new Controls.SlideSwitchTool());
        }

        /// <summary>
        /// t is 1 for the eight-bit switch, and any other value gives the four-bit heading; the
        /// same t goes to DIPSwitchTool.
        /// </summary>
        private void LoadDIPSwitch(int t)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = t == 1 ? "8bit DIP Switch" : "4bit DIP Switch";
            MainContent.Children.Add(new Controls.DIPSwitchTool(t));
        }

        /// <summary>
        /// zener picks the base name, and editor adds the "Edit " prefix: zener true with editor
        /// true gives "Edit Zener Diode".
        /// </summary>
        private void LoadDiode(bool zener, string dataString = "", bool editor = false)
        {
            string s = zener ? "Zener Diode" : "Diode";
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit " + s : s;
            MainContent.Children.Add(new Controls.DiodeTool(zener, editor, dataString));
        }

        private void LoadTransistor(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Transistor" : "Transistor";
            MainContent.Children.Add(new Controls.TransistorTool(editor, dataString));
        }

        private void LoadLED(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit LED" : "LED";
            MainContent.Children.Add(new Controls.LEDTool(editor, dataString));
        }

        private void LoadBuzzer(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Buzzer" : "Buzzer";
            MainContent.Children.Add(new Controls.BuzzerTool(editor, dataString));
        }

        private void Load7SegDisplay(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit 7 Segment Display" : "7 Segment Display";
            MainContent.Children.Add(new Controls._7SegDisplayTool(editor, dataString));
        }

        /// <summary>
        /// editor reaches HD44780Tool, but the heading stays the same in both modes.
        /// </summary>
        private void LoadHD44780(bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "HD44780 Display";
            MainContent.Children.Add(new Controls.HD44780Tool(editor));
        }

        private void LoadDC12(bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit DC 12V Power Supply" : "DC 12V Power Supply";
            MainContent.Children.Add(new Controls.DC12VPowerSupplyTool(editor));
        }

        private void LoadSignalGen(bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit 12V Signal Generator" : "12V Signal Generator";
            MainContent.Children.Add(new Controls.SignalGenTool(editor));
        }

        /// <summary>
        /// Takes either "ref,N" or "N": "ref,5" builds ICTool(5, true, null) and "7" builds
        /// ICTool(7, false, null). An empty string splits into one empty item, and int.Parse then
        /// throws.
        /// </summary>
        private void LoadIC(string dataString)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "Integrated Circuits";
            string[] data = dataString.Split(',');
            if (data[0] == "ref")
            {
                MainContent.Children.Add(new ICTool(int.Parse(data[1]), true, null));
            }
            else
            {
                MainContent.Children.Add(new ICTool(int.Parse(data[0]), false, null));
            }
        }

        private void LoadLabel(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Label" : "Label";
            MainContent.Children.Add(new LabelTool(editor, dataString));
        }

        /// <summary>
        /// An empty dataString stands for 0; any other value must parse as an integer.
        /// </summary>
        private void LoadNano(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit Arduino® Nano" : "Arduino® Nano";
            MainContent.Children.Add(new NanoTool(editor, int.Parse(string.IsNullOrEmpty(dataString) ? "0" : dataString)));
        }

        /// <summary>
        /// As with HD44780, the heading does not change when editor is set.
        /// </summary>
        private void LoadST7735(bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = "1.8\" ST7735 TFT LCD Display";
            MainContent.Children.Add(new Controls.ST7735Tool(editor));
        }

        private void LoadMOSFET(string dataString = "", bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit MOSFET" : "MOSFET";
            MainContent.Children.Add(new Controls.MOSFETTool(editor, dataString));
        }

        private void LoadSCR(bool editor = false)
        {
            ClosedHeadingLabel.Content = Heading_Label.Content = editor ? "Edit SCR" : "SCR";
            MainContent.Children.Add(new Controls.SCRTool(editor));
        }

        #region Window Functions
        /// <summary>
        /// Two 32-bit integers in declaration order, the layout that MINMAXINFO fields expect when
        /// marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            /// <summary>
            /// x coordinate of point.
            /// </summary>
            public int x;
            /// <summary>
            /// y coordinate of point.
            /// </summary>
            public int y;

            /// <summary>
            /// Construct a point of coordinates (x,y).
            /// </summary>
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// cbSize starts at the marshaled size of the class, which GetMonitorInfo reads to tell
        /// which structure it was given.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            public RECT rcMonitor = new RECT();

            public RECT rcWork = new RECT();

            public int dwFlags = 0;
        }


        /// <summary>
        /// Four ints in left, top, right, bottom order, matching the Win32 rectangle used inside
        /// MONITORINFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 0)]
        public struct RECT
        {
            /// <summary> Win32 </summary>
            public int left;
            /// <summary> Win32 </summary>
            public int top;
            /// <summary> Win32 </summary>
            public int right;
            /// <summary> Win32 </summary>
            public int bottom;

            /// <summary> Win32 </summary>
            public static readonly RECT Empty;

            /// <summary> Win32 </summary>
            public int Width
            {
                get { return Math.Abs(right - left); }  // Abs needed for BIDI OS
            }

            /// <summary> Win32 </summary>
            public int Height
            {
                // Unlike Width, this is not wrapped in Abs, so top 10 and bottom 5 gives -5.
                get { return bottom - top; }
            }

            /// <summary> Win32 </summary>
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }


            /// <summary> Win32 </summary>
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary> Win32 </summary>
            public bool IsEmpty
            {
                get
                {
                    // A zero or inverted extent in either direction counts as empty: left 5 and
                    // right 5 is empty even when the height is large.
                    return left >= right || top >= bottom;
                }
            }

            /// <summary> Return a user friendly representation of this struct </summary>
            public override string ToString()
            {
                // Empty is the default value with all four fields zero, so any rectangle with
                // all-zero fields prints the short form.
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            /// <summary> Determine if 2 RECT are equal (deep compare) </summary>
            public override bool Equals(object obj)
            {
                // Boxed values of other types, and null, are never equal to a RECT.
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            /// <summary>Return the HashCode for this struct (not guaranteed to be unique)</summary>
            public override int GetHashCode()
            {
                // Sums the four fields, so (1,2,3,4) and (4,3,2,1) both hash to 10; equal
                // rectangles always get equal hashes, as Equals needs.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }


            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary> Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        /// <summary>
        /// Five POINTs in the order Windows lays out the min/max structure; WmGetMinMaxInfo reads
        /// and writes it at lParam.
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
        /// The <see href="https://msdn.microsoft.com/en-us/library/windows/desktop/dd145064(v=vs.85).aspx">
        /// MonitorFromWindow</see> function retrieves a handle to the display monitor that has the largest
        /// area of intersection with the bounding rectangle of a specified window.
        /// </summary>
        /// <param name="handle">A handle to the window of interest.</param>
        /// <param name="flags">
        /// Determines the function's return value if the window does not
        /// intersect any display monitor.
        /// </param>
        /// <returns>
        /// If the window intersects one or more display monitor rectangles, the return value is an
        /// HMONITOR handle to the display monitor that has the largest area of intersection with the window.
        /// If the window does not intersect a display monitor, the return value depends on the value of
        /// dwFlags.
        /// </returns>
        [DllImport("User32", CharSet = CharSet.Auto)]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Static hook that handles the min/max sizing message and swallows non-client left double
        /// clicks; all other messages pass through unhandled.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam,
                                         IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {

                // WM_GETMINMAXINFO: the limits are rewritten so that maximizing fits the monitor's
                // work area, and handled stops the default limits from being applied afterwards.
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
                // WM_NCLBUTTONDBLCLK: marked handled with no action, so double-clicking the title
                // bar does not maximize or restore the window.
                case 0x00A3:
                    handled = true;
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads the structure Windows passed in lParam, changes its maximized position and size,
        /// and writes it back to the same memory.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // Nearest-monitor mode returns the closest monitor even when the window lies off every
            // screen.
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is the work area's offset from the monitor's corner.
                // Example: a 1920x1080 monitor with a 40-pixel bar at the top has a work area from
                // top 40 to bottom 1080, giving position (0,40) and size (1920,1040).
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            // Always written back; when no monitor is found the structure goes back unchanged.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        #endregion

        #region UI 
        /// <summary>
        /// Collapses the window to a strip showing only the closed title bar, then moves it through
        /// MainWindow.CTW_Position.
        /// </summary>
        public void HideButton_Click(object sender, RoutedEventArgs e)
        {
            // Resizing stays off while the size and content change; the task at the end turns it
            // back on.
            ResizeMode = ResizeMode.NoResize;
            // Manual sizing is needed here, or SizeToContent would resize the window to its
            // content and undo closedSize.
            this.SizeToContent = SizeToContent.Manual;
            this.Height = closedSize.Y;
            this.Width = closedSize.X;
            MainContent.Visibility = Visibility.Collapsed;
            TitleBarOpen.Visibility = Visibility.Collapsed;
            TitleBarClosed.Visibility = Visibility.Visible;
            MainWindow.CTW_Position();
            // With the caption height at 0 the collapsed strip has no caption area.
            ChromeWin.CaptionHeight = 0;
            // Waits about 20 ms on a pool thread, then sets CanResize through the dispatcher,
            // because ResizeMode may only be changed on the UI thread.
            Task.Factory.StartNew(() => { System.Threading.Thread.Sleep(20); Application.Current.Dispatcher.BeginInvoke(new Action(() => { ResizeMode = ResizeMode.CanResize; })); });
        }

        /// <summary>
        /// Restores the expanded layout, the reverse of HideButton_Click, with the same short pause
        /// before resizing is allowed again.
        /// </summary>
        private void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            ResizeMode = ResizeMode.NoResize;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.Height = openSize.Y;
            this.Width = openSize.X;
            MainContent.Visibility = Visibility.Visible;
            TitleBarOpen.Visibility = Visibility.Visible;
            TitleBarClosed.Visibility = Visibility.Hidden;
            ChromeWin.CaptionHeight = 32;
            Task.Factory.StartNew(() => { System.Threading.Thread.Sleep(20); Application.Current.Dispatcher.BeginInvoke(new Action(() => { ResizeMode = ResizeMode.CanResize; })); });
        }

        /// <summary>
        /// Sets the open and collapsed headings to the same text on the window in inst, so it acts
        /// on the latest window only.
        /// </summary>
        public static void UpdateWindowLabels(string heading)
        {
            inst.ClosedHeadingLabel.Content = inst.Heading_Label.Content = heading;
        }
        #endregion

        /// <summary>
        /// Runs after the first render and turns resizing on after about 20 ms, marshaled back to
        /// the UI thread.
        /// </summary>
        private void Rendered()
        {
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(20);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ResizeMode = ResizeMode.CanResize;
                }));
            });
        }

        /// <summary>
        /// Width 320 and height 500, used by Load and ShowButton_Click before SizeToContent adjusts
        /// the window.
        /// </summary>
        public Point openSize = new Point(320, 500);

        /// <summary>
        /// Width 32 and height 280 for the collapsed strip; since X is width, the strip is narrow
        /// and tall.
        /// </summary>
        public Point closedSize = new Point(32, 280);

        /// <summary>
        /// Closes the shared code editor when this window closes and clears the static field, so no
        /// later window tries to close it again.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (!(CodeEditorWin is null))
            {
                CodeEditorWin.Close();
                CodeEditorWin = null;
            }
        }
    }
}
