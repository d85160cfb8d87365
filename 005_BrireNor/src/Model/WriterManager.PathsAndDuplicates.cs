/*
 * Works out where exported mail files can be written and decides whether a mail repeats one
 * already seen. GetValidPath cleans a target path, creates its folder, and when the path passes
 * 254 characters shortens the file name or falls back to a CDTPL subfolder of m_FinalPath;
 * ProcessLongPath and ProcessFinalPath trim names against a 248-character limit in a similar way.
 * mergeMailItems joins the folder path with the enabled mail fields, MD5 hashes of bodies and
 * headers, and sorted address lists into one key. It looks that key up in m_DupItemsDataTable,
 * stores it when new, and writes a CSV line to MainForm.m_strmwrFile when it repeats; the lookup
 * filters on a DuplicateStr column, which CheckOutlookVersion adds here while it sets the PST size
 * limits. GetMaxPstSize maps the Outlook version read from the registry to a size value, and
 * GetClassNameFromWriterXMLFile reads a writer's DLL and class name from an XML file decrypted
 * through FileProtection.
 */
#region "Namespace..."

using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysLocalLibrary;
using TORTEZA.SysMessagingItems;
using log4net;
using SysFramework.Tools;
using BrireNor.Classes;

#endregion

namespace BrireNor.Model {
    #region "Class: WriterManager"

    public partial class WriterManager {
        /// <summary>
        /// Shortens the target path for p_Path in two independent steps. First, a name without
        /// extension longer than 260 characters is cut to 260 and numbered within its own folder.
        /// Then, if the rest of p_Path beyond the name is longer than 248 characters, the file is
        /// moved into p_DestPath\CDTPL and numbered there. When neither step produces a path,
        /// p_Path comes back as given, and a result longer than 248 characters is handed to
        /// ProcessFinalPath. Any exception is swallowed, and whatever path had been set by then is
        /// used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ProcessLongPath(string p_Path, string p_DestPath, string extension)
        {
            // i is the counter for the "(n)" suffix; it is reset to 1 before each probing loop, so
            // both loops start at "(1)".
            int i = 1;
            string DestinationFilePath = null;
            string FileNameWithoutExtension = null;
            string Dtplcpth = null;
            string path = null;
            string p_FinalPath = null;
            try
            {
                DestinationFilePath = p_Path;
                p_FinalPath = p_DestPath;
                // Only the bare name is kept; both branches append the extension argument afresh,
                // so the caller's extension replaces the file's own one in the result.
                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(DestinationFilePath);

                // Example: a 300-character name keeps its first 260 characters, and the candidate
                // is the original folder plus that name plus extension.
                if (FileNameWithoutExtension.Length > 260)
                {
                    i = 1;
                    Dtplcpth = Path.GetDirectoryName(DestinationFilePath);
                    FileNameWithoutExtension = FileNameWithoutExtension.Substring(0, 260);
                    path = Dtplcpth + "\\" + FileNameWithoutExtension + extension;
                    // Probes for a free name: if "X.eml" exists it tries "X(1).eml", then
                    // "X(2).eml", and so on; i++ is a post-increment, so the first suffix written
                    // is 1.
                    while (File.Exists(path))
                    {
                        path = Dtplcpth + "\\" + FileNameWithoutExtension + "(" + i++ + ")" + extension;
                    }
                }
                // Measures the part of p_Path that is not the name (folder, separators and
                // extension), using the name after any cut above. Example: a 300-character p_Path
                // with a 40-character name gives 260, which exceeds 248, so the file moves to
                // CDTPL; this branch overwrites any path chosen by the first one.
                if (p_Path.Length - FileNameWithoutExtension.Length > 248)
                {
                    i = 1;
                    // From here p_FinalPath includes the CDTPL subfolder, and it is this folder
                    // that ProcessFinalPath receives below when the result is still too long.
                    p_FinalPath = p_FinalPath + @"\CDTPL";
                    if (!Directory.Exists(p_FinalPath))
                        Directory.CreateDirectory(p_FinalPath);
                    path = p_FinalPath + "\\" + FileNameWithoutExtension + extension;
                    while (File.Exists(path))
                    {
                        path = p_FinalPath + "\\" + FileNameWithoutExtension + "(" + i++ + ")" + extension;
                    }
                }
            }
            catch (Exception)
            {

            }
            // path is still null when neither branch ran or an exception came before any
            // assignment; the caller then gets p_Path back unchanged.
            if (!string.IsNullOrEmpty(path))
            {
                int x = path.Length;
                // Example: a 262-character result is 14 characters over 248, so ProcessFinalPath
                // removes 14 characters from the end of its file name.
                if (x > 248)
                {
                    path = ProcessFinalPath(path, p_FinalPath);
                    return path;
                }
                else
                    return path;
            }
            else
                path = p_Path;
            return path;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ProcessFinalPath(string p_FinalPath, string p_DestPath)
        {
            string p_path = p_FinalPath;
            try
            {
                string fileName = Path.GetFileName(p_path);
                string directoryname = p_DestPath;
                int filenmlen = fileName.Length;
                int finalpathlen = p_path.Length;
                int repeatingChars = finalpathlen - 248;
                filenmlen = filenmlen - repeatingChars;
                fileName = fileName.Substring(0, filenmlen);
                p_path = directoryname + "\\" + fileName + ".EML";
            }
            catch (Exception)
            {


            }
            return p_path;
        }


        /// <summary>
        /// Returns the path a file should be written to. The cleaned path must contain both a '.'
        /// and a '\', otherwise the Substring calls below throw straight to the caller, since this
        /// method has no catch. The incoming DestinationFolderPath comes back unchanged when the
        /// folder cannot be made, or when the path is still too long and ShortFolderPath is empty;
        /// in every other case the return value is a full file path, whatever the parameter name
        /// suggests.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetValidPath(string DestinationFolderPath, string DestinationFilePath, string ShortFolderPath)
        {
            string strExtension = string.Empty;
            string strFileName = string.Empty;
            string strFileNameNoExtension = string.Empty;
            string validDestinationFilePath = string.Empty;
            string FolderName = string.Empty;
            // Cleaning runs first so that the positions of the last '.' and '\' found below refer
            // to the cleaned text.
            DestinationFilePath = RemoveInvalidCharsFromFilePath(DestinationFilePath);

            //Get Exact Path of a file & collect Directory Name,FileNameWithoutExtension, Extension.
            //Get the File Extension
            strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf("."));
            //Get File Name
            strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf(@"\") + 1);
            //Get Folder Path
            FolderName = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));
            //Get File Name Without Extension
            strFileNameNoExtension = strFileName.Substring(0, strFileName.LastIndexOf('.')).Trim();
            // Example: "report..eml" gives the name "report." after the last-dot cut, and trimming
            // dots leaves "report", so the rebuilt path never has a doubled dot before the
            // extension.
            strFileNameNoExtension = strFileNameNoExtension.Trim(new char[] {'.'});
            //Clean the File Name from Invalid Characters
            strFileNameNoExtension = RemoveInvalidCharsFromFileName(strFileNameNoExtension);
            //Provides the Path with / without Extension
            validDestinationFilePath = FolderName + "\\" + strFileNameNoExtension + strExtension;

            // CheckIfFolderIsPresent also creates a missing folder, so inside this block the
            // folder exists; when it returns false, the caller's DestinationFolderPath is returned
            // as passed in.
            if (CheckIfFolderIsPresent(validDestinationFilePath))
            {

                //If Folder Exist Check the FilePath length > 254
                bool isLarge = IsLongFilePath(validDestinationFilePath);

                if (isLarge)
                {
                    //If the path is too long - Get a shortened Name.
                    validDestinationFilePath = GetShortFilePath(FolderName, strFileNameNoExtension, strExtension);
                    //Check if its still large, then goto directly to final_destination folder of original file
                    if (IsLongFilePath(validDestinationFilePath))
                    {
                        // ShortFolderPath is only tested for being non-empty; when it is empty, a
                        // path that is still too long leaves DestinationFolderPath as the caller
                        // passed it.
                        if (!string.IsNullOrEmpty(ShortFolderPath))
                        {
                            // For EML export with convention index 7, the name becomes a running
                            // number: the count of files already in CDTPL plus one (the prefix ++
                            // increments before use). Example: 4 existing files give "5" plus
                            // strExtension, with the extension kept in its source case.
                            if (m_objExportAs == "EML" && m_ConventionIndex == 7)
                            {
                                validDestinationFilePath = m_FinalPath + "\\CDTPL";
                                if (!Directory.Exists(validDestinationFilePath))
                                    Directory.CreateDirectory(validDestinationFilePath);
                                int n = System.IO.Directory.GetFiles(validDestinationFilePath).Length;
                                validDestinationFilePath = m_FinalPath + "\\CDTPL\\" + ++n + strExtension;
                                DestinationFolderPath = validDestinationFilePath;
                            }
                            else
                            {
                                // Other export formats keep the cleaned file name, now placed
                                // directly under m_FinalPath\CDTPL.
                                if (!Directory.Exists(m_FinalPath + "\\CDTPL"))
                                    Directory.CreateDirectory(m_FinalPath + "\\CDTPL");
                                validDestinationFilePath = m_FinalPath + "\\CDTPL\\" + strFileNameNoExtension + strExtension;
                                DestinationFolderPath = validDestinationFilePath;
                            }
                        }
                    }
                    else
                    {
                        // The shortened name brought the path to 254 characters or fewer, so it is
                        // used as it stands.
                        DestinationFolderPath = validDestinationFilePath;
                    }
                }
                else
                {
                    //Proceed writing Again to the same location
                    DestinationFolderPath = validDestinationFilePath;
                }

            }

            return DestinationFolderPath;
        }



        #region "Private methods..."

        /// <summary>
        /// Removes characters from the end of the name one at a time until folder, separator and
        /// name together are 242 characters or fewer, then appends the extension. Trailing
        /// backslashes are trimmed from the folder so exactly one separator remains. Example: a
        /// 230-character folder and a 20-character name give 251; nine cuts leave an 11-character
        /// name and 242 characters, or 246 with ".eml", which passes IsLongFilePath's 254 limit.
        /// Errors are logged, and the method returns whatever path was built plus the extension,
        /// which is the extension alone if the failure came before the first assignment.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string GetShortFilePath(string ShortFolderPath, string FileNameWithoutExtension, string FileExtension)
        {
            string shortFilePath = null;
            try
            {
                int fileNameSubStringLength = FileNameWithoutExtension.Length;              
                //Destination path = Folder path + File name without extension
                shortFilePath = ShortFolderPath.TrimEnd(new char[] {'\\'}) + "\\" + FileNameWithoutExtension;

                // do not set the shortFilePath = null instead of shortFilePath = ShortFolderPath.TrimEnd(new char[] {'\\'}) + "\\"
                //this will cause null exception while appending to file
                if (shortFilePath.Length > 242)
                {
                    while (shortFilePath.Length > 242)
                    {
                        // This guard keeps at least one character of the name, so a very long
                        // folder can still leave the path above 242. An empty name never meets the
                        // guard; Substring(0, -1) then throws and the catch logs it.
                        if (fileNameSubStringLength == 1)
                        {
                            break;
                        }
                        //file path length is exceeded then change file name to sub string of file name
                        shortFilePath = ShortFolderPath.TrimEnd(new char[] {'\\'}) + "\\" +
                                        FileNameWithoutExtension.Substring(0, fileNameSubStringLength - 1);
                        fileNameSubStringLength--;
                    }
                }
                else
                {
                    return shortFilePath + FileExtension;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetShortFilePath :: " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ShortFolderPath = null;
                FileNameWithoutExtension = null;
            }
            return shortFilePath + FileExtension;
        }

        /// <summary>
        /// Api to check whether path is long file path or not
        /// </summary>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsLongFilePath(string DestinationFilePath)
        {
            // Returns true only for a non-empty path longer than 254 characters: 254 gives false,
            // 255 gives true, and null or empty gives false.
            bool blnReturn = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    if (DestinationFilePath.Length > 254)
                    {
                        blnReturn = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->IsLongFilePath :: ", ex);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return blnReturn;
        }

        /// <summary>
        ///Create directory if its not preset for destination file path
        /// </summary>
        /// <param name="DestinationFilePath"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckIfFolderIsPresent(string DestinationFilePath)
        {
            // The folder is everything before the last '\', and it is created when missing;
            // Directory.CreateDirectory also creates any missing parent folders. Returns true when
            // the folder exists or was created. Returns false for null or empty input, or when
            // anything fails, such as a path with no '\' (Substring(0, -1) throws) or a folder
            // that cannot be created; the failure is logged.
            bool blnReturn = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    string folderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf(@"\"));
                    if(Directory.Exists(folderPath))
                    {
                        blnReturn = true;
                    }
                    else
                    {
                        Directory.CreateDirectory(folderPath);
                        blnReturn = true;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->CheckIfFolderIsPresent", ex);
            }
            return blnReturn;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string RemoveInvalidCharsFromFileName(string filename)
        {
            // Replaces every character that GetInvalidFileNameChars returns with '_'. That set
            // includes '\' and '/', so the input must be a bare name, not a path. Example on
            // Windows: "Re: a/b?" becomes "Re_ a_b_". On an error the partly cleaned name is
            // returned.
            string cleanFileName = filename;
            try
            {
                foreach (char ch in System.IO.Path.GetInvalidFileNameChars())
                {
                    cleanFileName = cleanFileName.Replace(ch, '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->RemoveInvalidCharsFromFileName", ex);
            }
            return cleanFileName;
        }

        /// <summary>
        /// Remove Invalid Characters from File Path
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string strValidFilePath = p_strFilePath;
            string strMailboxName = null;
            string strFilePathOnly = null;
            try
            {
                // The part before the first '\' is kept as it is, so a drive prefix such as "C:"
                // keeps its colon. Only the rest is cleaned, and '\' is left in place. A path with
                // no '\' (a Unix folder such as "/home/me/Out") is kept whole.
                if (!p_strFilePath.Contains(@"\"))
                    return p_strFilePath;
                // Example: "C:\Inbox\Re: hi?" splits into the prefix "C:" and the rest "\Inbox\Re:
                // hi?".
                strMailboxName = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                strFilePathOnly = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));
                foreach (char ch in System.IO.Path.GetInvalidPathChars())
                {
                    //Replace all special characters except '\'
                    strFilePathOnly = strFilePathOnly.Replace(ch, '_');
                }

                // These explicit replacements turn '*', '"', '?', '/', '>', '<' and ':' into '_'
                // whatever GetInvalidPathChars returns. The example above becomes "C:\Inbox\Re_
                // hi_"; only the prefix keeps its colon.
                strFilePathOnly = strFilePathOnly.Replace("*", "_");
                strFilePathOnly = strFilePathOnly.Replace("\"", "_");
                strFilePathOnly = strFilePathOnly.Replace("?", "_");
                strFilePathOnly = strFilePathOnly.Replace(@"/", "_");
                strFilePathOnly = strFilePathOnly.Replace(">", "_");
                strFilePathOnly = strFilePathOnly.Replace("<", "_");
                strFilePathOnly = strFilePathOnly.Replace(":", "_");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->RemoveInvalidCharsFromFilePath", ex);
            }
            // A null input throws at Contains; the error is logged, and both parts are still null,
            // so the concatenation yields an empty string.
            return strMailboxName + strFilePathOnly;
        }




        /// <summary>
        /// Function to get the Dll and Class name from the Writers.xml file.
        /// </summary>
        /// <param name="p_WriterName"></param>
        /// <param name="p_FactoryClassName"></param>
        /// <param name="p_DllName"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName,
                                                   out string p_DllName, string p_Version)
        {
            // The outputs start empty and stay empty when the file is missing, decryption yields
            // nothing, no node matches, or an error is logged. The file is looked up under the
            // executing assembly's folder, in its XML subfolder, using the name in
            // MessageClass.WriterXmlFilePath.
            p_FactoryClassName = String.Empty;
            p_DllName = String.Empty;
            FileProtection objFileProtection = null;
            XmlDocument docProductProperty = null;
            XmlNodeList productNodes = null;
            try
            {
                string strExePathParam = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                strExePathParam = strExePathParam + @"\XML\" + MessageClass.WriterXmlFilePath;

                if (File.Exists(strExePathParam))
                {
                    objFileProtection = new FileProtection();
                    string strDecryptedXML = objFileProtection.DecryptXMLFile(strExePathParam);

                    if (!string.IsNullOrEmpty(strDecryptedXML))
                    {
                        docProductProperty = new XmlDocument();
                        docProductProperty.LoadXml(strDecryptedXML);
                        productNodes = docProductProperty.GetElementsByTagName(MessageClass.WriterXMLTagName);
                        foreach (XmlNode node in productNodes)
                        {
                            // GetElementsByTagName already filters by tag; this check repeats that
                            // test case-insensitively and requires the Name, Dll and ClassName
                            // attributes, skipping any node that lacks one.
                            if (node != null && node.Name.ToLower() == MessageClass.WriterXMLTagName.ToLower() &&
                                node.Attributes[RdrWriXMlAttributes.Name] != null &&
                                node.Attributes[RdrWriXMlAttributes.Dll] != null &&
                                node.Attributes[RdrWriXMlAttributes.ClassName] != null)
                            {
                                // Only an exactly empty p_Version matches on Name alone; the first
                                // match wins through break. Any other value, including null, also
                                // has to match Version case-insensitively. A node without a
                                // Version attribute, or a null p_Version, throws here, which ends
                                // the scan in the catch with the outputs still empty.
                                if (string.Empty == p_Version)
                                {
                                    if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() ==
                                        p_WriterName.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (node.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() ==
                                        p_WriterName.ToLower() &&
                                        node.Attributes[RdrWriXMlAttributes.Version].Value.ToLower() ==
                                        p_Version.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", ex);
            }
        }

        /// <summary>
        /// Prepares the destination path for Merge mode
        /// </summary>
        /// <param name="p_strDestPstPath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool createNewMergePst(string p_strDestPstPath)
        {
            // Trims only the method's local copy of the argument and returns true; it returns
            // false only when Trim throws, that is, for a null argument, which is logged.
            bool blnFlag = false;

            try
            {
                p_strDestPstPath = p_strDestPstPath.Trim();

                blnFlag = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RedemptionClass - createNewMergePst() : " + ex.Message);
                m_objLogFile.Error("Stacktrace : " + ex.StackTrace);
            }
            return blnFlag;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckDuplicateItems(Mail f_objMail)
        {
            // Each enabled field adds ",value" in the order Subject, To, CC, From. Example:
            // Subject " Hi " and To "b@x; a@x" give ",Hi,a@x;b@x". Quotes in the subject and
            // sender are doubled, and Islog turns false when any enabled field is empty. Any
            // exception is swallowed.
            try
            {
                string strSub = "";
                string strSender = "";
                string strComb = "";
                bool Islog = true;
                if (MessageClass.Subject)
                {
                    if (string.IsNullOrEmpty(f_objMail.Subject))
                    {
                        strSub = "";
                        Islog = false;
                    }
                    else
                    {
                        strSub = f_objMail.Subject;
                        strSub = strSub.Trim();
                        strSub = strSub.Replace("'", "''"); // for SQL Injection issue
                    }
                    strComb = strComb + "," + strSub;
                }
                //if To not Empty
                if (MessageClass.To_Property)
                {
                    if (!string.IsNullOrEmpty(f_objMail.To))
                    {
                        strComb = strComb + "," + GetEmailIDsSorted(f_objMail.To.ToString().Replace(" ", string.Empty));

                    }

                    else Islog = false;
                }
                //if CC not null
                if (MessageClass.CC_Property)
                {
                    if (!string.IsNullOrEmpty(f_objMail.CC))
                    {
                        strComb = strComb + "," + GetEmailIDsSorted(f_objMail.CC.ToString().Replace(" ", string.Empty));
                    }

                    else Islog = false;
                }
                //if From not null
                if (MessageClass.From_Property)
                {
                    if (string.IsNullOrEmpty(f_objMail.SenderEmailAddress))
                    {
                        strSender = "";
                        Islog = false;
                    }
                    else
                    {
                        strSender = GetEmailIDsSorted(f_objMail.SenderEmailAddress);
                        strSender = strSender.Replace("'", "''");
                    }
                    strComb = strComb + "," + strSender;

                }
            }
            catch (Exception)
            {

            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetEmailIDsSorted(string p_EmailIds)
        {
            // Sorts only ';'-separated lists, dropping empty entries. Example: "c@x;a@x;;b@x"
            // gives "a@x;b@x;c@x". Callers strip spaces first, so "a@x; b@x" and "b@x;a@x" end up
            // equal. Input without ';' (a single address, a comma-separated list, null or empty)
            // is returned untouched. Array.Sort on strings uses the default culture-sensitive
            // comparison. If an exception occurs, the text built so far is returned.
            string strSortedEmailIds = "";
            String[] strSplitString = null;

            try
            {
                if (!string.IsNullOrEmpty(p_EmailIds) && p_EmailIds.Contains(";"))
                {
                    char[] strSplitChar = {';'};
                    strSplitString = p_EmailIds.Split(strSplitChar, StringSplitOptions.RemoveEmptyEntries);
                    Array.Sort(strSplitString);

                    foreach (var strEmail in strSplitString)
                    {
                        strSortedEmailIds = strSortedEmailIds + strEmail + ';';
                    }
                    strSortedEmailIds = strSortedEmailIds.TrimEnd(new char[] {';'});
                }
                else
                {
                    return p_EmailIds;
                }
            }
            catch (Exception)
            {

            }
            return strSortedEmailIds;
        }

        /// <summary>
        /// Checks whether the mail duplicates an already processed mail and logs duplicates.
        /// </summary>
        /// <param name="p_ObjRDOFolder"></param>
        /// <param name="objEmailItem"></param>
        /// <returns>true if the mail is a duplicate</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool mergeMailItems(Folder p_ObjRDOFolder, Mail objEmailItem)
        {
            // The key starts with the folder path, so the same mail found in two different folders
            // produces two different keys.
            string strToAppend = "";
            string strSender = "";
            string strLogpath = null;
            bool Islog = true;
            bool flag = false;

            try
            {
                #region "Duplicate addition code..."

                string strOwnerName = "";
                string strAttachmentName = "";
                strLogpath = p_ObjRDOFolder.m_folderPath;
                if (string.IsNullOrEmpty(strLogpath))
                {
                    strLogpath = p_ObjRDOFolder.m_folderPath;
                }
                strToAppend += p_ObjRDOFolder.m_folderPath;

                string strEmailDataForDuplicateChecking;

                //Check if same mail currentlt extracted for every attribute
                if (MessageClass.Body_Property)
                {
                    // A BodyFormat of 1 selects Body, 2 selects HTMLBody and 3 selects RTFBody;
                    // any other value hashes each non-empty one of the three. The first hash
                    // follows the folder path with no comma between them. Spaces are removed and
                    // createMD5Hash lowercases its input, so "Hello World" and "helloworld"
                    // produce the same hash; line breaks inside the text still count.
                    if ((int) objEmailItem.BodyFormat == 1)
                    {
                        if (!string.IsNullOrEmpty(objEmailItem.Body))
                        {
                            strEmailDataForDuplicateChecking = objEmailItem.Body.Trim();
                            strToAppend = strToAppend +
                                          createMD5Hash(strEmailDataForDuplicateChecking.Replace(" ", string.Empty));
                        }
                    }
                    else if ((int) objEmailItem.BodyFormat == 2)
                    {
                        if (!string.IsNullOrEmpty(objEmailItem.HTMLBody))
                        {
                            strEmailDataForDuplicateChecking = objEmailItem.HTMLBody.Trim();
                            strToAppend = strToAppend +
                                          createMD5Hash(strEmailDataForDuplicateChecking.Replace(" ", string.Empty));
                        }
                    }
                    else if ((int) objEmailItem.BodyFormat == 3)
                    {
                        if (!string.IsNullOrEmpty(objEmailItem.RTFBody))
                        {
                            strEmailDataForDuplicateChecking = objEmailItem.RTFBody.Trim();
                            strToAppend = strToAppend +
                                          createMD5Hash(strEmailDataForDuplicateChecking.Replace(" ", string.Empty));
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(objEmailItem.Body))
                        {
                            strEmailDataForDuplicateChecking = objEmailItem.Body.Trim();
                            strToAppend = strToAppend +
                                          createMD5Hash(strEmailDataForDuplicateChecking.Replace(" ", string.Empty));
                        }

                        if (!string.IsNullOrEmpty(objEmailItem.HTMLBody))
                        {
                            strEmailDataForDuplicateChecking = objEmailItem.HTMLBody.Trim();
                            strToAppend = strToAppend + "," +
                                          createMD5Hash(strEmailDataForDuplicateChecking.Replace(" ", string.Empty));
                        }
                        if (!string.IsNullOrEmpty(objEmailItem.RTFBody))
                        {
                            strEmailDataForDuplicateChecking = objEmailItem.RTFBody.Trim();
                            strToAppend = strToAppend + "," +
                                          createMD5Hash(strEmailDataForDuplicateChecking.Replace(" ", string.Empty));
                        }
                    }
                }
                // The header is read inside its own try, so a failure there only leaves this part
                // out, and the rest of the key is still built.
                if (MessageClass.Transport_Message_Property)
                {
                    string strTransMsgHeader = string.Empty;
                    try
                    {
                        
                        strTransMsgHeader = objEmailItem.TransportMessageHeader;
                        if (!string.IsNullOrEmpty(strTransMsgHeader))
                            strToAppend = strToAppend + "," +
                                          createMD5Hash(strTransMsgHeader.Replace(" ", string.Empty));
                    }
                    catch (Exception)
                    {
                    }
                }

                //if To not null
                if (MessageClass.To_Property)
                {
                    // To, CC and BCC add nothing when empty. Subject, From and Message ID below
                    // always add their comma, even when the value is empty, so later parts keep
                    // their positions.
                    if (!string.IsNullOrEmpty(objEmailItem.To))
                    {
                        strToAppend = strToAppend + "," +
                                      GetEmailIDsSorted(objEmailItem.To.ToString().Replace(" ", string.Empty));
                    }
                }
                //if CC not Empty
                if (MessageClass.CC_Property)
                {
                    if (!string.IsNullOrEmpty(objEmailItem.CC))
                    {
                        strToAppend = strToAppend + "," +
                                      GetEmailIDsSorted(objEmailItem.CC.ToString().Replace(" ", string.Empty));
                    }
                }
                //if BCC not Empty
                if (MessageClass.BCC_Property)
                {
                    if (!string.IsNullOrEmpty(objEmailItem.BCC))
                    {
                        strToAppend = strToAppend + "," +
                                      GetEmailIDsSorted(objEmailItem.BCC.ToString().Replace(" ", string.Empty));
                    }
                }
                if (MessageClass.Subject)
                {
                    if (!string.IsNullOrEmpty(objEmailItem.Subject))
                    {
                        strOwnerName = objEmailItem.Subject;
                        strOwnerName = strOwnerName.Trim();
                        strOwnerName = strOwnerName.Replace("'", "''"); // for SQL Injection issue
                    }
                    strToAppend = strToAppend + "," + strOwnerName;
                }
                //if From not null
                if (MessageClass.From_Property)
                {
                    if (!string.IsNullOrEmpty(objEmailItem.SenderEmailAddress))
                    {
                        strSender = GetEmailIDsSorted(objEmailItem.SenderEmailAddress);
                        strSender = strSender.Replace("'", "''");
                    }
                    strToAppend = strToAppend + "," + strSender;
                }

                // The message ID goes through GetEmailIDsSorted, which changes it only if it
                // contains ';'.
                if (MessageClass.Message_ID)
                {
                    string messageId = string.Empty;
                    if (!string.IsNullOrEmpty(objEmailItem.InternetMessageID))
                    {
                        messageId = GetEmailIDsSorted(objEmailItem.InternetMessageID);
                        messageId = messageId.Replace("'", "''");
                    }
                    strToAppend = strToAppend + "," + messageId;
                }

                // Example: attachments "a.pdf" and "b.doc" add ",2,a.pdf-b.doc". TrimEnd removes
                // every trailing '-', so a name that ends in '-' loses it, and nothing is added
                // when all names are empty.
                if (MessageClass.Attachment)
                {
                    if (objEmailItem.Attachments != null)
                    {
                        foreach (Attachment objMAPIAttachment in objEmailItem.Attachments)
                        {
                            strAttachmentName = strAttachmentName + objMAPIAttachment.DisplayName + "-";
                        }
                        strAttachmentName = strAttachmentName.TrimEnd(new char[] {'-'});
                        if (!string.IsNullOrEmpty(strAttachmentName))
                            strToAppend = strToAppend + "," + objEmailItem.Attachments.Count + "," +
                                          strAttachmentName.Trim();
                    }

                }

                // When no field added anything, the key would be the folder path alone. An MD5 of
                // the message ID is appended instead; without a message ID, Islog is cleared so
                // this key is never stored.
                if (strToAppend == p_ObjRDOFolder.m_folderPath)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(objEmailItem.InternetMessageID))
                            strToAppend = strToAppend + "," +
                                          createMD5Hash(objEmailItem.InternetMessageID.Replace(" ", string.Empty));
                        else
                            Islog = false;
                    }
                    catch (Exception)
                    {
                    }
                }

                // strSender now holds the key before quote doubling and lowercasing; this is the
                // form stored in the new row.
                strSender = strToAppend;

                // A single quote inside a DataTable.Select string literal is written as two
                // quotes, which is what keeps the filter below well formed.
                strToAppend = strToAppend.Replace("'", "''"); // for SQL Injection issue
                strToAppend = strToAppend.ToLower();          // for case Insensitive check

                //Effective for PST merge mode: Feb 15
                DataRow[] dupcheck = m_DupItemsDataTable.Select("DuplicateStr= '" + strToAppend.ToString() + "'");

                // The filter names the DuplicateStr column; if that column is missing, Select
                // throws, the outer catch logs it, and false is returned. On no match, the key is
                // stored in the row's first column, but only when Islog is true and the key is
                // non-empty.
                if (dupcheck.Length < 1) // If no duplicate mail present
                {
                    if (!string.IsNullOrEmpty(strToAppend) && (strToAppend != p_ObjRDOFolder.m_folderPath))
                    {
                        DataRow dtRow = m_DupItemsDataTable.NewRow();
                        dtRow[0] = strSender;
                        if (Islog)
                            m_DupItemsDataTable.Rows.Add(dtRow);
                    }
                }
                else
                {
                    try
                    {
                        // flag is set before the CSV write, so a failure while writing still
                        // reports the mail as a duplicate.
                        flag = true;
                        // Commas become '_' so that the CSV line keeps exactly four fields: source
                        // path, folder, subject and sender. These replacements change
                        // m_objBatchOSTManager.m_SrcPath and the mail's own Subject and
                        // SenderEmailAddress, so later code sees the '_' versions.
                        if (m_objBatchOSTManager.m_SrcPath != null)
                        {
                            if (m_objBatchOSTManager.m_SrcPath.Contains(","))
                            {
                                m_objBatchOSTManager.m_SrcPath = m_objBatchOSTManager.m_SrcPath.Replace(',', '_');
                            }
                        }
                        if (strLogpath != null)
                        {
                            if (strLogpath.Contains(","))
                            {
                                strLogpath = strLogpath.Replace(',', '_');
                            }
                        }
                        if (objEmailItem.Subject != null)
                        {
                            if (objEmailItem.Subject.Contains(","))
                            {
                                objEmailItem.Subject = objEmailItem.Subject.Replace(',', '_');
                            }
                        }
                        if (objEmailItem.SenderEmailAddress != null)
                        {
                            if (objEmailItem.SenderEmailAddress.Contains(","))
                            {
                                objEmailItem.SenderEmailAddress = objEmailItem.SenderEmailAddress.Replace(',', '_');
                            }
                        }

                        MainForm.m_strmwrFile.WriteLine(m_objBatchOSTManager.m_SrcPath + "," + strLogpath + "," +
                                                        objEmailItem.Subject + "," +
                                                        objEmailItem.SenderEmailAddress);
                        // Flushing after each line puts the entry in the file at once rather than
                        // leaving it in the writer's buffer.
                        MainForm.m_strmwrFile.Flush();
                    }
                    catch (Exception ecx)
                    {
                        m_objLogFile.Error("CSV Entering" + ecx.Message);
                        m_objLogFile.Error(" RedemptionLibrary class -> mergeMailItems() : " + ecx.Message);
                        m_objLogFile.Error("StackTrace:" + ecx.StackTrace);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RedemptionLibrary class -> mergeMailItems() : " + ex.Message);
                m_objLogFile.Error("StackTrace:" + ex.StackTrace);
                //Check disk space, if no pst or ost size should be appended.
                if (ex.Message.Contains("STG_E_MEDIUMFULL") || ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK") )
                {
                    // Only error messages naming these storage codes ask the user. Answering No
                    // sets MessageClass.isDiskFull, Yes leaves it unchanged, and the method
                    // returns false either way.
                    if (SysUtil.ShowAlert(MessageClass.strAppName,
                                          "Please free up drive space and click YES to continue or NO to cancel.",
                                          Choice.YesNo, IconType.Warning) == DialogResult.No)
                    {
                        MessageClass.isDiskFull = true;
                    }
                }
            }
            // true only when a stored key matched this mail's key.
            return flag;
        }

        /// <summary>
        ///  This method computes the Hash String of the given Input String using MD5 Hashing
        ///     Algorithm
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string createMD5Hash(string input)
        {
            // Step 1: Create a new MD5 Crypto Service Provider object.
            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();

            // Step 2: Convert the input string to a byte[].
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(input.ToLower());

            // Step 3: Compute the Hash. The returned byte[] contains the hash.
            byte[] hash = md5Hasher.ComputeHash(buffer);

            // Step 4: Create a StringBuilder to hold the computed Hash string in the desired format
            System.Text.StringBuilder md5Value = new System.Text.StringBuilder();

            // Step 5: Loop through each byte of the hased data. Format each one as a hexadecimal string
            //      and append to StringBuilder object
            for (int i = 0; i < hash.Length; i++)
            {
                // "X2" writes each byte as two uppercase hex digits (10 becomes "0A"), so the
                // 16-byte MD5 gives 32 characters. The input was encoded as ASCII, which turns
                // each non-ASCII character into '?', so texts that differ only in such characters
                // hash alike.
                md5Value.Append(hash[i].ToString("X2"));
            }

            // Step 6: Return the hexadecimal string to its calling method
            return md5Value.ToString();
        }

        /// <summary>
        /// Function to apply the max size of .PST file from the configuration when the User has not set the Size.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckOutlookVersion()
        {
            try
            {
                // Runs only when the user has not set a maximum size. Convert.ToInt16 accepts
                // -32768 to 32767, and a missing setting gives 0; a non-numeric or larger value
                // throws, the error is swallowed, and nothing below runs, including adding the
                // DuplicateStr column.
                long UserValue = 0;

                string strMaxSizePst = System.Configuration.ConfigurationManager.AppSettings["MaxPstSize"];
                if (!MessageClass.SetMaxPSTFileSize)
                {
                    UserValue = Convert.ToInt16(strMaxSizePst);
                    MessageClass.Max_sizeSupportedByOutlook = UserValue;
                    // UserValue is a long, so the product is computed in 64 bits. Example: 45
                    // gives 48,318,382,080.
                    MessageClass.MaxPSTSize = UserValue*1024*1024*1024;

                    // Effective for PST merge mode: Feb 15
                    m_DupItemsDataTable.Columns.Add("DuplicateStr", typeof (string));
                    // Overrides the orignal value stored in the configuration file with the current max PST File Size
                    Configuration config =
                        System.Configuration.ConfigurationManager.OpenExeConfiguration(
                            System.Configuration.ConfigurationUserLevel.None);
                    // By this point the DuplicateStr column has been added. A second call fails at
                    // Columns.Add because of the duplicate column name, the error is swallowed,
                    // and the save is skipped. If the exe config lacks a MaxPstSize entry, the
                    // indexer yields null and the write throws into the same empty catch.
                    config.AppSettings.Settings["MaxPstSize"].Value = UserValue.ToString();
                    //Saves the configuration file
                    config.Save();
                }
            }
            catch (Exception)
            {
            }
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMaxPstSize()
        {
            // Maps the year value from GetOutlookVersion to a size: 2016 gives 45, 2019 gives 50,
            // and 1000 or any year not listed keeps the starting 500. The year is stored in
            // MessageClass.OutlookVersion, and the chosen size is logged at Error level. An
            // exception keeps 500 and leaves MessageClass.OutlookVersion unchanged.
            int OutlookVersion;
            // By default pass value of 500 GB. BEcause "Office 365", "Outlook 2016" or "Outlook 2019" Max support Size is 50 GB.
            int nSize = 500;                           
            try
            {
                OutlookVersion = GetOutlookVersion();

                switch (OutlookVersion)
                {
                    case 2000:
                        nSize = 2;
                        break;
                    case 2002:
                        nSize = 2;
                        break;
                    case 2003:
                        nSize = 19;
                        break;
                    case 2007:
                        nSize = 19;
                        break;
                    case 2010:
                        nSize = 45;
                        break;
                    case 2013:
                        nSize = 45;
                        break;
                    case 2016:
                        nSize = 45;
                        break;
                    case 2019:
                        nSize = 50;
                        break;
                    // 1000 is what GetOutlookVersion returns when it cannot map a version, and it
                    // gets the same value as the starting default.
                    case 1000:                        
                        nSize = 500;                           //i.e. default when the Outlook version is not known
                        break;
                }

                MessageClass.OutlookVersion = OutlookVersion;
                m_objLogFile.Error(" Model.WriterManager ->GetMaxPstSize=====Max Size = " + nSize);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RedemptionClass -GetMaxPstSize", ex);
            }
            finally
            {

            }
            return (nSize);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal int GetOutlookVersion()
        {
            // Reads the default value of HKEY_CLASSES_ROOT\Outlook.Application\CurVer and maps the
            // number after its last '.': 9 to 2000, 10 to 2002, 11 to 2003, 12 to 2007, 14 to
            // 2010, 15 to 2013, 16 to 2016 and 19 to 2019. Example: "Outlook.Application.16" gives
            // "16" and 2016. If the value is absent, GetValue falls back to
            // "Outlook.Application.9", which maps to 2000. A missing key, an unlisted number such
            // as "13", or an error gives 1000. Every log call here uses Error level.
            Microsoft.Win32.RegistryKey versionKey = null;

            try
            {
                versionKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer", false);

                if (versionKey != null)
                {
                    // The key is closed as soon as the value is read, before any parsing, so the
                    // catch closes it only when the failure happens before this point.
                    string exeNameVersion = versionKey.GetValue("", "Outlook.Application.9").ToString();
                    versionKey.Close();

                    //moved outside so that even if there's no version number i.e. when current version is entered
                    //proper default value should be entered
                    int extLoc = exeNameVersion.LastIndexOf(".");
                    // A value with no '.' gives -1 here, skips the mapping entirely, and ends with
                    // 1000.
                    if (extLoc >= 0)
                    {
                        //keeps only the version number after the last '.'
                        exeNameVersion = exeNameVersion.Remove(0, extLoc + 1);
                        //Available Values of exeNameVersion are 2000 is 9 OR 2002 is 10 or 2003 is 11 OR Other
                        //Case : 2000
                        if (exeNameVersion.Equals("9"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2000");
                            return 2000;
                        }
                            //Case : 2002
                        else if (exeNameVersion.Equals("10"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2002");
                            return 2002;
                        }
                            //Case : 2003
                        else if (exeNameVersion.Equals("11"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2003");
                            return 2003;
                        }
                        else if (exeNameVersion.Equals("12"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2007");

                            return 2007;
                        }
                        else if (exeNameVersion.Equals("14"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2010");

                            return 2010;
                        }
                        else if (exeNameVersion.Equals("15"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2013");

                            return 2013;
                        }
                        else if (exeNameVersion.Equals("16"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2016");


                            return 2016;
                        }
                        else if (exeNameVersion.Equals("19"))
                        {
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: " +
                                exeNameVersion);
                            m_objLogFile.Error(
                                " RedemptionClass -GetOutlookVersion===========Outlook Version => :: 2019");
                                return 2019;
                        }
                        else
                        {
                            //default case
                            m_objLogFile.Error(" RedemptionClass -GetOutlookVersion===========Outlook Version :: " +
                                               exeNameVersion);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (versionKey != null)
                    versionKey.Close();
                m_objLogFile.Error(" RedemptionClass -GetOutlookVersion", ex);

            }
            return (1000);
        }

        #endregion
    }

    #endregion
}
