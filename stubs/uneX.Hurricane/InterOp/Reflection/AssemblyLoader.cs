// Stand-in for the maker's general library uneX.Hurricane (not to be had): assembly loading shared by IoC and the type activators.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace uneX.Hurricane.InterOp.Reflection
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Folder of the program's entry assembly.
        /// </summary>
        public static string ProgramFolder => Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? typeof(IoC).Assembly).Location);

        /// <summary>
        /// Loads the managed assemblies in <paramref name="folder"/> whose names match one of the patterns; other files are skipped.
        /// </summary>
        public static List<Assembly> Load(string folder, params string[] patterns)
        {
            var assemblies = new List<Assembly>();
            foreach (var file in patterns.SelectMany(pattern => Directory.GetFiles(folder, pattern)))
            {
                try
                {
                    assemblies.Add(Assembly.LoadFrom(file));
                }
                catch (Exception)
                {
                    // not a loadable managed assembly
                }
            }
            return assemblies;
        }

        /// <summary>
        /// The types of an assembly, leaving out those whose dependencies cannot be loaded.
        /// </summary>
        public static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
