using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for LabelTool.xaml
    /// </summary>
    public partial class LabelTool : UserControl
    {
        private bool lockUpdate;

        /// <summary>
        /// The data string is the label's text as it is, commas included.
        /// </summary>
        public string text;

        public LabelTool(bool editor = false, string dataString = "")
        {
            // Set while the text box is filled, so its TextChanged sends nothing.
            lockUpdate = true;
            InitializeComponent();
            text = string.IsNullOrEmpty(dataString) ? "Label" : dataString;
            LabelInput.Text = text;
            lockUpdate = false;

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void LabelInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            text = LabelInput.Text;
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Label", text);
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "Label", text);
        }
    }
}
