// Stand-in for the DMG image reader (DMGReader.dll with the storage-reader libraries): it hands the image on to Debian's 7zip (7zz), which reads DMG (UDIF) images and the HFS+ volumes in them.
using System.Diagnostics;
using System.IO;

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
    /// Extracts the image's files with 7zz into TmpStoragePath/ReaderID; an .hfs volume the image
    /// gives there instead of files is extracted the same way. False when 7zz fails.
    /// </summary>
    internal class DMGImageReader : IStorageReader
    {
        private readonly TORTEZA.FileSystemItems.FileSystemReaderParams m_objParams;

        public DMGImageReader(TORTEZA.FileSystemItems.FileSystemReaderParams p_objParams)
        {
            m_objParams = p_objParams;
        }

        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            // The program's destination is \Temp, which MONO_IOMAP maps for .NET but 7zz takes only as /Temp.
            string strDest = Path.Combine(p_objScanParams.TmpStoragePath, m_objParams.ReaderID).Replace('\\', '/');
            if (!Extract(m_objParams.DriveFilePath, strDest))
                return false;
            foreach (string strVolume in Directory.GetFiles(strDest, "*.hfs"))
            {
                if (!Extract(strVolume, strDest))
                    return false;
            }
            return true;
        }

        private static bool Extract(string p_strImage, string p_strDest)
        {
            ProcessStartInfo objStartInfo = new ProcessStartInfo("7zz", "x -y -bso0 -bsp0 \"-o" + p_strDest + "\" \"" + p_strImage + "\"");
            objStartInfo.UseShellExecute = false;
            using (Process objProcess = Process.Start(objStartInfo))
            {
                objProcess.WaitForExit();
                return objProcess.ExitCode == 0;
            }
        }
    }
}

namespace TORTEZA.StorageReaderManager
{
    public class StorageReaderManager
    {
        public TORTEZA.Storage.IStorageReader GetStorageReader(TORTEZA.Storage.StorageReaderParams p_objParams)
        {
            return new TORTEZA.Storage.DMGImageReader(((TORTEZA.Storage.StorageParams)p_objParams.Parameters[0]).FileSystemReaderParams);
        }
    }
}
