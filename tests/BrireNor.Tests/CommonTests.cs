/*
 * Tests the shared mail helpers: the item-kind and attachment filter, scan-kind selection, writing
 * a Mail to .eml and reading it back, recurrence text, CSV reports and bounded file reads. xUnit
 * builds a new instance for each test. Each instance gets its own temporary folder, and Dispose
 * removes that folder with everything inside it. Every test creates its items in memory, calls the
 * helper and then checks only the values the helper leaves behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MemoryMappedFiles;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using TORTEZA.Writer.ReportGenerate;
using Xunit;

namespace BrireNor.Tests
{
    /// <summary>
    /// The maker's shared libraries (000): item filter, .eml writing and reading, CSV reports.
    /// </summary>
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// The random suffix keeps test instances running side by side from sharing or deleting
        /// each other's files.
        /// </summary>
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N"));

        public CommonTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            // The recursive delete also removes the subfolders that the report test creates.
            Directory.Delete(m_strDir, true);
        }

        /// <summary>
        /// Stores the text as UTF-8 bytes, so the tests can later decode attachment content with
        /// the same encoding.
        /// </summary>
        private static Attachment NewAttachment(string p_strName, string p_strText)
        {
            return new Attachment { FileName = p_strName, AsArray = Encoding.UTF8.GetBytes(p_strText) };
        }

        [Fact]
        public void ApplyFilterPassesOnlyTheCheckedItemKinds()
        {
            GetParams objParams = new GetParams();
            // Only mail and task are checked, so calendar and contact must be rejected.
            objParams.ObjectFilter.ObjChkItemType = new CheckItemType { bCkhMail = true, bCkhTask = true };
            SysReader2CommanMethods objHelper = new SysReader2CommanMethods();
            // Calendar and contact start true and must end false, so applyFilter has to overwrite
            // the flag rather than only ever set it.
            bool blMail = false, blCalendar = true, blTask = false, blContact = true, blNote = false;

            objHelper.applyFilter(ref blMail, objParams, new Mail(), MailItemType.MAIL_ITEM_TYPE_EMAIL);
            objHelper.applyFilter(ref blCalendar, objParams, new AppointmentItem(), MailItemType.APPOINTMENT_ITEM);
            objHelper.applyFilter(ref blTask, objParams, new TaskItem(), MailItemType.olTask);
            objHelper.applyFilter(ref blContact, objParams, new ContactItem(), MailItemType.ContactItem);
            objHelper.applyFilter(ref blNote, objParams, new NoteItem(), MailItemType.NotesItem);

            Assert.True(blMail);
            Assert.False(blCalendar);
            Assert.True(blTask);
            Assert.False(blContact);
            // A note passes even though no note check exists in CheckItemType.
            Assert.True(blNote);
        }

        [Fact]
        public void ApplyFilterDropsTheExcludedAttachments()
        {
            GetParams objParams = new GetParams();
            objParams.AttachFilter.ExcludeSpecific = true;
            // The list mixes a bare name, a leading dot, upper case and a space after the
            // semicolon, and all of these must still match.
            objParams.AttachFilter.ExtToExclude = "exe; .BAT";
            // "c.exel" must survive, so an entry excludes only an exact extension and never a
            // prefix of a longer one.
            Mail objMail = new Mail { Attachments = new ArrayList { NewAttachment("a.exe", "x"), NewAttachment("b.bat", "x"), NewAttachment("c.exel", "x"), NewAttachment("d.pdf", "x") } };
            bool blResult = false;

            // applyFilter removes the matching entries from objMail.Attachments in place, and the
            // item itself still passes.
            new SysReader2CommanMethods().applyFilter(ref blResult, objParams, objMail, MailItemType.EMAIL);
            Assert.True(blResult);
            Assert.Equal(new[] { "c.exel", "d.pdf" }, objMail.Attachments.Cast<Attachment>().Select(a => a.FileName).ToArray());

            // This runs on the already-filtered mail, so ExcludeAll must also drop "c.exel" and
            // "d.pdf", which the specific list kept.
            objParams.AttachFilter.ExcludeAll = true;
            new SysReader2CommanMethods().applyFilter(ref blResult, objParams, objMail, MailItemType.EMAIL);
            Assert.Empty(objMail.Attachments);
        }

        private class ScanKinds
        {
            /// <summary>
            /// GetScanObject sets these fields. The test expects them to keep these exact names and
            /// types.
            /// </summary>
            public bool m_bMail, m_bCalendar, m_bContact, m_bTask, m_bNote;
        }

        [Fact]
        public void GetScanObjectSetsTheListedKinds()
        {
            // The object starts null, so GetScanObject has to create it through the ref parameter.
            ScanKinds objKinds = null;
            new SysReader2CommanMethods().GetScanObject(new List<MailItemType> { MailItemType.Mail, MailItemType.olNote }, ref objKinds);
            Assert.True(objKinds.m_bMail && objKinds.m_bNote);
            Assert.False(objKinds.m_bCalendar || objKinds.m_bContact || objKinds.m_bTask);
        }

        [Fact]
        public void MailWithAttachmentsGoesToEmlAndBack()
        {
            Mail objInner = new Mail { Subject = "Inner", SenderEmailAddress = "c@example.com", Body = "inner body", Attachments = new ArrayList { NewAttachment("inner.txt", "deep") } };
            // The subject holds a comma, To holds a display name and two addresses, and there is
            // one embedded message, so each of these must survive the round trip unchanged.
            Mail objMail = new Mail
            {
                Subject = "Quarterly, report",
                SenderName = "Ann Lee",
                SenderEmailAddress = "ann@example.com",
                To = "Bob <bob@example.com>; carl@example.com",
                CC = "dora@example.com",
                SentOn = new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Local),
                InternetMessageID = "<id-1@example.com>",
                Body = "plain body",
                HTMLBody = "<p>html body</p>",
                Attachments = new ArrayList
                {
                    NewAttachment("report.csv", "a,b\r\n1,2"),
                    new Attachment { FileName = "Inner.eml", IsEmbeded = true, EmbeddedMessage = objInner }
                }
            };
            string strEml = Path.Combine(m_strDir, "mail.eml");

            // convertEmailItemToEml writes the file at strEml. A new MailManipulator then reads
            // it, so nothing can carry over in memory between writing and reading.
            Assert.True(new MailManipulator().convertEmailItemToEml(ref objMail, strEml, m_strDir));
            MailManipulator objReader = new MailManipulator();
            // The second argument is the folder path, which the reader stores on the mail as
            // m_strFolderPath. An empty AttachFilterOptions keeps every attachment.
            Assert.True(objReader.MailHeaderPropertiesMapping(strEml, @"\\box\Inbox\", m_strDir, new AttachFilterOptions()));

            Mail objBack = objReader.m_objMail;
            Assert.Equal("Quarterly, report", objBack.Subject);
            Assert.Equal("Ann Lee", objBack.SenderName);
            Assert.Equal("ann@example.com", objBack.SenderEmailAddress);
            Assert.Equal("Bob <bob@example.com>; carl@example.com", objBack.To);
            Assert.Equal("dora@example.com", objBack.CC);
            // SentOn was set with DateTimeKind.Local and has to come back as an equal value.
            Assert.Equal(objMail.SentOn, objBack.SentOn);
            Assert.Equal("<id-1@example.com>", objBack.InternetMessageID);
            // Trailing whitespace is ignored for both bodies, but everything before it must match
            // exactly.
            Assert.Equal("plain body", objBack.Body.TrimEnd());
            Assert.Equal("<p>html body</p>", objBack.HTMLBody.TrimEnd());
            Assert.Equal(@"\\box\Inbox\", objBack.m_strFolderPath);
            // Attachments come back in the order they were written, with the file first and the
            // embedded mail second.
            Assert.Equal(2, objBack.Attachments.Count);
            Attachment objCsv = (Attachment)objBack.Attachments[0];
            Assert.Equal("report.csv", objCsv.FileName);
            Assert.Equal("a,b\r\n1,2", Encoding.UTF8.GetString(objCsv.AsArray));
            Attachment objEmbedded = (Attachment)objBack.Attachments[1];
            Assert.True(objEmbedded.IsEmbeded);
            // The embedded attachment comes back as a full Mail object with its own attachments,
            // not as raw bytes.
            Mail objInnerBack = (Mail)objEmbedded.EmbeddedMessage;
            Assert.Equal("Inner", objInnerBack.Subject);
            Assert.Equal("deep", Encoding.UTF8.GetString(((Attachment)objInnerBack.Attachments[0]).AsArray));
        }

        [Fact]
        public void EmlReadingLeavesOutFilteredAttachmentsAndFailsOnAMissingFile()
        {
            Mail objMail = new Mail { Subject = "s", SenderEmailAddress = "a@example.com", Attachments = new ArrayList { NewAttachment("tool.exe", "x"), NewAttachment("note.txt", "y") } };
            string strEml = Path.Combine(m_strDir, "f.eml");
            new MailManipulator().convertEmailItemToEml(ref objMail, strEml, m_strDir);

            MailManipulator objReader = new MailManipulator();
            // The folder path may be null. ExtToExclude "exe" removes tool.exe while reading, so
            // only note.txt remains.
            Assert.True(objReader.MailHeaderPropertiesMapping(strEml, null, m_strDir, new AttachFilterOptions { ExcludeSpecific = true, ExtToExclude = "exe" }));
            Assert.Equal(new[] { "note.txt" }, objReader.m_objMail.Attachments.Cast<Attachment>().Select(a => a.FileName).ToArray());

            // The same reader already holds a mail from the call above, but reading a missing file
            // must leave m_objMail null rather than keep the earlier mail.
            objReader.MailHeaderPropertiesMappingUsingChilkat(Path.Combine(m_strDir, "none.eml"), m_strDir, m_strDir);
            Assert.Null(objReader.m_objMail);
        }

        [Fact]
        public void RecurrenceStringNamesTheWeekDaysAndTheEnd()
        {
            AppointmentItem objAppointment = new AppointmentItem
            {
                IsRecurring = true,
                Start = new DateTime(2024, 1, 1, 9, 0, 0),
                End = new DateTime(2024, 1, 1, 10, 0, 0),
                RecurrenceObject = new Recurrence
                {
                    RecurrencePattern = RecType.RecWeekly,
                    RecurrenceStartDate = new DateTime(2024, 1, 1),
                    RecurrenceEndDate = new DateTime(2024, 3, 1),
                    WeeklyRecurrence = new Weekly { Interval = 2, WeekDays = "1;5" }
                }
            };
            new MailManipulator().SetRecurrenceString(ref objAppointment);
            // The expected text is built with ToShortDateString and ToShortTimeString, so the
            // check holds under any current culture.
            Assert.Equal("Occurs every 2 weeks on Monday,Friday effective " + new DateTime(2024, 1, 1).ToShortDateString()
                + " until " + new DateTime(2024, 3, 1).ToShortDateString() + " from " + objAppointment.Start.ToShortTimeString()
                + " to " + objAppointment.End.ToShortTimeString(), objAppointment.RecurrenceString);
        }

        [Fact]
        public void CsvReportHasTheHeaderAndOneRowPerDetail()
        {
            ReportDetails objReport = new ReportDetails
            {
                m_format = m_ReportFormat.CSV,
                m_reportPath = Path.Combine(m_strDir, "Export Report", "mail.pst.csv"),
                m_ReportType = ReportType.failed
            };
            IReport objGenerator = new ReportGenerator();
            // The call order is GenerateReport with the header row, then one AddDetails call per
            // row, then SaveReport to write the file.
            objGenerator.GenerateReport(objReport, new List<string> { "Source Folder Path", "Subject", "Error" });
            objGenerator.AddDetails(objReport, new List<string> { @"\\box\Inbox", "Hello, \"you\"", "Access denied" });
            objGenerator.AddDetails(objReport, new List<string> { @"\\box\Sent", "Plain", null });
            objGenerator.SaveReport(objReport);

            Assert.Equal(new[]
            {
                "Source Folder Path,Subject,Error",
                @"\\box\Inbox,""Hello, """"you"""""",Access denied",
                @"\\box\Sent,Plain,"
            }, File.ReadAllLines(objReport.m_reportPath));
        }

        [Fact]
        public void CFileReadsWhatIsThereAndNothingPastTheEnd()
        {
            string strFile = Path.Combine(m_strDir, "data.bin");
            File.WriteAllBytes(strFile, new byte[] { 1, 2, 3, 4, 5 });
            using (CFile objFile = new CFile(strFile))
            {
                byte[] bytData;
                // OpenFile must succeed before ReadData is called.
                Assert.True(objFile.OpenFile());
                // The request starts at offset 3 and asks for up to 10 bytes from a 5-byte file.
                // The call succeeds and returns only the two bytes that remain, 4 and 5.
                Assert.True(objFile.ReadData(out bytData, 3, 10));
                Assert.Equal(new byte[] { 4, 5 }, bytData);
                // Starting at offset 5, the end of the file, nothing is left to read, so ReadData
                // returns false.
                Assert.False(objFile.ReadData(out bytData, 5, 10));
            }
        }
    }
}
