/*
 * Contract for badges that expose a single HideDoubleTap operation.
 */
using Lime;
namespace Match
{
    public interface IDoubleTapBadge
    {
        void HideDoubleTap();
    }
}
