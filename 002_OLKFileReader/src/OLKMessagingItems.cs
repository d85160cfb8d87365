/*
 * Holds the string keys that name item properties for emails, appointments, contacts and notes,
 * plus a set of category label strings. ContactsItem is a plain record with one public string
 * field per contact key, plus a size. In each key class the value of a field equals its name, so
 * keys can be compared or looked up as ordinary strings. All of these are public static fields
 * without readonly, so an assignment anywhere would change the key seen by every user.
 * ContactsProp and ContactsItemProp hold the same keys except the user photo entry, and
 * ContactsItem follows ContactsItemProp's names field for field.
 */
using System;

namespace OLKFileReader
{
    /// <summary>
    /// Keys for email properties. Because each value equals its name, a dictionary keyed by
    /// EmailProp.Subject can equally be read with the literal "Subject".
    /// </summary>
    public class EmailProp
    {
        /// <summary>
        /// ParentId and ItemId appear with the same values in each of the other property key
        /// classes. One lookup by "ItemId" therefore works for emails, appointments, contacts and
        /// notes alike.
        /// </summary>
        public static String ParentId = "ParentId";
        public static String ItemId = "ItemId";
        public static String Subject = "Subject";
        public static String ConversationTopic = "ConversationTopic";
        public static String To = "To";
        public static String CC = "CC";
        public static String Bcc = "Bcc";
        public static String From = "From";
        public static String HeaderInfo = "HeaderInfo";
        public static String Body = "Body";
        public static String AttachmentName = "AttachmentName";
        public static String MessageId = "MessageId";
        public static String MessageSourceFileName = "MessageSourceFileName";
        /// <summary>
        /// ReceivedTime, SentTime and LastModificationTime are separate keys. LastModificationTime
        /// also exists, with the same text, in AppointmentItemProp and NotesProp.
        /// </summary>
        public static String ReceivedTime = "ReceivedTime";
        public static String SentTime = "SentTime";
        public static String LastModificationTime = "LastModificationTime";
        public static String Unread = "Unread";
        public static String Importance = "Importance";
        /// <summary>
        /// This key shares its name with the Categories class below. Inside EmailProp,
        /// AppointmentItemProp, ContactsProp, ContactsItemProp, ContactsItem and NotesProp, the
        /// simple name Categories resolves to the string field, so the class must be written
        /// OLKFileReader.Categories there.
        /// </summary>
        public static String Categories = "Categories";
        /// <summary>
        /// FlagStartBy, FlagDueBy, ReminderTime and CompletedTime are distinct keys. ReminderTime
        /// and ReminderSet recur with identical text in AppointmentItemProp.
        /// </summary>
        public static String FlagStartBy = "FlagStartBy";
        public static String FlagDueBy = "FlagDueBy";
        public static String ReminderTime = "ReminderTime";
        public static String CompletedTime = "CompletedTime";
        public static String ReminderSet = "ReminderSet";
        public static String SentOnBehalfOfEmailAddress = "SentOnBehalfOfEmailAddress";
    }

    /// <summary>
    /// Category labels, each ending in a comma so that several can be joined by plain
    /// concatenation. Categories.Travel followed by Categories.Team gives "Travel,Team,", which
    /// keeps one trailing comma that consumers must trim or tolerate.
    /// </summary>
    public class Categories
    {
        /// <summary>
        /// The underscore in each field name becomes a space in the value, and the other two-word
        /// labels follow the same pattern.
        /// </summary>
        public static string Red_Categories = "Red Categories,";
        public static string Orange_Categories = "Orange Categories,";
        public static string Travel = "Travel,";
        public static string Team = "Team,";
        public static string Personal = "Personal,";
        public static string Networking = "Networking,";
        public static string Manager = "Manager,";
        public static string Junk = "Junk,";
        public static string Holiday = "Holiday,";
        public static string Friends = "Friends,";
        public static string Family = "Family,";
        public static string Category_Amrila = "Category Amrila,";
        public static string Archive_CMW = "Archive CMW,";
        public static string Blue_Categories = "Blue Categories,";
        /// <summary>
        /// Unlike the other labels, this value starts with a space and says "Cards" where the field
        /// says Card. Comparisons must use the value exactly as written, and Categories.Travel
        /// followed by it gives "Travel, Holiday Cards,".
        /// </summary>
        public static string Holiday_Card = " Holiday Cards,";
    }
    /// <summary>
    /// Keys for calendar appointment properties. ParentId, ItemId, Subject, To, From, Body,
    /// AttachmentName, Categories, Unread, ReminderSet and ReminderTime carry the same text as in
    /// EmailProp.
    /// </summary>
    public class AppointmentItemProp
    {
        public static String ParentId = "ParentId";
        public static String ItemId = "ItemId";
        public static String Subject = "Subject";
        public static String To = "To";
        public static String From = "From";
        public static String Location = "Location";
        public static String Body = "Body";
        public static String AttachmentName = "AttachmentName";
        /// <summary>
        /// StartDateTime, EndDateTime and Duration are separate keys, so an appointment's values
        /// can include both an end time and a duration; nothing in this class ties them together.
        /// </summary>
        public static String StartDateTime = "StartDateTime";
        public static String CreationTime = "CreationTime";
        public static String LastModificationTime = "LastModificationTime";
        public static String EndDateTime = "EndDateTime";
        /// <summary>
        /// Only key strings are defined here. The type of value stored under AllDayEvent,
        /// IsRecurring, RecurrenceObject or any other key is decided by the code that fills the
        /// item.
        /// </summary>
        public static String AllDayEvent = "AllDayEvent";
        /// <summary>
        /// AttachmentFilePath exists only in this class; EmailProp offers AttachmentName alone.
        /// </summary>
        public static String AttachmentFilePath = "AttachmentFilePath";
        public static String IsRecurring = "IsRecurring";
        public static String ReminderSet = "ReminderSet";
        public static String Duration = "Duration";
        public static String Categories = "Categories";
        public static String Status = "Status";
        public static String RecurrenceObject = "RecurrenceObject";
        public static String ReminderTime = "ReminderTime";
        public static String Unread = "Unread";
        public static String TimeZone = "TimeZone";
        public static String Organizer = "Organizer";
        public static String ResponseStatus = "ResponseStatus";
        public static String IsPrivate = "IsPrivate";

    }

    /// <summary>
    /// Contact property keys, identical in content to ContactsItemProp except for
    /// UserPhotoSourceFileNumber, which is UserPhotoSourceFilePath there. Code that mixes the two
    /// classes must not assume the photo keys match.
    /// </summary>
    public class ContactsProp
    {
        public static String HomeEmail = "HomeEmail";
        public static String OtherEmail = "OtherEmail";
        public static String WorkEmail = "WorkEmail";
        public static String ContactNotesBody = "ContactNotesBody";
        /// <summary>
        /// The one key that differs from ContactsItemProp, which uses UserPhotoSourceFilePath in
        /// its place.
        /// </summary>
        public static String UserPhotoSourceFileNumber = "UserPhotoSourceFileNumber";
        public static String IMAddress = "IMAddress";
        public static String Date2 = "Date2";
        public static String HomeWebAddress = "HomeWebAddress";
        public static String Date1 = "Date1";
        public static String AstrologicalSign = "AstrologicalSign";
        public static String WorkWebAddress = "WorkWebAddress";
        public static String Title = "Title";
        public static String Anniversary = "Anniversary";
        public static String Birthday = "Birthday";
        /// <summary>
        /// Custom1 through Custom8 and OtherPhone1 through OtherPhone4 are fixed, numbered sets.
        /// Adding another key here keeps the three contact classes aligned only if ContactsItemProp
        /// and ContactsItem receive it too.
        /// </summary>
        public static String Custom1 = "Custom1";
        public static String Custom2 = "Custom2";
        public static String Custom3 = "Custom3";
        public static String Custom4 = "Custom4";
        public static String Custom5 = "Custom5";
        public static String Custom6 = "Custom6";
        public static String Custom7 = "Custom7";
        public static String Custom8 = "Custom8";
        public static String NickName = "NickName";
        public static String OtherPhone1 = "OtherPhone1";
        public static String OtherPhone2 = "OtherPhone2";
        public static String OtherPhone3 = "OtherPhone3";
        public static String OtherPhone4 = "OtherPhone4";
        public static String Children = "Children";
        public static String Age = "Age";
        public static String Spouse = "Spouse";
        public static String BloodType = "BloodType";
        public static String Interests = "Interests";
        public static String Suffix = "Suffix";
        public static String AssistantTelephoneNumber = "AssistantTelephoneNumber";
        /// <summary>
        /// Phone keys here are Primary, Business, Business2, Mobile, Pager, Assistant and
        /// BusinessFax. Home, Home2 and HomeFax follow further down, and OtherPhone1 to OtherPhone4
        /// appear above.
        /// </summary>
        public static String PrimaryTelephoneNumber = "PrimaryTelephoneNumber";
        public static String Business2TelephoneNumber = "Business2TelephoneNumber";
        public static String MobileTelephoneNumber = "MobileTelephoneNumber";
        public static String PagerNumber = "PagerNumber";
        public static String BusinessFaxNumber = "BusinessFaxNumber";
        public static String BusinessTelephoneNumber = "BusinessTelephoneNumber";
        public static String OfficeLocation = "OfficeLocation";
        public static String Department = "Department";
        public static String BusinessAddressCountry = "BusinessAddressCountry";
        public static String BusinessAddressPostalCode = "BusinessAddressPostalCode";
        public static String BusinessAddressState = "BusinessAddressState";
        public static String BusinessAddressCity = "BusinessAddressCity";
        public static String BusinessAddressStreet = "BusinessAddressStreet";
        public static String ContactFilePath = "ContactFilePath";
        public static String FirstName = "FirstName";
        public static String LastName = "LastName";
        public static String MiddleName = "MiddleName";
        public static String ParentId = "ParentId";
        public static String ItemId = "ItemId";
        public static String Categories = "Categories";
        public static String HomeAddressStreet = "HomeAddressStreet";
        public static String HomeAddressCity = "HomeAddressCity";
        public static String HomeAddressState = "HomeAddressState";
        public static String HomeAddressCountry = "HomeAddressCountry";
        public static String HomeAddressPostalCode = "HomeAddressPostalCode";
        public static String HomeTelephoneNumber = "HomeTelephoneNumber";
        public static String Home2TelephoneNumber = "Home2TelephoneNumber";
        public static String HomeFaxNumber = "HomeFaxNumber";
        public static String CompanyName = "CompanyName";
        public static String JobTitle = "JobTitle";
    }

    /// <summary>
    /// Keys whose names and values match the public fields of ContactsItem one for one, so each key
    /// can label the field of the same name.
    /// </summary>
    public class ContactsItemProp
    {
        public static String HomeEmail = "HomeEmail";
        public static String OtherEmail = "OtherEmail";
        public static String WorkEmail = "WorkEmail";
        public static String ContactNotesBody = "ContactNotesBody";
        /// <summary>
        /// Differs from ContactsProp, which has UserPhotoSourceFileNumber at this position.
        /// </summary>
        public static String UserPhotoSourceFilePath = "UserPhotoSourceFilePath";
        public static String IMAddress = "IMAddress";
        public static String Date2 = "Date2";
        public static String HomeWebAddress = "HomeWebAddress";
        public static String Date1 = "Date1";
        public static String AstrologicalSign = "AstrologicalSign";
        public static String WorkWebAddress = "WorkWebAddress";
        public static String Title = "Title";
        public static String Anniversary = "Anniversary";
        public static String Birthday = "Birthday";
        public static String Custom1 = "Custom1";
        public static String Custom2 = "Custom2";
        public static String Custom3 = "Custom3";
        public static String Custom4 = "Custom4";
        public static String Custom5 = "Custom5";
        public static String Custom6 = "Custom6";
        public static String Custom7 = "Custom7";
        public static String Custom8 = "Custom8";
        public static String NickName = "NickName";
        public static String OtherPhone1 = "OtherPhone1";
        public static String OtherPhone2 = "OtherPhone2";
        public static String OtherPhone3 = "OtherPhone3";
        public static String OtherPhone4 = "OtherPhone4";
        public static String Children = "Children";
        public static String Age = "Age";
        public static String Spouse = "Spouse";
        public static String BloodType = "BloodType";
        public static String Interests = "Interests";
        public static String Suffix = "Suffix";
        public static String AssistantTelephoneNumber = "AssistantTelephoneNumber";
        public static String PrimaryTelephoneNumber = "PrimaryTelephoneNumber";
        public static String Business2TelephoneNumber = "Business2TelephoneNumber";
        public static String MobileTelephoneNumber = "MobileTelephoneNumber";
        public static String PagerNumber = "PagerNumber";
        public static String BusinessFaxNumber = "BusinessFaxNumber";
        public static String BusinessTelephoneNumber = "BusinessTelephoneNumber";
        public static String OfficeLocation = "OfficeLocation";
        public static String Department = "Department";
        public static String BusinessAddressCountry = "BusinessAddressCountry";
        public static String BusinessAddressPostalCode = "BusinessAddressPostalCode";
        public static String BusinessAddressState = "BusinessAddressState";
        public static String BusinessAddressCity = "BusinessAddressCity";
        public static String BusinessAddressStreet = "BusinessAddressStreet";
        public static String ContactFilePath = "ContactFilePath";
        public static String FirstName = "FirstName";
        public static String LastName = "LastName";
        public static String MiddleName = "MiddleName";
        public static String ParentId = "ParentId";
        public static String ItemId = "ItemId";
        public static String Categories = "Categories";
        public static String HomeAddressStreet = "HomeAddressStreet";
        public static String HomeAddressCity = "HomeAddressCity";
        public static String HomeAddressState = "HomeAddressState";
        public static String HomeAddressCountry = "HomeAddressCountry";
        public static String HomeAddressPostalCode = "HomeAddressPostalCode";
        public static String HomeTelephoneNumber = "HomeTelephoneNumber";
        public static String Home2TelephoneNumber = "Home2TelephoneNumber";
        public static String HomeFaxNumber = "HomeFaxNumber";
        public static String CompanyName = "CompanyName";
        public static String JobTitle = "JobTitle";
    }

    /// <summary>
    /// Plain record for one contact, made of public mutable fields with no constructor or logic.
    /// Every string field starts as null until assigned.
    /// </summary>
    public class ContactsItem
    {
        public String HomeEmail;
        public String OtherEmail;
        public String WorkEmail;
        public String ContactNotesBody;
        public String UserPhotoSourceFilePath;
        public String IMAddress;
        public String Date2;
        public String HomeWebAddress;
        public String Date1;
        public String AstrologicalSign;
        public String WorkWebAddress;
        public String Title;
        public String Anniversary;
        public String Birthday;
        public String Custom1;
        public String Custom2;
        public String Custom3;
        public String Custom4;
        public String Custom5;
        public String Custom6;
        public String Custom7;
        public String Custom8;
        public String NickName;
        public String OtherPhone1;
        public String OtherPhone2;
        public String OtherPhone3;
        public String OtherPhone4;
        public String Children;
        public String Age;
        public String Spouse;
        public String BloodType;
        public String Interests;
        public String Suffix;
        public String AssistantTelephoneNumber;
        public String PrimaryTelephoneNumber;
        public String Business2TelephoneNumber;
        public String MobileTelephoneNumber;
        public String PagerNumber;
        public String BusinessFaxNumber;
        public String BusinessTelephoneNumber;
        public String OfficeLocation;
        public String Department;
        public String BusinessAddressCountry;
        public String BusinessAddressPostalCode;
        public String BusinessAddressState;
        public String BusinessAddressCity;
        public String BusinessAddressStreet;
        public String ContactFilePath;
        public String FirstName;
        public String LastName;
        public String MiddleName;
        public String ParentId;
        public String ItemId;
        /// <summary>
        /// Holds the category text of the contact. Inside this class the name Categories means this
        /// field, not the Categories label class.
        /// </summary>
        public String Categories;
        public String HomeAddressStreet;
        public String HomeAddressCity;
        public String HomeAddressState;
        public String HomeAddressCountry;
        public String HomeAddressPostalCode;
        public String HomeTelephoneNumber;
        public String Home2TelephoneNumber;
        public String HomeFaxNumber;
        public String CompanyName;
        public String JobTitle;
        /// <summary>
        /// The only non-string member, and it starts at 0 until set. Its lower-case name breaks the
        /// pattern of the fields above, and ContactsItemProp has no key for it.
        /// </summary>
        public int size;
    }

    /// <summary>
    /// Keys for note properties. Notes have three body keys, HtmlBody, TextBody and RtfBody,
    /// instead of the single Body key used by EmailProp and AppointmentItemProp.
    /// </summary>
    public class NotesProp
    {
        public static String ParentId = "ParentId";
        public static String ItemId = "ItemId";
        /// <summary>
        /// NumberOfCategories is a separate key from Categories, so the count and the label text
        /// live under different names.
        /// </summary>
        public static String Categories = "Categories";
        public static String HtmlBody = "HtmlBody";
        public static String TextBody = "TextBody";
        public static String RtfBody = "RtfBody";
        /// <summary>
        /// CreationTime and LastModificationTime use the same text as in AppointmentItemProp.
        /// </summary>
        public static String CreationTime = "CreationTime";
        public static String LastModificationTime = "LastModificationTime";
        public static String Subject = "Subject";
        public static String NumberOfCategories = "NumberOfCategories";
    }

}
