using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.ContextMenus
{
    /// <summary>
    /// Interaction logic for ICContext.xaml
    /// </summary>
    public partial class ICContext : PartMenu
    {
        public ICContext()
        {
            InitializeComponent();
        }

        private void Chip_Click(object sender, RoutedEventArgs e)
        {
            CloseMenu();
            // resetOverride: the id is a data string, but it asks for a new placement.
            MainWindow.OpenCTW(Component.IC, (string)((Button)sender).Tag, true);
        }
    }
}
