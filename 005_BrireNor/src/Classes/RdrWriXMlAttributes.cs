/*
 * Holds attribute names as fixed strings so callers can read reader and writer XML entries without
 * repeating literals.
 */
namespace BrireNor.Classes
{
    internal static class RdrWriXMlAttributes
    {
        internal static string Name = "Name";
        internal static string Extensions = "Extensions";
        internal static string Dll = "Dll";
        internal static string ClassName = "ClassName";
        internal static string Version = "Version";
    }
}
