// Stand-in for the maker's general library uneX.Hurricane (not to be had): creates the implementations of a type found in a folder's assemblies.
using System.Collections.Generic;
using System.Reflection;

namespace uneX.Hurricane.InterOp.Reflection
{
    /// <summary>
    /// Like <see cref="TypeActivator{T}"/>, but loads the assemblies in <c>path</c> that match <c>filePattern</c>
    /// (a file search pattern) instead of the program's folder.
    /// </summary>
    public class ExternalTypeActivator<T> : TypeActivator<T>
    {
        private readonly string _path;
        private readonly string _filePattern;

        public ExternalTypeActivator(string path, string filePattern)
        {
            _path = path;
            _filePattern = filePattern;
        }

        protected override IEnumerable<Assembly> GetAssemblies() => AssemblyLoader.Load(_path, _filePattern);
    }
}
