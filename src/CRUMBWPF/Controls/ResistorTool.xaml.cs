/*
 * Edits a resistor's resistance and power rating and paints three colour bands for the resistance.
 * Values come from dataString as "ohms,maxPower", or default to 1000 and 0.25, and are written
 * into two text boxes under lockUpdate. Outside the editor they are sent once as CREATE from a
 * background task. After that, each edit that parses sends PROPERTIES over CRUMB_IPC in the same
 * layout. The ohms path also recolours the bands from the digits of the stored value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CRUMBApp;

namespace CRUMBWPF.Controls
{
    /// <summary>
    /// Interaction logic for ResistorTool.xaml
    /// </summary>
    public partial class ResistorTool : UserControl
    {
        /// <summary>
        /// Default border of OhmsInput, also given back to MaxPowerInput when its text parses
        /// again.
        /// </summary>
        private Brush borderOK;

        public double ohms;
        public double maxPower;
        /// <summary>
        /// True while code writes the text boxes, so their TextChanged handlers neither reparse nor
        /// send.
        /// </summary>
        private bool lockUpdate;
        private Rectangle[] bands;
        private Brush[] bandColors;

        public ResistorTool(bool editor = false, string dataString = "")
        {
            lockUpdate = true;
            InitializeComponent();
            if (string.IsNullOrEmpty(dataString))
            {
                maxPower = 0.25;
                ohms = 1000;
            }
            else
            {
                string[] data = dataString.Split(',');
                ohms = double.Parse(data[0], CultureInfo.InvariantCulture);
                // data[1] is required here: a string without a comma makes this index throw.
                maxPower = double.Parse(data[1], CultureInfo.InvariantCulture);
            }
            OhmsInput.Text = ohms.ToString(CultureInfo.InvariantCulture);
            MaxPowerInput.Text = maxPower.ToString(CultureInfo.InvariantCulture);
            lockUpdate = false;
            borderOK = OhmsInput.BorderBrush;

            if (!editor)
            {
                // The message is sent from a thread-pool task after a 150 ms sleep. ohms and
                // maxPower are read when the task runs, not when it is queued.
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(150);
                    CRUMB_IPC.SendData(MessageCode.CREATE, "Resistor", ohms.ToString(CultureInfo.InvariantCulture) + "," + maxPower.ToString(CultureInfo.InvariantCulture));
                });
            }
            else
            {
                WiringHint.Visibility = Visibility.Collapsed;
            }

            // bands must be set before the first UpdateBandColours call, which returns early while
            // it is null.
            bands = new Rectangle[] { Band0, Band1, Band2 };
            InitBrushes();
            UpdateBandColours();
        }

        private void OhmsInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // Tests the text as it would read with the typed characters inserted at the caret;
            // only digits with at most one point pass.
            e.Handled = (!regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text)));
        }

        private void OhmsInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Return replaces the typed text with the stored ohms, which may have been rounded or
            // clamped. lockUpdate keeps that write from being parsed and sent again.
            if(e.Key == Key.Return)
            {
                if (lockUpdate) { return; }
                lockUpdate = true;
                OhmsInput.Text = ohms.ToString(CultureInfo.InvariantCulture);
                lockUpdate = false;
            }
        }

        private void InitBrushes()
        {
            // Indexes 0 to 9 follow the resistor digit colour code, so a digit's value picks its
            // band colour directly.
            bandColors = new Brush[12];
            bandColors[0] = (Brush)new BrushConverter().ConvertFrom("#FF232021");   //Black
            bandColors[1] = (Brush)new BrushConverter().ConvertFrom("#FF603813");   //Brown
            bandColors[2] = (Brush)new BrushConverter().ConvertFrom("#FFEF1C25");   //Red
            bandColors[3] = (Brush)new BrushConverter().ConvertFrom("#FFF7951E");   //Orange
            bandColors[4] = (Brush)new BrushConverter().ConvertFrom("#FFFAF60B");   //Yellow
            bandColors[5] = (Brush)new BrushConverter().ConvertFrom("#FF4FB947");   //Green
            bandColors[6] = (Brush)new BrushConverter().ConvertFrom("#FF2E3191");   //Blue
            bandColors[7] = (Brush)new BrushConverter().ConvertFrom("#FF7F3F98");   //Violet
            bandColors[8] = (Brush)new BrushConverter().ConvertFrom("#FFBBBABB");   //Grey
            bandColors[9] = (Brush)new BrushConverter().ConvertFrom("#FFFFFFFF");   //White
            bandColors[10] = (Brush)new BrushConverter().ConvertFrom("#FFDEDFDE");  //Silver
            bandColors[11] = (Brush)new BrushConverter().ConvertFrom("#FFFAE15D");  //Gold
            //10 and 11 don't cast well for the multiplier
        }

        private void UpdateBandColours()
        {
            if (bands == null) { return; }
            // The invariant string is split at the point, and the number of decimals picks the
            // case. 0.47 gives yellow, violet, gold; 4.7 gives yellow, violet, silver; 5 gives
            // black, green, black; 4700 gives yellow, violet, red. Other decimal lengths leave
            // every band as it was.
            string[] split = ohms.ToString(CultureInfo.InvariantCulture).Split('.');
            int intlen = split[0].Length;     
            int declen = 0;
            char[] decDigits = new char[0];
            char[] intDigits = split[0].ToCharArray();
            if(split.Length == 2)
            {
                declen = split[1].Length;
                decDigits = split[1].ToCharArray();
            } else
            {
                declen = 0;
            }

            if (declen == 2)
            {
                bands[0].Fill = bandColors[int.Parse(decDigits[0].ToString())];
                bands[1].Fill = bandColors[int.Parse(decDigits[1].ToString())];
                bands[2].Fill = bandColors[11];                             //Gold
                return;
            }
            if (declen == 1)
            {
                bands[0].Fill = bandColors[int.Parse(intDigits[0].ToString())];
                bands[1].Fill = bandColors[int.Parse(decDigits[0].ToString())];
                bands[2].Fill = bandColors[10];                            //Silver
                return;
            }
            if (declen == 0 && intlen > 0)
            {
                if(intlen == 1)
                {
                    bands[0].Fill = bandColors[0];                          //Black
                    bands[1].Fill = bandColors[int.Parse(intDigits[0].ToString())]; 
                    bands[2].Fill = bandColors[0];                          //Black
                    return;
                }

                bands[0].Fill = bandColors[int.Parse(intDigits[0].ToString())];
                bands[1].Fill = bandColors[int.Parse(intDigits[1].ToString())];
                // The multiplier colour is the count of integer digits beyond the first two, so
                // 47000, with five digits, gives index 3, orange.
                bands[2].Fill = bandColors[intlen-2];
                return;
            }
        }

        private void OhmsInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            if (double.TryParse(OhmsInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double tmpOhms))
            {
                OhmsInput.BorderBrush = borderOK;
                // Negative input is made positive and passed through SIUnits.SignificantDigits
                // with 2 and 0.01. Any result still at or below zero becomes 0.01.
                ohms = SIUnits.SignificantDigits(Math.Abs(tmpOhms), 2, 0.01f);
                ohms = ohms <= 0 ? 0.01 : ohms;
                // The bands follow the stored value, not the typed text.
                UpdateBandColours();
                UpdateResistor();
            }
            else
            {
                OhmsInput.BorderBrush = Brushes.Red;
            }
        }

        private void MaxPowerInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            if (double.TryParse(MaxPowerInput.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double tmppow))
            {
                MaxPowerInput.BorderBrush = borderOK;
                // Zero or negative ratings are stored as 0.01; power does not affect the bands.
                maxPower = tmppow <= 0 ? 0.01 : tmppow;
                UpdateResistor();
            }
            else
            {
                MaxPowerInput.BorderBrush = Brushes.Red;
            }
        }

        private void UpdateResistor()
        {
            // Uses the same "ohms,maxPower" layout that the constructor parses from dataString.
            CRUMB_IPC.SendData(MessageCode.PROPERTIES, "Resistor", ohms.ToString(CultureInfo.InvariantCulture) + "," + maxPower.ToString(CultureInfo.InvariantCulture));
        }
    }
}
