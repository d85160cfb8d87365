using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;

namespace TORTEZA.MsgEngine
{
    /// <summary>
    /// Factory Class to create Instance of the MSG Reader for a folder of .msg files.
    /// </summary>
    public class MSGReaderFactory : IReaderFactory2
    {
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            return new MSGReader(p_objCreateInstanceParams);
        }
    }
}
