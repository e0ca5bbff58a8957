// Stand-in for the engine's CommonWindow (namespace Lime): the window that is current, its client size in whole pixels.
namespace Lime
{
	public class CommonWindow
	{
		public static CommonWindow Current { get; } = new CommonWindow();

		public Size ClientSize => new Size((int)Window.Current.ClientSize.X, (int)Window.Current.ClientSize.Y);
	}
}
