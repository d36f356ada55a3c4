namespace CRUMBWPF.ContextMenus
{
    /// <summary>
    /// Interaction logic for OutputContextMenu.xaml
    /// </summary>
    public partial class OutputContextMenu : PartMenu
    {
        public OutputContextMenu()
        {
            InitializeComponent();
        }
    }
}
