using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for LEDTool.xaml
    /// </summary>
    public partial class LEDTool : UserControl
    {
        private bool lockUpdate;
        public int colour = 0;

        public LEDTool(bool editor = false, string dataString = "")
        {
            // Set until SelectedIndex is filled, so the SelectionChanged it raises sends nothing.
            lockUpdate = true;
            InitializeComponent();
            if (string.IsNullOrEmpty(dataString))
            {
                colour = 0;
            }
            else
            {
                // The data string is the ColourCombo index, the form that UpdateLED sends.
                colour = int.Parse(dataString);
            }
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
            UpdateLED();
        }

        private void UpdateLED()
        {
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "LED", colour.ToString());
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "LED", colour.ToString());
        }
    }
}
