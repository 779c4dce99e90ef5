// Stand-in for the maker's general library uneX.Hurricane (not to be had): creates the implementations of a type found in the program's assemblies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using uneX.Hurricane.InterOp.EventArgs;

namespace uneX.Hurricane.InterOp.Reflection
{
    /// <summary>
    /// Creates one instance of each public concrete type implementing <typeparamref name="T"/> with a public
    /// parameterless constructor, searching the assemblies loaded in the AppDomain and those in the program's folder.
    /// </summary>
    public class TypeActivator<T> : ITypeActivator<T>
    {
        public event EventHandler<TypeLoadedEventArgs<T>> HasInstanceLoaded;

        public List<T> LoadedTypeInstances { get; } = new List<T>();

        public void Start()
        {
            // The searched assemblies come first, so implementations in the program itself are created last.
            var assemblies = GetAssemblies().Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            foreach (var type in assemblies.SelectMany(AssemblyLoader.GetTypes))
            {
                if (!type.IsVisible || type.IsAbstract || type.ContainsGenericParameters || !typeof(T).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                var instance = (T)Activator.CreateInstance(type);
                LoadedTypeInstances.Add(instance);
                HasInstanceLoaded?.Invoke(this, new TypeLoadedEventArgs<T> { LoadedInstance = instance });
            }
        }

        /// <summary>
        /// The assemblies searched besides those already loaded.
        /// </summary>
        protected virtual IEnumerable<Assembly> GetAssemblies() => AssemblyLoader.Load(AssemblyLoader.ProgramFolder, "*.dll", "*.exe");
    }
}
