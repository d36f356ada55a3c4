using System.Windows;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for InitMessage.xaml
    /// </summary>
    public partial class InitMessage : Window
    {
        public InitMessage()
        {
            InitializeComponent();
            // Until the engine's BOOT closes this message, the main window takes no input and
            // keeps its size; the BOOT handler undoes both.
            MainWindow.inst.ResizeMode = ResizeMode.NoResize;
            MainWindow.inst.IsHitTestVisible = false;
        }
    }
}
