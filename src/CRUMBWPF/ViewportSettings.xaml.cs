using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for ViewportSettings.xaml
    /// </summary>
    public partial class ViewportSettings : Window
    {
        private bool lockUpdate;
        private List<KeyValuePair<string, TextBox>> settings = new List<KeyValuePair<string, TextBox>>();

        /// <summary>
        /// The message's stringMsg holds name=value pairs joined by commas, e.g. "Grid=1,Labels=0";
        /// each gets a row, and a change sends them all back in that form.
        /// </summary>
        public ViewportSettings(CRUMB_IPC.IPCData data)
        {
            lockUpdate = true;
            InitializeComponent();
            Owner = MainWindow.inst;
            foreach (string pair in (data.stringMsg ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameValue = pair.Split(new[] { '=' }, 2);
                TextBox input = new TextBox { Text = nameValue.Length > 1 ? nameValue[1] : "" };
                input.TextChanged += Setting_TextChanged;
                DockPanel row = new DockPanel();
                row.Children.Add(new Label { Content = nameValue[0], Width = 120 });
                row.Children.Add(input);
                SettingsPanel.Children.Add(row);
                settings.Add(new KeyValuePair<string, TextBox>(nameValue[0], input));
            }
            lockUpdate = false;
        }

        private void Setting_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lockUpdate) { return; }
            CRUMB_IPC.SendData(MessageCode.VIEWPORTSETTINGS, string.Join(",", settings.Select(s => s.Key + "=" + s.Value.Text)));
        }
    }
}
