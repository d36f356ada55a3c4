/*
 * Builds a tool panel for one IC chosen by number. It shows that chip's preview, sets the tool
 * window labels through ComponentToolWindow, and, unless opened in editor mode, offers a create
 * button that sends the number over CRUMB_IPC. For the 28C16 entry it also manages a single hex
 * editor window. That window is opened on demand and owned by MainWindow.inst. It is dropped from
 * the hew field when it closes, and it is closed when the control unloads or a chip is created.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls.IC
{
    /// <summary>
    /// Логика взаимодействия для ICTool.xaml
    /// </summary>
    public partial class ICTool : UserControl
    {
        /// <summary>
        /// Chip number chosen by the caller; it picks the visible preview and is also the payload
        /// of the CREATE message.
        /// </summary>
        public int index;
        bool _editor;

        /// <summary>
        /// The open hex editor window, or null when none is open; Hew_Closed resets it so the
        /// button can open a new one.
        /// </summary>
        HexEditorWindow hew;

        public ICTool(int id, bool editor = false, byte[] data = null)
        {
            index = id;

            InitializeComponent();

            _editor = editor;

            // Select visible
            switch (index)
            {
                case 0:
                    LM555.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("LM555 Timer");
                    break;
                case 1:
                    _74HC00.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC00 Quad NAND");
                    break;
                case 2:
                    _74HC161.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC161 Counter");
                    break;
                case 3:
                    _74HC245.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC245 Octal Tranceiver");
                    break;
                case 5:
                    _74HC139.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC139 Dual 2bit Decoder");
                    break;
                case 6:
                    _74HC02.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC02 Quad NOR");
                    break;
                case 7:
                    _74HC04.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC04 Hex Inverter");
                    break;
                case 8:
                    _74HC08.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC08 Quad AND");
                    break;
                case 9:
                    _74HC32.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC32 Quad OR");
                    break;
                case 10:
                    _74HC86.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC86 Quad XOR");
                    break;
                case 11:
                    _74HC107.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC107 Dual JK Flip Flop");
                    break;
                case 12:
                    _74HC138.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC138 3bit Decoder");
                    break;
                // The only case that reveals HexEditorButton, so the hex editor can only be opened
                // for this chip.
                case 13:
                    _28C16.Visibility = Visibility.Visible;
                    HexEditorButton.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("28C16 EEPROM");
                    break;
                case 14:
                    _74HC173.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC173 Quad D Flip Flop");
                    break;
                case 15:
                    _74HC283.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC283 4bit Adder");
                    break;
                case 16:
                    _74HC157.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC157 2-Input Multiplexer");
                    break;
                case 17:
                    _74HC273.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC273 8bit D Flip Flop");
                    break;
                case 18:
                    _74F189.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74F189 64bit RAM");
                    break;
                case 19:
                    LM741.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("LM741 Op Amp");
                    break;
                case 20:
                    _74HC595.Visibility = Visibility.Visible;
                    ComponentToolWindow.UpdateWindowLabels("74HC595 8bit Shift Register");
                    break;
            }

            // In editor mode the button is collapsed, so it takes no layout space.
            CreateButton.Visibility = editor ? Visibility.Collapsed : Visibility.Visible;
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            // The number goes as its decimal text, e.g. index 13 sends "13" with the "IC" name.
            // Any open hex editor is then closed.
            CRUMB_IPC.SendData(MessageCode.CREATE, "IC", index.ToString());
            if (hew != null)
            {
                hew.Close();
            }
        }

        private void HexEditorButton_Click(object sender, RoutedEventArgs e)
        {
            // Keeps at most one hex editor per tool; later clicks do nothing while one is open.
            if (hew != null)
                return;
            // The editor flag given to this tool is passed on to the hex editor.
            hew = new HexEditorWindow(_editor);
            // Without this handler hew would keep pointing at a closed window, and the guard above
            // would block reopening.
            hew.Closed += Hew_Closed;
            // As an owned WPF window it stays above the main window and minimizes with it.
            hew.Owner = MainWindow.inst;
            hew.Show();
            // The hide handler is invoked directly with null sender and event arguments.
            ComponentToolWindow.inst.HideButton_Click(null, null);
        }

        private void Hew_Closed(object sender, EventArgs e)
        {
            hew = null;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (hew != null)
            {
                // Uses the editor's own CloseWindow method so the window does not stay open after
                // this control is unloaded.
                hew.CloseWindow();
            }
        }

    }
}
