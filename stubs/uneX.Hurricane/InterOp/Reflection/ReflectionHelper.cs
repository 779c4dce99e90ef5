// Stand-in for the maker's general library uneX.Hurricane (not to be had): property access by name.
namespace uneX.Hurricane.InterOp.Reflection
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// The value of the public instance property <paramref name="propertyName"/> of <paramref name="target"/>, or null when it has none.
        /// </summary>
        public static object GetPropertyValue(object target, string propertyName) => target.GetType().GetProperty(propertyName)?.GetValue(target);
    }
}
