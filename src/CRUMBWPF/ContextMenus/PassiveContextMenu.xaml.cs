namespace CRUMBWPF.ContextMenus
{
    /// <summary>
    /// Interaction logic for PassiveContextMenu.xaml
    /// </summary>
    public partial class PassiveContextMenu : PartMenu
    {
        public PassiveContextMenu()
        {
            InitializeComponent();
        }
    }
}
