/*
 * Panel for the signal generator. Its Create button sends CREATE for "Signal Gen" with empty data
 * over CRUMB_IPC, and the editor hides that button.
 */
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for SignalGenTool.xaml
    /// </summary>
    public partial class SignalGenTool : UserControl
    {
        public SignalGenTool(bool editor = false)
        {
            InitializeComponent();

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "Signal Gen", "");
        }
    }
}
