using System;
using System.Collections;
using System.Threading;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.OLMReader
{
    /// <summary>
    /// Byte range of one zip entry: from its local header (later from its data) up to the next header.
    /// </summary>
    [Serializable]
    public class ZipEntryOffset
    {
        public long StartOffset;
        public long EndOffset;
        public string FileName;
        public int int_compressed;
        public int int_uncompressed;
        public bool isValidPK;

        public ZipEntryOffset(long p_lStartOffset, long p_lEndOffset)
        {
            StartOffset = p_lStartOffset;
            EndOffset = p_lEndOffset;
        }
    }

    /// <summary>
    /// The fixed part of a zip local file header.
    /// </summary>
    public class ZipLocalHeader
    {
        public int Signature;
        public short Version;
        public short GenPurposeFlag;
        public short CompressionMethod;
        public short LastModFileTime;
        public short LastModFileDate;
        public int Crc;
        public int CompressedSize;
        public int UncompressedSize;
        public short FileNameLength;
        public short ExtraFieldLength;
        public long StartOffset;
    }

    /// <summary>
    /// An attachment of a scanned mail: where its bytes lie and under which id and name.
    /// </summary>
    [Serializable]
    public class AttachmentEntry
    {
        public ZipEntryOffset m_objOffsetEntry;
        public AttachmentID m_objId;
        public string m_strFileName;
        public string m_sContentID;
        public string m_sFolderPath;

        public AttachmentEntry(ZipEntryOffset p_objOffsetEntry, AttachmentID p_objId, string p_strFileName, string p_strFolderPath)
        {
            m_objOffsetEntry = p_objOffsetEntry;
            m_objId = p_objId;
            m_strFileName = p_strFileName;
            m_sFolderPath = p_strFolderPath;
        }
    }

    /// <summary>
    /// The attachment nodes of one mail's XML that point to the same archive entry.
    /// </summary>
    public class AttachmentObject
    {
        public ArrayList f_objFileNames = new ArrayList();
        public ArrayList f_objsEmailPaths = new ArrayList();
        public ArrayList f_objMailObjects = new ArrayList();
        public string f_sFileExtension;
        public string f_sContentID;
    }

    public class AttachmentProperties
    {
        public string StrFileName;
        public string StrRawFilePath;
        public long LngFileLength;
        public long LngStartOffset;
        public long LngEndOffset;
    }

    /// <summary>
    /// The items of one folder, by kind.
    /// </summary>
    [Serializable]
    public class ObjectList
    {
        public FolderType folderType;
        public LeafNodeDictionary<string, ZipFileObjectEntry> m_objMailList = new LeafNodeDictionary<string, ZipFileObjectEntry>();
        public LeafNodeDictionary<string, ZipFileObjectEntry> m_objListContact = new LeafNodeDictionary<string, ZipFileObjectEntry>();
        public LeafNodeDictionary<string, ZipFileObjectEntry> m_objListCalendar = new LeafNodeDictionary<string, ZipFileObjectEntry>();
        public LeafNodeDictionary<string, ZipFileObjectEntry> m_objListNote = new LeafNodeDictionary<string, ZipFileObjectEntry>();
        public LeafNodeDictionary<string, ZipFileObjectEntry> m_objListTask = new LeafNodeDictionary<string, ZipFileObjectEntry>();
    }

    /// <summary>
    /// The byte range one scan worker searches.
    /// </summary>
    public class ThreadParams
    {
        public int m_iThreadContext;
        public long m_lTotalFileSize;
        public long m_lStartChunk;
        public long m_lEndChunk;
        public ManualResetEvent m_doneEvent;
    }

    /// <summary>
    /// Which item kinds a scan reads.
    /// </summary>
    [Serializable]
    public class scanObject
    {
        public bool m_bMail;
        public bool m_bCalendar;
        public bool m_bContact;
        public bool m_bTask;
        public bool m_bNote;
    }

    /// <summary>
    /// Recurrence values read from a calendar or task node.
    /// </summary>
    public class RecProperties
    {
        public string StrStartDate;
        public string StrEndDate;
        public string StrOccurrences;
        public string StrMonth;
        public string StrDayOfMonth;
        public string StrWeek;
        public string StrWeekDays;
        public string strWeekDaysNum;
        public string strWeek_day;
        public int IntInterval;
        public int IntDuration;
        public bool BNoEndDate;
    }

    /// <summary>
    /// The OPFRecurrencePatternType values.
    /// </summary>
    public class RecPattern
    {
        public const string Daily = "OPFRecurrencePatternDaily";
        public const string Weekly = "OPFRecurrencePatternWeekly";
        public const string AbsoluteMonthly = "OPFRecurrencePatternAbsoluteMonthly";
        public const string RelativeMonthly = "OPFRecurrencePatternRelativeMonthly";
        public const string AbsoluteYearly = "OPFRecurrencePatternAbsoluteYearly";
        public const string RelativeYearly = "OPFRecurrencePatternRelativeYearly";
    }
}
