using System.Windows.Forms;

namespace BrireNor.View
{
    /// <summary>
    /// Add-file window that MainFormPresenter(AddFileForm) accepts; the main window adds files itself.
    /// </summary>
    public class AddFileForm : Form
    {
        public AddFileForm()
        {
            Text = "Add File";
        }
    }
}
