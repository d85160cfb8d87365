/*
 * Turns the export form's choices into export settings and stores them back on that form. The
 * checked format radio button becomes an OperationParam.ExportAs value, the selected naming
 * convention is copied as text, and the destination text box is checked before its path is saved.
 * PathValidation returns true only when a destination was entered. An empty path gets a warning
 * box, and any exception is logged; both give false. The presenter keeps the form references given
 * to its constructor, so it must be built with the form it validates.
 */
using log4net;
using System;
using System.Resources;
using System.Windows.Forms;
using SysFramework.Tools;
using BrireNor.Classes;
using BrireNor.Model;
using BrireNor.View;

namespace BrireNor.Presenter
{
    public class ExportFormPresenter
    {
        public static log4net.ILog m_objLogFile = LogManager.GetLogger("ExportFormPresenter");

        #region Declarations
        string CLASS_NAME = "ExportFormPresenter";

        ExportForm m_objExportForm = null;
        MainForm m_objMainForm = null;
        BatchOSTManager m_objBatchOSTManager = null;
        Model.ReaderManager m_objReaderManager = null;
        #endregion // Declarations

        #region Constructor
        //Constructor
        public ExportFormPresenter(ExportForm p_objExportForm, MainForm p_objMainForm)
        {
            m_objReaderManager = new Model.ReaderManager();
            m_objExportForm = p_objExportForm;
            m_objMainForm = p_objMainForm;
        } 
        #endregion // Constructor

        #region Methods
        //Core Methods
        public bool PathValidation(string p_DestPath, bool p_DemoVersion)
        {
            string funcName = "PathValidation";

            bool blnResult = false;

            try
            {
                // Buttons are tested in the order PST, EML, MSG, and if none is checked the format
                // falls back to PDF. Within PST, the Outlook button picks between the two PST
                // modes.
                if (m_objExportForm.radioButton_PSTFile.Checked)
                {
                    if (m_objExportForm.radioButton_WithOutlook.Checked)
                        m_objExportForm.m_objExportAs = OperationParam.ExportAs.PST_WithOutlook;
                    else
                        m_objExportForm.m_objExportAs = OperationParam.ExportAs.PST_WithoutOutlook;
                }
                else if (m_objExportForm.radioButton_EMLFile.Checked)
                {
                    m_objExportForm.m_objExportAs = OperationParam.ExportAs.EML;
                }
                else if (m_objExportForm.radioButton_MSGFile.Checked)
                {
                    m_objExportForm.m_objExportAs = OperationParam.ExportAs.MSG;
                }
                else
                {
                    m_objExportForm.m_objExportAs = OperationParam.ExportAs.PDF;
                }

                // A null SelectedItem throws here. The catch logs it and false is returned, but
                // the export format above has already been written to the form.
                m_objExportForm.m_strNamingConvention = m_objExportForm.comboBox_NamingConvention.SelectedItem.ToString();

                // An empty box leaves m_strDestFoldPath at whatever value it held before.
                if (String.IsNullOrEmpty(m_objExportForm.textBox_DestinationPath.Text))
                {
                    SysUtil.ShowAlert(MessageClass.strAppName, "", "Please select destination path to export.", Choice.Ok, IconType.Warning);
                }
                else
                {
                    m_objExportForm.m_strDestFoldPath = m_objExportForm.textBox_DestinationPath.Text;
                    blnResult = true;
                }
            }
            catch (Exception exc)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + funcName, exc);
            }

        return blnResult;
        } 
        #endregion // Methods
     
    }
}
