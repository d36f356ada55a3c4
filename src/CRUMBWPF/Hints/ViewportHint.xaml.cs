/*
 * First hint of a two-step chain. It is shown next to the settings gear only while the App.RegKey
 * key is missing, and its button opens InteractionHint, whose button writes MainHints and so
 * creates that key.
 */
using System.Windows;

namespace CRUMBWPF.Hints
{
  /// <summary>
  /// Interaction logic for ViewportHint.xaml
  /// </summary>
  public partial class ViewportHint : Window
  {
    public ViewportHint()
    {
      // GetValue returns the default 0 when the key exists without MainHints and null only when
      // the key itself is missing, so the key's existence alone decides whether the hint appears.
      if (Microsoft.Win32.Registry.GetValue(App.RegKey, "MainHints", 0) == null)
      {
        InitializeComponent();
        var loc = MainWindow.SettingsGear.PointToScreen(new System.Windows.Point(0.0, 0.0));
        this.Left = (loc.X / MainWindow.ScreenFactor) - this.Width + 30.0;
        this.Top = (loc.Y / MainWindow.ScreenFactor) + 140.0;
        this.Owner = MainWindow.inst;
        this.ShowDialog();
      }
      else
      {
        MainWindow.inst.Activate();
        this.Close();
      }
    }

    private void GotItButton_Click(object sender, RoutedEventArgs e)
    {
      MainWindow.inst.Activate();
      this.Close();
      // InteractionHint shows itself modally from its constructor, so the next line runs only
      // after it is closed.
      var hint = new InteractionHint();
      hint.Owner = MainWindow.inst;
    }
  }
}
