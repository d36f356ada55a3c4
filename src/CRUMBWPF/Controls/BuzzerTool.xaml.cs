/*
 * Buzzer device panel that keeps one integer type picked in a combo box and sends it as text over
 * CRUMB_IPC, as a CREATE message from the create button or as a PROPERTIES message when the
 * selection changes after construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF.Controls
{
  /// <summary>
  /// Interaction logic for BuzzerTool.xaml
  /// </summary>
  /// <remarks>
  /// Contains the parameters and logic associated with making a custom Buzzer device.
  /// </remarks>
  public partial class BuzzerTool : UserControl
  {
    private bool lockUpdate = false;
    private int type = 0;

    public BuzzerTool(bool editor = false, string dataString = "")
    {
      // Raised before InitializeComponent and the initial SelectedIndex so that the
      // SelectionChanged fired by loading the saved type is ignored and sends no PROPERTIES
      // message.
      lockUpdate = true;
      InitializeComponent();

      if (String.IsNullOrEmpty(dataString))
      {
        type = 0;
      }
      else
      {
        // A non-empty dataString must be a plain integer such as "1", which also becomes the combo
        // index.
        type = int.Parse(dataString);
      }
      TypeCombo.SelectedIndex = type;
      lockUpdate = false;

      if (editor)
      {
        CreateButton.Visibility = Visibility.Hidden;
      }
    }

    private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (lockUpdate)
      {
        return;
      }
      type = TypeCombo.SelectedIndex;
      UpdateComponent();
    }

    private void CreateButton_Click(object sender, RoutedEventArgs e)
    {
      CRUMB_IPC.SendData(MessageCode.CREATE, "Buzzer", type.ToString());
    }

    // Update the Buzzer parameters
    private void UpdateComponent()
    {
      CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Buzzer", type.ToString());
    }
  }
}
