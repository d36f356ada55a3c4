/*
 * Edits a transistor's gain (beta) and type index, and sends both to CRUMB_IPC as one "beta,type"
 * string. Each accepted edit sends a PROPERTIES message, and the create button sends a CREATE
 * message. An optional string in the same format seeds the controls. Typing is filtered to digits
 * and one decimal point, while text that fails to parse turns the box border red.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Логика взаимодействия для TransistorTool.xaml
    /// </summary>
    public partial class TransistorTool : UserControl
    {
        /// <summary>
        /// True while the constructor fills the controls, so the TextChanged and SelectionChanged
        /// events raised then send no PROPERTIES messages.
        /// </summary>
        bool lockUpdate;

        public double beta;
        public int type;

        Brush borderOK;

        public TransistorTool(bool editor = false, string dataString = "")
        {
            lockUpdate = true;
            InitializeComponent();
            if (string.IsNullOrEmpty(dataString))
            {
                beta = 100;
                type = 0;
            }
            else
            {
                // Expects "beta,type" with an invariant decimal point, e.g. "150.5,1" gives beta
                // 150.5 and type 1.
                string[] sp = dataString.Split(',');
                beta = double.Parse(sp[0], CultureInfo.InvariantCulture);
                type = int.Parse(sp[1]);
            }
            BetaInput.Text = beta.ToString(CultureInfo.InvariantCulture);
            TypeCombo.SelectedIndex = type;
            lockUpdate = false;
            // Default border brush, saved so it can be restored after an invalid entry has set it
            // red.
            borderOK = BetaInput.BorderBrush;
            if (editor)
            {
                CreateButton.Visibility = Visibility.Hidden;
            }
        }

        private void DecimalNumber(object sender, TextCompositionEventArgs e)
        {
            // Tests the text as it would be after inserting the typed characters. ".5", "12.",
            // "3.25" and "" pass; a second dot or a letter makes Handled true, which blocks the
            // input.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void BetaInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate)
                return;
            // A comma is turned into a point first, so "2,5" parses as 2.5.
            if (double.TryParse(BetaInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double val))
            {
                BetaInput.BorderBrush = borderOK;
                // Values below 1 are raised to 1, e.g. "0.5" stores 1, though the box still shows
                // 0.5.
                beta = val < 1 ? 1 : val;
                UpdateTransistor();
            }
            else
            {
                BetaInput.BorderBrush = Brushes.Red;
            }
        }

        private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lockUpdate)
                return;
            type = TypeCombo.SelectedIndex;
            UpdateTransistor();
        }

        void UpdateTransistor()
        {
            // Uses the same "beta,type" format the constructor parses, e.g. beta 100 and type 0
            // give "100,0".
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Transistor", beta.ToString(CultureInfo.InvariantCulture) + ',' + type.ToString());
        }
        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.CREATE, "Transistor", beta.ToString(CultureInfo.InvariantCulture) + ',' + type.ToString());
        }
    }
}
