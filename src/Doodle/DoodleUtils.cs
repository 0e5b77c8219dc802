/*
 * Shorthand test for a null or empty string.
 */
namespace Doodle
{
    public static class DoodleUtils
    {
        public static bool isNull(string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }
}
