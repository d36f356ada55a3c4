using System;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for ScopeWindow.xaml
    /// </summary>
    public partial class ScopeWindow : Window
    {
        public ScopeWindow(string compName)
        {
            InitializeComponent();
            UpdateName(compName);
            // Selecting the default time base sends it, so the engine and the window start alike.
            TimeBaseCombo.SelectedIndex = 1;
        }

        /// <summary>
        /// OpenScope calls this when the scope tool picks another part while the window is open.
        /// </summary>
        public void UpdateName(string compName)
        {
            ProbeLabel.Content = "Probing: " + compName;
        }

        private void TimeBaseCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CRUMB_IPC.SendData(MessageCode.SCOPETICK, (string)((ComboBoxItem)TimeBaseCombo.SelectedItem).Tag);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Cleared so the next OpenScope opens a new window rather than retargeting this one.
            MainWindow.inst.sw = null;
        }
    }
}
