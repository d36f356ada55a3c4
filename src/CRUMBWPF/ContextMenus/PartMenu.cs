using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.ContextMenus
{
    /// <summary>
    /// The window behind the toolbar's part menus: it closes when it loses focus or when one of
    /// its buttons opens a part's tool. A button's Tag is the Component it opens.
    /// </summary>
    public class PartMenu : Window
    {
        // Close raises Deactivated again while the window is closing, and a second Close then throws.
        private bool closing;

        public PartMenu()
        {
            Closing += (s, e) => { closing = true; };
            Deactivated += (s, e) => CloseMenu();
        }

        protected void Part_Click(object sender, RoutedEventArgs e)
        {
            CloseMenu();
            MainWindow.OpenCTW((Component)((Button)sender).Tag);
        }

        protected void CloseMenu()
        {
            if (!closing)
            {
                Close();
            }
        }
    }
}
