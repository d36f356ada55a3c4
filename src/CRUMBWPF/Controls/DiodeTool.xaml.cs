/*
 * Edits a diode or Zener part and sends it through CRUMB_IPC, either as changed properties or as a
 * part to create. The constructor fills the voltage box while lockUpdate is set, so filling it
 * sends nothing; after that, each edit that parses stores the voltage and sends it. Only a Zener
 * shows the voltage controls, and in the editor the create button is hidden.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for DiodeTool.xaml
    /// </summary>
    public partial class DiodeTool : UserControl
    {
        /// <summary>
        /// Only a Zener has a value: its breakdown voltage. A plain diode sends an empty data string.
        /// </summary>
        public double voltage;
        private bool zener;
        private bool lockUpdate;
        private Brush borderOK;

        public DiodeTool(bool isZener = false, bool editor = false, string dataString = "")
        {
            // Setting VoltageInput.Text below raises TextChanged, which would otherwise send an
            // update before construction finishes.
            lockUpdate = true;
            InitializeComponent();
            zener = isZener;
            // dataString is the voltage alone, the form UpdateDiode sends.
            voltage = !zener || string.IsNullOrEmpty(dataString) ? 5.1 : double.Parse(dataString, CultureInfo.InvariantCulture);
            VoltageInput.Text = voltage.ToString(CultureInfo.InvariantCulture);
            lockUpdate = false;
            // The default border is kept so that a red error border can be put back once the text
            // parses again.
            borderOK = VoltageInput.BorderBrush;

            if (!zener)
            {
                VoltageLabel.Visibility = Visibility.Collapsed;
                VoltageInput.Visibility = Visibility.Collapsed;
            }
            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private string PartName { get { return zener ? "Zener" : "Diode"; } }

        private string Data { get { return zener ? voltage.ToString(CultureInfo.InvariantCulture) : ""; } }

        private void VoltageInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Tests the text as it would read with the typed characters inserted at the caret:
            // digits with at most one dot, so "5.1" or ".5" pass and "5.1.2", "-3" or a comma are
            // refused.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void VoltageInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            // Commas are read as dots, and text that does not parse, such as an empty box or a
            // lone ".", only turns the border red and keeps the last voltage.
            if (double.TryParse(VoltageInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                VoltageInput.BorderBrush = borderOK;
                // Zero or negative voltage is stored as 0.1.
                voltage = value <= 0 ? 0.1 : value;
                UpdateDiode();
            }
            else
            {
                VoltageInput.BorderBrush = Brushes.Red;
            }
        }

        private void UpdateDiode()
        {
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, PartName, Data);
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, PartName, Data);
        }
    }
}
