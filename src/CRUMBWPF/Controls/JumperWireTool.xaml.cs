using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for JumperWireTool.xaml
    /// </summary>
    public partial class JumperWireTool : UserControl
    {
        private bool lockUpdate;
        public int colour;

        /// <summary>
        /// colourIndex is the ColourCombo index, the number LoadJumperWire parses from the data string.
        /// </summary>
        public JumperWireTool(int colourIndex = 0, bool editor = false)
        {
            // Set until SelectedIndex is filled, so the SelectionChanged it raises sends nothing.
            lockUpdate = true;
            InitializeComponent();
            colour = colourIndex;
            ColourCombo.SelectedIndex = colour;
            lockUpdate = false;

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void ColourCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            colour = ColourCombo.SelectedIndex;
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "JumperWire", colour.ToString());
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "JumperWire", colour.ToString());
        }
    }
}
