/*
 * Asks a yes/no question picked by a DialogType and records the answer for the owner to read once
 * the dialog closes. Yes sets confirmed before closing, while No closes with it left false, so
 * false also covers a dialog shut any other way.
 */
using System.Windows;

namespace CRUMBWPF
{
    /// <summary>
    /// Interaction logic for ConfirmDialog.xaml
    /// </summary>
    public partial class ConfirmDialog : Window
    {
        /// <summary>
        /// Set by Yes. MainWindow reads it, with dialogType, when it is activated again.
        /// </summary>
        public bool confirmed;
        public DialogType dialogType;

        public ConfirmDialog(DialogType type)
        {
            InitializeComponent();
            dialogType = type;
            // A type with no case here leaves the question text as the XAML sets it.
            switch (type)
            {
                case DialogType.NEWDESIGN:
                    Question.Text = "Start a new design?";
                    break;
                case DialogType.QUIT:
                    Question.Text = "Quit?";
                    break;
                case DialogType.OPENDESIGN:
                    Question.Text = "Open another design?";
                    break;
            }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            confirmed = true;
            Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
