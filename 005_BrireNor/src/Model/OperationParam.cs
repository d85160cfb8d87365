namespace BrireNor.Model
{
    /// <summary>
    /// Output formats the export form offers.
    /// </summary>
    public class OperationParam
    {
        public enum ExportAs
        {
            PST_WithOutlook,
            PST_WithoutOutlook,
            EML,
            MSG,
            PDF
        }
    }
}
