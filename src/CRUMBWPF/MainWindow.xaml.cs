/*
 * Main window of a WPF desktop front end that hosts an embedded WinForms control and drives it
 * through static CRUMB_IPC calls. The constructor handles the Steam restart check and
 * initialisation, then hooks the native window procedure so a maximized window fits the monitor's
 * work area. After first render, a delayed dispatcher callback reads the DPI factor and creates
 * the embedded control. Most toolbar handlers close the component tool window, send RESET, and
 * then open a dialog or send a message code. Confirm dialogs are acted on later, in the Activated
 * handler. Static members built on inst let other classes update status text, enable buttons, and
 * open the single component tool window, scope window and serial monitor, all positioned from this
 * window's screen origin.
 */
using CRUMBWPF.Hints;
using Microsoft.Win32;
using Steamworks;
using SWF = System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using File = System.IO.File;
using System.Windows.Forms.Integration;
using CRUMBWPF.ContextMenus;

namespace CRUMBWPF
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The only instance, set in the constructor. Every static helper below dereferences it, so
        /// they can only run after construction has got that far.
        /// </summary>
        public static MainWindow inst;
        CRUMB_IPC crumbIPC;

        /// <summary>
        /// Shown over the viewport area once, when Rendered creates the embedded control.
        /// </summary>
        public static InitMessage im;

        /// <summary>
        /// Set once the WinForms host has been added to WFGrid; WFGrid_Loaded returns early after
        /// that.
        /// </summary>
        bool wfGridLoaded;
        /// <summary>
        /// Device pixels per DIP, read from TransformToDevice.M11 in Rendered. It is 0 until that
        /// callback runs, so anything dividing by ScreenFactor needs it set first.
        /// </summary>
        public double factor;
        /// <summary>
        /// Embedded WinForms control created in Rendered at WFGrid's size in device pixels.
        /// </summary>
        Container.Embed_Unity_Exe_Winforms_Control unityControl;
        /// <summary>
        /// Last confirm dialog opened. CRUMBWPF_Activated reads its result after the modal dialog
        /// closes, then clears it.
        /// </summary>
        ConfirmDialog confirmDialog;
        public OpenDesignDialog odd;

        public static ViewportSettings ViewSettings;
        SimSettingsWindow ssw;

        ComponentToolWindow ctw;
        /// <summary>
        /// Component last opened in a newly created tool window; OpenCTW updates it only on that
        /// branch, not when an open window is reused.
        /// </summary>
        public static Component comp;

        /// <summary>
        /// Context menu windows, recreated on every click of their toolbar buttons.
        /// </summary>
        PassiveContextMenu pcm;
        ActiveContextMenu acm;
        OutputContextMenu ocm;
        ICContext icc;

        /// <summary>
        /// Static accessors that reach the XAML elements through inst.
        /// </summary>
        public static System.Windows.Controls.Control SettingsGear { get { return inst.SettingsButton; } }
        public static Label TitleLabel { get { return inst.Title; } }

        /// <summary>
        /// Hook added in SourceInitialized. It acts only on message 0x0024 (WM_GETMINMAXINFO) and
        /// marks it handled. Any other message leaves handled false and goes on to default
        /// processing; the return value is ignored in that case.
        /// </summary>
        static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }
            return IntPtr.Zero;
        }


        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// MONITORINFO is declared as a class, so the instance is passed to the native call without
        /// ref. Its cbSize initialiser is already set when it is constructed.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi); 
        /// <summary>
        /// flags selects what to return when the window touches no monitor.
        /// </summary>
        [DllImport("User32")] internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        // set window size
        static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // lParam
            // A pointer to a MINMAXINFO structure that contains the default maximized position and dimensions, and the default minimum and maximum tracking sizes. An application can override the defaults by setting the members of this structure.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // With this flag the monitor nearest the window is returned when it touches none, so a
            // window off every screen still gets a monitor.
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // If no monitor is found, the structure is written back unchanged and Windows keeps
            // its defaults.
            if (monitor != IntPtr.Zero)
            {

                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is relative to the monitor's origin, so it is the work
                // area's offset from the monitor edge. For example, a 40 px taskbar on the left
                // with rcMonitor.left 0 and rcWork.left 40 gives x = 40.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                // Size is the work area itself. For example, rcWork.left 40 and right 1920 give
                // 1880, so a maximized window stops at the taskbar instead of covering it.
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

            }

            // Copies the edited values back into the native buffer; without this the changes to
            // the managed copy would be lost.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// POINT aka POINTAPI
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
        /// MONITORINFO aka MONITORINFOEX
        /// </summary>
        /// <remarks>
        /// You'll always use MONITORINFOEX. To use it with the API calls that ask for 'MONITORINFO',
        /// set the cbSize property to the size of MONITORINFOEX first.
        /// </remarks>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// Size of the structure, in bytes. You MUST set this to Marshal.SizeOf(MONITORINFO)
            /// before calling GetMonitorInfo!
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            /// <summary>
            /// Monitor rectangle.
            /// </summary>
            public RECT rcMonitor;

            /// <summary>
            /// Work area.
            /// </summary>
            public RECT rcWork;

            /// <summary>
            /// Flags describing the monitor.
            /// </summary>
            public int dwFlags;
        }

        /// <summary>
        /// Field order left, top, right, bottom matches the native RECT so it can be marshalled
        /// directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 0)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// All four fields are zero; ToString compares against it.
            /// </summary>
            public static readonly RECT Empty = new RECT();
            /// <summary>
            /// Width is never negative: left 100 and right 40 give 60.
            /// </summary>
            public int Width => Math.Abs(right - left);
            // Abs needed for BIDI OS
            public int Height => bottom - top;

            /// <summary>
            /// Field-by-field constructor.
            /// </summary>
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            /// <summary>
            /// Copies the four fields from another RECT.
            /// </summary>
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True when width or height is zero or negative, measured as right - left and bottom -
            /// top. For example, (0, 0, 0, 10) is empty because left equals right.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    // BUGBUG : On Bidi OS (hebrew arabic) left > right
                    return left >= right || top >= bottom;
                }
            }

            // Return a user friendly representation of this struct
            public override string ToString()
            {
                // Only an all-zero RECT prints as Empty; a zero-size RECT at another position
                // prints its fields.
                if (this == Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            /// <summary>
            /// Non-RECT objects, including null, are never equal. Otherwise it defers to the
            /// field-wise == operator.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            /// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode() => left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();


            /// <summary> Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2) => (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);

            /// <summary> Determine if 2 RECT are different (deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2) => !(rect1 == rect2);


        }

        /// <summary>
        /// Five POINTs in the native MINMAXINFO order. PtrToStructure and StructureToPtr depend on
        /// this order and on there being no other fields.
        /// </summary>
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };



        /// <summary>
        /// Order matters here. The Steam check runs before anything else, inst is set before any
        /// static helper can run, and the window-message hook waits for SourceInitialized.
        /// </summary>
        public MainWindow()
        {
            // When this returns true, Steam relaunches the app itself, so this window closes at
            // once and skips all further setup, including setting inst.
            if (SteamAPI.RestartAppIfNecessary((AppId_t)2198800))
            {
                this.Close();
                return;
            }

            SteamAPI.Init();

            inst = this;
            crumbIPC = new CRUMB_IPC();

            InitializeComponent();

            // Closing goes through Close_Click so a dirty design prompts before the window closes.
            CloseButton.Click += (s, e) => Close_Click();


            // Toggles between Normal and Maximized and shows only the button for the opposite
            // action. For example, after maximizing, MaximizeButton collapses and WindowButton
            // appears.
            MaximizeButton.Click += (s, e) => { 
                
                WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
                MaximizeButton.Visibility = WindowState == WindowState.Normal ? Visibility.Visible : Visibility.Collapsed;
                WindowButton.Visibility = WindowState == WindowState.Maximized ? Visibility.Visible : Visibility.Collapsed;
            };

            // Same toggle as MaximizeButton, so either button swaps the state and the visibility
            // of both buttons.
            WindowButton.Click += (s, e) => {

                WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
                MaximizeButton.Visibility = WindowState == WindowState.Normal ? Visibility.Visible : Visibility.Collapsed;
                WindowButton.Visibility = WindowState == WindowState.Maximized ? Visibility.Visible : Visibility.Collapsed;

            };

            MinimizeButton.Click += (s, e) => WindowState = WindowState.Minimized;

            // The HWND exists only from SourceInitialized onward, so the hook cannot be added
            // earlier.
            SourceInitialized += (s, e) => {

                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                source.AddHook(WindowProc);
            };

            CRUMB_IPC.SetTitleText("New Design");
            Focus();
            // Starts in the select tool; this also sends the interaction type through
            // UpdateInteractionButtons.
            SelectionToolButton_Click(null, null);

            // The embedded control is created only after the first render; see Rendered.
            ContentRendered += (s, e) => Rendered();
        }
        /// <summary>
        /// Waits one second on a pool thread, then hands the work back to the UI thread with
        /// BeginInvoke, because the controls must be created there. For example, at 150% scaling
        /// M11 is 1.5, so an 800x600 DIP grid gives a 1200x900 pixel control. The screen point is
        /// in device pixels, so dividing by the factor converts it to DIPs. For example, an origin
        /// at (300, 150) pixels at 1.5 becomes (200, 100), putting im at (214, 239).
        /// </summary>
        void Rendered()
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    factor = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice.M11;
                    im = new InitMessage();
                    var st = inst.PointToScreen(new System.Windows.Point(0, 0));
                    im.Left = st.X / ScreenFactor + 14;
                    // The +14 and +34+105 DIP offsets match CTW_Position, _OpenScope and the
                    // context menus, so all these windows line up at the same anchor.
                    im.Top = st.Y / ScreenFactor + 34 + 105;
                    im.Owner = this;
                    im.Show();
                    WindowsFormsHost w = new WindowsFormsHost();
                    unityControl = new Container.Embed_Unity_Exe_Winforms_Control((int)(WFGrid.ActualWidth * factor), (int)(WFGrid.ActualHeight * factor), this, factor);
                    w.Child = unityControl;
                    WFGrid.Children.Add(w);
                    wfGridLoaded = true;
                }));
            });
        }

        /// <summary>
        /// Reads the instance factor through inst; it is 0 before Rendered's callback runs.
        /// </summary>
        public static double ScreenFactor
        {
            get { return inst.factor; }
        }

        private void WFGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Once the host has been added, later Loaded events do nothing.
            if (wfGridLoaded) { return; }

            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(100);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));
            });
        }

        /// <summary>
        /// Unlike Open and Close, New always asks for confirmation, dirty or not. The reset itself
        /// runs in CRUMBWPF_Activated after the dialog closes and the main window is activated
        /// again.
        /// </summary>
        private void NewDesignButton_Click(object sender, RoutedEventArgs e)
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.RESET);

            confirmDialog = new ConfirmDialog(DialogType.NEWDESIGN);
            confirmDialog.Owner = this;
            confirmDialog.ShowDialog();
        }

        /// <summary>
        /// Closes at once when the design is clean. Otherwise the QUIT confirmation decides, and
        /// the actual Close happens in CRUMBWPF_Activated.
        /// </summary>
        private void Close_Click()
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.RESET);

            if (CRUMB_IPC.IsDesignDirty)
            {
                confirmDialog = new ConfirmDialog(DialogType.QUIT);
                confirmDialog.Owner = this;
                confirmDialog.ShowDialog();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// A clean design opens the file dialog directly. A dirty one asks first, and the file
        /// dialog follows from CRUMBWPF_Activated if the user confirms.
        /// </summary>
        private void OpenDesign_Click(object sender, RoutedEventArgs e)
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.RESET);

            if (CRUMB_IPC.IsDesignDirty)
            {
                confirmDialog = new ConfirmDialog(DialogType.OPENDESIGN);
                confirmDialog.Owner = this;
                confirmDialog.ShowDialog();
            }
            else
            {
                odd = new OpenDesignDialog(false);
                odd.Owner = this;
                odd.ShowDialog();
            }
        }

        /// <summary>
        /// While the main window is active, its owned windows are made topmost; Deactivated and a
        /// minimized LayoutUpdated undo this. Activation also follows a confirm dialog closing, so
        /// this is where its choice is carried out.
        /// </summary>
        private void CRUMBWPF_Activated(object sender, EventArgs e)
        {
            WindowCollection wins = OwnedWindows;
            for (int i = 0; i < wins.Count; i++)
            {
                wins[i].Topmost = true;
            }

            if (confirmDialog != null && confirmDialog.confirmed)
            {
                switch (confirmDialog.dialogType)
                {
                    case DialogType.NEWDESIGN:
                        // After a new design it is marked dirty with no file, so the next Save
                        // fails the File.Exists check and goes through Save As.
                        CRUMB_IPC.SendData(new CRUMB_IPC.IPCData { msgCode = (int)MessageCode.NEWDESIGN });
                        CRUMB_IPC.SetTitleText("New Design");
                        CRUMB_IPC.SetDirty(true);
                        CRUMB_IPC.CurrentFile = "";
                        break;
                    case DialogType.QUIT:
                        Close();
                        break;
                    case DialogType.OPENDESIGN:

                        // The open dialog is deferred by a 30 ms sleep and BeginInvoke, so it
                        // opens after this Activated handler has returned rather than inside it.
                        Task.Factory.StartNew(() =>
                        {
                            Thread.Sleep(30);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                odd = new OpenDesignDialog(false);
                                odd.Owner = this;
                                odd.ShowDialog();
                            }));
                        });
                        break;
                }

                // Cleared so later activations do not repeat the action. An unconfirmed dialog
                // stays referenced until the next one replaces it, but its confirmed flag keeps it
                // inert.
                confirmDialog = null;
            }
        }

        /// <summary>
        /// Sends the undo and closes the component tool window; RedoButton_Click works the same way
        /// with REDO.
        /// </summary>
        private void UndoButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(new CRUMB_IPC.IPCData { msgCode = (int)MessageCode.UNDO });
            CloseCTW();
        }

        private void RedoButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(new CRUMB_IPC.IPCData { msgCode = (int)MessageCode.REDO });
            CloseCTW();
        }

        /// <summary>
        /// Does nothing for a clean design. A file that still exists is saved in place. Otherwise
        /// CurrentFile is cleared and Save As runs, which covers a new design or a file removed
        /// from disk.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.RESET);

            if (!CRUMB_IPC.IsDesignDirty) { return; }

            if (File.Exists(CRUMB_IPC.CurrentFile))
            {
                CRUMB_IPC.SendData(new CRUMB_IPC.IPCData { msgCode = (int)MessageCode.SAVE, stringMsg = CRUMB_IPC.CurrentFile });
                CRUMB_IPC.SetDirty(false);
            }
            else
            {
                CRUMB_IPC.CurrentFile = "";
                SaveAsButton_Click(null, null);
            }
        }

        /// <summary>
        /// The title, dirty flag and CurrentFile change only when the dialog returns true;
        /// cancelling leaves everything as it was.
        /// </summary>
        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.RESET);

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "CRUMB Designs|*.cru";
            // Suggests the current file's name without extension, or "New Design" when there is no
            // current file.
            sfd.FileName = string.IsNullOrEmpty(CRUMB_IPC.CurrentFile) ? "New Design" : Path.GetFileNameWithoutExtension(CRUMB_IPC.CurrentFile);
            // Starts in the user's Documents folder.
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (sfd.ShowDialog() == true)
            {
                CRUMB_IPC.SendData(new CRUMB_IPC.IPCData { msgCode = (int)MessageCode.SAVEAS, stringMsg = sfd.FileName });
                CRUMB_IPC.SetTitleText(Path.GetFileNameWithoutExtension(sfd.FileName));
                CRUMB_IPC.SetDirty(false);
                CRUMB_IPC.CurrentFile = sfd.FileName;

                // Recent files list, most recent first, with no duplicates. For example, A, B, C
                // with B saved again becomes B, A, C.
                List<string> recents = new List<string> { Capacity = 15 };
                // The log lives directly under the roaming application data folder, one path per
                // line.
                string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "recent.log");
                if (File.Exists(logPath))
                {
                    recents = File.ReadAllLines(logPath).ToList();
                }
                if (recents.Contains(sfd.FileName))
                {
                    recents.Remove(sfd.FileName);
                }
                recents.Insert(0, sfd.FileName);

                // Capacity does not limit the list, so only the first 15 are written.
                File.WriteAllLines(logPath, recents.Take(15).ToArray());
            }
        }

        /// <summary>
        /// The text is split on commas. One part is shown plain. Two parts show the second in
        /// yellow after three spaces, e.g. "Running,Warning" gives "Running" and then a yellow "
        /// Warning". Three or more parts leave the status empty, because it was cleared first.
        /// </summary>
        public static void UpdateStatusText(string s)
        {
            inst.SimStatus.Inlines.Clear();
            string[] stat = s.Split(new char[] { ',' });

            if (stat.Length == 1)
            {
                inst.SimStatus.Inlines.Add(new Run(stat[0]));
            }
            else if (stat.Length == 2)
            {
                inst.SimStatus.Inlines.Add(new Run(stat[0]));
                inst.SimStatus.Inlines.Add(new Run("   " + stat[1]) { Foreground = Brushes.Yellow });
            }
        }

        /// <summary>
        /// "0", "1" and "2" pick the play, pause and stop images from window resources; any other
        /// string leaves the current image.
        /// </summary>
        public static void UpdateSimStatus(string s)
        {
            if (s == "0") inst.StatusImage.Source = ((Image)inst.Resources["status_PLAY"]).Source;
            if (s == "1") inst.StatusImage.Source = ((Image)inst.Resources["status_PAUSE"]).Source;
            if (s == "2") inst.StatusImage.Source = ((Image)inst.Resources["status_STOP"]).Source;
        }

        /// <summary>
        /// Only requests the settings; the window itself opens when OpenSimSettings is called with
        /// the values.
        /// </summary>
        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.REQUESTSETTINGS);
        }

        /// <summary>
        /// Opens modally, owned by the main window, with the four values passed in.
        /// </summary>
        public static void OpenSimSettings(double f, double tS, double r, bool at)
        {
            inst.ssw = new SimSettingsWindow(f, tS, r, at);
            inst.ssw.Owner = inst;
            inst.ssw.ShowDialog();
        }

        /// <summary>
        /// A disabled button's image is drawn at 20% opacity. The Undo and Redo helpers below
        /// follow the same rule.
        /// </summary>
        public static void SaveButtonEnable(bool on)
        {
            inst.SaveButton.IsEnabled = on;
            inst.SaveImg.Opacity = on ? 1.0 : 0.2;
        }
        public static void UndoButtonEnable(bool on)
        {
            inst.UndoButton.IsEnabled = on;
            inst.UndoImg.Opacity = on ? 1.0 : 0.2;
        }
        public static void RedoButtonEnable(bool on)
        {
            inst.RedoButton.IsEnabled = on;
            inst.RedoImg.Opacity = on ? 1.0 : 0.2;
        }

        /// <summary>
        /// Each tool button sets the type and then refreshes. The active tool's button is disabled,
        /// so exactly one of the three is disabled at a time.
        /// </summary>
        private void SelectionToolButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.InteractionType = Interaction.SELECT;
            UpdateInteractionButtons();
        }

        /// <summary>
        /// Closes the tool window, sends the interaction type as its integer value in text, then
        /// disables the active tool's button.
        /// </summary>
        void UpdateInteractionButtons()
        {
            CloseCTW();
            CRUMB_IPC.SendData(MessageCode.INTERACTIONTYPE, ((int)CRUMB_IPC.InteractionType).ToString());
            SelectionToolButton.IsEnabled = CRUMB_IPC.InteractionType != Interaction.SELECT;
            InteractionToolButton.IsEnabled = CRUMB_IPC.InteractionType != Interaction.INTERACT;
            ScopeToolButton.IsEnabled = CRUMB_IPC.InteractionType != Interaction.SCOPE;
        }

        private void InteractionToolButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.InteractionType = Interaction.INTERACT;
            UpdateInteractionButtons();
        }

        private void ScopeToolButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.InteractionType = Interaction.SCOPE;
            UpdateInteractionButtons();
        }
        /// <summary>
        /// Undoes the topmost flag set in CRUMBWPF_Activated, so owned windows do not stay above
        /// other applications.
        /// </summary>
        private void CRUMBWPF_Deactivated(object sender, EventArgs e)
        {
            WindowCollection wins = OwnedWindows;
            for (int i = 0; i < wins.Count; i++)
            {
                wins[i].Topmost = false;
            }
        }

        /// <summary>
        /// Maps a component name string to a Component and opens its tool window with the received
        /// variables. HD44780 and DC12 pass the literal "editor" instead. Unknown names are
        /// ignored.
        /// </summary>
        public static void PropertiesCTW(CRUMB_IPC.IPCData data)
        {
            switch (data.stringMsg)
            {
                case ("JumperWire"):
                    OpenCTW(Component.JUMPERWIRE, data.variables);
                    break;
                case ("Resistor"):
                    OpenCTW(Component.RESISTOR, data.variables);
                    break;
                case ("Capacitor"):
                    OpenCTW(Component.CAPACITOR, data.variables);
                    break;
                case ("Inductor"):
                    OpenCTW(Component.INDUCTOR, data.variables);
                    break;
                case ("Potentiometer"):
                    OpenCTW(Component.POTENTIOMETER, data.variables);
                    break;
                case ("Diode"):
                    OpenCTW(Component.DIODE, data.variables);
                    break;
                case ("Zener"):
                    OpenCTW(Component.ZENER, data.variables);
                    break;
                case ("Transistor"):
                    OpenCTW(Component.TRANSISTOR, data.variables);
                    break;
                case ("LED"):
                    OpenCTW(Component.LED, data.variables);
                    break;
                case ("Buzzer"):
                    OpenCTW(Component.BUZZER, data.variables);
                    break;
                case ("7Seg"):
                    OpenCTW(Component._7SEGDISPLAY, data.variables);
                    break;
                case ("HD44780"):
                    OpenCTW(Component.HD44780, "editor");
                    break;
                case ("DC12"):
                    OpenCTW(Component.DC12, "editor");
                    break;
                case ("IC"):
                    OpenCTW(Component.IC, data.variables);
                    break;
                case ("Label"):
                    OpenCTW(Component.LABEL, data.variables);
                    break;
                case ("Nano"):
                    OpenCTW(Component.NANO, data.variables);
                    break;
                case ("MOSFET"):
                    OpenCTW(Component.MOSFET, data.variables);
                    break;
                case ("SCR"):
                    OpenCTW(Component.SCR, data.variables);
                    break;
                default:

                    break;
            }


        }

        /// <summary>
        /// An open window is reused: its previous content is cleared and the new component is
        /// loaded. RESET is sent when there is no data or resetOverride is set. Otherwise a new
        /// window is created, positioned and shown, with RESET sent only when there is no data.
        /// </summary>
        public static void OpenCTW(Component component, string dataString = "", bool resetOverride = false)
        {
            if (inst.ctw != null && inst.ctw.IsLoaded)
            {
                inst.ctw.ClearPrevious();
                if (string.IsNullOrEmpty(dataString) || resetOverride)
                {
                    CRUMB_IPC.SendData(MessageCode.RESET);
                }
                inst.ctw.Load(component, dataString);
            }
            else
            {
                inst.ctw = new ComponentToolWindow(component, dataString);
                inst.ctw.Owner = inst;
                CTW_Position();
                inst.ctw.Show();
                if (string.IsNullOrEmpty(dataString))
                {
                    CRUMB_IPC.SendData(MessageCode.RESET);
                }
                comp = component;
                // The buttons are set directly here rather than through UpdateInteractionButtons,
                // whose CloseCTW call would close the window just shown. So no INTERACTIONTYPE
                // message is sent on this path.
                CRUMB_IPC.InteractionType = Interaction.SELECT;
                inst.SelectionToolButton.IsEnabled = CRUMB_IPC.InteractionType != Interaction.SELECT;
                inst.InteractionToolButton.IsEnabled = CRUMB_IPC.InteractionType != Interaction.INTERACT;
                inst.ScopeToolButton.IsEnabled = CRUMB_IPC.InteractionType != Interaction.SCOPE;
            }
        }

        /// <summary>
        /// Places the tool window at the shared anchor, in DIPs. It runs on every resize and move
        /// of the main window so the tool window follows it.
        /// </summary>
        public static void CTW_Position()
        {
            if (inst.ctw == null) { return; }

            var st = inst.PointToScreen(new System.Windows.Point(0, 0));
            inst.ctw.Left = st.X / ScreenFactor + 14;
            inst.ctw.Top = st.Y / ScreenFactor + 34 + 105;
        }

        /// <summary>
        /// Does nothing if the tool window was never created or is no longer loaded.
        /// </summary>
        public static void CloseCTW()
        {
            if (inst.ctw == null) { return; }
            if (!inst.ctw.IsLoaded) { return; }
            inst.ctw.CloseTool();
        }


        #region Component Buttons

        /// <summary>
        /// Keeps the tool window anchored while the main window is resized.
        /// </summary>
        private void CRUMBWPF_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CTW_Position();
        }


        /// <summary>
        /// Keeps the tool window anchored while the main window moves.
        /// </summary>
        private void CRUMBWPF_LocationChanged(object sender, EventArgs e)
        {
            CTW_Position();
        }

        /// <summary>
        /// Each plain component button opens the tool window with no data, which sends RESET.
        /// </summary>
        private void BreadboardButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.BREADBOARD);
        }

        private void PowerRailButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.POWERRAIL);
        }

        private void JumperWireButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.JUMPERWIRE);
        }

        private void ResistorButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.RESISTOR);
        }

        private void CapacitorButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.CAPACITOR);
        }

        /// <summary>
        /// The menu is centred under its label. For example, a label at screen x 600 px with factor
        /// 1.5 is at 400 DIP; with a label width of 80 and a menu width of 200, Left is 400 + 40 -
        /// 100 = 340. Top uses the shared anchor offset.
        /// </summary>
        private void PassiveButton_Click(object sender, RoutedEventArgs e)
        {
            pcm = new PassiveContextMenu();
            pcm.Owner = this;
            pcm.Show();
            var c = this.PointToScreen(new System.Windows.Point(0, 0));
            pcm.Left = PassiveLabel.PointToScreen(new System.Windows.Point(0, 0)).X / ScreenFactor + PassiveLabel.ActualWidth / 2 - pcm.Width / 2;
            pcm.Top = c.Y / ScreenFactor + 34 + 105;
        }

        private void DiodeButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.DIODE);
        }

        private void ZenerButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.ZENER);
        }

        private void TransistorButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.TRANSISTOR);
        }

        private void LEDButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.LED);
        }

        /// <summary>
        /// Same placement as PassiveButton_Click, under ActiveLabel.
        /// </summary>
        private void ActiveButton_Click(object sender, RoutedEventArgs e)
        {
            acm = new ActiveContextMenu();
            acm.Owner = this;
            acm.Show();
            var c = this.PointToScreen(new System.Windows.Point(0, 0));
            acm.Left = ActiveLabel.PointToScreen(new System.Windows.Point(0, 0)).X / ScreenFactor + ActiveLabel.ActualWidth / 2 - acm.Width / 2;
            acm.Top = c.Y / ScreenFactor + 34 + 105;
        }

        /// <summary>
        /// Same placement as PassiveButton_Click, under OutputLabel.
        /// </summary>
        private void OutputButton_Click(object sender, RoutedEventArgs e)
        {
            ocm = new OutputContextMenu();
            ocm.Owner = this;
            ocm.Show();
            var c = this.PointToScreen(new System.Windows.Point(0, 0));
            ocm.Left = OutputLabel.PointToScreen(new System.Windows.Point(0, 0)).X / ScreenFactor + OutputLabel.ActualWidth / 2 - ocm.Width / 2;
            ocm.Top = c.Y / ScreenFactor + 34 + 105;
        }

        private void BuzzerButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.BUZZER);
        }

        private void NanoButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.NANO);
        }

        /// <summary>
        /// Same placement as PassiveButton_Click, under ICLabel.
        /// </summary>
        private void ICButton_Click(object sender, RoutedEventArgs e)
        {
            icc = new ICContext();
            icc.Owner = this;
            icc.Show();
            var c = this.PointToScreen(new System.Windows.Point(0, 0));
            icc.Left = ICLabel.PointToScreen(new System.Windows.Point(0, 0)).X / ScreenFactor + ICLabel.ActualWidth / 2 - icc.Width / 2;
            icc.Top = c.Y / ScreenFactor + 34 + 105;
        }

        private void SignalGenButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.SIGNALGEN);
        }

        private void DC12VPowerButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.DC12);
        }

        /// <summary>
        /// Only one monitor window is created; later clicks return while mon is set. It is placed
        /// by its bottom-right corner: 14 DIPs in from the right edge and 41 up from the bottom
        /// edge of the main window.
        /// </summary>
        private void MonitorButton_Click(object sender, RoutedEventArgs e)
        {
            if (mon != null) { return; }
            mon = new SerialMonitorWindow();
            mon.Owner = this;
            mon.Show();
            var st = this.PointToScreen(new System.Windows.Point(this.ActualWidth, this.ActualHeight));
            mon.Left = st.X / ScreenFactor - 14 - mon.Width;
            mon.Top = st.Y / ScreenFactor - 14 - 14 - 13 - mon.Height;
        }
        private void LabelButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCTW(Component.LABEL);
        }

        #endregion

        /// <summary>
        /// The single scope window. OpenScope renames it instead of opening a second one.
        /// </summary>
        public ScopeWindow sw;
        public static ViewportHint viewportHint;
        public static SerialMonitorWindow mon;

        /// <summary>
        /// Static entry point so other classes can open or retarget the scope through inst.
        /// </summary>
        public static void OpenScope(string compName)
        {
            inst._OpenScope(compName);
        }

        /// <summary>
        /// The first call creates the window at the shared anchor; later calls only pass the new
        /// component name to it.
        /// </summary>
        private void _OpenScope(string compName)
        {
            if (sw == null)
            {
                sw = new ScopeWindow(compName);
                sw.Owner = this;
                sw.Show();
                var st = this.PointToScreen(new System.Windows.Point(0, 0));
                sw.Left = st.X / ScreenFactor + 14;
                sw.Top = st.Y / ScreenFactor + 34 + 105;
            }
            else
            {
                sw.UpdateName(compName);
            }
        }

        /// <summary>
        /// Closes the tool window and the scope window with the main window. sw is cleared so a
        /// later OpenScope would create a fresh window.
        /// </summary>
        private void CRUMBWPF_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CloseCTW();
            if (sw != null)
            {
                sw.Close();
                sw = null;
            }
        }

        private void CRUMBWPF_LayoutUpdated(object sender, EventArgs e)
        {

            // When minimized, owned windows lose topmost so they do not float over other
            // applications while this one is hidden.
            if (WindowState == WindowState.Minimized)
            {
                WindowCollection wins = OwnedWindows;
                for (int i = 0; i < wins.Count; i++)
                {
                    wins[i].Topmost = false;
                }
            }

        }
    }

}
