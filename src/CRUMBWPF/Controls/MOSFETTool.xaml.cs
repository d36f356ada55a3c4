/*
 * Lets the user pick a MOSFET variant by its combo index. The index is sent over CRUMB_IPC as a
 * decimal string: as PROPERTIES on every user change, and as CREATE from the button.
 */
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for MOSFETTool.xaml
    /// </summary>
    public partial class MOSFETTool : UserControl
    {
        /// <summary>
        /// Set while the constructor writes SelectedIndex, so the SelectionChanged that this raises
        /// sends no PROPERTIES message.
        /// </summary>
        private bool lockUpdate;
        public int type = 0;
        public MOSFETTool(bool editor = false, string dataString = "")
        {
            lockUpdate = true;
            InitializeComponent();
            if(string.IsNullOrEmpty(dataString))
            {
                type = 0;
            } else
            {
                // dataString holds only the index, so "1" selects the second item; a non-numeric
                // string makes int.Parse throw.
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
            if(lockUpdate) { return; }
            type = TypeCombo.SelectedIndex;
            UpdateMOSFET();
        }

        private void UpdateMOSFET()
        {
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "MOSFET", type.ToString());
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "MOSFET", type.ToString());
        }
    }
}
