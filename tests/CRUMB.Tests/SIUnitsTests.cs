/*
 * Checks SIUnits against the tool views. The theory loads each view's XAML from the checkout,
 * takes the named unit combo's items in order, derives each prefix's power of ten, and checks that
 * FaradConversion at that index scales by it. The fact checks rounding cases of SignificantDigits.
 */
using System.Linq;
using System.Xml.Linq;
using CRUMBApp;
using Xunit;

namespace CRUMB.Tests
{
    public class SIUnitsTests
    {
        private static readonly XNamespace wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        // The capacitor's and the inductor's unit combos both go through FaradConversion, so each
        // item's prefix must be the power that its index converts by.
        [Theory]
        [InlineData("src/CRUMBWPF/Controls/CapacitorTool.xaml", "FaradUnitCombo")]
        [InlineData("src/CRUMBWPF/Controls/InductorTool.xaml", "HenryUnitCombo")]
        public void FaradConversionConvertsEachUnitOfTheCombo(string view, string comboName)
        {
            // Single fails the test if no combo, or more than one, has this name.
            XElement combo = XDocument.Load(Repo.File(view)).Descendants(wpf + "ComboBox")
                .Single(e => (string)e.Attribute(xaml + "Name") == comboName);
            string[] units = combo.Elements(wpf + "ComboBoxItem").Select(e => (string)e.Attribute("Content")).ToArray();

            Assert.Equal(5, units.Length);
            for (int i = 0; i < units.Length; i++)
            {
                // A bare unit such as "F" is power 0; otherwise the prefix's position in "mµnp"
                // plus one times -3, so "nF" gives -9.
                int exponent = units[i].Length == 1 ? 0 : -3 * (1 + "mµnp".IndexOf(units[i][0]));
                // Dividing out the expected power must give back 4.7 to nine decimals.
                Assert.Equal(4.7, SIUnits.FaradConversion(4.7, i) / System.Math.Pow(10, exponent), 9);
            }
        }

        // ResistorTool's colour bands read two digits and at most two decimals from the value.
        [Fact]
        public void SignificantDigitsRoundsToTwoDigitsNoFinerThanMin()
        {
            Assert.Equal(4700, SIUnits.SignificantDigits(4739, 2, 0.01f));
            Assert.Equal(4.7, SIUnits.SignificantDigits(4.73, 2, 0.01f));
            Assert.Equal(4.8, SIUnits.SignificantDigits(4.75, 2, 0.01f));
            Assert.Equal(0.47, SIUnits.SignificantDigits(0.473, 2, 0.01f));
            // Two digits of 0.0473 would be finer than 0.01, so it rounds to the 0.01 step
            // instead.
            Assert.Equal(0.05, SIUnits.SignificantDigits(0.0473, 2, 0.01f));
            Assert.Equal(0, SIUnits.SignificantDigits(0.004, 2, 0.01f));
            Assert.Equal(0, SIUnits.SignificantDigits(0, 2, 0.01f));
        }
    }
}
