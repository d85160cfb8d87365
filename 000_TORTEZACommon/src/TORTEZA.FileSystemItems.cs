// The maker's file-system reader settings: which drive image to read and for which reader.
namespace TORTEZA.FileSystemItems
{
    public class FileSystemReaderParams
    {
        public string DriveFilePath;
        public string ReaderID;
    }
}
