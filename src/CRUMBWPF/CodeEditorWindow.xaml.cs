using System.Text;
using System.Windows;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for CodeEditorWindow.xaml
    /// </summary>
    public partial class CodeEditorWindow : Window
    {
        /// <summary>
        /// length is the byte count of the Nano's program, the data string of its PROPERTIES; the
        /// engine holds the program text in the "CodeDataIn" map.
        /// </summary>
        public CodeEditorWindow(int length)
        {
            InitializeComponent();
            CodeText.Text = Encoding.UTF8.GetString(SharedMemory.Read("CodeDataIn", length));
        }

        /// <summary>
        /// Sends the program back as the Nano's PROPERTIES: its bytes in the "CodeData" map, their
        /// count as the data string.
        /// </summary>
        private void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            byte[] code = Encoding.UTF8.GetBytes(CodeText.Text);
            SharedMemory.Write("CodeData", code);
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Nano", code.Length.ToString());
        }
    }
}
