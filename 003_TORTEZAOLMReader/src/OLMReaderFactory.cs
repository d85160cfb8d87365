using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace TORTEZA.OLMReader.Reader
{
    /// <summary>
    /// Factory class named in XML\Reader.xml for .olm files.
    /// </summary>
    public class OLMReaderFactory : IReaderFactory2
    {
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            return new OLMFileReader(p_objCreateInstanceParams);
        }
    }
}
