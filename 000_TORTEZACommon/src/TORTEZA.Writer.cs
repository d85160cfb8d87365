// The maker's writer contract: a writer takes items with their output settings.
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    public enum Export_Mode
    {
        PDF
    }

    public class PDFSettings
    {
        public string Top_Margin;
        public string Left_Margin;
        public string Bottom_Margin;
        public string Right_Margin;
        public string Paper_Size;
        public string Paper_Orientation;
        public bool MIMEView;
    }

    /// <summary>
    /// The per-item options handed to IWriter.AddItem. Margins and paper settings are strings, and
    /// pdfPageDetails goes with ExportMode.
    /// </summary>
    public class CreateParams
    {
        /// <summary>
        /// Typed as object, so a writer must cast it to whatever item kind it expects.
        /// </summary>
        public object objGenericMsgItem;
        public string TempStorageFolderPath;
        public string DestinationFolderPath;
        public string DestinationFileNameWithoutExtension;
        public string ShortFolderPath;
        public string HtmlContent;
        public bool ShowSubject;
        public bool ShowCC;
        public bool ShowDate;
        public bool ShowImages;
        public bool ShowReceiver;
        public bool ShowAttachment;
        public bool ShowRfcHeaders;
        public PDFSettings pdfPageDetails;
        public Export_Mode ExportMode;
    }

    /// <summary>
    /// AddItem is called once per item, together with its Folder; Release is the other member a
    /// caller has.
    /// </summary>
    public interface IWriter
    {
        void AddItem(Folder p_objFolder, CreateParams p_objCreateParams);
        void Release();
    }
}
