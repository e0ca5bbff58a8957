/*
 * Builds the events page with one badge per city, each cloned from the page's badge template into
 * Events/Content. A badge shows a locked, completed-tier or running state. A running event gets a
 * per-frame task that updates its countdown and, once the promo window ends, reruns setup on the
 * same badge, which removes it if the city is still incomplete.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Passport
{
	public class EventsRightPage : Page
	{		
		readonly Widget eventList;
		readonly Widget badgeTemplate;

		public EventsRightPage(PassportController passport, IEnumerable<City> cities) : base(passport, "EventsPage")
		{
			eventList = Root["Events/Content"];
			badgeTemplate = Root["BadgeTemplate"];
			
			Root.RunAnimation("Shown");

			// The coming-soon placeholder stays only when no cities are given.
			if (cities.Any()) {
				eventList["ComingSoonGroup"].UnlinkAndDispose();
			}
			
			foreach (var city in cities) {
				SetupEvent(city);
			}
			
			The.World.LayoutManager.Layout();
		}

		/// <summary>
		/// Called with a null group to create a badge, or with an existing group to refresh it.
		/// Incomplete cities past their promo end get no badge.
		/// </summary>
		void SetupEvent(City city, Widget eventGroup = null)
		{
			var promoUnlock = city.PromoUnlock();
			var t = TimeServer.GetTime();

			bool isCompleted = CityTools.IsCompleted(city);
			if (!isCompleted && t >= promoUnlock.End) {
				eventGroup?.UnlinkAndDispose();
				return;
			}
			
			if (eventGroup == null) {
				var node = badgeTemplate.Clone<Widget>();
				eventList.Nodes.Add(node);
				eventGroup = node["Badge"];
				eventGroup.ReplaceContent(Node.Load($"Shell/EventCities/{city.Id()}/PassportBadge"));
				eventGroup.Id = $"{city.Id()}Group";
			}

			((IText)eventGroup["Title"]).OverflowMode = TextOverflowMode.Minify;
			((IText)eventGroup["Timer"]).OverflowMode = TextOverflowMode.Minify;
			
			if (t < promoUnlock.Begin) {
				eventGroup.RunAnimation("Locked");
			} else if (isCompleted) {
				eventGroup.RunAnimation("Complete");
				if (CityTools.Is100PercentComplete(city)) {
					eventGroup["Complete"].RunAnimation("Complete100Percents");
				} else {
					// Tier flags are indexed from zero, so index 2 is the third tier and is
					// checked first to show the highest tier reached.
					var tiers = CityTools.GetCompletedTiers(city);
					if (tiers[2]) {
						eventGroup["Complete"].RunAnimation("ThirdTier");
					} else if (tiers[1]) {
						eventGroup["Complete"].RunAnimation("SecondTier");
					} else {
						eventGroup["Complete"].RunAnimation("FirstTier");
					}
				}
			} else {
				eventGroup.RunAnimation("Def");
				// apply time current visually
				Root.Tasks.Add(UpdateEventTask(city, eventGroup)).Advance(0);
			}

			eventGroup["BtnCityEvent"].Clicked = () => {
				Passport.SetPage(city, false);
			};	
			
			((IText)eventGroup["BtnClaim/Title"]).OverflowMode = TextOverflowMode.Minify;
			
			// apply current animation state visually
			eventGroup.ApplyAnimationImmediately();
		}

		IEnumerator<object> UpdateEventTask(City city, Widget eventGroup)
		{
			while (UpdateEventTimer(city, eventGroup)) {
				yield return null;
			}
			
			SetupEvent(city, eventGroup);
		}

		bool UpdateEventTimer(City city, Widget eventGroup)
		{
			var end = city.PromoUnlock().End;
			var t = TimeServer.GetTime();
			bool wait = t < end;
			if (wait) {
				eventGroup["Timer"].Text = Toolbox.GetFormattedTime((long) (end - t).TotalSeconds);
			}
			return wait;
		}
	}
}
