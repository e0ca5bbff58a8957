using Lime;
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>A slot of the travel pass scroll list; stage slots get their widget after they are built.</summary>
public class BasicSlot : IScrollViewSlot
{
	public Widget Root { get; private set; }

	protected BasicSlot() { }

	public BasicSlot(Widget root) => SetRoot(root);

	/// <summary>The widget keeps its size, so the list layout can't stretch it.</summary>
	protected void SetRoot(Widget root)
	{
		Root = root;
		Root.Visible = true;
		Root.MinMaxSize = Root.Size;
	}

	public virtual void Dispose()
	{
		Root?.UnlinkAndDispose();
		Root = null;
	}
}
