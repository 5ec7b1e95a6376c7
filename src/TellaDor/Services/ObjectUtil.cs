/*
 * Checks compare as object, so a destroyed Unity object still counts as not null.
 */
namespace TellaDor.Services
{
    public static class ObjectUtil
    {
        public static bool IsNull(object value)
        {
            return value == null;
        }

        public static bool IsNotNull(object value)
        {
            return value != null;
        }
    }
}
