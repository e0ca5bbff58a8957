/*
 * Extends the map dialog with collectible characters and per-city map events. When a key tier is
 * finished on a collectible's level, the collectible shows its character and, after the gold
 * reward, queues FlyingItemTask. That coroutine flies the item to the character with the camera
 * following, waits out popups, then opens the bubble and may give the reward. ExtendedCollectible
 * records rewarded collectibles by marker name, and AfterBuildingCollectible introduces its
 * character once a given key building is built. CityEvents sends AddOffer/AddSpot calls through
 * swappable delegates, so one event list either builds map objects (CreateEvents) or yields Info
 * records (EnumerateEvents).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using Match.CityConstructorMode;
using Launcher;
using Match.ScreensAndDialogs;
using Launcher.AbTests;
using Match.Tournament;
using RoomConstructorMode;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		public abstract partial class BasicCollectible
		{
			public class CollectibleMetadata
			{
				public string CharRootName;
				public string GoalString;
				public string InitialString;
				public string IconTexturePath;
			}

			protected enum Status
			{
				NotShownYet,
				Collecting,
				Reward,
				Done,
			};

			/// <summary>
			/// Acts only for a completed key tier on a main level (negative subLevel), while
			/// collecting or awaiting reward, and only if this collectible has an item on that
			/// level.
			/// </summary>
			private void OnTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
			{
				if (completedKeyTier && (status == Status.Collecting || status == Status.Reward) &&
				subLevel < 0 && HasItemOnLevel(level)
				)
				{
					characterClickGivesReward = false;

					// The marker name is the key for the tier reward icon; if it is empty, a
					// warning is logged and the dialog gets no icon.
					if (!string.IsNullOrEmpty(GetDialogMarkerName()))
					{
						dialog.SetTierReward(GetDialogMarkerName(), GetIconTexturePath());
					}
					else
					{
						Logger.Write(LogLevel.Warning, "Icon is not specified for collectible {0}",
						GetCharacterRootWidgetName());
					}

					// The character and bubble are revealed only if at least one item is
					// collected; the bubble stays locked until FlyingItemTask unlocks it after the
					// flight.
					if (CalcCollectedItems() > 0)
					{
						characterRoot.Visible = true;
						characterRoot.RunAnimation("Shown");
						bubbleGroup.RunAnimation(status == Status.Reward? "Progress" : "BeforeGet");
						bubbleLocked = true;

						// The flight is deferred until the gold reward finishes, then queued on
						// the map's task list.
						m.OnAfterGoldReward += () =>
						{
							m.tasks.Add(FlyingItemTask(level));
						};
					}
				}
			}

			/// <summary>
			/// Coroutine: yielding 0 waits a frame, and yielding a widget or a number is passed to
			/// the task runner to wait on. Drag is locked from the flight's end until the task
			/// finishes.
			/// </summary>
			protected virtual IEnumerator<object> FlyingItemTask(int level)
			{
				var group = map[GetFlyingItemRootWidgetName()];

				Vector2? specificTargetCoords = null;
				// For cities at or after Catalina in enum order, the item aims at the inner
				// character node, in the coordinates of characterRoot's parent; otherwise no
				// target is passed to SetupSplinyThing.
				if (m.City >= City.Catalina)
				{
					var targetForItem = characterRoot.TryFindNode("GemShardsCharacter/Character");

					if (targetForItem != null && targetForItem.AsWidget != null)
					{
						specificTargetCoords = targetForItem.AsWidget.CalcPositionInSpaceOf(characterRoot.ParentWidget);
					}
				}

				m.SetupSplinyThing(group, m.bullets[level].Position, specificTargetCoords);
				// While the item flies, the camera follows it each update at minimum zoom; the
				// handler is removed once the animation stops.
				UpdateHandler itemUpdateHandler = delta =>
				{
					m.ZoomAndFlyTo(group["Item"].Position, m.MapScaleMin, snap: false, configurable: false);
				};
				group.Updated += itemUpdateHandler;

				group.RunAnimation("Start");

				// While popups are blocked the flight is frozen by setting speed to 0, and the
				// previous speed is restored afterwards.
				while (group.IsRunning) {
					if (!m.CanShowPopups()) {
						var oldAnimSpeed = group.AnimationSpeed;
						group.AnimationSpeed = 0;
						while (!m.CanShowPopups()) { yield return 0; }
						group.AnimationSpeed = oldAnimSpeed;
					}
					yield return 0;
				}
				group.Updated -= itemUpdateHandler;

				// The camera zooms back to maximum scale on the item's final position, and the
				// next loop waits for that flight and for popups to be allowed.
				m.ZoomAndFlyTo(group["Item"].Position, m.MapScaleMax, snap: false, configurable: false);

				while (!m.CanShowPopups() || m.flyingToViewTarget) { yield return 0; }

				m.lockDragging = true;

				if (!bubbleVisible) {
					ToggleBubble();
					yield return characterRoot["Bubble"];
				}

				// In Reward status the bubble plays "Done" and the reward follows; otherwise "Get"
				// only shows progress.
				bubbleGroup.RunAnimation(status == Status.Reward? "Done" : "Get");

				bubbleLocked = false;

				if (status == Status.Reward)
				{
					yield return bubbleGroup;
					yield return 0.6f;
					// The reward is skipped if the map is closing during the wait.
					if (!m.closing) {
						GiveRewardHelper();
					}
				}
				m.lockDragging = false;
			}

			protected bool IsKeyBuildingConstructed(int id)
			{
				return cityData.IsKeyBuildingConstructed(id);
			}

			public virtual void OnMapLoaded() { }
		}

		public class GenericCityEvents : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				foreach (var spot in m.cityConfig.Spots)
				{
					// Zero-pads single digits: level 7 gives "Level07-", level 12 gives
					// "Level12-".
					var prefix = "Level" + ((spot.Level >= 10) ? "" : "0") + spot.Level + "-";
					// Spots with requirements become offers; the rest are spots, using the
					// cutscene overload when a "<prefix>Spot/CutScene" node exists.
					if (spot.Requires.Total > 0)
					{
						AddOffer(spot.Level, prefix + "Offer", spot.Gives, spot.Requires);
					}
					else
					{
						var spotRoot = prefix + "Spot";
						var cutSceneRoot = spotRoot + "/CutScene";

						if (m.map.TryFindNode(cutSceneRoot) != null)
						{
							AddSpot(spot.Level, spotRoot, cutSceneRoot, spot.Gives);
						}
						else
						{
							AddSpot(spot.Level, spotRoot, spot.Gives);
						}
					}
				}
			}
		}

		protected abstract class ExtendedCollectible : BasicCollectible
		{
			public ExtendedCollectible(
				Map owner,
				bool characterAlreadyIntroduced,
				int baseLevel,
				string rootName = null,
				string iconTexturePath = null,
				CollectibleMetadata metadata = null
			):
				base(owner, characterAlreadyIntroduced, baseLevel, rootName, iconTexturePath, metadata)
			{
			}

			/// <summary>
			/// The collectible is recorded as rewarded after its "Done" animation stops, or at once
			/// if it has none; IsRewardCollected reads the same set.
			/// </summary>
			protected override void HideCharacterAndGiveReward()
			{
				if (characterRoot.TryRunAnimation("Done"))
				{
					characterRoot.AnimationStopped += () =>
					{
						cityData.RewardedCollectibles.Add(GetDialogMarkerName());
						base.HideCharacterAndGiveReward();
					};
				}
				else
				{
					cityData.RewardedCollectibles.Add(GetDialogMarkerName());
					base.HideCharacterAndGiveReward();
				}
			}

			protected override bool IsRewardCollected()
			{
				return cityData.RewardedCollectibles.Contains(GetDialogMarkerName());
			}
		}

		protected abstract class AfterBuildingCollectible : ExtendedCollectible
		{
			/// <summary>
			/// Default level is (kbId + 1) * 10, so key building 0 maps to level 10 and key
			/// building 2 to level 30.
			/// </summary>
			public AfterBuildingCollectible(
				Map owner,
				int kbId,
				string rootName = null,
				string iconTexturePath = null,
				CollectibleMetadata metadata = null
			) : this(owner, kbId, (kbId + 1) * 10, rootName, iconTexturePath, metadata)
			{
			}

			/// <summary>
			/// The character counts as already introduced if the key building is already built.
			/// </summary>
			public AfterBuildingCollectible(
				Map owner,
				int kbId,
				int level,
				string rootName = null,
				string iconTexturePath = null,
				CollectibleMetadata metadata = null
			) :
				base(owner, owner.cityData.IsKeyBuildingConstructed(kbId), level, rootName, iconTexturePath, metadata)
			{
				// Returns true only when this handler introduced the character, which requires a
				// matching building id and NotShownYet status.
				m.OnAfterKeyBuildingContructed += (buildingId) =>
				{
					if (buildingId == kbId && status == Status.NotShownYet)
					{
						IntroduceCharacter();
						return true;
					}
					return false;
				};
			}
		}

		public class CityEvents
		{
			public Map m;
			public City city;

			/// <summary>
			/// These delegates let the same AddOffer/AddSpot calls build map objects or gather Info
			/// records, depending on which method bound them.
			/// </summary>
			private delegate void AddOfferHandler(int level, string rootId, Resources gives, Resources needs);
			private delegate void AddSpotHandler(int level, string root, Resources gives);
			private delegate void AddCutSceneSpotHandler(int level, string spotRoot, string aniRoot, Resources gives);
			private AddOfferHandler AddingOffer;
			private AddSpotHandler AddingSpot;
			private AddCutSceneSpotHandler AddingCutSceneSpot;

			protected CityData cityData { get { return m.cityData; } }

			protected Widget map { get { return m == null ? null : m.map; } }

			protected void AddOffer(int level, string rootId, Resources gives, Resources needs)
			{
				AddingOffer(level, rootId, gives, needs);
			}

			protected void AddOffer(int level, string rootId, string gives, string needs)
			{
				AddingOffer(level, rootId, Resources.Parse(gives), Resources.Parse(needs));
			}

			protected void AddSpot(int level,string root,Resources gives)
			{
				AddingSpot(level, root, gives);
			}

			protected void AddSpot(int level,string root,string gives)
			{
				AddingSpot(level, root, Resources.Parse(gives));
			}

			protected void AddSpot(int level,string spotRoot,string aniRoot,Resources gives)
			{
				AddingCutSceneSpot(level, spotRoot, aniRoot, gives);
			}

			protected void AddSpot(int level,string spotRoot,string aniRoot,string gives)
			{
				AddingCutSceneSpot(level, spotRoot, aniRoot, Resources.Parse(gives));
			}

			/// <summary>
			/// Falls back to defResources when the level has no spot or the spot requires nothing;
			/// GetPrizeResources applies the same rule to Gives.
			/// </summary>
			protected Resources GetRequiredResources(CityConfig cityConfig, int level, Resources defResources)
			{
				var spot = cityConfig.SpotByLevel(level);
				return spot == null || spot.Requires.Total <= 0 ? defResources : spot.Requires;
			}

			protected Resources GetPrizeResources(CityConfig cityConfig, int level, Resources defResources)
			{
				var spot = cityConfig.SpotByLevel(level);
				return spot == null || spot.Gives.Total <= 0 ? defResources : spot.Gives;
			}

			/// <summary>
			/// Binds the helpers to the map's real constructors before subclasses register their
			/// events.
			/// </summary>
			public virtual void CreateEvents()
			{
				AddingOffer = m.AddOffer;
				AddingSpot = m.AddSpot;
				AddingCutSceneSpot = m.AddCutSceneSpot;
				CreateGenericEvents();
			}

			protected virtual void CreateGenericEvents()
			{	
			}

			public struct Info
			{
				public int LevelIndex;
				public bool Completed;
				public Widget HintArea;
			}

			/// <summary>
			/// Rebinds the helpers to collectors, replays CreateGenericEvents, and returns one Info
			/// per registered event. LevelIndex is zero-based (level 5 gives 4). Completion is
			/// checked by permalink, e.g. city id + "Offer5", or city id + "Level5Present" for
			/// spots.
			/// </summary>
			public virtual List<Info> EnumerateEvents(GameProgress progress)
			{
				var result = new List<Info>();
				AddingOffer =
				(level, rootId, gives, needs) =>
				{
					string permalink = city.Id() + "Offer" + level;
					result.Add(new Info
					{
						LevelIndex = level - 1,
						Completed = progress.AcceptedMapOffers.Contains(permalink),
						HintArea = map.FindSafe(rootId, "Btn"),
					});
				};
				AddingSpot =
				(level, root, gives) =>
				{
					string permalink = city.Id() + "Level" + level + "Present";
					result.Add(new Info
					{
						LevelIndex = level - 1,
						Completed = progress.AcceptedMapOffers.Contains(permalink),
						HintArea = map.FindSafe(root, "Btn"),
					});
				};
				AddingCutSceneSpot =
				(level, spotRoot, aniRoot, gives) =>
				{
					string permalink = city.Id() + "Level" + level + "Present";
					result.Add(new Info
					{
						LevelIndex = level - 1,
						Completed = progress.AcceptedMapOffers.Contains(permalink),
						HintArea = map.FindSafe(spotRoot, "BtnOpenBox"),
					});
				};
				CreateGenericEvents();
				// Clearing the delegates means AddOffer/AddSpot work only while CreateEvents has
				// bound them or during EnumerateEvents; otherwise they invoke a null delegate.
				AddingOffer = null;
				AddingSpot = null;
				AddingCutSceneSpot = null;
				return result;
			}
		}

		public class SoConfig
		{
			public string Title;
			public string Description;
			public string CardName;
			public string Character;
			public string CardImage;
			public string GoalText;
		}
	}
}
