// The maker's storage-reader contract: a reader of disk images that copies the stores it finds out.
using TORTEZA.FileSystemItems;

namespace TORTEZA.Storage
{
    /// Which stores a scan copies out.
    public class SCAN_FILTER
    {
        public bool OLK;
    }

    public class FSReaderScanParams
    {
        public SCAN_FILTER ScanFilter;
        /// Folder the found stores are copied into.
        public string TmpStoragePath;
    }

    public class StorageParams
    {
        public FileSystemReaderParams FileSystemReaderParams;
    }

    /// Names a storage-reader library (DllPath), its factory class and what the factory gets.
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

    /// The class a storage-reader library names as its factory.
    public abstract class IStorageReaderFactory
    {
        public abstract IStorageReader CreateInstance(object[] p_objParameters);
    }
}
