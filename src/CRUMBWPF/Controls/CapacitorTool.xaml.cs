/*
 * Capacitor device panel holding a capacitance in farads and a type index, both serialized as
 * "farads,type" with invariant culture. The constructor loads those values into the controls under
 * lockUpdate and, outside the editor, sends a delayed CREATE message. Afterwards every valid edit
 * of the number, unit or type recomputes farads and sends PROPERTIES, while unparsable text only
 * turns the input border red.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CRUMBApp;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CRUMBWPF.Controls
{
  /// <summary>
  /// Interaction logic for CapacitorTool.xaml
  /// </summary>
  /// <remarks>
  /// Contains the parameters and logic associated with making a custom Capacitor device.
  /// </remarks>
  public partial class CapacitorTool : UserControl
  {
    public double farads = 0.000001;
    public int type = 0;

    private bool lockUpdate = false;
    private Brush borderOK = null;

    public CapacitorTool(bool editor = false, string dataString = "")
    {
      lockUpdate = true;
      InitializeComponent();

      if (String.IsNullOrEmpty(dataString))
      {
        farads = 0.000001;
        type = 0;
      }
      else
      {
        // dataString is expected as "farads,type", for example "0.000001,0" for 1e-6 F and type 0.
        var comp = dataString.Split(',');
        farads = Double.Parse(comp[0], CultureInfo.InvariantCulture);
        type = int.Parse(comp[1]);
      }

      SIUnits.FaradReverseConversion(farads, ref FaradInput, ref FaradUnitCombo);
      TypeCombo.SelectedIndex = type;

      lockUpdate = false;

      // The original border brush is kept so a red error border can be reset once the text parses
      // again.
      borderOK = FaradInput.BorderBrush;
      if(!editor)
      {
        // CREATE is sent from a background task after a 150 ms pause rather than directly inside
        // the constructor.
        Task.Factory.StartNew(() =>
        {
          System.Threading.Thread.Sleep(150);
          CRUMB_IPC.SendData(MessageCode.CREATE, "Capacitor", farads.ToString(CultureInfo.InvariantCulture) + "," + type.ToString());
        });
      }
      else
      {
        WiringHint.Visibility = Visibility.Hidden;
      }
    }

    private void FaradInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Accepts digits with at most one dot, such as "12", "4.7", ".5", "3." or empty, and is
      // tested against the text as it would read after the keystroke is inserted at the caret.
      Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");

      e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
    }

    // Update the Capacitor parameters
    private void UpdateCapacitor()
    {
      CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Capacitor", farads.ToString(CultureInfo.InvariantCulture) + "," + type.ToString());
    }

    private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (lockUpdate)
      {
        return;
      }
      type = TypeCombo.SelectedIndex;
      UpdateCapacitor();
    }

    private void FaradInput_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (lockUpdate)
      {
        return;
      }

      double testFarads = 0;
      // Commas become dots so "4,7" parses as 4.7 under the invariant culture.
      bool success = double.TryParse(FaradInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out testFarads);
      if (success)
      {
        FaradInput.BorderBrush = borderOK;
        // Zero or negative input becomes 0.01, so "0" is treated as 0.01 in the selected unit
        // before SIUnits.SignificantDigits and the unit conversion.
        testFarads = testFarads <= 0 ? 0.01 : testFarads;
        double sigValue = SIUnits.SignificantDigits(testFarads, 2, 0.01f);
        farads = SIUnits.FaradConversion(sigValue, FaradUnitCombo.SelectedIndex);
        this.UpdateCapacitor();
      }
      else
      {
        FaradInput.BorderBrush = Brushes.Red;
      }
    }

    private void FaradUnitCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (lockUpdate)
      {
        return;
      }
      double testFarads = 0;
      // Same path as the text handler, so switching units rescales the number already typed; for
      // example "10" then means 10 of the newly selected unit.
      bool success = double.TryParse(FaradInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out testFarads);
      if (success)
      {
        FaradInput.BorderBrush = borderOK;
        testFarads = testFarads <= 0 ? 0.01 : testFarads;
        double sigValue = SIUnits.SignificantDigits(testFarads, 2, 0.01f);
        farads = SIUnits.FaradConversion(sigValue, FaradUnitCombo.SelectedIndex);
        this.UpdateCapacitor();
      }
      else
      {
        FaradInput.BorderBrush = Brushes.Red;
      }
    }
  }
}
