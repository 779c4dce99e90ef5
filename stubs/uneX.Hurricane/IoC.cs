// Stand-in for the maker's general library uneX.Hurricane (not to be had): the IoC container.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using uneX.Hurricane.Attributes;
using uneX.Hurricane.InterOp.Reflection;

namespace uneX.Hurricane
{
    /// <summary>
    /// Type registry filled from the <see cref="DefaultImplementationOfAttribute"/>s of scanned assemblies.
    /// </summary>
    public static class IoC
    {
        private static readonly ConcurrentDictionary<Type, Registration> Registrations = new ConcurrentDictionary<Type, Registration>();
        private static readonly HashSet<string> ScannedFolders = new HashSet<string>();

        /// <summary>
        /// When set, asking for a type that nothing registered scans the assemblies of the program's folder first.
        /// </summary>
        public static bool AutoScanEnabled { get; set; }

        public static void Scan(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                foreach (var type in AssemblyLoader.GetTypes(assembly))
                {
                    foreach (var attribute in type.GetCustomAttributes(typeof(DefaultImplementationOfAttribute), false).Cast<DefaultImplementationOfAttribute>())
                    {
                        Registrations.TryAdd(attribute.Type ?? type, new Registration(type, attribute.InstanceType));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the registered implementation of T, or default when nothing is registered.
        /// </summary>
        public static T Get<T>() => Get<T>(true);

        /// <summary>
        /// Returns the registered implementation of T; <paramref name="autoScan"/> false skips the folder scan.
        /// </summary>
        public static T Get<T>(bool autoScan)
        {
            Registration registration;
            if (!Registrations.TryGetValue(typeof(T), out registration) && autoScan && AutoScanEnabled)
            {
                ScanProgramFolder();
                Registrations.TryGetValue(typeof(T), out registration);
            }
            return registration == null ? default(T) : (T)registration.Resolve();
        }

        /// <summary>
        /// Like <see cref="Get{T}()"/>, but throws when nothing is registered for T.
        /// </summary>
        public static T Required<T>()
        {
            var instance = Get<T>();
            if (instance == null)
            {
                throw new InvalidOperationException($"No implementation of {typeof(T).FullName} is registered.");
            }
            return instance;
        }

        private static void ScanProgramFolder()
        {
            var folder = AssemblyLoader.ProgramFolder;
            // Scanned under the lock, so a second caller waits for the registrations instead of missing them.
            lock (ScannedFolders)
            {
                if (folder == null || !ScannedFolders.Add(folder))
                {
                    return;
                }
                Scan(AssemblyLoader.Load(folder, "*.dll", "*.exe"));
            }
        }

        private class Registration
        {
            private readonly Type _type;
            private readonly InstanceType _instanceType;
            private readonly Lazy<object> _singleton;

            public Registration(Type type, InstanceType instanceType)
            {
                _type = type;
                _instanceType = instanceType;
                _singleton = new Lazy<object>(() => Activator.CreateInstance(_type, true));
            }

            public object Resolve() => _instanceType == InstanceType.SingletonInstance ? _singleton.Value : Activator.CreateInstance(_type, true);
        }
    }
}
