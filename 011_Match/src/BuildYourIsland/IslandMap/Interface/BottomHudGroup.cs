/*
 * Wires the bottom HUD onto its widget tree: the lives counter and the shop, passport and message
 * buttons are each built on a named child widget and share one event queue. A globe click is
 * turned into a queued event, and the whole group is hidden once everything is set up.
 */
namespace Match.BuildYourIsland.IslandMap.Interface
{
	using Lime;

	public class BottomHudGroup
	{
		public Widget Root;
		public Animations.ShowHide ShowHideAni { get; private set; }
		private EventQueue eventQueue;

		public BottomHud.LivesCounter Lives { get; private set; }
		public BottomHud.ShopButton Shop { get; private set; }
		public BottomHud.PassportButton Passport { get; private set; }
		public BottomHud.MessageButton Message { get; private set; }

		public BottomHudGroup(Widget root, EventQueue queue)
		{
			Root = root;
			eventQueue = queue;

			ShowHideAni = new Animations.ShowHide(root);
			Lives = new BottomHud.LivesCounter(root["Lives"], queue);
			Shop = new BottomHud.ShopButton(root["StoreGroup"], queue);
			Passport = new BottomHud.PassportButton(root["PassportGroup"], queue);
			Message = new BottomHud.MessageButton(root["MessagesGroup"], queue);
			
			root["BtnGlobe"].Clicked += () => {
				eventQueue.Enqueue(BasicEventInstanced<BottomHud.GlobeClicked>.Instance);
			};

			ShowHideAni.Hide(instant: true);
		}
	}
}
