/*
 * Panel for the SCR part. Outside the editor its Create button sends CREATE with the name "SCR"
 * and empty data over CRUMB_IPC; in the editor that button is collapsed.
 */
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for SCRTool.xaml
    /// </summary>
    public partial class SCRTool : UserControl
    {
        public SCRTool(bool editor = false)
        {
            InitializeComponent();

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "SCR", "");
        }
    }
}
