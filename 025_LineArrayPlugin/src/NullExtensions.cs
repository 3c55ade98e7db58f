/*
 * Null test for reference types that compares as object, so no user-defined == on T takes part.
 */
namespace LineArrayPlugin
{
    public static class NullExtensions
    {
        public static bool IsNotNull<T>(this T value) where T : class
        {
            return !IsNull(value);
        }

        private static bool IsNull<T>(this T value) where T : class
        {
            return (object)value == null;
        }
    }
}
