using System;
using TORTEZA.Reader.Reader2;

namespace Reader_DMG_OLK
{
    /// <summary>
    /// Base of DMG_OLK_Reader. The reader keeps its own state; this class adds nothing to it.
    /// </summary>
    class DMG_OLK_Manager
    {
    }

    /// <summary>
    /// One mail store (an OLK data folder) of a DMG_OLK_Reader: its folder, its inner reader,
    /// the id of its mailbox and whether it has been scanned.
    /// </summary>
    class OLkFileProperties
    {
        public string strFolderPath;
        public IReader2 m_IReaderObject;
        public string m_MailBoxId;
        public bool isScaningDone;
    }

    partial class DMG_OLK_Reader
    {
        /// <summary>
        /// This method gets fired when it encounters any Folder.
        /// </summary>
        private void p_IReaderObj_eGetFolder(object p_obj)
        {
            if (this.eGetFolder != null)
                this.eGetFolder(p_obj);
        }
    }
}
