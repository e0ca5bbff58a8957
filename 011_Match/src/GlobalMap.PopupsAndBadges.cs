/*
 * Registers the map's promotional and event popups with a PopupManager and builds the map's event,
 * offer and city badges, which are then handed to a BadgeManager. The popups' and badges'
 * callbacks lead back into the map: they select or flash a city (SelectCityOrFlash), start one
 * (PlayCity), refresh counters or badges, or close the map and open the passport through
 * PassportTransitTask. InitBadges reuses the BadgeManager and the island badge once they exist,
 * but builds every other badge anew on each call. ReinitializeBadgesTask depends on that reuse and
 * does nothing until a BadgeManager has been created. Several popup callbacks read fields set in
 * InitBadges, such as buildYourIslandBadge and badgeManager, so those callbacks need InitBadges to
 * have run before they fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using SerializableAttribute = System.SerializableAttribute;
using Match.BuildYourIsland;
using Match.Tutorial;
using Match.Events;
using Match.Social;
using BingoEvent = Match.Bingo;
using static Match.Bingo;
using static Match.BuildingRush;
using Match.Tournament;
using static Match.TravelJar;
using static Match.Marathon;
using static Match.DailyEvent;
using static Match.DecorativeEvents.DecorativeEvent;
using static Match.DecorativeEventsLite.DecorativeEventLite;
using static Match.LiveOpsLite.LiveOpsLite;
using Match.Events.VIPAccount.IAP;
using Match.Events.VIPAccount.SpinTheWheel;
using Match.Components;
using Match.Events.GummyOlympics;
using static Match.Backpack;
using TicketMania = Match.BuildYourIsland.TicketMania.TicketMania;
using Match.BuildYourIsland.TicketMania;

using MonumentStatueIAPPopup = Match.BuildYourIsland.MonumentStatueIAP.MonumentStatueIAPPopup;
using MonumentStatueIAPMapBadge = Match.BuildYourIsland.MonumentStatueIAP.MapBadge;
using SeasonalSpecialOfferMapBadge = Match.BuildYourIsland.SeasonalSpecialOffer.MapBadge;
using SeasonalSpecialOfferPopup = Match.BuildYourIsland.SeasonalSpecialOffer.SeasonalSpecialOfferPopup;
using DecorativeEventMultiplierPopup = Match.DecorativeEvents.DecorativeEvent.DecorativeEventMultiplierPopup;
using DecorativeEventPopup = Match.DecorativeEvents.DecorativeEvent.DecorativeEventPopup;
using DecorativeEventEndedPopup = Match.DecorativeEvents.DecorativeEvent.DecorativeEventEndedPopup;
using DecorativeEventLiteMultiplierPopup = Match.DecorativeEventsLite.DecorativeEventLite.DecorativeEventLiteMultiplierPopup;
using DecorativeEventLitePopup = Match.DecorativeEventsLite.DecorativeEventLite.DecorativeEventLitePopup;
using DecorativeEventLiteEndedPopup = Match.DecorativeEventsLite.DecorativeEventLite.DecorativeEventLiteEndedPopup;
using LiveOpsLitePopup = Match.LiveOpsLite.LiveOpsLite.LiveOpsLitePopup;
using Badge = Match.Badge;
using EoCTournamentPromoPopup = Match.Tournament.EoCTournamentPromoPopup;
using TimeTrialEventPopup = Match.Events.TimeTrialEventPopup;
using TimeTrialEventBadge = Match.Events.TimeTrialEventBadge;
using Bingo = Match.Bingo;
using EoCTournamentBadge = Match.Tournament.EoCTournamentBadge;
using BingoBadge = Match.Bingo.BingoBadge;
using Popup = Match.BuildYourIsland.StarterPack.Popup;

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		private void InitPopups()
		{
			// The gate is passed as a lambda, so it is checked against the map's state each time
			// it is called, not fixed now. Popups are allowed only while the map is shown, is not
			// closing and the game is not locked.
			PopupManager = new PopupManager(() => !closing && IsShown && !UpdateForcer.IsGameLocked);

			// Captured once at registration. The marathon and backpack popup callbacks below
			// compare against this value, not against the city that is current when the player
			// responds.
			City currentCity = The.Progress.GetCurrentCity();
			// Popups are handed to PopupManager one at a time in the order of the calls that
			// follow.
			PopupManager.AddPopup(new Match.BuildYourIsland.StarterPack.Popup(The.EventManager.BuildYourIsland.StarterPack));
			PopupManager.AddPopup(new Match.BuildYourIsland.SpecialOffer.Popup(The.EventManager.BuildYourIsland.SpecialOffer));
			foreach (Match.BuildYourIsland.MonumentStatueIAP.MonumentStatueIAP monumentStatueIAP in The.EventManager.BuildYourIsland.MonumentStatueIAPs)
			{
				// One popup for each monument statue IAP. The Purchased lambda reads
				// buildYourIslandBadge only when it runs, so it needs InitBadges to have set that
				// field by then.
				PopupManager.AddPopup(new MonumentStatueIAPPopup(monumentStatueIAP)
				{
					Purchased = () => {
						buildYourIslandBadge.Refresh(false);
					}
				});
			}
			// A seasonal offer purchase goes straight into playing the island city instead of only
			// refreshing a badge.
			PopupManager.AddPopup(new SeasonalSpecialOfferPopup(The.EventManager.BuildYourIsland.SeasonalSpecialOffer) {
				Purchased = () => {
					PlayCity(City.BuildYourIsland);
				}
			});

			BingoPopup bingo = new BingoPopup(Root, The.EventManager.ActualBingo, null);
			PopupManager.AddPopup(bingo);
			PopupManager.AddPopup(new GameroomDeprecationPopup());

			// This check and the one near the end of the method are exact opposites, so only one
			// EoC tournament promo popup is registered. Whether the tutorial is shown decides
			// whether it goes early or late in the order.
			if (!TutorialType.EoCTournamentIntro.IsShown())
			{
				PopupManager.AddPopup(new EoCTournamentPromoPopup(this, The.EventManager.EoCTournament));
			}

			PopupManager.AddPopup(new Match.Tournament.TournamentPromoPopup(this, The.EventManager.ActualTournament));
			PopupManager.AddPopup(new Match.Tournament.TeamTournamentPromoPopup(this, The.EventManager.TeamTournament));
			PopupManager.AddPopup(new Match.Events.CascadeEventPromoPopup(The.EventManager.ActualCascadeEvent));

			PopupManager.AddPopup(new TimeTrialEventPopup(this, The.EventManager.TimeTrialEvent));

			// The flag tells the callback whether the gift came with a passport badge. The voucher
			// counter is refreshed either way, and only the passport case queues a transit that
			// closes the map and opens the passport with no page strategy.
			AnniversaryPromoPopup AnniversaryPromoPopup = new AnniversaryPromoPopup((isSpecialGiftWithPassportBadge) => {
				RefreshVoucherCounter(false);
				if (isSpecialGiftWithPassportBadge)
				{
					The.World.Tasks.Add(PassportTransitTask(null));
				}
			});
			PopupManager.AddPopup(AnniversaryPromoPopup);

			// Vladivostok, Seattle and KeyWest each get the special promo popup, but only when
			// they are in cityInfoChain.
			if (cityInfoChain.Contains(City.Vladivostok))
			{
				SpecialCityPromoPopup vladivostokPopup = new SpecialCityPromoPopup(City.Vladivostok, OnAcceptCityPromo);
				PopupManager.AddPopup(vladivostokPopup);
			}
			if (cityInfoChain.Contains(City.Seattle))
			{
				SpecialCityPromoPopup seattlePopup = new SpecialCityPromoPopup(City.Seattle, OnAcceptCityPromo);
				PopupManager.AddPopup(seattlePopup);
			}
			if (cityInfoChain.Contains(City.KeyWest))
			{
				SpecialCityPromoPopup keyWestPopup = new SpecialCityPromoPopup(City.KeyWest, OnAcceptCityPromo);
				PopupManager.AddPopup(keyWestPopup);
			}

			// Those three cities are excluded here, so no city gets both popup kinds. Every other
			// ActualCityInfo in the chain gets a common promo popup. The city list is copied with
			// ToList before the loop runs.
			foreach (var city in cityInfoChain.Where(info => info is ActualCityInfo && info.City != City.Vladivostok && info.City != City.Seattle && info.City != City.KeyWest).Select(info => info.City).ToList())
			{
				var cityPopup = new CommonCityPromoPopup(city, OnAcceptCityPromo);
				PopupManager.AddPopup(cityPopup);
			}

			var kingPackPromoPopup = new KingPackPromoPopup(() => {
				OpenStore(true, ShopPages.None);
			});
			PopupManager.AddPopup(kingPackPromoPopup);

			// The callback checks IsClosed and closing first, because it can run after the map has
			// started closing. With marathonInNextCity set, the current city is selected whatever
			// the answer. Otherwise the player must accept and the marathon must be active at
			// currentCity, the city captured when the popups were registered.
			var marathonPromoPopup = new Match.Marathon.MarathonPromoPopup(marathonInNextCity, accepted => {
				if (!IsClosed && !closing)
				{
					if (marathonInNextCity)
					{
						SelectCityOrFlash(GetCurrentCityInfo());
					}
					else
					{
						if (accepted && The.EventManager.Marathon.IsActiveAt(currentCity))
						{
							SelectCityOrFlash(GetCurrentCityInfo());
						}
					}
				}
				},
				The.EventManager.Marathon
			);
			PopupManager.AddPopup(marathonPromoPopup);

			var buildingRushPromoPopup = new BuildingRush.BuildingRushPromoPopup(() => {
				// Selects a city only when the building rush city has an entry in cityInfoChain
				// and the map is still open. Otherwise the callback does nothing.
				if (!IsClosed && !closing && cityInfoChain.TryGetValue(The.Progress.BuildingRushState.City.Value, out var buildingRushCityInfo))
				{
					SelectCityOrFlash(buildingRushCityInfo);
				}
			}, The.EventManager.BuildingRush);
			PopupManager.AddPopup(buildingRushPromoPopup);

			var communityGoalPopup = new Match.CommunityGoal.CommunityGoalPopup();
			PopupManager.AddPopup(communityGoalPopup);

			var marbleEventPopup = new Match.MarbleEvent.MarbleEventPopup(null, The.EventManager.MarbleEvent);
			PopupManager.AddPopup(marbleEventPopup);

			var marbleEventEndedPopup = new Match.MarbleEvent.MarbleEventEndedPopup(The.EventManager.MarbleEvent);
			PopupManager.AddPopup(marbleEventEndedPopup);

			// On acceptance, and only while the event is active and the map is open, the first
			// decorative event badge has its item count refreshed and cascade scores are applied
			// silently. GetFirstBadgeOfType relies on InitBadges having registered that badge.
			var decorativeEventPopup = new DecorativeEventPopup(this, The.EventManager.DecorativeEvent, () => 
			{
				if (!closing && !IsClosed && The.EventManager.DecorativeEvent.IsActive())
					{
						badgeManager.GetFirstBadgeOfType<Match.DecorativeEvents.DecorativeEvent.Badge>()
								.RefreshItemsCount(true);
						The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
					}
			});
			PopupManager.AddPopup(decorativeEventPopup);

			var decorativeEventEndedPopup = new DecorativeEventEndedPopup(The.EventManager.DecorativeEvent);
			PopupManager.AddPopup(decorativeEventEndedPopup);

			var decorativeEventMultiplierPopup = new DecorativeEventMultiplierPopup(The.EventManager.DecorativeEvent);
			PopupManager.AddPopup(decorativeEventMultiplierPopup);

			// Same flow as the decorative event popup above, but for the Lite event and the Lite
			// badge type.
			var decorativeEventLitePopup = new DecorativeEventLitePopup(this, The.EventManager.DecorativeEventLite, () => 
			{
				if (!closing && !IsClosed && The.EventManager.DecorativeEventLite.IsActive())
				{
						badgeManager.GetFirstBadgeOfType<Match.DecorativeEventsLite.DecorativeEventLite.Badge>()
								.RefreshItemsCount(true);
						The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
					}
			});
			PopupManager.AddPopup(decorativeEventLitePopup);

			var decorativeEventLiteEndedPopup = new DecorativeEventLiteEndedPopup(The.EventManager.DecorativeEventLite);
			PopupManager.AddPopup(decorativeEventLiteEndedPopup);

			var decorativeEventLiteMultiplierPopup = new DecorativeEventLiteMultiplierPopup(The.EventManager.DecorativeEventLite);
			PopupManager.AddPopup(decorativeEventLiteMultiplierPopup);

			// Lives display and event behaviour are refreshed only when LimitLives returns true. A
			// false result leaves both untouched.
			var trialLifeLifter = new TrialLifeLifter.TrialLifeLifter.Popup(The.EventManager.TrialLifeLifter, () => 
			{
				if (The.Progress.LimitLives())
				{
					livesComponent.LivesChanged();
					The.EventManager.TrialLifeLifter.RefreshBehavior();
				}
			});
			PopupManager.AddPopup(trialLifeLifter);

			var ticketManiaPopup = new Match.BuildYourIsland.TicketMania.Popup(The.EventManager.TicketMania);
			PopupManager.AddPopup(ticketManiaPopup);

			// Selects the city captured at registration, not the city that is current when the
			// callback runs.
			var backpackPopup = new Backpack.BackpackPopup(() => {
				if (!IsClosed && !closing)
				{
					SelectCityOrFlash(currentCity);
				}
			}, The.EventManager.Backpack);
			PopupManager.AddPopup(backpackPopup);

			var giftPromoPopup = new GiftPromoPopup(() => {
				RefreshVoucherCounter(immediate: false);
			});
			PopupManager.AddPopup(giftPromoPopup);

			// The chain is checked again inside the callback, when the player accepts, before it
			// is indexed by key.
			if (cityInfoChain.Contains(City.MutableCity))
			{
				var reskinnableCityPopup = new ReskinnableCityPromoPopup(City.MutableCity, () => {
					if (cityInfoChain.Contains(City.MutableCity))
					{
						SelectCityOrFlash(cityInfoChain[City.MutableCity]);
					}
				});
				PopupManager.AddPopup(reskinnableCityPopup);
			}

			if (cityInfoChain.Contains(City.WeekendGetawayCity))
			{
				var reskinnableCityPopup = new ReskinnableCityPromoPopup(City.WeekendGetawayCity, () => {
					if (cityInfoChain.Contains(City.WeekendGetawayCity))
					{
						SelectCityOrFlash(cityInfoChain[City.WeekendGetawayCity]);
					}
                });
                PopupManager.AddPopup(reskinnableCityPopup);
            }

			PopupManager.AddPopup(new GoldenOfferPopup(The.EventManager.TicketMania));

			// Goes through every City value and keeps the puzzle event cities that are in the
			// chain. Since C# 5 each foreach iteration has its own puzzleCity, so each callback
			// plays its own city. Accepting calls PlayCity, not SelectCityOrFlash.
			foreach (var puzzleCity in Toolbox.GetEnumValues<City>().Where(c => c.IsPuzzleEventCity()))
			{
				if (cityInfoChain.Contains(puzzleCity))
				{
					var reskinnableCityPopup = new ReskinnableCityPromoPopup(puzzleCity, () => {
						if (cityInfoChain.Contains(puzzleCity))
						{
							PlayCity(GetCityInfo(puzzleCity));
						}
					});
					PopupManager.AddPopup(reskinnableCityPopup);
				}
			}

			if (TutorialType.EoCTournamentIntro.IsShown())
			{
				PopupManager.AddPopup(new Match.Tournament.EoCTournamentPromoPopup(this, The.EventManager.EoCTournament));
			}

			// The attraction animation task gets a predicate that is false while PopupManager is
			// busy.
			PopupManager.AddPopup(new LiveOpsLitePopup(null, The.EventManager.LiveOpsLite, () => 
			{
				Root.Tasks.Add(livesComponent.ShowLiveOpsLiteAttractionAnimationTask(() => !PopupManager.Busy));
			}));
			PopupManager.AddPopup(new Match.Events.VIPAccount.IAP.EventPopup(The.EventManager.VIPAccount.IAPEvent, this));
			PopupManager.AddPopup(new Match.Events.VIPAccount.SpinTheWheel.EventPopup(this, The.EventManager.VIPAccount.SpinTheWheelEvent));

			PopupManager.AddPopup(new Match.Events.GummyOlympics.GummyOlympicsPromoPopup(The.EventManager.GummyOlympics, () => 
			{
				// Only the first GummyOlympicsCityInfo in the chain is used. Nothing happens if
				// there is none or if its pin cannot be viewed.
				CityInfo gummyOlympicsCityInfo = cityInfoChain.FirstOrDefault(info => info is GummyOlympicsCityInfo);
				if (gummyOlympicsCityInfo != null && gummyOlympicsCityInfo.CanPinBeViewed())
				{
					SelectCityOrFlash(gummyOlympicsCityInfo);
				}
			}, this));
		}

/// <summary>
/// Closes the map before yielding the passport opening. A null strategy, as in the anniversary
/// popup, passes no page selection. The decorative event badges pass strategies that carry an
/// optional message popup id.
/// </summary>
public IEnumerator<object> PassportTransitTask(Match.Passport.IPageSelectionStrategy strategy)
		{
			Close();
			yield return OpenPassport(strategy);
		}

		/// <summary>
		/// As an iterator, none of this body runs until the task is first stepped. It exits at once
		/// if InitBadges has never created a manager.
		/// </summary>
		private IEnumerator<object> ReinitializeBadgesTask()
		{
			if (badgeManager == null)
			{
				yield break;
			}
			// Builds fresh badges into the existing manager, then asks it to show them with true.
			InitBadges();
			badgeManager.TryShowBadges(true);
		}

		private void InitBadges()
		{
			Logger.Write("[GlobalMap] InitBadges");
			City currentCity = The.Progress.GetCurrentCity();

			if (badgeManager == null)
			{
				// The manager is created once, on the ControlPanel frame found under Root, and
				// kept for later reinitialization.
				Lime.Frame controlPanel = Root.Find<Lime.Frame>("ControlPanel");
				this.badgeManager = new BadgeManager(controlPanel);
			}
			if (buildYourIslandBadge == null)
			{
				// The island badge and its click and double-tap handlers are set up only in this
				// block. Later calls do not create it again or add the handlers a second time.
				buildYourIslandBadge = new Match.BuildYourIsland.Badge(The.EventManager.BuildYourIsland, Root["BuildYourIslandBadge"]);
				buildYourIslandBadge.Clicked += IslandBadgeClicked;
				buildYourIslandBadge.DoubleTapComponent.OnDoubleTap += () => PlayCity(City.BuildYourIsland);
			}
			// Regular and FTUE journey events each get their own tournament, cascade and bingo
			// badge. Both variants of each are added to the badge groups below.
			var tournamentBadge = new Match.Tournament.TournamentBadge(this, The.EventManager.Tournament);
			var tournamentBadgeFtue = new Match.Tournament.TournamentBadge(this, The.EventManager.FTUEJourneyEvent.Tournament);
			var teamTournamentBadge = new Match.Tournament.TeamTournamentBadge(this, The.EventManager.TeamTournament);
			var eocTournamentBadge = new Match.Tournament.EoCTournamentBadge(this, 2, The.EventManager.EoCTournament);
			var cascadeEventBadge = new Match.Events.CascadeEventBadge(The.EventManager.CascadeEvent, this);
			var cascadeEventBadgeFtue = new Match.Events.CascadeEventBadge(The.EventManager.FTUEJourneyEvent.CascadeEvent, this);
			var buildingRushBadge = new BuildingRush.Badge(currentCity, The.Progress, The.EventManager.BuildingRush, () => SelectCityOrFlash(currentCity), PlayCity);
			// On a click, TravelJar gets Root and a predicate that lets it show dialogs only while
			// the map is the top dialog and dialogs are allowed.
			var travelJarBadge = new TravelJar.Badge(The.EventManager.TravelJar, () => {
					The.EventManager.TravelJar.BadgeClicked(Root, () => IsTopDialog() && allowToShowDialogs);
				});
			var dailyEventBadge = new DailyEventBadge(PlayCity);

			// Unlike the marathon popup, both callbacks ask for the current city when the player
			// taps, not the city captured at the start of InitBadges.
			var marathonBadge = new Match.Marathon.MarathonBadge(The.Progress.MarathonType, currentCity, The.EventManager.Marathon, () => {
				if (The.EventManager.Marathon.IsActiveAt(The.Progress.GetCurrentCity()))
				{
					SelectCityOrFlash(GetCurrentCityInfo());
				}
			}, () => {
				if (The.EventManager.Marathon.IsActiveAt(The.Progress.GetCurrentCity()))
				{
					PlayCity(GetCurrentCityInfo());
				}
			});

			var starterPackBadge = new StarterPackBadge();

			var cityBadges = InitEventCityBadges();

			// promoCityBadge stays null when there is no promo city. Like the other optional city
			// badges below, it is still added to cityBadges as a null entry.
			var promoCityInfo = GetPromoCity(true, true, true, true);
			Badge promoCityBadge = null;
			if (promoCityInfo != null)
			{
				promoCityBadge = new PromoCityBadge(promoCityInfo.City, () => SelectCityOrFlash(promoCityInfo), () => PlayCity(promoCityInfo));
			}

			Badge mutableCityBadge = null;
			CityInfo mutableCityInfo;
			if (cityInfoChain.TryGetValue(City.MutableCity, out mutableCityInfo))
			{
				mutableCityBadge = new MutableCityBadge(() => SelectCityOrFlash(mutableCityInfo), () => PlayCity(mutableCityInfo));
			}

			Badge weekendGetawayCityBadge = null;
			CityInfo weekendGetawayCityInfo;
			if (cityInfoChain.TryGetValue(City.WeekendGetawayCity, out weekendGetawayCityInfo))
			{
				weekendGetawayCityBadge = new WeekendGetawayCityBadge(() => SelectCityOrFlash(weekendGetawayCityInfo), () => PlayCity(weekendGetawayCityInfo));
			}

			List<Badge> puzzlesCityBadges = new List<Badge>();
			// One badge for each PuzzleCityInfo in the chain. Each click first tries to attach the
			// city's bundle.
			foreach (var puzzleCityInfo in cityInfoChain.OfType<PuzzleCityInfo>())
			{
				var badge = new PuzzleCityBadge(puzzleCityInfo.City, () =>
				{
					// With the bundle attached, a promo dialog is opened, and accepting it plays
					// the puzzle city. The dialog's second callback argument is ignored.
					if (puzzleCityInfo.GetBundle().Attach())
					{
						var dialog = new ReskinnableCityPromoDialog(puzzleCityInfo.City, puzzleCityInfo.Id, (accepted, _) => {
							if (accepted)
							{
								PlayCity(puzzleCityInfo);
							}
						});
					}
					else
					{
						// With the bundle not attached, a downloading message is shown when the
						// network is available. Without network, a no-connection alert is opened
						// instead.
						if (Toolbox.IsNetworkAvailable())
						{
							ShowTutorialScene(new TutorialInfo() {
									Text = "[26883]Downloading new content. Please wait a while.",
									Accent = TutorialAccent.None,
									SamAnimation = TravelMatch.Types.Sam.SamAnimation.TappingWithFriendly,
									CloseMode = TutorialCloseMode.TapAnywhere
								}).ReloadFrame(null);
						}
						else
						{
							new NoInternetConnectionDialog(Layer.Alert);
						}
					}
				});
				puzzlesCityBadges.Add(badge);
			}

			// Everest uses the first matching city info, while the reef badge below uses the last
			// match.
			var everestCityInfo = cityInfoChain.Where(IsCityInfoEverest).FirstOrDefault();
			Badge everestBadge = null;
			if (everestCityInfo != null)
			{
				everestBadge = new EverestBadge(everestCityInfo.City, () => SelectCityOrFlash(everestCityInfo), () => PlayCity(everestCityInfo));
			}
			
			var reefCityInfo = cityInfoChain.Where(IsCityInfoReef).LastOrDefault();
			Badge reefBadge = null;
			if (reefCityInfo != null)
			{
				reefBadge = new BigBarrierReefBadge(reefCityInfo.City, () => SelectCityOrFlash(reefCityInfo), () => PlayCity(reefCityInfo));
			}

			Badge gummyOlympicsBadge = null;
			CityInfo gummyOlympicsCityInfo;
			// The badge is created only when the chain has a GummyOlympics entry. Both callbacks
			// look the city up again on each tap and need IsAvailable to return true.
			if (cityInfoChain.TryGetValue(City.GummyOlympics, out gummyOlympicsCityInfo))
			{
				gummyOlympicsBadge = new Match.Events.GummyOlympics.GummyOlympicsBadge(The.EventManager.GummyOlympics, 
					() =>  
					{
						var city = cityInfoChain.FirstOrDefault(c => c.City == City.GummyOlympics);
						if (city != null && city.IsAvailable())
						{
							SelectCityOrFlash(city);
						}
					}, 
					() => 
					{
						var city = cityInfoChain.FirstOrDefault(c => c.City == City.GummyOlympics);
						if (city != null && city.IsAvailable())
						{
							PlayCity(city);
						}
					});
			}

			// Optional city badges go in even when null, followed by the puzzle city badges.
			cityBadges.AddRange(new[] { promoCityBadge, everestBadge, reefBadge, mutableCityBadge, weekendGetawayCityBadge, gummyOlympicsBadge });
			cityBadges.AddRange(puzzlesCityBadges);

			var communityGoalBadge = new Match.CommunityGoal.Badge();
			var marbleEventBadge = new Match.MarbleEvent.Badge(this, The.EventManager.MarbleEvent)
			{
				ForceShowImmediately = true
			};
			// Whenever the callback runs, cascade scores are applied. The item count is refreshed
			// only while the map is open.
			var decorativeEventBadge = new Match.DecorativeEvents.DecorativeEvent.Badge(this, The.EventManager.DecorativeEvent, null, (b, eventCompleted) =>
			{
				if (!IsClosed && !closing)
				{
					b.RefreshItemsCount(true);
				}
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
				// When the event is completed and progress data exists, the map hands off to the
				// passport and returns early, so TryShowPopupsTask is not queued. If the passport
				// is unavailable, an alert is shown instead.
				if (eventCompleted)
				{
					var currentEvent = The.Progress.DecorativeEventData?.CurrentProgress;
					if (currentEvent != null)
					{
						string messagePopupId = null;
						// The event name is passed as the message popup id only after the
						// decorative event passport tutorial has been shown. Otherwise the
						// strategy gets null.
						if (TutorialType.DecorativeEventPassport.IsShown())
						{
							messagePopupId = currentEvent.EventName;
						}
						
						string message;
						if (Toolbox.TryGetPassportUnavailableMessage(out message))
						{
							new AlertDialog(message, Layer.Alert);
						}
						else
						{
							TransitionScreen.Transit(PassportTransitTask(new Match.Passport.OpenDecorativeEventStrategy(messagePopupId)));
						}
						
						return;
					}
				}

				// This is reached when the event is not completed or no progress data exists. It
				// queues another popup check on Root.
				Root.Tasks.Add(PopupManager.TryShowPopupsTask(this));
			})
			{
				ForceShowImmediately = true
			};
			// The reset comes after the badge is constructed. Moving it above the constructor
			// would change what the constructor can read from the event.
			The.EventManager.DecorativeEvent.CollectedItemsToAdd = 0;
			var multiplierBadge = new Match.DecorativeEvents.DecorativeEvent.MultiplierBadge(The.EventManager.DecorativeEvent)
			{
				ForceShowImmediately = true
			};

			// Mirrors the decorative event badge callback, but uses the Lite progress data, Lite
			// tutorial and Lite passport strategy.
			var decorativeEventBadgeLite = new Match.DecorativeEventsLite.DecorativeEventLite.Badge(this, The.EventManager.DecorativeEventLite, null, (b, eventCompleted) =>
			{
				if (!IsClosed && !closing)
				{
					b.RefreshItemsCount(true);
				}
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
				if (eventCompleted)
				{
					var currentEvent = The.Progress.DecorativeEventLiteData?.CurrentProgress;
					if (currentEvent != null)
					{
						string messagePopupId = null;
						if (TutorialType.DecorativeEventLitePassport.IsShown())
						{
							messagePopupId = currentEvent.EventName;
						}
						
						string message;
						if (Toolbox.TryGetPassportUnavailableMessage(out message))
						{
							new AlertDialog(message, Layer.Alert);
						}
						else
						{
							TransitionScreen.Transit(PassportTransitTask(new Match.Passport.OpenDecorativeEventLiteStrategy(messagePopupId)));
						}
						
						return;
					}
				}

				Root.Tasks.Add(PopupManager.TryShowPopupsTask(this));
			})
			{
				ForceShowImmediately = true
			};
			// Reset after the Lite badge is built, in the same order as for the regular decorative
			// event.
			The.EventManager.DecorativeEventLite.CollectedItemsToAdd = 0;
			var multiplierBadgeLite = new Match.DecorativeEventsLite.DecorativeEventLite.MultiplierBadge(The.EventManager.DecorativeEventLite)
			{
				ForceShowImmediately = true
			};

			Match.LiveOpsLite.LiveOpsLite.Badge liveOpsLiteBadge = new Match.LiveOpsLite.LiveOpsLite.Badge(The.EventManager.LiveOpsLite, () =>
			{
				SelectCity(GetCurrentCityInfo(), false);
			});
			// Both taps use the city captured at the start of InitBadges. The third lambda reports
			// whether that city's assets are available.
			var backpackBadge = new Backpack.Badge(
				(backpack) => SelectCityOrFlash(currentCity), 
				() => PlayCity(currentCity),
				() => currentCity.IsAssetsAvailable(),
				The.EventManager.Backpack
			);

			var bingoBadge = new Match.Bingo.BingoBadge(The.EventManager.Bingo, this, currentCity);
			var bingoFtue = new Match.Bingo.BingoBadge(The.EventManager.FTUEJourneyEvent.BingoEvent, this, currentCity);
			var ticketManiaBadge = new Match.BuildYourIsland.TicketMania.MapBadge(The.EventManager.TicketMania);
			var starterPackBadgeBYI = new Match.BuildYourIsland.StarterPack.MapBadge(The.EventManager.BuildYourIsland.StarterPack, this);
			var specialOfferBadgeBYI = new Match.BuildYourIsland.SpecialOffer.MapBadge(The.EventManager.BuildYourIsland.SpecialOffer, this);
			var vipAccountBadges = The.EventManager.VIPAccount.GetBadges(this);
			var timeTrialBadge = new Match.Events.TimeTrialEventBadge(The.EventManager.TimeTrialEvent, this, PlayCity);
			var conversionOffersBadge = new Match.Events.ConversionOffersBadge(The.EventManager.ConversionOffers);

			// One map badge for each monument statue IAP. After a purchase, the island badge is
			// refreshed and the new statue tutorial is queued, but only when the tutorial's
			// ShouldShow returns true.
			List<Badge> monumentStatuesBadges = new List<Badge>();
			foreach (var monumentStatueIAP in The.EventManager.BuildYourIsland.MonumentStatueIAPs)
			{
				monumentStatuesBadges.Add(new Match.BuildYourIsland.MonumentStatueIAP.MapBadge(monumentStatueIAP, this) {
						Purchased = () => {
							var shouldPlayEvent = new GlobalMap.IslandNewMonumentStatueTutorial();
							if (shouldPlayEvent.ShouldShow(this))
							{
								buildYourIslandBadge.Refresh(false);
								Root.Tasks.Add(shouldPlayEvent.PlayEventTask(this));
							}
						}
					}
				);
			}

			var specialOfferSeasonalBadgeBYI = new Match.BuildYourIsland.SeasonalSpecialOffer.MapBadge(The.EventManager.BuildYourIsland.SeasonalSpecialOffer, this)
			{
				Purchased = () => PlayCity(City.BuildYourIsland)
			};

			// Backpack, marathon and LiveOpsLite come first. After them come one badge for each
			// ExtraLives entry, then the trial life lifter badge and the ticket mania badge.
			var feedbackBadges = new List<Badge>() {
				backpackBadge,
				marathonBadge,
				liveOpsLiteBadge
			};
			foreach (Match.ExtraLives.ExtraLives extraLives in The.EventManager.ExtraLives)
			{
				feedbackBadges.Add(new Match.ExtraLives.Badge(extraLives));
			}
			feedbackBadges.Add(new TrialLifeLifter.TrialLifeLifter.Badge(The.EventManager.TrialLifeLifter));
			feedbackBadges.Add(ticketManiaBadge);

			// The nesting sets how badges are grouped with one another. GetBadges turns this tree
			// into the flat sequence that is added to the manager one badge at a time.
			BadgeManagerGroup badgeManagerGroup = new BadgeManagerGroup(
				conversionOffersBadge,
				new BadgeManagerGroup(vipAccountBadges),
				eocTournamentBadge,
				new BadgeManagerTimeSortedGroup(cityBadges),
				new BadgeManagerTimeSortedGroup(monumentStatuesBadges),
				new BadgeManagerTimeSortedGroup(travelJarBadge, starterPackBadge, starterPackBadgeBYI, specialOfferBadgeBYI, specialOfferSeasonalBadgeBYI),
				timeTrialBadge,
				new BadgeManagerTimeSortedGroup(new BadgeManagerGroup(decorativeEventBadge, multiplierBadge), new BadgeManagerGroup(decorativeEventBadgeLite, multiplierBadgeLite), bingoBadge, bingoFtue, teamTournamentBadge, tournamentBadge, tournamentBadgeFtue, marbleEventBadge),
				new BadgeManagerTimeSortedGroup(buildingRushBadge, cascadeEventBadgeFtue, cascadeEventBadge),
				new BadgeManagerTimeSortedGroup(feedbackBadges),
				new BadgeManagerTimeSortedGroup(dailyEventBadge, communityGoalBadge)
			);

			foreach (var badge in badgeManagerGroup.GetBadges())
			{
				badgeManager.AddBadge(badge);
			}

			Logger.Write("[GlobalMap] InitBadges completed");
		}

		/// <summary>
		/// A bundle that is not attached always wins: a downloading message is shown and nothing
		/// else happens. Otherwise the minigame takes precedence over selecting the island city.
		/// </summary>
		void IslandBadgeClicked()
		{
			var buildYourIsland = The.EventManager.BuildYourIsland;
			if (buildYourIsland.Bundle.IsAttached() == false)
			{
				TutorialInfo tutorialInfo = new TutorialInfo() {
					Text = "[26883]Downloading new content. Please wait a while.",
					Accent = TutorialAccent.None,
					SamAnimation = TravelMatch.Types.Sam.SamAnimation.TappingWithFriendly,
					CloseMode = TutorialCloseMode.TapAnywhere
				};
				ShowTutorialScene(tutorialInfo);
				return;
			}

			if (buildYourIsland.ShouldPlayMinigame())
			{
				// Returns at once after asking to reopen with the minigame, so the island city is
				// not also selected.
				ReopenWithIslandMiniGame();
				return;
			}

			SelectCityOrFlash(this.buildYourIslandCityInfo);
		}
	}
}
