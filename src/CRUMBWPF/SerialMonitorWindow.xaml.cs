using System;
using System.Windows;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for SerialMonitorWindow.xaml
    /// </summary>
    public partial class SerialMonitorWindow : Window
    {
        public SerialMonitorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A line of the Nano's serial output, shown in the open monitor; with none open it is
        /// dropped.
        /// </summary>
        public static void AddLine(string line)
        {
            if (MainWindow.mon == null) { return; }
            MainWindow.mon.Output.AppendText(line + Environment.NewLine);
            MainWindow.mon.Output.ScrollToEnd();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The monitor button opens a new one only while mon is null.
            MainWindow.mon = null;
        }
    }
}
