/*
 * Marker event types for bottom HUD clicks; each carries no data and is enqueued through its
 * shared Instance.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.BottomHud
{
	public class GlobeClicked : BasicEventInstanced<GlobeClicked>
	{
	}

	public class PassportClicked : BasicEventInstanced<PassportClicked>
	{
	}

	public class LivesClicked : BasicEventInstanced<LivesClicked>
	{
	}

	public class ShopClicked : BasicEventInstanced<ShopClicked>
	{
	}

	public class MessageClicked : BasicEventInstanced<MessageClicked>
	{
	}
}
