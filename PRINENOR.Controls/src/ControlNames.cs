/*
 * Holds the string names of two state controls as shared constants.
 */
namespace PRINENOR.Controls
{
    public static class ControlNames
    {
        public const string ImageStateControl = "VAImageStateControl";
        public const string ColorStateControl = "VAColorStateControl";
    }
}
