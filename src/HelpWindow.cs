/*
 * Help window opened as a dialog from Form1's Help button. It shows, read-only, how to use the
 * program and what the status messages mean; the Close button ends the dialog.
 */
using System.Windows.Forms;

namespace BTProg
{
    public partial class HelpWindow : Form
    {
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}
