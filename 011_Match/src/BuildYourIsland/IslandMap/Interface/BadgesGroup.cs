/*
 * Builds the island map's badge panel, with one badge for each offer or feature of the map's
 * event. Each badge's Clicked pushes its own event onto the shared EventQueue, so the panel never
 * handles clicks itself. The badges are arranged into a tree of groups, flattened into the
 * BadgeManager, shown, and then updated every frame by a repeating task on the root widget. The
 * typed badge properties look up the first badge of each type in the manager on every read instead
 * of holding their own references.
 */
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.Badges;
using Match.BuildYourIsland.SeasonalSpecialOffer;
using Match.BuildYourIsland.SpecialOffer;
using Match.BuildYourIsland.StarterPack;
using Match.BuildYourIsland.TicketMania;
using Match.BuildYourIsland.MonumentStatueIAP;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class BadgesGroup
	{
		public Widget Root { get; }
		public ShowHide ShowHideAni { get; }
		/// <summary>
		/// Each read queries BadgeManager again, so these reflect the badges the manager holds at
		/// that moment.
		/// </summary>
		public ExchangeBadge ExchangeBadge => BadgeManager.GetFirstBadgeOfType<ExchangeBadge>();
		public TicketMania.Badge TicketManiaBadge => BadgeManager.GetFirstBadgeOfType<TicketMania.Badge>();
		public StarterPack.Badge StarterPackBadge => BadgeManager.GetFirstBadgeOfType<StarterPack.Badge>();
		public SpecialOffer.Badge SpecialOfferBadge => BadgeManager.GetFirstBadgeOfType<SpecialOffer.Badge>();
		public SeasonalSpecialOfferBadge SeasonalSpecialOfferBadge => BadgeManager.GetFirstBadgeOfType<SeasonalSpecialOfferBadge>();
		public BadgeManager BadgeManager { get; }

		public BadgesGroup(Widget root, EventQueue queue, IslandMapDialog map)
		{
			Root = root;
			ShowHideAni = new ShowHide(root);
			// Badges are laid out inside the "ControlPanel" child, which must be a Frame or this
			// cast throws an InvalidCastException.
			BadgeManager = new BadgeManager((Frame)root["ControlPanel"]);

			var specialOfferBadge = new SpecialOffer.Badge(map.Event.SpecialOffer, true) {
				Clicked = () => queue.Enqueue(SpecialOfferBadgeClicked.Instance)
			};
			var exchangeBadge = new ExchangeBadge(map.Event) {
				Clicked = () => queue.Enqueue(ExchangeBadgeClicked.Instance)
			};
			var monumentsSeparateBadge = new MonumentsSeparateBadge(map.Event) {
				Clicked = () => queue.Enqueue(MonumentsSeparateBadgeClicked.Instance)
			};
			var ticketManiaBadge = new TicketMania.Badge(map.Event.TicketMania, true) {
				Clicked = () => queue.Enqueue(TicketManiaBadgeClicked.Instance)
			};
			var starterPackBadge = new StarterPack.Badge(map.Event.StarterPack, true) {
				Clicked = () => queue.Enqueue(StarterPackBadgeClicked.Instance)
			};
			// Creates one badge for each entry in MonumentStatueIAPs, and each click event carries
			// that entry as Value so the handler knows which offer was tapped. ToArray creates the
			// badges once, so enumerating the sequence again does not create new badge instances.
			var monumentStatueIAPBadges = Enumerable.Select(map.Event.MonumentStatueIAPs, e =>
				new MonumentStatueIAPBadge(e, true) {
					Clicked = () => queue.Enqueue(new MonumentStatueIAPBadgeClicked { Value = e })
				}).ToArray();
			var seasonalSpecialOfferBadge = new SeasonalSpecialOfferBadge(map.Event.SeasonalSpecialOffer, true) {
				Clicked = () => queue.Enqueue(SeasonalSpecialOfferBadgeClicked.Instance)
			};

			IBadgeManagerNode[] badgeRoots = new IBadgeManagerNode[] {
				new BadgeManagerTimeSortedGroup(specialOfferBadge, starterPackBadge, seasonalSpecialOfferBadge),
				new BadgeManagerTimeSortedGroup(monumentStatueIAPBadges),
				ticketManiaBadge,
				exchangeBadge,
				monumentsSeparateBadge
			};
			// The root group wraps the nodes, and GetBadges yields the individual badges that are
			// then registered with the manager one by one.
			var rootGroup = new BadgeManagerGroup(badgeRoots);
			foreach (var badge in rootGroup.GetBadges()) {
				BadgeManager.AddBadge(badge);
			}
			// Every badge is added before TryShowBadges, so it works on the full set. The panel is
			// then hidden instantly so it starts out hidden.
			BadgeManager.TryShowBadges();
			ShowHideAni.Hide(true);

			// Returning true keeps the repeat going, so the manager gets each frame's Delta for as
			// long as the root's task list runs it.
			Root.Tasks.Add(Task.Repeat(() => {
				BadgeManager.Update(Task.Current.Delta);
				return true;
			}));
		}
	}
}
