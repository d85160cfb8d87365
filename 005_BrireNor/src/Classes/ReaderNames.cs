/*
 * Holds a single static reader display name that is shared across the application.
 */
using System.Xml.XPath;
using TORTEZA.Reader.Reader2;
using log4net;
using System.Windows.Forms;
using SysFramework;
using SysFramework.Tools;
using SYSLocalLibrary;
using BrireNor.Model;

namespace BrireNor.Classes
{
    public static class ReaderNames
    {
        public static string Reader = "Microsoft Outlook";
    }
}
