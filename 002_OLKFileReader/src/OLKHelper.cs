using TORTEZA.Reader.Reader2;

namespace OLKFileReader
{
    /// <summary>
    /// Empty helper class with no members.
    /// </summary>
    class OlkHelper
    {
    }
}
