/*
 * Converts big-endian 16-, 32- and 64-bit values to host order by swapping bytes. It also lists
 * the sub-folders, or the matching files, of a single folder, logging any error and returning null
 * in its place. The remaining public methods are placeholders that each throw
 * NotImplementedException when called.
 */
using System;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace OLKFileReader
{
    /// <summary>
    /// Base of both OLK readers: the byte-order and directory helpers they share, and the
    /// IReader/IReader2 members neither reader supports.
    /// </summary>
    public class OlkHelper
    {
        /// <summary>
        /// Swaps a big-endian value read by BinaryReader (little-endian) into its real value.
        /// </summary>
        internal ushort ReverseBytes(ushort p_value)
        {
            // Swaps the two bytes: 0x1234 becomes 0x3412.
            return (ushort)((p_value & 0xFF) << 8 | (p_value & 0xFF00) >> 8);
        }

        internal uint ReverseBytes(uint p_value)
        {
            // Moves each of the four bytes to its mirror position: 0x11223344 becomes 0x44332211.
            return (p_value & 0x000000FFU) << 24 | (p_value & 0x0000FF00U) << 8 |
                   (p_value & 0x00FF0000U) >> 8 | (p_value & 0xFF000000U) >> 24;
        }

        internal ulong ReverseBytes(ulong p_value)
        {
            // Swaps each 32-bit half and exchanges the halves. For 0x0102030405060708 the low half
            // 0x05060708 becomes 0x08070605 in the high half, and the high half 0x01020304 becomes
            // 0x04030201 in the low half, giving 0x0807060504030201.
            return (ulong)ReverseBytes((uint)p_value) << 32 | ReverseBytes((uint)(p_value >> 32));
        }

        /// <summary>
        /// Sub-folders of a folder; null when the folder cannot be read.
        /// </summary>
        internal DirectoryInfo[] getDirectoryInfo(string p_strPath)
        {
            // Stays null if the listing throws. Callers must therefore tell null (folder missing
            // or unreadable) apart from an empty array (folder with no sub-folders).
            DirectoryInfo[] l_dir = null;
            try
            {
                // GetDirectories lists only the direct children, not the whole tree.
                l_dir = new DirectoryInfo(p_strPath).GetDirectories();
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger("OLK Reader").Error(ex.Message);
            }
            return l_dir;
        }

        /// <summary>
        /// Returns the files directly inside the folder that match the wildcard pattern, for
        /// example "*.olk14Message"; sub-folders are not searched. The result is null when the
        /// folder cannot be read, but an empty array when nothing matches.
        /// </summary>
        internal FileInfo[] getAllFiles(string p_strPath, string p_strSearchPattern)
        {
            FileInfo[] l_finfo = null;
            try
            {
                l_finfo = new DirectoryInfo(p_strPath).GetFiles(p_strSearchPattern);
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger("OLK Reader").Error(ex.Message);
            }
            return l_finfo;
        }

        /// <summary>
        /// Any call to this method or to any method after it in the class fails at once with
        /// NotImplementedException, with no other effect.
        /// </summary>
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotImplementedException();
        }

        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotImplementedException();
        }

        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotImplementedException();
        }

        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotImplementedException();
        }

        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotImplementedException();
        }

        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotImplementedException();
        }

        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotImplementedException();
        }

        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            throw new NotImplementedException();
        }

        public bool Serialize(string p_strSerialiseFilePath)
        {
            throw new NotImplementedException();
        }

        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            throw new NotImplementedException();
        }

        public uint GetAllMailBoxes()
        {
            throw new NotImplementedException();
        }

        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Overload without GetParams; it throws as well.
        /// </summary>
        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }
    }
}
