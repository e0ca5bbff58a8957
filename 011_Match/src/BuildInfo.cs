/*
 * Compile-time build identifiers; MainShort is the first ten characters of MainHash.
 */
namespace Match
{
    public static class BuildInfo
    {
        public const string MainHash = "4df5e7907d7a729a804d41b00af6ca88bf00763d";
        public const string MainShort = "4df5e7907d";
        public const string MainBranch = "Unknown branch name";
    }
}
