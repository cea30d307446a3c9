/*
 * Stand-in for the maker's reflection helpers: type tests used when building field selections.
 */
using System;
using System.Collections;

namespace Think.Reflection
{
    public static class TypeExtensions
    {
        public static bool ImplementsInterface(this Type type, Type interfaceType)
        {
            return interfaceType.IsAssignableFrom(type);
        }

        /// <summary>
        /// True for a generic type that is enumerable, such as List of T; false for string.
        /// </summary>
        public static bool IsGenericEnumerable(this Type type)
        {
            return type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type);
        }
    }
}
