// Stand-in for the maker's general library uneX.Hurricane (not to be had): where an assembly lies.
using System.IO;
using System.Reflection;

namespace uneX.Hurricane.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The folder of the assembly's file, without a trailing separator.
        /// </summary>
        public static string AssemblyPath(this Assembly assembly) => Path.GetDirectoryName(assembly.Location);

        /// <summary>
        /// The full path of the assembly's file.
        /// </summary>
        public static string AssemblyFile(this Assembly assembly) => assembly.Location;
    }
}
