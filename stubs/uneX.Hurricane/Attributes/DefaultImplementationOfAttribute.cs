// Stand-in for the maker's general library uneX.Hurricane (not to be had): IoC registration attribute.
using System;

namespace uneX.Hurricane.Attributes
{
    /// <summary>
    /// Marks a class as the implementation that <see cref="IoC"/> hands out for <see cref="Type"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DefaultImplementationOfAttribute : Attribute
    {
        public Type Type { get; set; }

        public InstanceType InstanceType { get; set; }
    }

    /// <summary>
    /// How the container hands out a registered type.
    /// </summary>
    public enum InstanceType
    {
        NewInstance,
        SingletonInstance
    }
}
