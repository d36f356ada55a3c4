using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for HD44780Tool.xaml
    /// </summary>
    public partial class HD44780Tool : UserControl
    {
        /// <summary>
        /// A placed display has no settings, so editor mode shows the instruction and character
        /// reference in place of the Create button.
        /// </summary>
        public HD44780Tool(bool editor = false)
        {
            InitializeComponent();

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
                Reference.Visibility = Visibility.Visible;
                CharacterTable.Text = CharacterRows();
            }
        }

        /// <summary>
        /// Codes 20-7F, a row per high nibble. The display's ROM follows ASCII there except for
        /// 5C (a yen sign), 7E and 7F (right and left arrows).
        /// </summary>
        private static string CharacterRows()
        {
            StringBuilder rows = new StringBuilder("    0 1 2 3 4 5 6 7 8 9 A B C D E F");
            for (int code = 0x20; code < 0x80; code++)
            {
                if (code % 16 == 0)
                {
                    rows.Append("\n" + (code >> 4).ToString("X") + "x  ");
                }
                char c = code == 0x5C ? '¥' : code == 0x7E ? '→' : code == 0x7F ? '←' : (char)code;
                rows.Append(c).Append(' ');
            }
            return rows.ToString();
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "HD44780", "");
        }
    }
}
