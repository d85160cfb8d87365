/*
 * Holds one static string per naming pattern, each starting empty, so any code in the assembly can
 * read or set the current value.
 */
namespace BrireNor.Classes
{
    internal static class NamingConventions
    {
        internal static string Subject = "";
        internal static string Subject_Date_DD_MM_YYYY = "";
        internal static string From_Subject_Date_YYYY_MM_DD = "";
        internal static string Date_DD_MM_YYYY_From_Subject = "";
        internal static string Date_YYYY_MM_DD_From_Subject = "";
        internal static string Date_MM_DD_YYYY_Subject_From = "";
        internal static string Date_YYYY_MM_DD_Subjec = "";

        internal static string AutoIncrement = "";
    }
}
