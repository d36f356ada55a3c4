using System.Globalization;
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
            FrequencyInput.Text = f.ToString(CultureInfo.InvariantCulture);
            TimeScaleInput.Text = tS.ToString(CultureInfo.InvariantCulture);
            ResistanceInput.Text = r.ToString(CultureInfo.InvariantCulture);
            AutoCheck.IsChecked = at;
        }

        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox input = (TextBox)sender;
            input.BorderBrush = double.TryParse(input.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? borderOK : Brushes.Red;
        }

        /// <summary>
        /// Sends the settings back with REQUESTSETTINGS in the comma form they came in, "1" for a
        /// true flag. Nothing is sent while a number does not parse.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(FrequencyInput.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double f)
                || !double.TryParse(TimeScaleInput.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double tS)
                || !double.TryParse(ResistanceInput.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double r)) { return; }

            CRUMB_IPC.SendData(MessageCode.REQUESTSETTINGS, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", f, tS, r, AutoCheck.IsChecked == true ? "1" : "0"));
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
