// Stand-in for MailBee.NET's Outlook converter (MailBee.Outlook.MsgConvert); it has no licence, so EmlToMsg is refused.
using System;

namespace MailBee.Outlook
{
    public class MsgConvert
    {
        public static string LicenseKey;

        public void EmlToMsg(string emlFilename, string msgFilename)
        {
            throw new InvalidOperationException("MailBee.Outlook.MsgConvert: no valid licence key (\"" + LicenseKey + "\"); EML to MSG conversion is not available.");
        }
    }
}
