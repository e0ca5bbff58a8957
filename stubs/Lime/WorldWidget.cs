// Stand-in for the engine's world root widget.
namespace Lime
{
	public static class World
	{
		public static Widget Instance;
	}
}
