/*
 * Event type that exposes one shared T instance, created at type initialization, for each closed
 * generic type.
 */
namespace Match.BuildYourIsland
{
    public class BasicEventInstanced<T> : BasicEvent where T : class, new ()
    {
        public static T Instance { get; private set; } = new T ();
    }
}
