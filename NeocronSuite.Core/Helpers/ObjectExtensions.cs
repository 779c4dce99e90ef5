using System.Linq;

namespace NeocronSuite.Core.Helpers
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Copies each public readable property of <paramref name="source"/> to the same-named
        /// writable property of <paramref name="target"/> that can take its value.
        /// </summary>
        public static void CopyProperties(this object source, object target)
        {
            foreach (var property in source.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var targetProperty = target.GetType().GetProperty(property.Name);
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
                {
                    targetProperty.SetValue(target, property.GetValue(source));
                }
            }
        }
    }
}
