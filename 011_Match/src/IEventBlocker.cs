/*
 * Single-method contract for objects that can block events on request.
 */
namespace Match
{
    public interface IEventBlocker
    {
        void BlockEvents();
    }
}
