/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace DaldaRen.Tools
{
    public class OSSManager
    {
        public OSSManager()
        {
        }
    }
}
