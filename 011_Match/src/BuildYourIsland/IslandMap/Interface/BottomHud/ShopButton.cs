/*
 * Wires the shop button into the bottom HUD: a click enqueues ShopClicked, a ShopComponent bound
 * to the root updates every frame through a task loop, and Lock/Unlock toggle the root's Enabled
 * flag.
 */
using Match.Components;
using Match.Events.GummyOlympics.Dialogs.Common;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.BottomHud
{
	public class ShopButton : ILockableUIElement
	{
		private ShopComponent shopComponent;

		public Widget Root { get; }

		public bool IsLocked => !Root.Enabled;

		public ShopButton(Widget root, EventQueue queue)
		{
			Root = root;
			shopComponent = new ShopComponent(root, City.BuildYourIsland);
			root["BtnStore"].Clicked += () => queue.Enqueue(BasicEventInstanced<ShopClicked>.Instance);
			root.Tasks.AddLoop(shopComponent.Update).Advance();
		}

		public void Lock() => Root.Enabled = false;
		public void Unlock() => Root.Enabled = true;
	}
}
