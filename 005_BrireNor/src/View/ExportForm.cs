/*
 * Lays out the export dialog with PST, EML and MSG format buttons, a with/without Outlook pair, a
 * naming-convention list and a destination box. The Outlook pair sits in its own panel, so it
 * forms a radio group apart from the format buttons. PST and Without Outlook start checked.
 */
using System.Windows.Forms;
using BrireNor.Classes;
using BrireNor.Model;

namespace BrireNor.View
{
    /// <summary>
    /// Export choices read by ExportFormPresenter.PathValidation: format, naming convention and
    /// destination, and the fields it fills from them.
    /// </summary>
    public class ExportForm : Form
    {
        internal RadioButton radioButton_PSTFile;
        internal RadioButton radioButton_EMLFile;
        internal RadioButton radioButton_MSGFile;
        internal RadioButton radioButton_WithOutlook;
        private RadioButton radioButton_WithoutOutlook;
        private Panel panel_Outlook;
        internal ComboBox comboBox_NamingConvention;
        internal TextBox textBox_DestinationPath;

        /// <summary>
        /// Nothing in this form writes these three fields; they keep default values until set from
        /// outside.
        /// </summary>
        internal OperationParam.ExportAs m_objExportAs;
        internal string m_strNamingConvention;
        internal string m_strDestFoldPath;

        public ExportForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.radioButton_PSTFile = new RadioButton();
            this.radioButton_EMLFile = new RadioButton();
            this.radioButton_MSGFile = new RadioButton();
            this.panel_Outlook = new Panel();
            this.radioButton_WithOutlook = new RadioButton();
            this.radioButton_WithoutOutlook = new RadioButton();
            this.comboBox_NamingConvention = new ComboBox();
            this.textBox_DestinationPath = new TextBox();
            this.SuspendLayout();
            this.radioButton_PSTFile.Text = "PST";
            this.radioButton_PSTFile.Checked = true;
            this.radioButton_PSTFile.Location = new System.Drawing.Point(12, 12);
            this.radioButton_PSTFile.Size = new System.Drawing.Size(80, 22);
            this.radioButton_EMLFile.Text = "EML";
            this.radioButton_EMLFile.Location = new System.Drawing.Point(100, 12);
            this.radioButton_EMLFile.Size = new System.Drawing.Size(80, 22);
            this.radioButton_MSGFile.Text = "MSG";
            this.radioButton_MSGFile.Location = new System.Drawing.Point(188, 12);
            this.radioButton_MSGFile.Size = new System.Drawing.Size(80, 22);
            this.radioButton_WithOutlook.Text = "With Outlook";
            this.radioButton_WithOutlook.Location = new System.Drawing.Point(0, 0);
            this.radioButton_WithOutlook.Size = new System.Drawing.Size(120, 22);
            this.radioButton_WithoutOutlook.Text = "Without Outlook";
            this.radioButton_WithoutOutlook.Checked = true;
            this.radioButton_WithoutOutlook.Location = new System.Drawing.Point(130, 0);
            this.radioButton_WithoutOutlook.Size = new System.Drawing.Size(130, 22);
            this.panel_Outlook.Controls.Add(this.radioButton_WithOutlook);
            this.panel_Outlook.Controls.Add(this.radioButton_WithoutOutlook);
            this.panel_Outlook.Location = new System.Drawing.Point(12, 40);
            this.panel_Outlook.Size = new System.Drawing.Size(300, 24);
            this.comboBox_NamingConvention.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox_NamingConvention.Location = new System.Drawing.Point(12, 72);
            this.comboBox_NamingConvention.Size = new System.Drawing.Size(300, 21);
            this.textBox_DestinationPath.Location = new System.Drawing.Point(12, 102);
            this.textBox_DestinationPath.Size = new System.Drawing.Size(300, 20);
            this.ClientSize = new System.Drawing.Size(324, 136);
            this.Controls.Add(this.radioButton_PSTFile);
            this.Controls.Add(this.radioButton_EMLFile);
            this.Controls.Add(this.radioButton_MSGFile);
            this.Controls.Add(this.panel_Outlook);
            this.Controls.Add(this.comboBox_NamingConvention);
            this.Controls.Add(this.textBox_DestinationPath);
            this.Text = "Export";
            this.ResumeLayout(false);
        }
    }
}
