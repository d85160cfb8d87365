using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;

namespace OLKFileReader
{
    /// <summary>
    /// The scan entry points both OLK readers offer besides IReader2; the factory hands a reader
    /// out through this interface.
    /// </summary>
    public interface IOLKReader : IReader2
    {
        bool AdvanceParentScan(ScanParams p_objScanParams);
        bool AdvanceScan(ScanParams p_objScanParams);
        bool AdvanceScanForSingleFile(ScanParams p_objScanParams);
        bool QuickScan(ScanParams p_objScanParams);
    }

    /// <summary>
    /// Value type codes of the OLK15 mail and folder records (the codes of DataType.cs).
    /// </summary>
    internal enum RecordDataType : int
    {
        Boolean = 0x02,
        Integer = 0x03,
        Byte = 0x0B,
        Binary = 0x0D,
        ColorRGBA = 0x14,
        StringA = 0x1E,
        StringW = 0x1F,
        Date = 0x4D
    }

    /// <summary>
    /// Record identifiers of the OLK15 mail and folder records that get special handling.
    /// </summary>
    internal enum FolderRecordType : int
    {
        EmbededMsg = 0x05,
        DataCorrupted = 0x08,
        EmbededAttachments = 0x21,
        MailStoreLocation = 0x22,
        CategoryList = 0x80
    }

    /// <summary>
    /// Record identifier of the name in an OLK15 category record.
    /// </summary>
    internal enum CategoryRecord : int
    {
        CategoryName = 0x01
    }

    /// <summary>
    /// Value type codes of the OLK15 task records (the codes of DataType.cs).
    /// </summary>
    internal enum DataRecordType : int
    {
        TypeShort = 0x02,
        ItemId = 0x03,
        TypeBoolean = 0x0B,
        TypeUnknown = 0x0D,
        TypeUnicode = 0x1F,
        TypeNewdateTime = 0x4D
    }
}
