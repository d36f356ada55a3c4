/*
 * Shows one of two DIP switch images picked by the constructor number, and its create button sends
 * CRUMB_IPC a CREATE request for the matching variant.
 */
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Логика взаимодействия для DIPSwitchTool.xaml
    /// </summary>
    public partial class DIPSwitchTool : UserControl
    {
        private int type;

        public DIPSwitchTool(int t)
        {
            InitializeComponent();
            type = t;
            Image0.Visibility = t == 0 ? Visibility.Visible : Visibility.Hidden;
            Image1.Visibility = t == 1 ? Visibility.Visible : Visibility.Hidden;
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            // Only type 1 gives the 8-bit name; every other value sends the 4-bit one.
            CRUMB_IPC.SendData(MessageCode.CREATE, type == 1 ? "8BitDIPSwitch" : "4BitDIPSwitch", "");
        }
    }
}
