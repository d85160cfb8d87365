using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace Reader_DMG_OLK
{
    /// <summary>
    /// Factory that Reader.xml names for OLK sources (an OLK data folder, an .olk14*/.olk15*
    /// file) and DMG images: every source is read through a DMG_OLK_Reader.
    /// </summary>
    public class DMG_OLK_ReaderFactory : IReaderFactory2
    {
        internal static log4net.ILog m_objLogger = log4net.LogManager.GetLogger("DMG_OLK Reader");

        /// <summary>
        /// Never throws; a failure is logged and the caller receives null.
        /// </summary>
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            IReader2 v_objReader = null;
            try
            {
                v_objReader = new DMG_OLK_Reader(p_objCreateInstanceParams);
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
            }
            return v_objReader;
        }
    }
}
