/*
 * A Windows Forms panel that can take focus and be reached with Tab, so it receives keyboard
 * events itself.
 */
using System.Windows.Forms;

namespace Container
{
    class SelectablePanel : Panel
    {
        public SelectablePanel()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

        }

    }
}
