/*
 * Declares the callback signatures nested in ZipFile: six take one untyped object argument and one
 * takes an integer percentage.
 */
using System.Xml.XPath;
using System.IO.Compression;
using System.IO.MemoryMappedFiles;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.OLMReader
{
    public partial class ZipFile
    {
        /// <summary>
        /// Handlers receive the found item only as object, so each subscriber must cast it to the
        /// type it expects.
        /// </summary>
        public delegate void JournalFoundDel(object p_obj);
        public delegate void MailFoundDel(object p_obj);
        public delegate void NoteFoundDel(object p_obj);
        public delegate void TaskFoundDel(object p_obj);
        public delegate void MailboxFound(object p_objMailbox);
        public delegate void FolderItemsCompletion(object p_oFlderCompletion);
        public delegate void UpdatePercentage(int p_iPercentatge);
    }
}
