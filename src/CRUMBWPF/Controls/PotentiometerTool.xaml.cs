/*
 * Edits a potentiometer's resistance. The constructor loads ohms from the first comma-separated
 * field of dataString, or uses 10000, and shows it in the box. After that, each edit that parses
 * updates ohms and sends it as PROPERTIES over CRUMB_IPC. The Create button sends CREATE with the
 * same invariant-culture value.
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
    /// Interaction logic for PotentiometerTool.xaml
    /// </summary>
    public partial class PotentiometerTool : UserControl
    {
        public double ohms;
        /// <summary>
        /// Blocks OhmsInput_TextChanged while the constructor fills the box.
        /// </summary>
        private bool lockUpdate;
        private Brush borderOK;

        public PotentiometerTool(bool editor = false, string dataString = "")
        {
            lockUpdate = true;
            InitializeComponent();
            if (string.IsNullOrEmpty(dataString))
            {
                ohms = 10000;
            } 
            else
            {
                string[] data = dataString.Split(',');
                ohms = double.Parse(data[0], CultureInfo.InvariantCulture);
            }
            OhmsInput.Text = ohms.ToString(CultureInfo.InvariantCulture);
            lockUpdate = false;
            // Captured after the first text is set, and put back when the input parses again after
            // being marked red.
            borderOK = OhmsInput.BorderBrush;

            if (editor)
            {
                CreateButton.Visibility = Visibility.Collapsed;
            }
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "Pot", ohms.ToString(CultureInfo.InvariantCulture));
        }

        private void UpdatePotentiometer()
        {
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Pot", ohms.ToString(CultureInfo.InvariantCulture));
        }

        private void OhmsInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Tests the text as it would read with the typed characters inserted at the caret.
            // "12" plus "." gives "12." and is allowed; "1.2" plus "." gives "1.2." and is
            // blocked.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = (!regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text)));
        }

        private void OhmsInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            double tmpohms;
            if (double.TryParse(OhmsInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out tmpohms))
            {
                OhmsInput.BorderBrush = borderOK;
                // Values at or below 10 are stored as 10, so typing "0" or "5" sends 10.
                ohms = tmpohms <= 10 ? 10 : tmpohms;
                UpdatePotentiometer();
            }
            else
            {
                OhmsInput.BorderBrush = Brushes.Red;
            }
        }
    }
}
