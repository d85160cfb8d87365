using System.IO;

namespace TORTEZA.MsgEngine
{
    /// <summary>
    /// Paths the MSG engine works in.
    /// </summary>
    internal static class MessageClass
    {
        // Temporary .eml files of the messages being read.
        internal static string TempMailPath = Path.Combine(Path.GetTempPath(), "MsgEngine");
    }
}
