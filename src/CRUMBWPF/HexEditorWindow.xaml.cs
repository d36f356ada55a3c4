using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for HexEditorWindow.xaml
    /// </summary>
    public partial class HexEditorWindow : Window
    {
        private const int size = 2048;
        private bool editor;
        private Brush borderOK;

        /// <summary>
        /// Shows the 28C16's bytes, which the engine holds in the "EEPROMDataIn" map, 16 a line
        /// after their address. editor tells the engine whether the bytes are for the selected
        /// chip or for the next one placed.
        /// </summary>
        public HexEditorWindow(bool editor)
        {
            InitializeComponent();
            this.editor = editor;
            borderOK = HexText.BorderBrush;

            byte[] data = SharedMemory.Read("EEPROMDataIn", size);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < size; i++)
            {
                if (i % 16 == 0)
                {
                    text.Append(i == 0 ? "" : "\n").Append(i.ToString("X3")).Append(':');
                }
                text.Append(' ').Append(data[i].ToString("X2"));
            }
            HexText.Text = text.ToString();
        }

        /// <summary>
        /// The bytes in the text, or null unless there are exactly 2048. The address before each
        /// line's colon is not read, so editing it changes nothing.
        /// </summary>
        private byte[] ReadBytes()
        {
            byte[] data = new byte[size];
            int count = 0;
            foreach (string line in HexText.Text.Split('\n'))
            {
                string bytes = line.Substring(line.IndexOf(':') + 1);
                foreach (string hex in bytes.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (count == size || hex.Length > 2
                        || !byte.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out data[count]))
                    {
                        return null;
                    }
                    count++;
                }
            }
            return count == size ? data : null;
        }

        private void HexText_TextChanged(object sender, TextChangedEventArgs e)
        {
            HexText.BorderBrush = ReadBytes() == null ? Brushes.Red : borderOK;
        }

        /// <summary>
        /// Sends the bytes with EEPROMDATA: the bytes in the "EEPROMData" map, their count in the
        /// message, and "1" in variables for the selected chip.
        /// </summary>
        private void WriteButton_Click(object sender, RoutedEventArgs e)
        {
            byte[] data = ReadBytes();
            if (data == null) { return; }
            SharedMemory.Write("EEPROMData", data);
            CRUMB_IPC.SendData(MessageCode.EEPROMDATA, size.ToString(), editor ? "1" : "0");
        }

        /// <summary>
        /// ICTool closes the editor with its tool; a window already closed is left as it is.
        /// </summary>
        public void CloseWindow()
        {
            if (IsLoaded)
            {
                Close();
            }
        }
    }
}
