/*
 * Panel for the Nano part. Outside the editor its Create button sends CREATE with empty data. In
 * the editor that button is replaced by a Code button, which opens a code editor given the length
 * passed to the constructor.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for NanoTool.xaml
    /// </summary>
    public partial class NanoTool : UserControl
    {
        private int bufferlen;
        public NanoTool(bool editor = false, int length = 0)
        {
            bufferlen = length;
            InitializeComponent();

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
                CodeButton.Visibility = Visibility.Visible;
            }
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "Nano", "");
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.arduino.cc/reference/en/");
        }

        private void CodeButton_Click(object sender, RoutedEventArgs e)
        {
            // The window is stored in ComponentToolWindow's static field and owned by the main
            // window. After it is shown, the main window is activated again and the tool window is
            // hidden through its own hide handler.
            ComponentToolWindow.CodeEditorWin = new CodeEditorWindow(bufferlen);
            ComponentToolWindow.CodeEditorWin.Owner = MainWindow.inst;
            ComponentToolWindow.CodeEditorWin.Show();
            MainWindow.inst.Activate();
            ComponentToolWindow.inst.HideButton_Click(null, null);
        }
    }
}
