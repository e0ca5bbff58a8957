/*
 * Button kinds with explicit values zero to four, Default being zero.
 */
namespace Match
{
    public enum CallToActionButtonType
    {
        Default = 0,
        Custom = 1,
        Gift = 2,
        Location = 3,
        Confirmation = 4
    }
}
