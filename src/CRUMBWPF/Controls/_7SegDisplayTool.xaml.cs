using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for _7SegDisplayTool.xaml
    /// </summary>
    public partial class _7SegDisplayTool : UserControl
    {
        private bool lockUpdate;
        public int type = 0;

        public _7SegDisplayTool(bool editor = false, string dataString = "")
        {
            // Set until SelectedIndex is filled, so the SelectionChanged it raises sends nothing.
            lockUpdate = true;
            InitializeComponent();
            if (string.IsNullOrEmpty(dataString))
            {
                type = 0;
            }
            else
            {
                // The data string is the TypeCombo index, the form that UpdateDisplay sends.
                type = int.Parse(dataString);
            }
            TypeCombo.SelectedIndex = type;
            lockUpdate = false;

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            type = TypeCombo.SelectedIndex;
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "7Seg", type.ToString());
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "7Seg", type.ToString());
        }
    }
}
