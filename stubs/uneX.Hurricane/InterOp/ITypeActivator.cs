// Stand-in for the maker's general library uneX.Hurricane (not to be had): common face of the type activators.
using System;
using System.Collections.Generic;
using uneX.Hurricane.InterOp.EventArgs;

namespace uneX.Hurricane.InterOp
{
    /// <summary>
    /// Finds the public concrete implementations of <typeparamref name="T"/> and creates one instance of each.
    /// </summary>
    public interface ITypeActivator<T>
    {
        /// <summary>
        /// Raised for each instance created by <see cref="Start"/>.
        /// </summary>
        event EventHandler<TypeLoadedEventArgs<T>> HasInstanceLoaded;

        /// <summary>
        /// The instances created by <see cref="Start"/>.
        /// </summary>
        List<T> LoadedTypeInstances { get; }

        void Start();
    }
}
