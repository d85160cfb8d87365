namespace BrireNor.Model
{
    /// <summary>
    /// Holds the naming convention type that MessageClass.m_NamingConv is declared with; no code
    /// reads a value of it.
    /// </summary>
    public class NamingConventionParam
    {
        public enum NamingConvention
        {
        }
    }
}
