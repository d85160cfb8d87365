/*
 * Exposes the localised application name through a resource manager that other code must assign
 * before first use.
 */
using System.Xml.XPath;
using TORTEZA.Reader.Reader2;
using log4net;
using System.Windows.Forms;
using SysFramework;
using SysFramework.Tools;
using System.Data;
using SYSLocalLibrary;
using BrireNor.Model;

namespace BrireNor.Classes
{
    public static class ResourceFile
    {
        internal static ClassResourceManager ResourceStrManager;

        public static string APP_NAME
        {
            // Looks up the en-US string on every read.
            get { return ResourceStrManager.GetString("APP_NAME", "en-US"); }
        }
    }
}
