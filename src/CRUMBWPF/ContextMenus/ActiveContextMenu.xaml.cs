namespace CRUMBWPF.ContextMenus
{
    /// <summary>
    /// Interaction logic for ActiveContextMenu.xaml
    /// </summary>
    public partial class ActiveContextMenu : PartMenu
    {
        public ActiveContextMenu()
        {
            InitializeComponent();
        }
    }
}
