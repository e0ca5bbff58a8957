/*
 * Holds platform build version numbers as mutable static fields.
 */
namespace Match
{
    public static class BuildSettings
    {
        public static int UWPBuildVersion = 599;

        public static int UnityBuildVersion = 1138;
    }
}
