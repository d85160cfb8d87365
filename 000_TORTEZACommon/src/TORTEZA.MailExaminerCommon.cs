// The maker's reader parameters: what to create, scan and hand back, and the filters that apply.
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

namespace TORTEZA.MailExaminerCommon
{
    public enum ScanType
    {
        Quick,
        Advance
    }

    public enum Mode
    {
        /// Every mail is also written out as an .eml file.
        CONVERSION,
        EMLMode = CONVERSION,
        Eml = CONVERSION,
        Forensic,
        Calendar,
        ExtractModeWithFilter
    }

    public class CreateParam
    {
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public Guid m_ParentWrapperReaderID;
    }

    /// <summary>
    /// Item kinds the user picked; a reader reports only items of a picked kind.
    /// </summary>
    public class CheckItemType
    {
        public bool bCkhMail;
        public bool bCkhCalendar;
        public bool bCkhTask;
        public bool bCkhContact;
        public bool bCkhDistList;
        public bool bCkhJournal;
    }

    public class ObjectFilterOptions
    {
        public bool bIsEmailFilter;
        public bool bIsCalFilter;
        public bool bIsTaskFilter;
        public bool bIsFolderMapping;
        public Dictionary<string, string> objMapFoldDictionary = new Dictionary<string, string>();
        public CheckItemType ObjChkItemType;
    }

    public class AttachFilterOptions
    {
        public bool ExcludeAll;
        public bool ExcludeSpecific;
        /// Extensions to leave out, e.g. "exe;dll" or ".exe, .dll".
        public string ExtToExclude;

        /// <summary>
        /// True when an attachment of this name is left out: all are with ExcludeAll, and with
        /// ExcludeSpecific those whose extension is listed in ExtToExclude.
        /// </summary>
        internal bool Excludes(string p_strFileName)
        {
            if (ExcludeAll)
                return true;
            if (!ExcludeSpecific || string.IsNullOrEmpty(ExtToExclude) || string.IsNullOrEmpty(p_strFileName))
                return false;
            string l_strExt = Path.GetExtension(p_strFileName).TrimStart('.');
            foreach (string l_strItem in ExtToExclude.Split(new char[] { ';', ',', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (l_strItem.TrimStart('*', '.').Equals(l_strExt, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }

    public class GetParams
    {
        public Mode EnumMode;
        public ObjectFilterOptions ObjectFilter = new ObjectFilterOptions();
        public AttachFilterOptions AttachFilter = new AttachFilterOptions();
    }

    public class ScanParams
    {
        public ScanType m_objScanType;
        public Mode m_objMode;
        public GetParams m_objGetParams;
        /// Item kinds to scan for; null scans for every kind.
        public List<MailItemType> m_ObjScanObjectList;
        public int m_iNumOfThreadsInPool;
    }

    /// <summary>
    /// Raised once a folder's items are all reported.
    /// </summary>
    public class ClsFolderCompletion
    {
        public FolderID m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }
}
