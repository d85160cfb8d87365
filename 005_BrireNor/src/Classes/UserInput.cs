/*
 * Holds user input window state as static fields: source type flags, add-file and add-folder
 * choices, stop, back and home flags, a shared writer manager reference and search grid column
 * settings. Because every member is static, values persist between uses of the window until some
 * code resets them.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace BrireNor.Classes
{
    #region variables related to to user input window
    internal static class UserInput
    {
        #region Input Parameters
        /// <summary>
        /// Resolved once when the type is first used, to an XML file in an XML subfolder beside the
        /// running assembly, so it does not depend on the working directory.
        /// </summary>
        internal static string SearchGridXmlFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\SearchGridCols.xml";
        internal static string SearchXMLTagName = "SearchCol";
        internal static bool ISPST = true;
        internal static bool ISMSG = false;
        internal static bool ISStart = false;
        internal static string TempPath = null;
        internal static bool IsAddFile = false;
        internal static bool IsAddFolder = false;
        internal static bool IsAddFolderPST = false;
        internal static bool IsAddFilePST = false;
        internal static bool ISUpto = true;
        public static BrireNor.Model.WriterManager objWriterManager;
        internal static int Democount = 0;
        internal static bool ISStop = false;
        internal static bool ISOLM = false;
        internal static bool IsAddFileOLM = false;
        internal static bool IsAddFolderOLM = false;
        public static bool MailFilter = false;

        public static bool OptoutlookConfigure = false;

        public static int folderCounter=0;

        public static bool IsBackButtonClicked = false;
        public static bool IsHomeButtonClicked = false;

        public static bool ISOLK = false;
        public static bool IsAddFolderOLK = false;
        #endregion

        #region Class for GridColumns in UserInput Window
        /// <summary>
        /// Attribute names read from each search grid column entry.
        /// </summary>
        internal static class SearchGridAttributes
        {
            internal static string Name = "Name";
            internal static string Type = "Type";

            internal static string Hidden = "Hidden";
        }
        internal class GridColumns
        {
           
        }
        #endregion
    }
    #endregion
}
