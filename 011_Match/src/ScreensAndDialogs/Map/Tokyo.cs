/*
 * Builds Tokyo's map spots: gift boxes, sky lanterns, two offers, two reward chests and the
 * level-96 bridge cutscene. Each spot picks its animation from completed levels and from whether
 * its id is already in The.Progress.AcceptedMapOffers. Click handlers add that id before granting
 * resources, so a reward is paid once and the spot reopens as "Done". While the bridge cutscene
 * waits, bulletsLockedByTokyoBridge hides uncompleted bullets until the cutscene finishes. The
 * file also defines three building collectibles and an extension that marks which fly-resource
 * types animate their badge on start.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Bullets;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.Map.Offers;

#pragma warning disable 162

namespace Match.ScreensAndDialogs.Map
{

public class Tokyo : Map
{
	/// <summary>
	/// Runs the base event creation and preparation first, then the Tokyo-specific steps.
	/// </summary>
	public class Events : CityEvents
	{
		public override void CreateEvents()
		{
			base.CreateEvents();
			((Tokyo)m).CreateTokyoEvents();
		}

		public override void PrepareEvents()
		{
			base.PrepareEvents();
			((Tokyo)m).PrepareTokyoEvents();
		}
	}

	/// <summary>
	/// True from the moment the level-96 bridge cutscene is queued until half a second after it
	/// completes; AreUncompletedBulletsShouldBeHidden ORs it in.
	/// </summary>
	private bool bulletsLockedByTokyoBridge;

	/// <summary>
	/// Shared by the bridge cutscene, SetupControlsAsync and ClickedOnLockedBullet to tell whether
	/// the bridge has been seen.
	/// </summary>
	public const string TokyoBridgeOfferId = "TokyoSeaManHelpAccept";

	void PrepareTokyoEvents()
	{
		PrepareCutSceneAnimations(24, "Level24-Spot", "Level24-Spot/CutScene", Resources.Zero);
		PrepareCutSceneAnimations(49, "Level49-Spot", "Level49-Spot/CutScene", Resources.Zero);
		PrepareCutSceneAnimations(83, "Level83-Spot", "Level83-Spot/CutScene", Resources.Zero);
	}

	void CreateTokyoEvents()
	{
		CreateTokyoRoad49();
		CreateTokyoRoad94();
		CreateTokyoResourceOffer8();
		CreateTokyoResourceOffer13();
		ShowTokyoCutscene96();
		// The level argument is one less than the number in the spot name, because AddRewardSpot
		// compares it with Levels.Count - 1.
		AddRewardSpot(23, new List<ChestBonus>() { new ChestBonus() { Type = ChestBonusType.Vouchers, Amount = 400 }, },
			"TokyoLevel24Spot", "Level24-Spot");
		AddRewardSpot(82, new List<ChestBonus>() { new ChestBonus() { Type = ChestBonusType.Kites, Amount = 3 }, },
			"TokyoLevel83Spot", "Level83-Spot");
	}

	/// <summary>
	/// Three states: already accepted shows "Done" and drops the cutscene node; level 48 sub-level
	/// 2 completed makes the box openable; otherwise the spot stays "Unwatched" without its
	/// cutscene.
	/// </summary>
	void CreateTokyoRoad49()
	{
		var root = map["Level49-Spot"];
		var ani = root["CutScene"];
		var id = "TokyoLevel49Present";
		// Falls back to two green gem units when no gift is configured for level 49.
		var gift = GiftResourcesOrDefault(49, 2 * Resources.GreenGemUnit);
		AddBoxResourceLocation(49, id, root, gift);
		if (The.Progress.AcceptedMapOffers.Contains(id)) {
			root.RunAnimation("Done");
			MapViewCullerHelper.AttachViewCuller(root, 150);
			ani.Unlink();
		} else {
			if (cityData.IsLevelCompleted(48, 2)) {
				ani["BtnOpenBox"].Clicked = () => {
					root["BtnOpenBox"].Unlink();
					ani.RunAnimation("TakeBonus");
					// The drop waits until the "TakeBonus" animation stops, so resources fly out
					// of the opened box.
					ani.AnimationStopped += () => {
						if (The.Progress.AcceptedMapOffers.Add(id)) { // To prevent double tap.
							DropResources(ani["DropContainer"], gift, true);
							RefreshPassportGoals();
							Root.Tasks.Add(Task.Delay(3, () => {
								root.RunAnimation("Check");
								MapViewCullerHelper.AttachViewCuller(root, 150);
							}));
						}
					};
				};
				// When progressAdvancedBranch is 48, the reveal sequence plays first and then
				// switches to "Watch"; otherwise the spot starts straight in "Waiting".
				if (progressAdvancedBranch == 48) {
					root.RunAnimation("Unwatched");
					StartAnimatedSequence(ani, () => {
						StopAnimatedSequence();
						root.RunAnimation("Watch");
					});
				} else {
					root.RunAnimation("Waiting");
					ani.RunAnimation("Stopped");
				}
			} else {
				root.RunAnimation("Unwatched");
				MapViewCullerHelper.AttachViewCuller(root, 150);
				ani.Unlink();
			}
		}
	}

	/// <summary>
	/// Sky lanterns: shown once level 93 sub-level 3 is completed, and clicking drops the
	/// configured gold amount.
	/// </summary>
	void CreateTokyoRoad94()
	{
		var root = map["Level94-Spot"];
		var id = "TokyoLevel94Present";
		if (The.Progress.AcceptedMapOffers.Contains(id)) {
			root.RunAnimation("Done");
			MapViewCullerHelper.AttachViewCuller(root, 150);
		} else {
			if (cityData.IsLevelCompleted(93, 3)) {
				root.RunAnimation("Show");
				root["BtnActivate"].Clicked = () => {
					root.RunAnimation("Fly");
					// The 1.5 second delay lets "Fly" play before the drop; the Add guard stops
					// repeated clicks within the delay from paying twice.
					Root.Tasks.Add(Task.Delay(1.5, () => {
						if (The.Progress.AcceptedMapOffers.Add(id)) {
							DropResources(root["DropContainer"], GiftResourcesOrDefault(94, The.Config.TokyoSkyLanternsRewardGold * Resources.GoldUnit), true);
							RefreshPassportGoals();
						}
					}));
				};
				// While the first gold bunch for level 93 sub-level 3 is shown, the lanterns reset
				// to "Def" and return to "Show" once that reward is over.
				OnBeforeGoldReward += (int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog) => {
					if (level == 93 && subLevel == 3 && goldBunch == 1) {
						(root).RunAnimation("Def");
						OnAfterGoldReward += () => {
							(root).RunAnimation("Show");
						};
					}
				};
			} else {
				root.RunAnimation("Def");
				MapViewCullerHelper.AttachViewCuller(root, 150);
			}
		}
	}

	/// <summary>
	/// Does nothing if the map has no "Level96-Unlock" node.
	/// </summary>
	void ShowTokyoCutscene96()
	{
		var root = map.TryFindNode("Level96-Unlock")?.AsWidget;
		if (root == null) {
			return;
		}
		var id = TokyoBridgeOfferId;
		var level = cityData.Levels.Count;
		// Example: with 95 levels the node is removed; with exactly 96, and the offer not
		// accepted, the cutscene task is queued.
		if (level < 96) {
			root.Unlink();
		} else {
			if (The.Progress.AcceptedMapOffers.Contains(id)) {
				root.RunAnimation("Done");
				MapViewCullerHelper.AttachViewCuller(root, 700);
			} else {
				// The animated first view happens only when progressAdvancedBranch is -1 and the
				// player has exactly 96 levels; any other case opens in "Shown".
				var seeFirstTime = (progressAdvancedBranch == -1 && level == 96);
				Root.Tasks.Add(TokyoCutScene96Task(root, id, seeFirstTime));
				bulletsLockedByTokyoBridge = true;
				HideUncompleteBulletsIfNecessary();
			}
		}
	}

	/// <summary>
	/// Lime coroutine: yielding 1.0f waits a second, 0 waits a frame, and a node waits for its
	/// running animation.
	/// </summary>
	IEnumerator<object> TokyoCutScene96Task(Widget root, string id, bool seeFirstTime)
	{
		if (seeFirstTime) {
			yield return 1.0f;
			// Holds the reveal until no dialog is covering the map.
			while (!IsTopDialog()) {
				yield return 0;
			}
			root.RunAnimation("Show");
			yield return root;
			ZoomAndFlyTo(root["BubbleCameraTarget"], -1, immediately: false);
		} else {
			root.RunAnimation("Shown");
		}
		var clicked = false;
		// All three buttons set the same captured flag that ends the wait loop below.
		Action Clicked = () => { clicked = true; };
		Root["BtnLighthouseKeeper"].Clicked = Clicked;
		Root["SeaManBubbleButton"].Clicked = Clicked;
		Root["SeamanXRed"].Clicked = Clicked;
		while (!clicked) {
			yield return 0;
		}
		Root.RunAnimation("FadeOut");
		yield return Root;
		var resourcesPort = map.TryFindNode("ResourcesPort");
		if (resourcesPort != null) {
			// The port tanker is hidden before the cutscene fades in.
			var tanker = resourcesPort.TryFindNode("Tanker");
			if (tanker != null && tanker is Widget) {
				((Widget)tanker).Visible = false;
			}
		}
		Root.RunAnimation("FadeInCutscene");
		// On completion the offer is marked accepted and saved, and bullets are unlocked after 0.5
		// s; the current bullet is reinitialised in a separate zero-delay task.
		StartAnimatedSequence(root, () => {
			StopAnimatedSequence();
			MapViewCullerHelper.AttachViewCuller(root, 700);
			The.Progress.AcceptedMapOffers.Add(id);
			SaveViewPosAndApplicationData(false);
			RefreshPassportGoals();
			Root.Tasks.Add(Task.Delay(0.5f, () => {
				bulletsLockedByTokyoBridge = false;
				ShowUncompleteBulletsIfNecessary(false);
			}));
			Root.Tasks.Add(Task.Delay(0, () => {
				BulletsController.InitCurrentBullet(true);
			}));
		});
	}


	/// <summary>
	/// Trades TokyoGemGuyWantsBricks tech resources for one green gem; the offer is registered
	/// whether or not it is already accepted.
	/// </summary>
	void CreateTokyoResourceOffer8()
	{
		var offerId = "TokyoGemOffer";
		var offerRoot = map["Level8-Offer"];
		var price = The.Config.TokyoGemGuyWantsBricks;
		offerRoot["Price"].Text = price.Localize("N0");
		MapViewCullerHelper.AttachViewCuller(offerRoot, 800);
		if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
			offerRoot.RunAnimation("Done");
		} else {
			var bubbleVisible = false;
			offerRoot.RunAnimation("Shown");
			// The "Btn" click toggles the deal bubble; "BtnClose" only hides it.
			offerRoot["Btn"].DraggableClicked(() => {
				bubbleVisible = !bubbleVisible;
				offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
			});
			offerRoot["BtnClose"].DraggableClicked(() => {
				if (bubbleVisible) {
					bubbleVisible = false;
					offerRoot["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
				}
			});
			offerRoot["BtnOk"].Clicked += () => {
				if (!The.Progress.AcceptedMapOffers.Contains(offerId)) {
					// Example: price 50 with 30 tech held builds a delta of 20, hands it to
					// HandleLackOfResources, and plays "NotEnough".
					if (The.Progress.TokyoData.TechResources >= The.Config.TokyoGemGuyWantsBricks) {
						The.Progress.AcceptedMapOffers.Add(offerId);
						The.Progress.TokyoData.TechResources -= The.Config.TokyoGemGuyWantsBricks;
						RefreshMoneyAndResources(false, RefreshFlags.Tech);
						DropResources(offerRoot["DropContainer"], 1, 1, FlyResourceType.GreenGem, true);
						RefreshPassportGoals();
						offerRoot["DealBubble"].RunAnimation("Hide");
						bubbleVisible = false;
						ZoomAndFlyTo(offerRoot["DropContainer"], MapScaleMin, immediately: false);
						Root.Tasks.Add(Task.Delay(2, () => {
							(offerRoot).RunAnimation("Hide");
						}));
						offerRoot["Btn"].Clicked = null;
						DataTracking.FireEventResourceTransaction(0, 0, 0, The.Config.TokyoGemGuyWantsBricks, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, "htl", city, "8");
						EconomyTracker.NewEvent("8", EconomyTracker.EconomyEventType.Offer,
							new Resources { Tech = -The.Config.TokyoGemGuyWantsBricks, GreenGem = 1, }, city, The.Progress);
					} else {
						var delta = new Resources(0, The.Config.TokyoGemGuyWantsBricks - The.Progress.TokyoData.TechResources, 0, 0);
						HandleLackOfResources(delta, "map_offer");
						offerRoot["NotEnough"].RunAnimation("Start");
					}
				}
			};
			// Before level 7 sub-level 1 is completed, this assignment replaces the bubble toggle
			// with the unreached-spot handler.
			if (!cityData.IsLevelCompleted(7, 1)) {
				offerRoot["Btn"].Clicked = CreateUnreachedThingClickHandler(7, offerRoot["Btn"]);
			}
		}
		offers.Add(new OfferConfig(8, Resources.GreenGemUnit, Resources.TechUnit * The.Config.TokyoGemGuyWantsBricks));
		AddOfferResourceLocation(8, offerId, offerRoot, Resources.GreenGemUnit);
	}

	/// <summary>
	/// Maneki-neko spot: hidden until level 12 sub-level 2 is completed, then one click drops the
	/// configured gold.
	/// </summary>
	void CreateTokyoResourceOffer13()
	{
		var offerId = "TokyoManekiNekoReward";
		var offerRoot = map["Level13-Spot"];
		MapViewCullerHelper.AttachViewCuller(offerRoot, 300);
		if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
			offerRoot.RunAnimation("Done");
		} else {
			if (!cityData.IsLevelCompleted(12, 2)) {
				(offerRoot).RunAnimation("Hidden");
			} else {
				offerRoot.RunAnimation("Shown");
				offerRoot["Btn"].DraggableClicked(() => {
					if (The.Progress.AcceptedMapOffers.Add(offerId)) {
						DropResources(offerRoot["DropContainer"], GiftResourcesOrDefault(13, The.Config.TokyoManekiNekoRewardGold * Resources.GoldUnit), true);
						RefreshPassportGoals();
						(offerRoot).RunAnimation("GetCoins");
						// Clearing the handler leaves later clicks on the button with no action.
						offerRoot["Btn"].Clicked = null;
						DataTracking.FireEventCollectGold(The.Config.TokyoManekiNekoRewardGold, "spot", city, "13", 0);
						EconomyTracker.NewEvent("13", EconomyTracker.EconomyEventType.CollectSpot,
							new Resources { Gold = The.Config.TokyoManekiNekoRewardGold }, city, The.Progress);
					}
				});
				// Hidden while the first gold bunch of level 12 sub-level 2 is shown, and shown
				// again once that reward ends.
				OnBeforeGoldReward += (int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog) => {
					if (level == 12 && subLevel == 2 && goldBunch == 1) {
						(offerRoot).RunAnimation("Hidden");
						OnAfterGoldReward += () => {
							(offerRoot).RunAnimation("Show");
						};
					}
				};
			}
		}
	}

	/// <summary>
	/// Example with level 23: with 24 levels and progressAdvancedBranch -1 the cutscene plays; with
	/// 30 levels and the reward not claimed it waits; with 20 levels it is "Unwatched"; once
	/// claimed it is "Done".
	/// </summary>
	void AddRewardSpot(int level, List<ChestBonus> reward, string offerId, string spot)
	{
		var levelsCount = cityData.Levels.Count;
		// Setting cheatShowCutscene to this level also forces the animated sequence.
		var morphing = (progressAdvancedBranch == -1 && level == levelsCount - 1) || level == cheatShowCutscene;
		var isRewardCollected = The.Progress.AcceptedMapOffers.Contains(offerId);
		var node = map[spot];
		var cutScene = node["CutScene"];
		var button = cutScene["BtnOpenBox"];
		button.Clicked = () => {
			// Clearing the handler first keeps a second tap from opening another dialog.
			button.Clicked = null;
			cutScene.RunAnimation("TakeBonus");
			Camera.LockDragging();
			var w = new RandomRewardDialog(reward, GiftBoxType.Tier1, true);
			w.OnAfterShow += () => {
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			};
			// Claiming unlocks the camera, applies and records the reward, saves application data,
			// and one second later checks the spot and hides its button.
			w.Claimed += () => {
				Camera.UnlockDragging();
				Root.Tasks.Add(Task.Delay(1, () => {
					Camera.TargetViewScale = MapScaleMax;
					node.RunAnimation("Check");
					button.Visible = false;
				}));
				Toolbox.Apply(reward, null);
				The.Progress.AcceptedMapOffers.Add(offerId);
				The.ApplicationData.Save();
				RefreshMoneyAndResources();
				livesComponent.LivesChanged();
			};
		};
		if (morphing && !isRewardCollected) {
			StartAnimatedSequenceWithCallback(cutScene, () => {
				StopAnimatedSequence();
				node.RunAnimation("Watch");
			});
		} else if (level <= levelsCount - 1 && !isRewardCollected) {
			cutScene.RunAnimation("Stopped");
			node.RunAnimation("Waiting");
		} else {
			(cutScene).Unlink();
			node.RunAnimation(level < levelsCount ? "Done" : "Unwatched");
		}
		MapViewCullerHelper.AttachViewCuller(node, 300);
	}

	protected override bool AnOldCity => true;

	protected override IEnumerator<object> SetupControlsAsync()
	{
		// This runs before the base setup, so the offer counts as accepted by the time the bridge
		// spot is built.
		if (cityData.Levels.Count > 96) {
			// We start Tokyo offer after 96, but this is not shown to players on higher levels.
			The.Progress.AcceptedMapOffers.Add(TokyoBridgeOfferId);
		}
		yield return base.SetupControlsAsync();
		BulletsController.GetDecorationOfType<StoryItemBulletsDecoration>().AnimateBranchBullet(71, 2, 1);
	}

	protected override Lime.Sound PlayGreetings() => Toolbox.PlayRandomVOFromFolder("TokyoNew/Welcome");

	public override void PlayCityMusic()
	{
		PlayMusicSafe("TokyoNew/Map");
	}

	public override string ArrivalAnimationName => "PlaneAni";

	protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
	{
		// Only the start point is set here; endPoint is left unchanged.
		startPoint.Position = new Vector2(3.128352f, 4.959069f);
		startPoint.TangentAngle = 85.10675f;
		startPoint.TangentWeight = 0.726415f;
	}

	protected override void CreateCollectibles()
	{
		new TokyoGreenGemGuy(this);
		new TokyoTrainStation(this);
		new TokyoRobot(this);
	}

#region Tokyo collectibles

	/// <summary>
	/// Appears after key building 1 and gives one green gem; a progress flag also counts as
	/// collected.
	/// </summary>
	class TokyoGreenGemGuy : AfterBuildingCollectible
	{
		const int AppearsAfterKeyBuildingId = 1;

		protected override Resources GetRewardResources()
		{
			return Resources.GreenGemUnit;
		}

		protected override void GiveReward()
		{
			The.Progress.TokyoGreenGemGuyRewardCollected = true;
			base.GiveReward();
		}

		protected override void HideCharacterAndGiveReward()
		{
			(Root).RunAnimation("Hide");
			GiveReward();
		}

		protected override bool IsRewardCollected() =>
			base.IsRewardCollected() || The.Progress.TokyoGreenGemGuyRewardCollected;

		public TokyoGreenGemGuy(Map owner)
			: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["TokyoGreenGemGuy"])
		{
			// Once done, the character node is removed and the reference cleared.
			if (status == Status.Done) {
				Root.Unlink();
				characterRoot = null;
			}
		}
	}

	/// <summary>
	/// Gives the configured gold and records its dialog marker in RewardedCollectibles before
	/// paying.
	/// </summary>
	class TokyoTrainStation : AfterBuildingCollectible
	{
		const int AppearsAfterKeyBuildingId = 5;

		protected override Resources GetRewardResources()
		{
			return The.Config.TokyoTrainStationRewardGold * Resources.GoldUnit;
		}

		protected override void HideCharacterAndGiveReward()
		{
			(Root).RunAnimation("Hide");
			cityData.RewardedCollectibles.Add(GetDialogMarkerName());
			GiveReward();
		}

		public TokyoTrainStation(Map owner)
			: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["TokyoTrainStation"])
		{
		}
	}

	/// <summary>
	/// The reward waits until the "Hide" animation stops; the pending flag is cleared once it is
	/// given.
	/// </summary>
	class TokyoRobot : AfterBuildingCollectible
	{
		const int AppearsAfterKeyBuildingId = 10;

		protected override Resources GetRewardResources()
		{
			return The.Config.TokyoRobotRewardGems * Resources.GreenGemUnit;
		}

		protected override void HideCharacterAndGiveReward()
		{
			(Root).RunAnimation("Hide");
			(Root).AnimationStopped += () => {
				GiveReward();
				cityData.RewardedCollectibles.Add(GetDialogMarkerName());
			};
		}

		protected override void GiveReward()
		{
			base.GiveReward();
			The.Progress.TokyoRobotDogRewardPending = false;
		}

		/// <summary>
		/// A cleared TokyoRobotDogRewardPending flag counts as collected, so the robot stays
		/// collected once its reward is given.
		/// </summary>
		protected override bool IsRewardCollected() =>
			base.IsRewardCollected() || !The.Progress.TokyoRobotDogRewardPending;

		public TokyoRobot(Map owner)
			: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["TokyoRobot"])
		{
		}
	}

#endregion

	public override bool AreUncompletedBulletsShouldBeHidden()
	{
		return base.AreUncompletedBulletsShouldBeHidden() || bulletsLockedByTokyoBridge;
	}

	/// <summary>
	/// Clicking locked bullet 96 before the bridge is seen flies the camera to the bridge and
	/// highlights it; the width is the bridge's world-space height scaled by the camera's
	/// ViewScale.
	/// </summary>
	protected override void ClickedOnLockedBullet(int level)
	{
		if (level == 96 && !The.Progress.AcceptedMapOffers.Contains(TokyoBridgeOfferId)) {
			var bridge = map.TryFind<Widget>("Level96-Unlock/BubbleCameraTarget");
			if (bridge != null) {
				ZoomAndFlyTo(bridge, -1, immediately: false);
				var pos = bridge.CalcPositionInSpaceOf(map["Map"]);
				var width = (int)(bridge.CalcAABBInSpaceOf(The.World).Height * Camera.ViewScale);
				ShowHighlight(pos, width, false);
			}
		}
	}

	public override Match.Bullets.BulletsController BulletsController { get; } = new TokyoMapBulletsController();
}

public static class FlyResourceTypeExtensions
{
	/// <summary>
	/// Returns true only for OpenRoad, PassportGoal and TeamTournament.
	/// </summary>
	public static bool ShouldAnimateBadgeOnStart(this Map.FlyResourceType type)
	{
		switch (type) {
		case Map.FlyResourceType.OpenRoad:
		case Map.FlyResourceType.PassportGoal:
		case Map.FlyResourceType.TeamTournament:
			return true;
		default:
			return false;
		}
	}
}

}
