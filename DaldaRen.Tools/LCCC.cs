/*
 * Static holder of a one-entry file-name array and a check method whose body is empty.
 */
using System.Management;

namespace DaldaRen.Tools
{
    public static class LCCC
    {
        public static void CheckLCC()
        {
        } 

        private static string[] LicenceFileNames = new string[] { "eula.doc" };
    }
}
