using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for SimSettingsWindow.xaml
    /// </summary>
    public partial class SimSettingsWindow : Window
    {
        private Brush borderOK;

        /// <summary>
        /// Shows the four settings that REQUESTSETTINGS carried: f is the simulation frequency in Hz.
        /// </summary>
        public SimSettingsWindow(double f, double tS, double r, bool at)
        {
            InitializeComponent();
            borderOK = FrequencyInput.BorderBrush;
            FrequencyInput.Text = f.ToString();
            TimeScaleInput.Text = tS.ToString();
            ResistanceInput.Text = r.ToString();
            AutoCheck.IsChecked = at;
        }

        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox input = (TextBox)sender;
            input.BorderBrush = double.TryParse(input.Text, out _) ? borderOK : Brushes.Red;
        }

        /// <summary>
        /// Sends the settings back with REQUESTSETTINGS in the comma form they came in, "1" for a
        /// true flag. Nothing is sent while a number does not parse.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(FrequencyInput.Text, out double f) || !double.TryParse(TimeScaleInput.Text, out double tS)
                || !double.TryParse(ResistanceInput.Text, out double r)) { return; }

            CRUMB_IPC.SendData(MessageCode.REQUESTSETTINGS, f + "," + tS + "," + r + "," + (AutoCheck.IsChecked == true ? "1" : "0"));
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
