/*
 * Panel for the ST7735 part. Its Create button sends CREATE for "ST7735" with empty data over
 * CRUMB_IPC and is collapsed in the editor.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for ST7735Tool.xaml
    /// </summary>
    public partial class ST7735Tool : UserControl
    {
        public ST7735Tool(bool editor = false)
        {
            InitializeComponent();

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "ST7735", "");
        }

        private void HyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Opens the display library's reference page through Process.Start.
            Process.Start("https://www.arduino.cc/reference/en/libraries/tft/");
        }
    }
}
