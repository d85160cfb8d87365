using System.Windows.Forms;

namespace BrireNor.View
{
    /// <summary>
    /// Details window of an export; MainForm and the presenter only hold a reference to it.
    /// </summary>
    public class ExportedPSTDetails : Form
    {
        public ExportedPSTDetails()
        {
            Text = "Exported Details";
        }
    }
}
