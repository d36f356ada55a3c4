/*
 * Modal hint positioned at a fixed offset from the main window's top-left corner; its button
 * writes MainHints=1 to the registry and returns focus to the main window.
 */
using CRUMBWPF;
using System.Windows;

namespace CRUMBWPF.Hints
{
  /// <summary>
  /// Interaction logic for InteractionHint.xaml
  /// </summary>
  public partial class InteractionHint : Window
  {
    public InteractionHint()
    {
      InitializeComponent();
      // PointToScreen gives device pixels, which are divided by ScreenFactor before the offsets
      // are added.
      var loc = MainWindow.inst.PointToScreen(new System.Windows.Point(0.0, 0.0));

      this.Left = (loc.X / MainWindow.ScreenFactor) + 54.0;
      this.Top = (loc.Y / MainWindow.ScreenFactor) + 79.0;
      this.Owner = MainWindow.inst;
      // ShowDialog in the constructor blocks the caller until this hint is closed.
      this.ShowDialog();
    }

    private void GotItButton_Click(object sender, RoutedEventArgs e)
    {
      Microsoft.Win32.Registry.SetValue(App.RegKey, "MainHints", 1);
      MainWindow.inst.Activate();
      this.Close();
    }
  }
}
