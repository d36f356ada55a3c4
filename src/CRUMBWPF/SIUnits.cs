using System;
using System.Globalization;
using System.Windows.Controls;

namespace CRUMBApp
{
    /// <summary>
    /// Value rounding and unit prefixes for the part tools. The unit combos list the prefixes
    /// p, n, µ, m and none in that order, so a combo index picks a power of a thousand.
    /// </summary>
    public static class SIUnits
    {
        /// <summary>
        /// 10^(3 * (4 - index)) for each combo index: dividing by an exact power of ten keeps
        /// 4.7 µF as close to 4.7E-06 as a double gets.
        /// </summary>
        private static readonly double[] unitDivisors = { 1e12, 1e9, 1e6, 1e3, 1 };

        /// <summary>
        /// Rounds to the given number of significant digits, but never to a place finer than min:
        /// with 2 digits and min 0.01, 4739 gives 4700, 0.473 gives 0.47 and 0.004 gives 0.
        /// </summary>
        public static double SignificantDigits(double value, int digits, float min)
        {
            if (value == 0) { return 0; }
            int places = digits - 1 - (int)Math.Floor(Math.Log10(Math.Abs(value)));
            // min is a float, so 0.01f reads as 0.0099999998: rounding the log gives its 2 places.
            int minPlaces = Math.Max(0, (int)Math.Round(-Math.Log10(min)));
            places = Math.Min(places, Math.Min(minPlaces, 15));
            if (places >= 0)
            {
                return Math.Round(value, places, MidpointRounding.AwayFromZero);
            }
            double scale = Math.Pow(10, -places);
            return Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale;
        }

        /// <summary>
        /// A value in the unit at unitIndex of the combo, in farads (or henries).
        /// </summary>
        public static double FaradConversion(double value, int unitIndex)
        {
            return value / unitDivisors[unitIndex];
        }

        /// <summary>
        /// Shows farads in the largest unit that keeps the number at 1 or more, e.g. 0.000001 as
        /// 1 µF and 0.00000047 as 470 nF; anything under 1 pF stays in pF.
        /// </summary>
        public static void FaradReverseConversion(double farads, ref TextBox input, ref ComboBox unitCombo)
        {
            int unit = unitDivisors.Length - 1;
            while (unit > 0 && Math.Abs(farads) * unitDivisors[unit] < 1 - 1e-9)
            {
                unit--;
            }
            input.Text = (farads * unitDivisors[unit]).ToString(CultureInfo.InvariantCulture);
            unitCombo.SelectedIndex = unit;
        }
    }
}
