// The maker's file reader for byte ranges of large files.
using System;
using System.IO;

namespace TORTEZA.MemoryMappedFiles
{
    public class CFile : IDisposable
    {
        private readonly string m_strFilePath;
        private FileStream m_objStream;

        public CFile(string p_strFilePath)
        {
            m_strFilePath = p_strFilePath;
        }

        public bool OpenFile()
        {
            try
            {
                m_objStream = new FileStream(m_strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads up to p_uiLength bytes from p_ulOffset; near the end the array is shorter.
        /// Returns false when the file is not open or the offset is at or past its end.
        /// </summary>
        public bool ReadData(out byte[] p_bytData, ulong p_ulOffset, uint p_uiLength)
        {
            p_bytData = null;
            if (m_objStream == null || p_ulOffset >= (ulong)m_objStream.Length)
                return false;
            byte[] l_bytData = new byte[Math.Min(p_uiLength, (ulong)m_objStream.Length - p_ulOffset)];
            lock (m_objStream)
            {
                m_objStream.Seek((long)p_ulOffset, SeekOrigin.Begin);
                int l_iRead = 0, l_iCount;
                while (l_iRead < l_bytData.Length && (l_iCount = m_objStream.Read(l_bytData, l_iRead, l_bytData.Length - l_iRead)) > 0)
                    l_iRead += l_iCount;
            }
            p_bytData = l_bytData;
            return true;
        }

        public void Dispose()
        {
            if (m_objStream != null)
                m_objStream.Dispose();
            m_objStream = null;
        }
    }
}
