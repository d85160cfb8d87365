/*
 * Holds four shared on/off switches, one per item kind, each starting true.
 */
namespace BrireNor.Classes
{
    public static class FilterCatagories
    {
        public static bool IsMailFilter = true;
        public static bool IsContactlFilter = true;
        public static bool IsTaskFilter =true;
        public static bool IsCalanderFilter = true;
    }
}
