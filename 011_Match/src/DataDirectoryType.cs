/*
 * Three storage directory kinds: Documents zero, Library one, Cache two.
 */
namespace Match
{
    public enum DataDirectoryType
    {
        Documents,
        Library,
        Cache,
    }
}
