/*
 * Panel for a 12 V DC supply with no parameters; its create button sends CREATE with an empty data
 * string and is hidden in editor mode.
 */
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
  /// <summary>
  /// Interaction logic for DC12VPowerSupplyTool.xaml
  /// </summary>
  public partial class DC12VPowerSupplyTool : UserControl
  {
    public DC12VPowerSupplyTool(bool editor = false)
    {
      InitializeComponent();

      if (editor)
      {
        CreateButton.Visibility = Visibility.Hidden;
      }
    }

    private void CreateButton_Click(object sender, RoutedEventArgs e)
    {
      CRUMB_IPC.SendData(MessageCode.CREATE, "DC12", "");
    }
  }
}
