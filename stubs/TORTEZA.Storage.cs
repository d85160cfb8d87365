// Stand-in for the DMG image reader (DMGReader.dll with the storage-reader libraries): opening a DMG would outgrow its callers and no served package does it, so it extracts nothing.
namespace TORTEZA.FileSystemItems
{
    public class FileSystemReaderParams
    {
        public string DriveFilePath;
        public string ReaderID;
    }
}

namespace TORTEZA.Storage
{
    public class SCAN_FILTER
    {
        public bool OLK;
    }

    public class FSReaderScanParams
    {
        public SCAN_FILTER ScanFilter;
        public string TmpStoragePath;
    }

    public class StorageParams
    {
        public TORTEZA.FileSystemItems.FileSystemReaderParams FileSystemReaderParams;
    }

    public class StorageReaderParams
    {
        public string FactoryClassName;
        public string DllPath;
        public object[] Parameters;
    }

    public interface IStorageReader
    {
        bool Scan(FSReaderScanParams p_objScanParams);
    }

    /// <summary>
    /// Opens no image: the scan copies no store into TmpStoragePath.
    /// </summary>
    internal class DMGImageReader : IStorageReader
    {
        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            return true;
        }
    }
}

namespace TORTEZA.StorageReaderManager
{
    public class StorageReaderManager
    {
        public TORTEZA.Storage.IStorageReader GetStorageReader(TORTEZA.Storage.StorageReaderParams p_objParams)
        {
            return new TORTEZA.Storage.DMGImageReader();
        }
    }
}
