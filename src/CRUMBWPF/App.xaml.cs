using System.Windows;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The full key name for Registry.GetValue and SetValue: the hints store "MainHints" under it.
        /// </summary>
        public static string RegKey = @"HKEY_CURRENT_USER\Software\CRUMBWPF";
    }
}
