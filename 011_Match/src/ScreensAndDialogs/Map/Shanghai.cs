/*
 * Sets up the Shanghai city map: its music, the start of its arrival spline, ten collectibles, two
 * generic offers, a citizen offer on the level 13 spot and four box gifts on the level 24, 49, 94
 * and 108 spots. The nested Events class drives the setup. PrepareEvents runs the base preparation
 * and then registers the box cut scenes. CreateEvents runs the base creation and then builds the
 * gift widgets. Each gift is keyed by an id in The.Progress.AcceptedMapOffers, and each payout
 * here is gated on that set's Add result, so a gift drops at most once and a stored id shows it as
 * "Done" on later loads.
 */
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The private setup methods of this class are reached through the nested Events class, which
	/// casts its map to Shanghai.
	/// </summary>
	public class Shanghai : Map
	{
		/// <summary>
		/// The level numbers and widget paths here must match those used in CreateShanghaiEvents,
		/// since each box later looks up the same spot widget and its CutScene child.
		/// </summary>
		private void PrepareShanghaiEvents()
		{
			PrepareCutSceneAnimations(24, "Level24-Spot", "Level24-Spot/CutScene", Resources.Zero);
			PrepareCutSceneAnimations(49, "Level49-Spot", "Level49-Spot/CutScene", Resources.Zero);
			PrepareCutSceneAnimations(94, "Level94-Spot", "Level94-Spot/CutScene", Resources.Zero);
			PrepareCutSceneAnimations(108, "Level108-Spot", "Level108-Spot/CutScene", Resources.Zero);
		}

		/// <summary>
		/// Each box gift sits in its own block so each drop lambda captures its own root. The
		/// default reward passed to GiftResourcesOrDefault repeats the amount registered for that
		/// location.
		/// </summary>
		private void CreateShanghaiEvents()
		{
			CreateShanghaiGift13();
			{
				var root = map["Level24-Spot"];
				CreateBoxGift(
					24,
					root,
					"ShanghaiLevel24Present",
					new Resources(10, 0, 1000000, 0),
					() => DropResources(root["DropContainer"], GiftResourcesOrDefault(24, new Resources(10, 0, 1000000, 0)), true));
			}
			{
				var root = map["Level49-Spot"];
				CreateBoxGift(
					49,
					root,
					"ShanghaiLevel49Present",
					10 * Resources.GreenGemUnit,
					() => DropResources(root["DropContainer"], GiftResourcesOrDefault(49, 10 * Resources.GreenGemUnit), true));
			}
			{
				var root = map["Level94-Spot"];
				CreateBoxGift(
					94,
					root,
					"ShanghaiLevel94Present",
					2000000 * Resources.TechUnit,
					() => DropResources(root["DropContainer"], GiftResourcesOrDefault(94, 2000000 * Resources.TechUnit), true));
			}
			{
				var root = map["Level108-Spot"];
				CreateBoxGift(
					108,
					root,
					"ShanghaiLevel108Present",
					new Resources(0, 0, 2000000, 2000000),
					() => DropResources(root["DropContainer"], GiftResourcesOrDefault(108, new Resources(0, 0, 2000000, 2000000)), true));
			}
		}

		/// <summary>
		/// Builds the citizen offer on the level 13 spot, which unlocks once level 12, sub-level 2
		/// is completed. Its widget shows "Done" after it is accepted, "Hidden" before it unlocks,
		/// and "Shown" while it can be claimed.
		/// </summary>
		private void CreateShanghaiGift13()
		{
			const int giftLevel = 12;
			const int giftSubLevel = 2;

			var offerWidgetName = $"Level13-Offer";
			// Prefixing the city id keeps this accepted-offer key apart from same-named offer
			// widgets in other cities.
			var offerId = $"{city.Id()}{offerWidgetName}";
			var offerRoot = map[offerWidgetName];
			// An explicit 300f is passed to the culler here, while the box gifts rely on the
			// helper's default.
			MapViewCullerHelper.AttachViewCuller(offerRoot, 300f);

			// The location is registered before the early returns, so it exists whether the offer
			// is pending, hidden or already taken.
			AddUniqueCitizenResourceLocation(
				giftLevel + 1,
				offerId,
				offerRoot,
				new Resources(0, 0, 2000000, 2000000),
				"[9962]Shanghai 13-3 citizen gift text placeholder");

			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
				return;
			}

			if (!cityData.IsLevelCompleted(giftLevel, giftSubLevel)) {
				offerRoot.RunAnimation("Hidden");
				return;
			}

			offerRoot.RunAnimation("Shown");
			offerRoot["Btn"].DraggableClicked(() => {
				// Add returns false once the id is stored, so taps after the first drop nothing.
				if (The.Progress.AcceptedMapOffers.Add(offerId)) {
					var resources = GiftResourcesOrDefault(13, new Resources(0, 0, 2000000, 2000000));
					DropResources(offerRoot["DropContainer"], resources, true);
					offerRoot.RunAnimation("GetCoins");
					RefreshPassportGoals();
				}
			});
			// This is only subscribed while the offer is unlocked and unclaimed. On the first gold
			// bunch of level 12-2 the widget is hidden during the reward, and a handler added to
			// OnAfterGoldReward runs "Show" afterwards.
			OnBeforeGoldReward += (level, subLevel, goldBunch, completedKeyTier, dialog) => {
				if (level == giftLevel && subLevel == giftSubLevel && goldBunch == 1) {
					offerRoot.RunAnimation("Hidden");
					OnAfterGoldReward += () => {
						offerRoot.RunAnimation("Show");
					};
				}
			};
		}

		/// <summary>
		/// Builds a box gift on a level spot. The box unlocks when the level before `level` is
		/// completed on its branch, and opening it plays the CutScene child's "TakeBonus" animation
		/// before paying out through `drop`.
		/// </summary>
		private void CreateBoxGift(
			int level,
			Widget root,
			string id,
			Resources gives,
			System.Action drop
		)
		{
			var ani = root["CutScene"];
			// The location is registered first, so it exists in every state, including after the
			// box is claimed.
			AddBoxResourceLocation(level, id, root, gives);
			// For a claimed box, the cut scene is removed and no button handler is wired.
			if (The.Progress.AcceptedMapOffers.Contains(id)) {
				root.RunAnimation("Done");
				MapViewCullerHelper.AttachViewCuller(root);
				ani.Unlink();
				return;
			}

			// From here on, `level` is the preceding level. For example, for the level 24 box,
			// level becomes 23. If branches maps 23 to 2, the branch checked is 1. If 23 is
			// absent, the branch is -1.
			level--;
			if (!branches.TryGetValue(level, out int branch)) {
				branch = -1;
			}
			else {
				branch--;
			}

			if (cityData.IsLevelCompleted(level, branch)) {
				root["BtnOpenBox"].Clicked = () => {
					// Removes every node named BtnOpenBox, searching again until none is left, so
					// the box cannot be opened twice.
					while (true) {
						var n = root.TryFindNode("BtnOpenBox");
						if (n == null) {
							break;
						}
						n.Unlink();
					}
					ani.RunAnimation("TakeBonus");
					// The payout waits until the cut scene stops. The Add guard keeps a later stop
					// event from paying again.
					ani.AnimationStopped += () => {
						if (The.Progress.AcceptedMapOffers.Add(id)) {
							drop.SafeInvoke();
							RefreshPassportGoals();
							// After a delay of 3, the box switches to "Check" and only then gets
							// its view culler.
							Root.Tasks.Add(Task.Delay(3, () => {
								root.RunAnimation("Check");
								MapViewCullerHelper.AttachViewCuller(root);
							}));
						}
					};
				};
				// The unlock cut scene plays in three cases: when no branch advanced and the
				// preceding level is the last entry of cityData.Levels, when
				// progressAdvancedBranch equals that level, or when the cheat selects it.
				// Otherwise the box idles as "Waiting" with its cut scene stopped.
				if (
					(progressAdvancedBranch == -1 && level == cityData.Levels.Count - 1)
					|| (level == cheatShowCutscene || progressAdvancedBranch == level)) {
					// The box has just been unlocked or idle animation is being shown from the cheat menu.
					root.RunAnimation("Unwatched");
					// When the sequence finishes, it is stopped and the spot switches to "Watch".
					StartAnimatedSequenceWithCallback(ani, () => {
						StopAnimatedSequence();
						root.RunAnimation("Watch");
					});
				}
				else {
					root.RunAnimation("Waiting");
					ani.RunAnimation("Stopped");
				}
			}
			else {
				// A locked box shows "Unwatched" with its cut scene unlinked, and no button
				// handler is set.
				root.RunAnimation("Unwatched");
				MapViewCullerHelper.AttachViewCuller(root);
				ani.Unlink();
			}
		}

		public Shanghai()
		{
		}

		public override void PlayCityMusic()
		{
			PlayMusicSafe("Shanghai/Map");
		}

		/// <summary>
		/// Only the start point is placed. The position and tangent values fix where the arrival
		/// path begins.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2, 4);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.726415f;
		}
		
		/// <summary>
		/// The created objects are not stored here, so any wiring they need happens in their
		/// constructors.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectibleShanghaiBarrels(this);
			new CollectibleShanghaiBamboo(this);
			new CollectibleShanghaiDozers(this);
			new CollectibleShanghaiBalls(this);
			new CollectibleShanghaiChests(this);
			new CollectibleShanghaiBottles(this);
			new CollectibleShanghaiCheckers(this);
			new CollectibleShanghaiNefrit(this);
			new CollectibleShanghaiCollars(this);
			new CollectibleShanghaiBoSticks(this);
		}

		/// <summary>
		/// This collectible is marked visible when cityData.Levels has any entry or its character
		/// was already introduced. When its status is New, it schedules the character introduction.
		/// </summary>
		class CollectibleShanghaiBarrels : ExtendedCollectible
		{
			/// <summary>
			/// The field is static, so the flag is shared by every instance and survives reopening
			/// the map.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetFlyingItemRootWidgetName() => "Level_01-DragonBarrel_flying";
			protected override Resources GetRewardResources() => 20 * Resources.GreenGemUnit;

			public CollectibleShanghaiBarrels(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					null,
					null,
					GetCollectibleMetadataConfigs(owner.City)["CollectibleShanghaiBarrels"])
			{
				if (status == CollectibleStatus.New) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Waits in steps of 1f until the map is the top dialog and the camera has no target
			/// widget. It then marks the character introduced and calls IntroduceCharacter, unless
			/// the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// These collectibles pass the index of a key building to the base. The overrides supply
		/// the reward and the name of the flying widget.
		/// </summary>
		class CollectibleShanghaiBamboo : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetFlyingItemRootWidgetName() => "Level_11-PandaBamboo_flying";
			protected override Resources GetRewardResources() => 600 * Resources.GoldUnit;

			public CollectibleShanghaiBamboo(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiBamboo"])
			{
			}
		}

		class CollectibleShanghaiDozers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetFlyingItemRootWidgetName() => "Level_21-Builder_flying";
			protected override Resources GetRewardResources() => 1000000 * Resources.ArtUnit;

			public CollectibleShanghaiDozers(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiDozers"])
			{
			}
		}

		class CollectibleShanghaiBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetFlyingItemRootWidgetName() => "Level_31-PandaPlay_flying";
			protected override Resources GetRewardResources() => 50 * Resources.GreenGemUnit;

			public CollectibleShanghaiBalls(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiBalls"])
			{
			}
		}

		class CollectibleShanghaiChests : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetFlyingItemRootWidgetName() => "Level_51-DragonChest_flying";
			protected override Resources GetRewardResources() => 1500000 * Resources.ArtUnit;

			public CollectibleShanghaiChests(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiChests"])
			{
			}
		}

		class CollectibleShanghaiBottles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetFlyingItemRootWidgetName() => "Level_61-PandaBaby_flying";
			protected override Resources GetRewardResources() => 30 * Resources.GreenGemUnit;

			public CollectibleShanghaiBottles(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiBottles"])
			{
			}
		}

		class CollectibleShanghaiCheckers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetFlyingItemRootWidgetName() => "Level_71-CheckersMen_flying";
			protected override Resources GetRewardResources() => 1000 * Resources.GoldUnit;

			public CollectibleShanghaiCheckers(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiCheckers"])
			{
			}
		}

		class CollectibleShanghaiNefrit : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetFlyingItemRootWidgetName() => "Level_91-NefritMen_flying";
			protected override Resources GetRewardResources() => 30 * Resources.GreenGemUnit;

			public CollectibleShanghaiNefrit(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiNefrit"])
			{
			}
		}

		class CollectibleShanghaiCollars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetFlyingItemRootWidgetName() => "Level_101-Dog_flying";
			protected override Resources GetRewardResources() => 600 * Resources.GoldUnit;

			public CollectibleShanghaiCollars(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiCollars"])
			{
			}
		}

		class CollectibleShanghaiBoSticks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetFlyingItemRootWidgetName() => "Level_111-BoMen_flying";
			protected override Resources GetRewardResources() => 2000000 * Resources.ArtUnit;

			public CollectibleShanghaiBoSticks(Map map) :
				base(
					map,
					AppearsAfterKeyBuildingId,
					null,
					null,
					GetCollectibleMetadataConfigs(map.City)["CollectibleShanghaiBoSticks"])
			{
			}
		}

		/// <summary>
		/// The two overrides cast `m` to Shanghai, so this class only works with a Shanghai map.
		/// </summary>
		public new class Events : Map.CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// Adds two generic offers, at levels 8 and 72, each given two resource amounts.
				AddOffer(8, "Level8-Offer", 1500000 * Resources.TechUnit, 250 * Resources.GoldUnit);
				AddOffer(72, "Level72-Offer", new Resources(0, 1500000, 0, 1500000, 0), 1000000 * Resources.ScienceUnit);
			}

			public override void CreateEvents()
			{
				// Base events are created before the Shanghai gifts, and PrepareEvents keeps the
				// same order.
				base.CreateEvents();
				((Shanghai)m).CreateShanghaiEvents();
			}
			
			public override void PrepareEvents()
			{
				base.PrepareEvents();
				((Shanghai)m).PrepareShanghaiEvents();
			}
		}
	}
}
