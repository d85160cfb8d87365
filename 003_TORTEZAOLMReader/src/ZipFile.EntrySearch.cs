/*
 * Finds the entries of an .olm ZIP archive by scanning its raw bytes for ZIP local file header
 * signatures, then turns each entry into mails, attachments, calendars, tasks, contacts or notes.
 * Worker threads run ThreadProcSearchMails over byte ranges. Each thread turns every span between
 * two accepted headers into a ZipEntryOffset, enqueues it in m_objQueue and signals
 * m_objDqueueWaitEvent. A single consumer, DeQueueFileEntry, takes entries off the queue, reads
 * each local header and passes the entry to Read_FileEntry, which dispatches by entry name and
 * reports progress from entry end offsets. ReadMail parses message XML through GetXmlData, files
 * the mail under its folder in m_objFolderWiseList and raises m_evtMailFound. ReadMail2 later
 * rebuilds one stored mail with its embedded attachments. m_bStopProcess is checked throughout to
 * end work early.
 */
#region "NameSpaces";

using System;
	using System.Text;
	using System.IO;
	using System.Collections;
	using System.Xml;
	using System.Globalization;
	using System.Runtime.CompilerServices;

	using Logger;

	using MailBee;
	using MailBee.Mime;

	using TORTEZA.SysReader2Helper;
	using TORTEZA.MessagingHelper;
	using TORTEZA.MailExaminerCommon;
	using TORTEZA.SysMessagingItems;
	using TORTEZA.MemoryMappedFiles;
#endregion

namespace TORTEZA.OLMReader
{
	public partial class ZipFile
	{
        /// <summary>
        /// Scans the range from m_lStartChunk to m_lEndChunk in reads of 1 MiB each. A span runs
        /// from one accepted header to the next and is emitted by the thread whose range holds its
        /// starting header, even when the span ends past m_lEndChunk. The first accepted header in
        /// a range therefore only opens a span. The finally block runs on every exit, including
        /// when the file cannot be opened, so m_doneEvent is always set.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ThreadProcSearchMails(Object p_objThreadParams)
        {
            String CLASS_METHOD = "ThreadProcSearchMails";
            ThreadParams l_structThreadParams = (ThreadParams)p_objThreadParams;
            CFile l_objCFile = null;
            long l_lPosition = l_structThreadParams.m_lStartChunk;
            byte[] l_bytMailData = null;
            // 1024 * 1024 = 1,048,576 bytes per read.
            int i_buffer = 1024 * 1024;

            // isStartFound and startPos describe the open span. endPos stays -1 while a span is
            // open and is set only at the moment the span closes.
            bool isStartFound = false;
            bool isEndFound = false;

            long startPos = -1;
            long endPos = -1;

            string l_strAttachmentFileName = string.Empty;

            ZipEntryOffset l_objOffsetEntry = null;
            try
            {
                #region First Loop
                l_objCFile = new CFile(FileName);
                if (!l_objCFile.OpenFile())
                    return;
                // Stops when fewer than 6 bytes remain before m_lEndChunk, because a test needs
                // the four signature bytes plus two more. Also stops on a stop request or a failed
                // read.
                while ((l_lPosition + 6 <= l_structThreadParams.m_lEndChunk) && !m_bStopProcess)
                {
                    // Steps back 5 bytes so that bytes at the end of the previous read, which the
                    // inner loop did not test, are read again. Near the start of the file
                    // (position 5 or less) there is no step back.
                    if (l_lPosition - 5 > 0)
                        l_lPosition = l_lPosition - 5;
                    if (l_objCFile.ReadData(out l_bytMailData, (ulong)l_lPosition, (uint)i_buffer))
                    {
                        for (int i = 0; i < l_bytMailData.Length; i++, l_lPosition++)
                        {
                            bool isPKFound = false, Ispkvalid = false;
                            // Stops 6 bytes short of the buffer end because the test reads index i
                            // + 5. Adding 6 leaves l_lPosition just past the buffer: with L =
                            // 1,048,576 the break comes at i = L - 6, and the position ends at the
                            // read start plus L.
                            if ((i + 6 >= l_bytMailData.Length) || m_bStopProcess)
                            {
                                l_lPosition = l_lPosition + 6;
                                break;
                            }
                            // The return value says whether the header is accepted, and Ispkvalid
                            // says whether the four signature bytes matched. A span boundary needs
                            // both to be true.
                            isPKFound = IsPKMarkerFound(ref l_bytMailData, ref i, ref Ispkvalid, ref l_lPosition);

                            if ((isStartFound == true) && (isEndFound == false) && (isPKFound == true) && (Ispkvalid == true))
                            {
                                // Closing example: a span opened at 1000 and an accepted header at
                                // 5000 give endPos 4999 and ZipEntryOffset(1000, 5000). The end
                                // offset is the next header's own offset, so the span holds 4000
                                // bytes.
                                endPos = l_lPosition - 1;
                                // A header met again at the span's own start, as when the second
                                // loop rescans from startPos, gives endPos = startPos - 1. It is
                                // not enqueued, and the span simply restarts at the same offset.
                                if (startPos < endPos)
                                {
                                    l_objOffsetEntry = new ZipEntryOffset(startPos, l_lPosition);
                                    l_objOffsetEntry.isValidPK = isPKFound;
                                    // Producer threads share m_objQueue, so each enqueue is made
                                    // under its lock. Setting m_objDqueueWaitEvent wakes
                                    // DeQueueFileEntry if it is waiting for work.
                                    lock (m_objQueue)
                                    {
                                        m_objQueue.Enqueue(l_objOffsetEntry);
                                        l_objOffsetEntry = null;
                                        m_objDqueueWaitEvent.Set();
                                    }

                                }
                                isStartFound = true;
                                isEndFound = false;
                                startPos = l_lPosition;
                                endPos = -1;
                            }
                            else
                            {
                                isPKFound = IsPKMarkerFound(ref l_bytMailData, ref i, ref Ispkvalid, ref l_lPosition);
                                // Before any span is open, the first accepted header opens one.
                                // Bytes before it in this range belong to the span left open by
                                // the previous range.
                                if ((isStartFound == false) && (isPKFound == true) && (Ispkvalid == true))
                                {
                                    isStartFound = true;
                                    startPos = l_lPosition;
                                    isEndFound = false;
                                    endPos = -1;
                                }
                            }
                        }
                    }
                    else
                        break;
                }
                #endregion
                #region Second Loop
                // Reached whenever a span is still open at the end of the range. Because endPos is
                // reset to -1 after every enqueue, this holds whenever any header was accepted.
                // The rescan starts at that span's start and may run past m_lEndChunk up to
                // m_lTotalFileSize to find the header that closes it.
                if ((startPos >= 0) && (startPos < l_structThreadParams.m_lTotalFileSize) && (endPos == -1) && isStartFound)
               {
                    l_lPosition = startPos;
                    isEndFound = false;
                    bool isEnd = false;
                    // Runs until one span has been closed (isEnd), the file ends, a read fails or
                    // a stop is requested.
                    while ((l_lPosition + 6 <= l_structThreadParams.m_lTotalFileSize) && !m_bStopProcess && !isEnd)
                    {
                        if (l_lPosition - 5 > 0)
                            l_lPosition = l_lPosition - 5;
                        if (l_objCFile.ReadData(out l_bytMailData, (ulong)l_lPosition, (uint)i_buffer))
                        {
                            for (int i = 0; i < l_bytMailData.Length; i++, l_lPosition++)
                            {
                                bool isPKFound = false, ispkvalid = false;
                                if ((i + 6 >= l_bytMailData.Length) || m_bStopProcess)
                                {
                                    l_lPosition = l_lPosition + 6;
                                    break;
                                }

                                isPKFound = IsPKMarkerFound(ref l_bytMailData, ref i, ref ispkvalid, ref l_lPosition);
                                if ((isStartFound == true) && (isEndFound == false) && (isPKFound == true) && (ispkvalid == true))
                                {
                                    endPos = l_lPosition - 1;
                                    if (startPos < endPos)
                                    {
                                        l_objOffsetEntry = new ZipEntryOffset(startPos, l_lPosition);
                                        l_objOffsetEntry.isValidPK = isPKFound;
                                        lock (m_objQueue)
                                        {
                                            m_objQueue.Enqueue(l_objOffsetEntry);
                                            l_objOffsetEntry = null;
                                            m_objDqueueWaitEvent.Set();
                                        }
                                        // isEnd ends both loops, so the rescan emits exactly one
                                        // span.
                                        isEnd = true;
                                        break;

                                    }
                                    isStartFound = true;
                                    isEndFound = false;
                                    startPos = l_lPosition;
                                    endPos = -1;
                                }
                                else
                                {
                                    isPKFound = IsPKMarkerFound(ref l_bytMailData, ref i, ref ispkvalid, ref l_lPosition);
                                    if ((isStartFound == false) && (isPKFound == true)&&(ispkvalid==true))
                                    {
                                        isStartFound = true;
                                        startPos = l_lPosition;
                                        isEndFound = false;
                                        endPos = -1;
                                    }
                                }
                            }
                        }
                        else
                            break;
                    }
                    // With no closing header found, the span runs to the end of the file. This
                    // also happens after a stop or a failed read. Example: a last header at
                    // 9,990,000 in a 10,000,000-byte file gives ZipEntryOffset(9,990,000,
                    // 10,000,000).
                    if (startPos < l_structThreadParams.m_lTotalFileSize)
                    {
                        if (isEnd == false)
                        {
                            l_objOffsetEntry = new ZipEntryOffset(startPos, l_structThreadParams.m_lTotalFileSize);
                            l_objOffsetEntry.isValidPK = true;
                            lock (m_objQueue)
                            {
                                m_objQueue.Enqueue(l_objOffsetEntry);
                                l_objOffsetEntry = null;
                                m_objDqueueWaitEvent.Set();
                            }
                        }
                    }
                }
                #endregion
                return;
            }
            catch (Exception l_objEx)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, l_objEx);
                return;
            }
            finally
            {

                if (l_objCFile != null)
                    l_objCFile.Dispose();
                l_objCFile = null;
                l_bytMailData = null;
                l_objOffsetEntry = null;
                CLASS_METHOD = null;
                l_bytMailData = null;

                // Setting m_objDqueueWaitEvent as well wakes the consumer so that it checks the
                // queue and its loop flag again after this producer ends.
                l_structThreadParams.m_doneEvent.Set();
                m_objDqueueWaitEvent.Set();
            }
        }
        /// <summary>
        /// Runs the same test as the first branch of IsPKMarkerFound: the signature followed by the
        /// two bytes in m_BytArrExtractVer. It reads no entry name, and the caller must keep
        /// p_iIndex + 5 inside the buffer.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool IsPKMarkerFound_(ref byte[] p_bytMailData, ref int p_iIndex)
        {
            if ((p_bytMailData[p_iIndex] == 0x50) &&
                (p_bytMailData[p_iIndex + 1] == 0x4b) &&
                (p_bytMailData[p_iIndex + 2] == 0x03) &&
                (p_bytMailData[p_iIndex + 3] == 0x04)&&
                 (p_bytMailData[p_iIndex + 4] == m_BytArrExtractVer[0]) &&
                (p_bytMailData[p_iIndex + 5] == m_BytArrExtractVer[1]   ))
                 {
                     return true;
                 }
            else
                return false;
        }

        /// <summary>
        /// Has three outcomes. With no signature it returns false and isPkFound stays false. With
        /// the signature followed by the m_BytArrExtractVer bytes it returns true without reading
        /// the file. With the signature followed by other bytes, checkValidPK reads the entry name
        /// from disk. f_lOffset must be the file offset of p_bytMailData[p_iIndex]; callers keep
        /// l_lPosition in step with i for this. An index out of range is caught and logged, and the
        /// method returns false.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool IsPKMarkerFound(ref byte[] p_bytMailData, ref int p_iIndex, ref bool isPkFound, ref long f_lOffset)
        {
            isPkFound = false;
            try
            {
                if ((p_bytMailData[p_iIndex] == 0x50) &&
                    (p_bytMailData[p_iIndex + 1] == 0x4b) &&
                    (p_bytMailData[p_iIndex + 2] == 0x03) &&
                    (p_bytMailData[p_iIndex + 3] == 0x04))
                {
                    isPkFound = true;
                    if ((p_bytMailData[p_iIndex + 4] == m_BytArrExtractVer[0]) && (p_bytMailData[p_iIndex + 5] == m_BytArrExtractVer[1]))
                        return true;
                    else
                        return checkValidPK(ref p_bytMailData, ref p_iIndex, ref f_lOffset);
                }
               
            }
            catch (Exception objEx)
            {
                m_objLogFile.LogError(" ", "IsPKMarkerFound()", objEx.ToString());
            }
            return false;
        }
        /// <summary>
        /// Accepts a header when the entry name, after Path.GetFileName drops its directories,
        /// matches one of the name patterns below. A null or empty name, or a failed read, rejects
        /// the header. Each call opens the file again through init_ZipLocalHeader.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool checkValidPK(ref byte[] p_bytMailData, ref int p_iIndex, ref long f_lOffset)
        {
            string fileName = null;
            bool isValid = false;
            try
            {
                fileName = Path.GetFileName(init_ZipLocalHeader(f_lOffset));
                if (!string.IsNullOrEmpty(fileName))
                {
                    if ((fileName.StartsWith("__message_attachment__"))
                        || (fileName.StartsWith("message"))
                        || (fileName.StartsWith("message"))
                        || (fileName.Contains("com.microsoft.__Attachments") && !(fileName.EndsWith("/")))
                        ||
                        (fileName.Contains("Notes.xml") || fileName.Contains("Contacts.xml") || fileName.Contains("Calendar.xml") || fileName.Contains("Tasks.xml") || (fileName.StartsWith("com.microsoft.__Messages"))))
                    {
                        isValid = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " ---> checkValidPK ", Ex);
            }
            return isValid;
        }

        /// <summary>
        /// Reads the 30-byte fixed part of the ZIP local file header at startOffset. The name
        /// length is the 16-bit field at byte 26 (iHeaderLen - 4), and that many following bytes
        /// are decoded as UTF-8. Example: a length of 21 reads bytes startOffset + 30 through
        /// startOffset + 50. Any failure is logged and null is returned. This includes fewer than
        /// 30 bytes remaining, which makes BitConverter throw.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string init_ZipLocalHeader(long startOffset)
        {
            String CLASS_METHOD = "initZipLocalHeader";

            Byte[] bytHeader = null;
            
            int l_iFileNameLength = 0;
            Byte[] FileNameBuffer = null;

            FileStream l_objFileStream = null;
            BinaryReader oBinaryReader = null;
            string strLocalHeader = null;
            try
            {
                l_objFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                l_objFileStream.Position = startOffset;
                oBinaryReader = new BinaryReader(l_objFileStream);

                bytHeader = new Byte[30];
               
                bytHeader = oBinaryReader.ReadBytes(30);
                try
                {
                    try
                    {
                        int iHeaderLen = 30;
                        l_iFileNameLength = BitConverter.ToInt16(bytHeader, iHeaderLen - 4);
                        Int32 lBytLen = BitConverter.ToInt16(bytHeader, (iHeaderLen - 2));
                        try
                        {
                            FileNameBuffer = new Byte[l_iFileNameLength];
                            FileNameBuffer = oBinaryReader.ReadBytes(l_iFileNameLength);
                            strLocalHeader = Encoding.UTF8.GetString(FileNameBuffer);
                        }
                        catch (Exception Ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, Ex);
                        }
                        finally
                        {
                            FileNameBuffer = null;
                        }
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, Ex);
                    }
                }
                finally
                {
                    if(l_objFileStream !=null)
                        l_objFileStream.Close();
                    l_objFileStream = null;

                    oBinaryReader = null;

                    bytHeader = null;
                    CLASS_METHOD = null;
                    FileNameBuffer = null;
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, Ex);
            }
            return strLocalHeader;
        }
		
        /// <summary>
        /// The single consumer of m_objQueue, reusing one FileStream for every entry. It runs while
        /// m_breadQueue is true and waits on m_objDqueueWaitEvent whenever the queue is empty. Once
        /// the flag is cleared it drains what is left. It always sets m_objDqueueEvent on exit.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void DeQueueFileEntry()
        {
            string l_strMethod = "DeQueueFileEntry";
            FileStream l_objZipFileStream = null;
            ZipEntryOffset l_objOffsetEntry = null;

            try
            {
                l_objZipFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                while (m_breadQueue)
                {
                    try
                    {
                        if (m_bStopProcess)
                        {
                            break;
                        }
                        if ((m_objQueue != null) && (m_objQueue.Count > 0))
                        {
                            l_objOffsetEntry = null;
                                l_objOffsetEntry = (ZipEntryOffset)m_objQueue.Dequeue();
                            if (l_objOffsetEntry == null)
                            {
                                continue;
                            }
                            // Entries marked invalid are dropped without being read.
                            if (l_objOffsetEntry.isValidPK == false)
                                continue;
                            Read_FileEntry(l_objZipFileStream, l_objOffsetEntry);
                            // Progress is the entry's end offset as a share of the file length.
                            // Example: an entry ending at 52,428,800 in a 104,857,600-byte file
                            // gives 50. A value of 0 is not reported. Entries from different
                            // threads' ranges interleave, so reported values can go down as well
                            // as up.
                            Int32 percentval = (int)(((float)l_objOffsetEntry.EndOffset / (float)l_objZipFileStream.Length) * 100.0f);
                            if ((percentval > 0) && (percentval <= 100))
                                if (m_evtUpdatePercentage != null)
                                    m_evtUpdatePercentage(percentval);
                            l_objOffsetEntry = null;

                        }
                        else
                        {
                            // Blocks until a producer enqueues or finishes, then resets the event
                            // for the next wait.
                            m_objDqueueWaitEvent.WaitOne();
                            m_objDqueueWaitEvent.Reset();
                        }
                    }
                    catch (Exception Ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[1st while loop] :: ", Ex);
                        if (l_objOffsetEntry.FileName != null)
                        {
                            m_objLogFile.LogError(CLASS_NAME, l_strMethod, "File Name::" + l_objOffsetEntry.FileName);
                        }
                    }
                }

                // Entries still queued when m_breadQueue goes false are processed here, unless a
                // stop is requested.
                if ((m_objQueue != null) && (m_objQueue.Count > 0))
                {
                    int count = m_objQueue.Count;
                    while (m_objQueue.Count > 0)
                    {
                        try
                        {
                            if (m_bStopProcess)
                            {
                                break;
                            }
                            l_objOffsetEntry = null;
                                l_objOffsetEntry = (ZipEntryOffset)m_objQueue.Dequeue();
                            if (l_objOffsetEntry == null)
                            { continue; }

                            if (l_objOffsetEntry.isValidPK == false)
                                continue;
                            Read_FileEntry(l_objZipFileStream, l_objOffsetEntry);
                            Int32 percentval = (int)(((float)l_objOffsetEntry.EndOffset / (float)l_objZipFileStream.Length) * 100.0f);
                            if ((percentval > 0) && (percentval <= 100))
                                if (m_evtUpdatePercentage != null)
                                    m_evtUpdatePercentage(percentval);
                            l_objOffsetEntry = null;
                        }
                        catch (Exception Ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[2nd while loop]", Ex);
                            if (l_objOffsetEntry.FileName != null)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod, "File Name::" + l_objOffsetEntry.FileName);
                            }
                        }
                    }
                }
                m_objLogFile.LogInformation("-------------- Migration Stop Time ----------- ::" + System.DateTime.Now.ToString());

            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[Main Method]", Ex);
            }
            finally
            {
                // 100 is reported on every exit that is not a stop, including one caused by an
                // error.
                if ((m_evtUpdatePercentage != null)&&(!m_bStopProcess))
                {
                    m_evtUpdatePercentage(100);
                }
                if (l_objZipFileStream != null)
                    l_objZipFileStream.Close();
                l_objZipFileStream = null;
                l_objOffsetEntry = null;
                l_strMethod = null;

                // Signals that consumption has ended, on every path.
                m_objDqueueEvent.Set();
                m_objDqueueWaitEvent.Reset();
            }
        }

		/// <summary>
		/// Runs the two-argument init_ZipLocalHeader overload on the entry. Read_FileEntry reads
		/// p_objOffsetEntry.FileName right after this call, so this call must come first. Errors
		/// are logged and swallowed.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void SetLocalHeader(ref ZipEntryOffset p_objOffsetEntry)
		{
			String l_strMethod = "SetLocalHeader";
			ZipLocalHeader l_ObjLocalHeader = null;
			try
			{
				l_ObjLocalHeader = new ZipLocalHeader();
				init_ZipLocalHeader(ref p_objOffsetEntry, ref l_ObjLocalHeader);
			}
			catch (Exception l_objEx)
			{
				m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ SetLocalHeader]", l_objEx);
			}
			finally
			{
				l_ObjLocalHeader = null;
			}
			return;
		}

        /// <summary>
        /// Dispatches one entry by name, and the first matching branch wins. The order is: message
        /// names, then attachment entries, then names containing Calendar.xml, Tasks.xml,
        /// Contacts.xml and Notes.xml. Each branch runs only if its m_objScanObject flag is set and
        /// logs its own errors, so one bad entry does not stop the queue.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void Read_FileEntry(FileStream p_objZipFileStream, ZipEntryOffset p_objOffsetEntry)
        {
            String l_strMethod = "Read_FileEntry";
            String l_strFileName = null;
            try
            {
                if (m_bStopProcess)
                {
                    return;
                }
                if (p_objOffsetEntry != null)
                {
                    try
                    {
                        SetLocalHeader(ref p_objOffsetEntry);

                        l_strFileName = ReplaceSpecialChar(p_objOffsetEntry.FileName);
                        #region If __message_attachment__
                        // The message test uses the name after ReplaceSpecialChar with directories
                        // dropped. The later tests use the raw FileName.
                        if (Path.GetFileName(l_strFileName).StartsWith("__message_attachment__")
                            || Path.GetFileName(l_strFileName).StartsWith("message")
                            || Path.GetFileName(l_strFileName).StartsWith("message")
                        )
                        {
                            try
                            {
                                if (m_objScanObject.m_bMail)
                                {
                                    ReadMail(p_objZipFileStream, p_objOffsetEntry);
                                }
                            }
                            catch (Exception l_objEx)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ In __message_attachment__]", l_objEx);
                            }
                        }
                        #endregion

                        else if ((p_objOffsetEntry.FileName.Contains("com.microsoft.__Attachments")) && (!p_objOffsetEntry.FileName.EndsWith("/")))
                        {
                            try
                            {
                                if (m_objScanObject.m_bMail)
                                {
                                    // Attachment bodies are not read here. The entry is kept in
                                    // m_objAttachmentEntries for lookup when mails are built.
                                    // Directory entries, whose names end in "/", are skipped.
                                    m_objAttachmentEntries.Add(p_objOffsetEntry, p_objOffsetEntry.FileName);
                                }
                            }
                            catch (Exception l_objEx)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ In com.microsoft.__Attachments]", l_objEx);
                            }
                        }

                        #region If Calendar.xml
                        else if (p_objOffsetEntry.FileName.Contains("Calendar.xml"))
                        {
                            try
                            {
                                if (m_objScanObject.m_bCalendar)
                                {
                                    // The entry is handed to CreateCalendars through
                                    // m_objCalendarXML, which is set only for this call and
                                    // cleared afterwards. Tasks and contacts follow the same
                                    // pattern.
                                    m_objCalendarXML = p_objOffsetEntry;
                                    CreateCalendars(p_objZipFileStream);
                                    m_objCalendarXML = null;
                                }
                            }
                            catch (Exception l_objEx)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ In Calendar.xml]", l_objEx);
                            }
                        }
                        #endregion

                        #region If Tasks.xml
                        else if (p_objOffsetEntry.FileName.Contains("Tasks.xml"))
                        {
                            try
                            {
                                if (m_objScanObject.m_bTask)
                                {
                                    m_objTaskXML = p_objOffsetEntry;
                                    CreateTasks(p_objZipFileStream);
                                    m_objTaskXML = null;
                                }
                            }
                            catch (Exception l_objEx)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ In Tasks.xml]", l_objEx);
                            }
                        }
                        #endregion
                        
                        #region if Contacts.xml
                        else if (p_objOffsetEntry.FileName.Contains("Contacts.xml"))
                        {
                            try
                            {
                                if (m_objScanObject.m_bContact)
                                {
                                    m_objContactXML = p_objOffsetEntry;
                                    CreateContacts(p_objZipFileStream);
                                    m_objContactXML = null;
                                }
                            }
                            catch (Exception l_objEx)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ In Contacts.xml]", l_objEx);
                            }
                        }
                        #endregion

                        #region if Notes.xml
                        else if (p_objOffsetEntry.FileName.Contains("Notes.xml"))
                        {
                            try
                            {
                                if (m_objScanObject.m_bNote)
                                {
                                    // Notes receive the entry as an argument instead of through a
                                    // field.
                                    createNote(p_objZipFileStream, p_objOffsetEntry);
                                }
                            }
                            catch (Exception l_objEx)
                            {
                                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[ In Notes.xml]", l_objEx);
                            }
                        }
                        #endregion
                    }
                    catch (Exception Ex)
                    {
                        // Errors on attachment entries are not logged here.
                        if (!p_objOffsetEntry.FileName.Contains("com.microsoft.__Attachments"))
                            m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[Searching for object type]", Ex.ToString() + p_objOffsetEntry.FileName);
                    }
                }

                p_objZipFileStream = null;
                p_objOffsetEntry = null;
                l_strFileName = null;
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, l_strMethod + "[Main Method]", Ex);
            }
            l_strMethod = null;
            l_strFileName = null;
        }

		#region XMLSpecific (attachment,.Message.xml)

		/// <summary>
		/// Reads the entry span from StartOffset to EndOffset into memory and decodes it as UTF-8.
		/// The bytes go through uncompress first only when int_compressed is above zero and below
		/// int_uncompressed. The text is then loaded into p_oXmlDoc and the folder path is derived
		/// from the entry name. Returns false on a stop request or XML that cannot be parsed.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private bool GetXmlData(FileStream p_objZipFileStream, ZipEntryOffset p_oOffsetEntry, ref XmlDocument p_oXmlDoc, ref string p_sFolderPath)
		{
			String CLASS_METHOD = "GetXmlData";

			string text = string.Empty;
			Byte[] bufferXML = null;
			bool l_bReturn = false;
			try
			{
				if (m_bStopProcess)
				{
					return false;
				}
				p_objZipFileStream.Seek(p_oOffsetEntry.StartOffset, SeekOrigin.Begin);
				BinaryReader br = new BinaryReader(p_objZipFileStream);
				// The whole span is held in one array, so its length must fit in an int.
				bufferXML = new Byte[(p_oOffsetEntry.EndOffset - p_oOffsetEntry.StartOffset)];
				bufferXML = br.ReadBytes((int)(p_oOffsetEntry.EndOffset - p_oOffsetEntry.StartOffset));
				if (p_oOffsetEntry.int_compressed > 0)
                {
                    byte[] dest = new byte[p_oOffsetEntry.int_uncompressed];
                    int destLen = dest.Length;

                    // When the compressed size is not below the uncompressed size, the bytes are
                    // decoded as they are.
                    if (p_oOffsetEntry.int_compressed < p_oOffsetEntry.int_uncompressed)
                    {
                        int returnValue = uncompress(dest, ref destLen, bufferXML, bufferXML.Length);
                        text = System.Text.Encoding.UTF8.GetString(dest);
                        bufferXML = null;
                        dest = null;
                    }
                    else
                    {
                        text = System.Text.Encoding.UTF8.GetString(bufferXML);
                    }
                }
                else 
				{
					text = System.Text.Encoding.UTF8.GetString(bufferXML);
                }

                text = text.Replace("]>", "]/>");
                try
                {
                    #region 14-10-2015

                    p_oXmlDoc.LoadXml(text);
                    
                    #endregion
                }
                catch (Exception)
                {
                    try
                    {
                        p_oXmlDoc.LoadXml(text);
                    }
                    catch(Exception Ex)
                    {
                        #region 14-10-2015

                        try
                        {
                            text = text.Replace("PK\u0001\u0002-", "");
                            p_oXmlDoc.LoadXml(text);
                        }
                        catch (Exception Lex)
                        {
                            m_intErrorCount++;
                            m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Load XML]", Ex);
                            l_bReturn = false;
                            return l_bReturn;
                        }
                        #endregion
                    }
                }
                // The result is true before the path is derived. A name without
                // com.microsoft.__Messages makes IndexOf return -1 and Substring throw; the catch
                // logs it, and true is returned with p_sFolderPath as passed in.
                l_bReturn = true;
				string l_strTemp;
				// "com.microsoft.__Messages" is 24 characters, so + 25 also skips the separator
				// after it. Example: "Local/com.microsoft.__Messages/Inbox/message_00001.xml"
				// gives the prefix "Local/" and the remainder "Inbox/message_00001.xml".
				// GetDirectoryName of the remainder gives "Inbox", so the result is "Local/Inbox".
				l_strTemp = p_oOffsetEntry.FileName.Substring(0, (p_oOffsetEntry.FileName.IndexOf("com.microsoft.__Messages")));
				// folderPath here is the class field, because this method has no local of that
				// name. ReadMail and ReadMail2 read it after this call.
				folderPath = Path.GetDirectoryName(ReplaceSpecialChar(p_oOffsetEntry.FileName).Substring(p_oOffsetEntry.FileName.IndexOf("com.microsoft.__Messages") + 25, p_oOffsetEntry.FileName.Length - (p_oOffsetEntry.FileName.IndexOf("com.microsoft.__Messages") + 25)));
				folderPath = (l_strTemp + folderPath);

				p_sFolderPath = folderPath;
				l_bReturn = true;
			}
			catch (Exception l_objEx)
			{
				m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Load XML]", l_objEx);
			}
			finally
			{
				text = null;
				bufferXML = null;
			}
			return l_bReturn;
		}

		/// <summary>
		/// Handles one message entry during a scan. The steps run in order: parse with GetXmlData,
		/// normalise and map the folder path, find the folder, give the mail a new MailID, build it
		/// with createMailItem, apply the email filter, and compute the MD5. It then writes the
		/// .eml, records the entry under its folder and raises m_evtMailFound. The mail part of the
		/// ID is a new GUID each time, so scanning the same entry twice gives two IDs.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void ReadMail(FileStream p_objZipFileStream, ZipEntryOffset p_oOffsetEntry)
		{
			String CLASS_METHOD = "ReadMail";

			XmlDocument l_objMailXml = new XmlDocument();
			MailID l_objMailID = null;
			ZipFileObjectEntry l_objZipFileObjectEntry = null;
			Mail l_objMail = new Mail();
			ObjectList l_objOList = null;
			string folderPath = null;
			FolderID l_objFolderId = null, l_objstoreFolderId = null;
            String l_objUniqueID = null;
			ArrayList embeddedEmails = null;
            MailBee.Mime.MailMessage l_objMailMessage = null;
            MailManipulator l_objMM = null;
			try
			{
				if (m_bStopProcess)
				{
					return;
				}
				bool isValidXML = GetXmlData(p_objZipFileStream, p_oOffsetEntry, ref l_objMailXml, ref folderPath);
				if (isValidXML == false)
				{
					return;
				}
				l_objMail.m_objIPMClassType = IPMClassType.EMAIL;
                l_objMailMessage = new MailBee.Mime.MailMessage();
				embeddedEmails = new ArrayList();

				// GetDirectoryName on Windows returns backslashes for nested folders. Example:
				// "Local/Inbox\Sub" becomes "Local/Inbox/Sub".
				if (folderPath.Contains(@"\"))
				{
					folderPath = folderPath.Replace(@"\", @"/");
				}
                //Folder Filter
                if (m_objScanParams.m_objGetParams != null && m_objScanParams.m_objGetParams.ObjectFilter != null)
                {
                    if (m_objScanParams.m_objGetParams.ObjectFilter.bIsFolderMapping)
                    {
                        // Every key found anywhere in the path is replaced by its mapped value, in
                        // dictionary order, so one replacement can create or remove a match for a
                        // later key. Example: with {"Inbox": "Received"}, "Local/Inbox" becomes
                        // "Local/Received". this.folderPath changes only when some key matched.
                        foreach (var skey in m_objScanParams.m_objGetParams.ObjectFilter.objMapFoldDictionary.Keys)
                        {
                            if (folderPath.Contains(skey))
                            {
                                string _strVal = null;
                                m_objScanParams.m_objGetParams.ObjectFilter.objMapFoldDictionary.TryGetValue(skey, out _strVal);
                                folderPath = folderPath.Replace(skey, _strVal);
                                this.folderPath = folderPath;
                            }
                        }
                    }
                    
                }
                #region Folder Extraction
                l_objFolderId = FindFolder(folderPath, ref l_objstoreFolderId,FolderType.MESSAGE);
                //Get Unique ID For Mails
                l_objUniqueID = System.Guid.NewGuid().ToString();
                l_objMailID = new MailID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, l_objFolderId.m_strFolderID, l_objUniqueID);
                l_objUniqueID = null;
                l_objMail.m_objMailID = l_objMailID;
                // Example: mailbox "Archive" and path "Local/Inbox" give "\\Archive\Local/Inbox\".
                l_objMail.m_strFolderPath = @"\\" + m_objMailbox.m_strMailboxName + @"\" + this.folderPath + @"\";
                #endregion
                
                 l_objMailMessage = createMailItem(l_objMailXml, this.folderPath, p_objZipFileStream, ref l_objMail,ref embeddedEmails, l_objMailID, m_objScanParams.m_objMode);
				
				if (m_objScanParams.m_objGetParams != null  && m_objScanParams.m_objGetParams.ObjectFilter != null)
                {
                    if (m_objScanParams.m_objGetParams.ObjectFilter.bIsEmailFilter)
                    {
                        // applyFilter clears isValidXML to reject a mail. A rejected mail is
                        // neither recorded nor raised.
                        new SysReader2CommanMethods().applyFilter(ref isValidXML, m_objScanParams.m_objGetParams, l_objMail, MailItemType.EMAIL);
                        if (!isValidXML)
                        {
                            l_objMail = null;
                            return;
                        }
                    }
                }
                if (l_objMail != null)
                {
                    l_objMM = new MailManipulator();
                    if (l_objMail != null)
                    {
                        l_objMail.MD5 = l_objMM.GetMD5Value(l_objMail);
                    }
                    #region 16-02-2016
                    embeddedEmails = null;

                   // Each .eml gets a new GUID name directly under m_sPathToSave.
                   string  l_sfilePath = m_sPathToSave + @"\" + System.Guid.NewGuid().ToString() + ".eml";
                    l_objMail.Size = l_objMailMessage.Size;
                    l_objMail.TransportMessageHeader = l_objMailMessage.RawHeader;
                    m_objScanParams.m_objMode = Mode.CONVERSION;
                    if(m_objScanParams.m_objMode.Equals(Mode.CONVERSION))
                    {
                        l_objMM.convertEmailItemToEml(ref l_objMail, l_sfilePath, m_sPathToSave);
                        
                        l_objMail.m_strEMLFilePath = l_sfilePath;
                    }
                    // The stored offset entry lets ReadMail2 re-read this mail later. One
                    // ObjectList is created per folder ID, on that folder's first mail, and mails
                    // are keyed by their GUID-based mail ID.
                    l_objZipFileObjectEntry = new ZipFileObjectEntry(p_oOffsetEntry, l_objMail.m_objMailID, l_objFolderId, null);
                    if (m_objFolderWiseList.ContainsKey(l_objFolderId.m_strFolderID))
                    {
                        m_objFolderWiseList[l_objFolderId.m_strFolderID].m_objMailList.Add(l_objMailID.m_strMailID, l_objZipFileObjectEntry);
                    }
                    else
                    {
                        l_objOList = new ObjectList();
                        l_objOList.folderType = FolderType.MESSAGE;
                        l_objOList.m_objMailList.Add(l_objMailID.m_strMailID, l_objZipFileObjectEntry);
                        m_objFolderWiseList.Add(l_objFolderId.m_strFolderID, l_objOList);
                        l_objOList = null;
                    }
                   
                    // Raised only after the mail is recorded, so a handler can already find it in
                    // m_objFolderWiseList.
                    if (m_evtMailFound != null)
                    {
                        m_evtMailFound(l_objMail);
                    }
                }
                #endregion
				return;
			}
			catch (Exception l_objEx)
			{
				m_intErrorCount++;
				m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Main method]", l_objEx);
			}
			finally
			{
                if (l_objMailMessage != null)
                    l_objMailMessage.Dispose();
                l_objMailXml = null;
				l_objMailID = null;
				l_objZipFileObjectEntry = null;
				p_objZipFileStream = null;
				l_objstoreFolderId = null;
				CLASS_METHOD = null;
				folderPath = null;
				// After the event, HTMLBody and Attachments are cleared on the same Mail object
				// the handlers received. A handler that keeps the object must copy these during
				// the event.
				if (l_objMail != null)
				{
					l_objMail.HTMLBody = null;
					l_objMail.Attachments = null;
				}
				l_objMail = null;
				// Cleared so the next entry does not pick up this mail's path.
				this.folderPath = null;
                l_objMailMessage = null;
                l_objFolderId = null;
                l_objMM = null;
            }
        }
        /// <summary>
        /// Rebuilds one recorded mail from its stored offset entry, using its own FileStream that
        /// is closed on exit. The mode comes from GetParams and defaults to CONVERSION. Returns
        /// null on a stop request, unparsable XML or filter rejection. After an exception it logs
        /// the error and returns the mail as built so far.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private Mail ReadMail2(ZipFileObjectEntry p_objZipFileObject, GetParams p_oGetParams)
        {
            String CLASS_METHOD = "ReadMail2";
            string folderPath = string.Empty;

            XmlDocument l_objMailXml = new XmlDocument();
            FileStream l_objZipFileStream = null;
            ArrayList embeddedEmails = null;
            AttachmentEntry l_objScrAttachment = null;
            TORTEZA.SysMessagingItems.Attachment l_objAttachment = null;
            Mail l_objMail = new Mail();
            MailBee.Mime.MailMessage l_objMailMessage = null;
            try
            {
                if (m_bStopProcess)
                {
                    return null;
                }
                l_objZipFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);

                string l_strFolderPath = null;
                bool isValidXML = GetXmlData(l_objZipFileStream, p_objZipFileObject.m_objZipOffsetEntry, ref l_objMailXml, ref l_strFolderPath);
                if (isValidXML == false)
                {
                    return null;
                }
                l_objMail.m_objIPMClassType = IPMClassType.EMAIL;

                l_objMail.Attachments = new ArrayList();
                l_objMailMessage = new MailBee.Mime.MailMessage();
                embeddedEmails = new ArrayList();

                Mode l_eMode = Mode.CONVERSION;
                if (p_oGetParams != null)
                    l_eMode = p_oGetParams.EnumMode;
                l_objMail.m_strFolderPath = @"\\" + m_objMailbox.m_strMailboxName + @"\" + l_strFolderPath + @"\";

                l_objMailMessage = createMailItem(l_objMailXml, this.folderPath, l_objZipFileStream, ref l_objMail, ref embeddedEmails, (MailID)p_objZipFileObject.m_objId, l_eMode);

                //Filter for Email ITEM
                if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                {
                    // _bapply starts false, so the mail is kept only when applyFilter sets it to
                    // true.
                    bool _bapply = false;
                    new SysReader2CommanMethods().applyFilter(ref _bapply, p_oGetParams, l_objMail, MailItemType.EMAIL);
                    if (!_bapply)
                    {
                        l_objMail = null;
                        return null;
                    }
                }
                if (m_bStopProcess)
                {
                    return null;
                }
                // createMailItem fills embeddedEmails with entry names. Each name is matched
                // against m_objAttachmentsList by a linear scan on the entry FileName, and only
                // the first match is used. A name with no match adds nothing to the mail.
                foreach (string l_strTempValue in embeddedEmails)
                {
                    try
                    {
                        PrinoVexDictEnum<string, AttachmentEntry> attchEnum = m_objAttachmentsList.GetEnumerator();
                        attchEnum.Reset();
                        while (attchEnum.MoveNext())
                        {
                            l_objScrAttachment = attchEnum.Current.Value;

                            if (l_objScrAttachment.m_objOffsetEntry.FileName.Equals(l_strTempValue))
                            {
                                l_objAttachment = new TORTEZA.SysMessagingItems.Attachment();
                                ReadAttachment(l_objScrAttachment, ref l_objAttachment, p_oGetParams);
                                try
                                {

                                    // The extension is compared in lower case, so ".EML" and
                                    // ".MSG" also count. Errors in embedded processing are
                                    // ignored, and the attachment is still added.
                                    if ((l_objAttachment.Extension.ToLower().Equals(".eml")) || (l_objAttachment.Extension.ToLower().Equals(".msg")))
                                    {
                                        processEmbeddedAttachment(ref l_objAttachment, l_objMail.m_strFolderPath);
                                    }
                                }
                                catch (Exception)
                                { }
                                l_objAttachment.Attachment_ID = l_objScrAttachment.m_objId;
                                l_objMail.Attachments.Add(l_objAttachment);

                                String zippedFolderName = null;
                                try
                                {
                                    if (l_eMode.Equals(Mode.CONVERSION))
                                    {
                                        if (l_objAttachment.AsArray != null)
                                        {
                                            // Invalid file name characters become '_', so
                                            // "a:b.pdf" is written as "a_b.pdf" under
                                            // m_sPathToSave. The file is attached to
                                            // l_objMailMessage from that path and then deleted.
                                            zippedFolderName = m_sPathToSave;
                                            string l_strName = l_objScrAttachment.m_strFileName;
                                            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                                            {
                                                l_strName = l_strName.Replace(c, '_');
                                            }
                                            zippedFolderName = m_sPathToSave + @"\" + l_strName;

                                            System.IO.FileStream _FileStream = new System.IO.FileStream(zippedFolderName,System.IO.FileMode.Create);


                                            _FileStream.Write(l_objAttachment.AsArray, 0, l_objAttachment.AsArray.Length);
                                            _FileStream.Close();
                                            l_objMailMessage.Attachments.Add(zippedFolderName);
                                            try
                                            {
                                                System.IO.File.Delete(zippedFolderName);
                                            }
                                            catch (Exception)
                                            {
                                                System.IO.File.Delete(zippedFolderName);
                                            }
                                            l_strName = null;
                                        }
                                    }
                                }
                                catch (Exception l_objEx)
                                {
                                    m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Adding attachment ]" + zippedFolderName, l_objEx);
                                }
                                zippedFolderName = null;

                                break;
                            }
                        }
                    }
                    catch (Exception l_objEx)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[For Loop]", l_objEx);
                    }
                    finally
                    {
                        l_objScrAttachment = null;
                        embeddedEmails = null;
                    }
                }
                MailManipulator l_objMM = new MailManipulator();
                // Only in CONVERSION mode are the .eml written and Size and TransportMessageHeader
                // taken from l_objMailMessage.
                if (l_eMode.Equals(Mode.CONVERSION))
                {
                    string _strFile = null;
                    _strFile = m_sPathToSave + @"\" + System.Guid.NewGuid().ToString() + ".eml";
                    l_objMail.m_strEMLFilePath = _strFile;
                    l_objMM.convertEmailItemToEml(ref l_objMail, _strFile, m_sPathToSave);
                    l_objMail.Size = l_objMailMessage.Size;
                    l_objMail.TransportMessageHeader = l_objMailMessage.RawHeader;
                        _strFile = null;
                }
                this.folderPath = null;
                if (l_objMail != null)
                {
                    // Here the MD5 is computed after the .eml conversion, from the finished mail.
                    l_objMail.MD5 = l_objMM.GetMD5Value(l_objMail);
                }
                l_objMM = null;
            }
            catch (Exception l_objEx)
            {
                m_intErrorCount++;
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, l_objEx);
            }
            finally
            {
                if (l_objZipFileStream != null)
                {
                    l_objZipFileStream.Close();
                }

                if (l_objMailMessage != null)
                    l_objMailMessage.Dispose();
               
                l_objMailMessage = null;
                l_objZipFileStream = null;
                l_objMailXml = null;
                embeddedEmails = null;
                l_objScrAttachment = null;
                l_objAttachment = null;
                CLASS_METHOD = null;
            }
            return l_objMail;
        }
#endregion

    }
}
