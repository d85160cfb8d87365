// Stand-in for the maker's XML file protection (FileProtection); the real decryption may not be reproduced, so it decodes nothing.
using System;

namespace TORTEZA.SysLocalLibrary
{
    public class FileProtection
    {
        /// <summary>
        /// Returns no XML for any file: the protected format is not read here.
        /// </summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            return string.Empty;
        }
    }
}
