using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CRUMBApp;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for InductorTool.xaml
    /// </summary>
    public partial class InductorTool : UserControl
    {
        /// <summary>
        /// The value is in base henries; 0.001 is the 1 mH default.
        /// </summary>
        public double henries;
        private bool lockUpdate;
        private Brush borderOK;

        public InductorTool(bool editor = false, string dataString = "")
        {
            lockUpdate = true;
            InitializeComponent();
            // dataString is the henries alone, the form UpdateInductor sends.
            henries = string.IsNullOrEmpty(dataString) ? 0.001 : double.Parse(dataString, CultureInfo.InvariantCulture);

            // The henry combo lists the same prefixes as the farad one, so the farad conversion
            // serves both.
            SIUnits.FaradReverseConversion(henries, ref HenryInput, ref HenryUnitCombo);
            lockUpdate = false;
            borderOK = HenryInput.BorderBrush;

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void HenryInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void HenryInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            ReadInput();
        }

        private void HenryUnitCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // henries depends on both the text and the unit, so a unit change reads the text again.
            ReadInput();
        }

        private void ReadInput()
        {
            if (lockUpdate) { return; }
            if (double.TryParse(HenryInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                HenryInput.BorderBrush = borderOK;
                // A zero or negative entry becomes 0.01 in the selected unit.
                value = value <= 0 ? 0.01 : value;
                henries = SIUnits.FaradConversion(SIUnits.SignificantDigits(value, 2, 0.01f), HenryUnitCombo.SelectedIndex);
                UpdateInductor();
            }
            else
            {
                HenryInput.BorderBrush = Brushes.Red;
            }
        }

        private void UpdateInductor()
        {
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Inductor", henries.ToString(CultureInfo.InvariantCulture));
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "Inductor", henries.ToString(CultureInfo.InvariantCulture));
        }
    }
}
