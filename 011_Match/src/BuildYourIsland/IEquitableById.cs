/*
 * Declares a read-only string Id, which IArea inherits.
 */
namespace Match.BuildYourIsland
{
	public interface IEquitableById
	{
		public string Id { get; }
	}
}
