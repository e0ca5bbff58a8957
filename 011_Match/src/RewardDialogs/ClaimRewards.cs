/*
 * Builds and animates the end-of-level reward dialog: a gold tier, up to three resource counters,
 * a tier or daily-event reward, and two badge panels for events and reward modifiers.
 * InitializeTask loads three icon assets, hides every reward group and fills in the rewards; the
 * public Set* methods add tier, daily-event or gold values afterwards, and each call re-picks the
 * layout through UpdateCount. AfterShow runs the one-time tutorial and then ShowDialogAnimations,
 * which waits for ShowBadges before it plays the building rush, resource booster and gold
 * video-bonus rolls. Roll animations share the multiplyAnimationsInProgress counter, and each
 * checkmark waits for it to reach zero. Watching the resource ad adds bonuses to both the rewards
 * and the city data, saves, and then rolls the counters again.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Advertisement;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using System.Linq;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.RewardDialogs
{
	/// <summary>
	/// Reward dialog for a finished level; the EoC tournament city shows only its own star
	/// presentation instead of gold and resources.
	/// </summary>
	public class ClaimRewards : RewardDialog
	{
		/// <summary>
		/// Set only when the resource multiplier ad button was offered; ShowTutorials reads it.
		/// </summary>
		bool resourceMultiplierAdEnabled;
		/// <summary>
		/// Cleared by the first OK or back press so the claim runs once.
		/// </summary>
		bool canClaim = true;

		Widget resourceMultiplierIconWidget;
		Widget goldRewardGroup;
		Widget resourceRewardGroup;
		Widget tierRewardGroup;
		Widget symbolRewardGroup;

		City city;
		/// <summary>
		/// Roll actions indexed by resource type (0 Tech, 1 Sci, 2 Art); an entry is null when that
		/// slot has nothing to roll.
		/// </summary>
		Action[] rollAnimations;
		bool instantShown;
		Rewards rewards;
		/// <summary>
		/// Number of slot roll animations still running; checkmark animations and later multiplier
		/// passes wait until it is zero.
		/// </summary>
		int multiplyAnimationsInProgress;

		BuildingRush.Icon buildingRushIcon;
		Widget buildingRushIconWidget;
		/// <summary>
		/// One counter per resource slot, ResGroup1 to ResGroup3, created only when the rewards
		/// contain a resource.
		/// </summary>
		ScoreUpdater[] resourceCounters;
		ScreensAndDialogs.EventIconsPanel eventIconList;
		ScreensAndDialogs.EventIconsPanel rewardModifierIconList;
		Widget resourceBoosterWidget;
		bool anyIconAdded;

		/// <summary>
		/// Set by ShowBadges; ShowDialogAnimations waits until it is true.
		/// </summary>
		bool badgesShown;

		public event Action afterClose;

		/// <summary>
		/// Rounds to two decimals, then shows whole values as a factor and fractional ones as a
		/// percent gain: 2 gives "x2" (or "&lt;mp/&gt;2" in rich text), 1.25 gives "+25%".
		/// </summary>
		string GetMultiplierText(double multiplier, bool useRichTextMultiplier = false)
		{
			multiplier = Math.Round(multiplier, 2);
			if (multiplier == Math.Truncate(multiplier)) {
				return useRichTextMultiplier ? "<mp/>" + multiplier : "x" + multiplier;
			} else {
				return "+" + ((multiplier - 1) * 100).ToString("0") + "%";
			}
		}

		/// <summary>
		/// Switches the button group to its ad state, labels the icon and button with the video
		/// multiplier, wires the click and reports that the ad was offered.
		/// </summary>
		void SetupResourceMultiplierButton(Rewards rewards)
		{
			if (ShouldShowResourceMultiplierAd(rewards)) {
				resourceMultiplierAdEnabled = true;
				Root["ButtonGroup"]
					.RunAnimation("Ad");
				string multiplierText = GetMultiplierText(The.Config.ResourceVideoMultiplier, true);
				resourceMultiplierIconWidget["Multiplier"].Text = multiplierText;
				var resourceMultiplyButtonWidget = Root["BtnMultiplyResourcesGroup"];
				resourceMultiplyButtonWidget["IcoGroup"].RunAnimation("Idle");
				resourceMultiplyButtonWidget["Add"].Text = "<res/>" + multiplierText;
				resourceMultiplyButtonWidget["BtnMultiplyResources"].Clicked = MultiplyResourcesButtonClicked;
				The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(
					AdvertisementLocation.RewardScreenResources, city: city);
			}
		}

		/// <summary>
		/// Example: with gotSci 40, art and tech 0 and a limit of 50, the resource checks pass;
		/// gotSci 60 fails them. Gold must also have been earned, the building rush and backpack
		/// events must be inactive, the dialog must belong to the current city, and an ad must be
		/// ready.
		/// </summary>
		bool ShouldShowResourceMultiplierAd(Rewards rewards)
		{
			var resourceValues = new List<int> { rewards.gotArt, rewards.gotSci, rewards.gotTech };
			return The.Config.ResourceVideoMultiplier > 1
				   && rewards.goldBunch > 0
				   && resourceValues.Any(r => r > 0)
				   && resourceValues.All(r => r <= The.Config.ResourceVideoResourceLimit)
				   && !The.EventManager.BuildingRush.IsActive()
				   && !The.EventManager.Backpack.IsActive()
				   && city == The.Progress.GetCurrentCity()
				   && The.AdvertisementManager.IsAdvertisementReady(
					   AdvertisementLocation.RewardScreenResources,
					   false, false);
		}

		/// <summary>
		/// Removes the click handler and disables OK so the ad cannot be started twice or the
		/// dialog closed while it plays; WatchResourceMultiplierAdTask enables OK again.
		/// </summary>
		void MultiplyResourcesButtonClicked()
		{
			Root["BtnMultiplyResources"].Clicked = null;
			Root["BtnOk"].Enabled = false;
			Root.Tasks.Add(WatchResourceMultiplierAdTask());
		}

		/// <summary>
		/// Runs after MultiplyResources has already raised the reward totals, so each slot rolls
		/// from total / multiplier up to the new total. Example: gotSci 40 and video multiplier 2
		/// give 80 after MultiplyResources, so the slot rolls from 40 to 80.
		/// </summary>
		IEnumerator<object> MultiplyRewardedVideoResourcesTask(Rewards rewards)
		{
			yield return 0.5f;

			// Lets any building rush or booster roll finish before the slots are re-targeted.
			yield return
				Lime.Task.WaitWhile(() => multiplyAnimationsInProgress > 0);
			resourceMultiplierIconWidget.RunAnimation("Active");

			var animationActions = new Action[3];
			FillResourceSlots(
				rewards,
				The.Config.ResourceVideoMultiplier,
				resourceMultiplierIconWidget["Multiplier"],
				animationActions,
				false
			);
			foreach (var animation in animationActions) {
				animation?.Invoke();
			}

			yield return Lime.Task.WaitWhile(() => multiplyAnimationsInProgress > 0);
			resourceMultiplierIconWidget.RunAnimation("CheckmarkOn");
		}

		/// <summary>
		/// Reports the watched ad and the granted soft currency; the level title is the 1-based
		/// level number.
		/// </summary>
		void FireRewardedVideoMultiplierEvent(int bonusArt, int bonusSci, int bonusTech)
		{
			DataTracking.FireEvent(
				state: "app",
				region: "ads",
				subject: "rewarded_video_rewardscreenresources",
				action: "watch",
				value: 1,
				statGroups: new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats
					(
						city: city,
						lvl_title: (rewards.level + 1).ToString()
					),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats()
				}
			);

			DataTracking.FireEventCollectSoft(
				bonusArt,
				bonusTech,
				bonusSci,
				0,
				"rewarded_video_rewardscreenresources",
				city,
				(rewards.level + 1).ToString());
		}

		/// <summary>
		/// Lifts the ad button to layer 26 and blocks hits on OK while the tutorial is open, then
		/// restores both once the tutorial dialog disappears.
		/// </summary>
		IEnumerator<object> ShowResourceMultiplierTutorial()
		{
			Widget buttonAd = Root["BtnMultiplyResources"];
			Widget buttonOk = Root["BtnOk"];
			var tutorialInfo = new TutorialInfo {
				Text = "[24479]Activate the multiplier to increase your resources!",
				SamAnimation = SamAnimation.Talk,
				ForcePlacement = TutorialPlacement.Top,
				CloseMode = TutorialCloseMode.ClickThrough,
				UpdateHighlightEveryFrame = true,
				Accent = TutorialAccent.Fade,
				ForceInputSource = Root
			};
			buttonAd.Layer = 26;
			var tutorialScene = ShowTutorialScene(tutorialInfo, city);
			buttonOk.HitTestTarget = false;
			yield return tutorialScene.Dialog.WaitForDisappear();
			buttonAd.Layer = 0;
			buttonOk.HitTestTarget = true;
		}

		/// <summary>
		/// Only stores its arguments; widgets are looked up in InitializeTask.
		/// </summary>
		public ClaimRewards(
			City city,
			Rewards rewards,
			bool instantShown = false
		) : base("Shell/ClaimRewards", city, true)
		{
			this.city = city;
			this.instantShown = instantShown;
			this.rewards = rewards;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();

			// Jumps straight to the shown state instead of playing the intro.
			if (instantShown) {
				Root.RunAnimation("Shown");
			}

			foreach (var dailyEventText in Root.DescendantsOf<SimpleText>("DailyEventText")) {
				dailyEventText.OverflowMode = TextOverflowMode.Minimize;
			}

			goldRewardGroup = Root["CoinsGroup"];
			resourceRewardGroup = Root["Resources"];
			tierRewardGroup = Root["StoryIcon"];
			symbolRewardGroup = Root["WordGroup"];

			// Loads the three modifier icons concurrently; later steps read them from the loader
			// results.
			yield return TaskExtensions.WaitAll(
				new NodeAssetLoader<Widget>(
					"Shell/UiScenes/ClaimRewardsAdBonusIcon",
					out var adBonusResult
				).LoadAsync(),
				new NodeAssetLoader<Widget>(
					"Shell/UiScenes/ClaimRewardsBuildingRushIcon",
					out var buildingRushResult
				).LoadAsync(),
				new NodeAssetLoader<Widget>(
					"Shell/ResourceBooster/ClaimRewardsBadge",
					out var resourceBoosterResult
				).LoadAsync()
			);

			resourceMultiplierIconWidget = adBonusResult.Asset;
			buildingRushIconWidget = buildingRushResult.Asset;
			resourceBoosterWidget = resourceBoosterResult.Asset;

			// Every reward group starts hidden; SetGoldReward, SetResourceReward, SetTierReward
			// and SetDailyEventReward make theirs visible, and UpdateCount picks the layout from
			// what is visible.
			goldRewardGroup.Visible = false;
			resourceRewardGroup.Visible = false;
			tierRewardGroup.Visible = false;
			symbolRewardGroup.Visible = false;

			Root["BtnOk"].Clicked = () => Root.Tasks.Add(OkButton_Clicked());

			eventIconList = new ScreensAndDialogs.EventIconsPanel(Root["MultiBadgeLeftSideGroup"]);
			rewardModifierIconList = new ScreensAndDialogs.EventIconsPanel(Root["MultiBadgeRightSide"]);

			// Each event is asked, in this order, whether it wants an icon for these rewards;
			// those that answer yes get one in the left badge panel.
			var showableEvents = new List<IClaimRewardsEvent>();
			showableEvents.Add(The.EventManager.DecorativeEvent);
			showableEvents.Add(The.EventManager.DecorativeEventLite);
			showableEvents.Add(The.EventManager.TeamTournament);
			showableEvents.Add(The.EventManager.ActualTournament);
			showableEvents.Add(The.EventManager.TicketMania);
			showableEvents.Add(The.EventManager.ActualCascadeEvent);
			showableEvents.Add(The.EventManager.MarbleEvent);
			showableEvents.Add(The.EventManager.ActualBingo);

			foreach (var showableEvent in showableEvents) {
				if (showableEvent.ShouldShowIcon(rewards, city)) {
					eventIconList.AddIcon(showableEvent.GetClaimRewardsIcon(rewards));
				}
			}

			Root["Dialog"].RunAnimation(HasGoldBonus ? "On" : "Off", "VideoAddon");

			if (rewards.IsHard) {
				Root.RunAnimation("HardLevel", "ColorScheme");
				eventIconList.SetColorScheme("HardLevel");
				rewardModifierIconList.SetColorScheme("HardLevel");
			}

			// The EoC tournament branch skips gold, resources and modifiers entirely.
			if (city == City.EoCTournament) {
				Root.RunAnimation("EoCShow");
				Root["CoolShade"].Visible = true;
				Root["FireworksGroup"].Visible = true;
				Root.RunAnimation("EoCTournament", "ColorScheme");
				eventIconList.SetColorScheme("EoCTournament");
				rewardModifierIconList.SetColorScheme("EoCTournament");
			} else {
				// The building rush icon is added to the right panel before the booster icon at
				// AddResourceBoosterIfNecessary.
				SetupBuildingRush(rewards.BuildingRushMultiplier);
				SetResourceReward();
				SetGoldReward();
				if (rewards.HasAnyResource()) {
					AddResourceBoosterIfNecessary();
				}
			}
		}

		/// <summary>
		/// Does nothing when the booster multiplier is zero or less; otherwise it shows the floored
		/// percent (0.25 gives "+25%") and adds the badge to the right panel.
		/// </summary>
		void AddResourceBoosterIfNecessary()
		{
			if (rewards.ResourceBoosterMultiplier <= 0f) return;
			resourceBoosterWidget
				.Find<RichText>("BoostPercent").Text =
					$"[]+{(rewards.ResourceBoosterMultiplier * 100f).Floor().Localize("N0")}%".Localize();
			rewardModifierIconList.AddIcon(resourceBoosterWidget);
		}

		/// <summary>
		/// True only when a gold tier was earned and the video bonus adds either a fixed amount or
		/// a percentage.
		/// </summary>
		bool HasGoldBonus => rewards.goldBunch > 0 &&
			(rewards.RewardedVideoFixedGoldBonus > 0 || rewards.RewardedVideoPercentageBonus > 0);

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			ShiftScreenIfNeeded();
		}

		/// <summary>
		/// Plays the left badge intro only when that panel is visible, then releases
		/// ShowDialogAnimations.
		/// </summary>
		public IEnumerator<object> ShowBadges()
		{
			ShiftScreenIfNeeded();
			if (eventIconList.Root.Visible) {
				yield return Root["MultiBadgeLeftSide"].RunAnimation("Show", "AddonAni");
			}
			badgesShown = true;
		}

		public void ShowBadgesAfterTransition()
		{
			Root.Tasks.Add(ShowBadgesAfterTransitionTask());
		}

		/// <summary>
		/// Portrait layouts with visible left badges use "MultiBadgePortrait" on the
		/// MultiBadgeAddon track; every other case resets it to "Def".
		/// </summary>
		void ShiftScreenIfNeeded()
		{
			var animationName = eventIconList.Root.Visible && The.Application.IsPortraitOrientation
				? "MultiBadgePortrait" : "Def";

			Root.RunAnimation(animationName, "MultiBadgeAddon");
		}

		/// <summary>
		/// Marks the tutorial as shown before displaying it.
		/// </summary>
		IEnumerator<object> ShowTutorials()
		{
			if (resourceMultiplierAdEnabled &&
				!TutorialType.ResourceMultiplierAdTutorial.IsShown()) {
				TutorialType.ResourceMultiplierAdTutorial.SetAsShown();
				yield return ShowResourceMultiplierTutorial();
			}
		}

		/// <summary>
		/// Runs in order: the gold video-bonus roll, the building rush rolls, then the resource
		/// booster pass.
		/// </summary>
		IEnumerator<object> ShowDialogAnimations()
		{
			yield return Task.WaitWhile(() => !badgesShown);
			yield return 0.2f;
			if (HasGoldBonus) {
				yield return AnimateRewardVideoPercentageTask();
			}

			Task finishTask = null;
			// RunApply gets two callbacks: the first starts the stored roll actions, the second
			// starts the checkmark task. The loop then waits for that task to exist and finish,
			// and for every counter to stop rolling.
			if (rewards.BuildingRushMultiplier > 1f && rewards.HasAnyResource()) {
				buildingRushIcon.RunApply(
					() => {
						if (rollAnimations != null) {
							foreach (Action run in rollAnimations) {
								run?.Invoke();
							}
						}
					},
					() =>
						finishTask = Root.Tasks.Add(ShowBuildingRushCheckmarkAnimation())
				);

				yield return Task.WaitWhile(() => finishTask == null || !finishTask.Completed);
				yield return Task.WaitWhile(() => resourceCounters.Any(counter => counter.Playing));
			}

			// Passes the booster as a total factor, so 0.25 becomes 1.25 and the slot text reads
			// "+25%".
			if (rewards.ResourceBoosterMultiplier > 0f) {
				float resourceBoosterMultiplier = rewards.ResourceBoosterMultiplier;
				yield return MultiplyResourceBoosterResourcesTask(rewards, resourceBoosterMultiplier + 1f);
			}
		}

		/// <summary>
		/// Here the full totals are used (no booster subtraction), so each counter keeps its
		/// current value and rolls up by the booster's share.
		/// </summary>
		IEnumerator<object> MultiplyResourceBoosterResourcesTask(Rewards rewards, float multiplier)
		{
			resourceBoosterWidget.RunAnimation("Active");

			var animationActions = new Action[3];
			FillResourceSlots(
				rewards,
				multiplier,
				resourceBoosterWidget["BoostPercent"],
				animationActions,
				false
			);
			foreach (var animation in animationActions) {
				animation?.Invoke();
			}

			yield return Lime.Task.WaitWhile(() => multiplyAnimationsInProgress > 0);
			resourceBoosterWidget.RunAnimation("CheckmarkOn");
		}

		IEnumerator<object> ShowBuildingRushCheckmarkAnimation()
		{
			yield return Lime.Task.WaitWhile(() => multiplyAnimationsInProgress > 0);
			buildingRushIcon.RunCheckmarkAnimation();
		}

		/// <summary>
		/// Only the first call gets past the canClaim check. afterClose is invoked straight after
		/// Close is requested.
		/// </summary>
		IEnumerator<object> OkButton_Clicked()
		{
			if (canClaim) {
				canClaim = false;
			} else {
				yield break;
			}

			if (IsClosed) {
				yield break;
			}

			The.SoundManager.PlaySound("ClaimButton");

			if (city == City.EoCTournament) {
				// The EoC star animation picks the track that matches the number of tournament
				// scores.
				GetFlyingStarsAnimation().RunAnimation("Claim", $"StarsAnimation{rewards.EoCTournamentScoresCount}");
				Close("EoCHide");
			} else {
				Close();
			}
			afterClose.SafeInvoke();
		}

		/// <summary>
		/// Treats the back button as OK and reports it handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Root.Tasks.Add(OkButton_Clicked());
			return true;
		}

		/// <summary>
		/// With no gold tier, nothing is shown. A locked tier shows "NoTiers". Otherwise tier N
		/// reads element N-1 of the city's coin table; for example, tier 2 with 150 coins shows
		/// "&lt;lvl02&gt;150&lt;/lvl02&gt;".
		/// </summary>
		void SetGoldReward()
		{
			if (rewards.goldBunch <= 0) {
				return;
			}

			int goldBunch = NormalLevelTracker.TierLocked(city, rewards.level, rewards.subLevel)
				? 0
				: rewards.goldBunch;

			if (goldBunch > 0) {
				int coins = The.Config.CityCoinsConfig.GetCoinsConfig(city)[goldBunch - 1];
				goldRewardGroup.RunAnimation("Tier" + goldBunch);
				(goldRewardGroup["Coins"] as RichText).Text = (goldRewardGroup["CoinsBase"] as RichText).Text =
					$"<lvl0{goldBunch}>{coins}</lvl0{goldBunch}>";
			} else {
				goldRewardGroup.RunAnimation("NoTiers");
			}

			goldRewardGroup.Visible = true;
			UpdateCount();
		}

		/// <summary>
		/// Creates the icon controller only when a multiplier exists and the icon asset loaded;
		/// ShowDialogAnimations later calls it.
		/// </summary>
		void SetupBuildingRush(float buildingRushMultiplier)
		{
			if (buildingRushMultiplier > 0f && buildingRushIconWidget != null) {
				buildingRushIcon = new BuildingRush.Icon(buildingRushIconWidget);
				buildingRushIcon.Set(buildingRushMultiplier);
				rewardModifierIconList.AddIcon(buildingRushIconWidget);
			}
		}

		/// <summary>
		/// Only called when HasGoldBonus holds, so goldBunch is at least 1. Example: 200 coins and
		/// a 10% bonus add 20, and both coin texts roll from 200 to 220 when the AnimateCoins
		/// marker fires.
		/// </summary>
		IEnumerator<object> AnimateRewardVideoPercentageTask()
		{
			int goldBunch = rewards.goldBunch;
			int coins = The.Config.CityCoinsConfig.GetCoinsConfig(city)[goldBunch - 1];

			if (IsClosed) {
				yield break;
			}

			string videoBonusText = rewards.RewardedVideoPercentageBonus > 0 ?
				$"+{rewards.RewardedVideoPercentageBonus}%" : $"+{rewards.RewardedVideoFixedGoldBonus}";

			var videoAddGroup = Root["VideoAdd"];
			videoAddGroup["Add"].Text = videoBonusText;
			videoAddGroup.RunAnimation("Start");

			var animCoinsMarker = videoAddGroup.DefaultAnimation.Markers["AnimateCoins"];
			animCoinsMarker.CustomAction += () => {
				if (IsClosed) {
					return;
				}

				int addCoins = (int)(coins * rewards.RewardedVideoPercentageBonus / 100f) +
					rewards.RewardedVideoFixedGoldBonus;
				var coinsText = goldRewardGroup["CoinsBase"] as RichText;
				var coinsRichText = goldRewardGroup["Coins"] as RichText;
				// Clears the text animators so the timeline does not overwrite the rolling
				// counters.
				coinsText.Animators.Clear();
				coinsRichText.Animators.Clear();
				ScoreUpdater updater = new ScoreUpdater(coinsText);
				ScoreUpdater updater2 = new ScoreUpdater(coinsRichText);
				updater.StyleFormat = updater2.StyleFormat = $"<lvl0{goldBunch}>{{0}}</lvl0{goldBunch}>";
				updater.Set(coins);
				updater2.Set(coins);
				coins += addCoins;
				updater.RollTo(coins);
				updater2.RollTo(coins);

				goldRewardGroup.RunAnimation("Start", "Ani");
			};
			yield return videoAddGroup;
		}

		/// <summary>
		/// Uses the Res{count} layout, switching to the building rush variant for three resources,
		/// then fills the slots with the building rush multiplier and stores their roll actions for
		/// ShowDialogAnimations.
		/// </summary>
		void SetResourceReward()
		{
			if (!rewards.HasAnyResource()) {
				return;
			}

			rollAnimations = new Action[3];
			resourceCounters = new ScoreUpdater[3];
			for (int i = 0; i < 3; i++) {
				resourceCounters[i] = new ScoreUpdater(Root[$"ResGroup{i + 1}"]["Value"]);
			}

			int resourceCount = CountResources(rewards);
			string animationMarker = resourceCount == 3 && rewards.BuildingRushMultiplierApplied
				? "Res3BuildingRush"
				: $"Res{resourceCount}";
			resourceRewardGroup.RunAnimation(animationMarker);
			resourceRewardGroup.Visible = true;
			UpdateCount();

			FillResourceSlots(
				rewards,
				rewards.BuildingRushMultiplier,
				buildingRushIconWidget,
				rollAnimations,
				true
			);
			SetupResourceMultiplierButton(rewards);
		}

		(int bonusArt, int bonusSci, int bonusTech) MultiplyResources(Rewards rewards, float multiplier)
		{
			// The multiplier is the extra fraction, and each bonus is truncated: a multiplier of 1
			// with gotArt 30 adds 30, giving 60. The same bonuses are added to the city's stored
			// resources, and the passed rewards object is changed in place.
			int bonusArt = (int)(rewards.gotArt * multiplier);
			int bonusSci = (int)(rewards.gotSci * multiplier);
			int bonusTech = (int)(rewards.gotTech * multiplier);

			rewards.gotArt += bonusArt;
			rewards.gotSci += bonusSci;
			rewards.gotTech += bonusTech;

			CityData data = city.Data(The.Progress);
			data.ArtResources += bonusArt;
			data.ScienceResources += bonusSci;
			data.TechResources += bonusTech;

			return (bonusArt, bonusSci, bonusTech);
		}

		/// <summary>
		/// Counts how many of the three resource types are positive, from 0 to 3.
		/// </summary>
		int CountResources(Rewards rewards)
		{
			int num = 0;
			if (rewards.gotTech > 0) {
				num++;
			}

			if (rewards.gotArt > 0) {
				num++;
			}

			if (rewards.gotSci > 0) {
				num++;
			}

			return num;
		}

		/// <summary>
		/// Positive resources take consecutive slots in the order Tech, Sci, Art, while roll
		/// actions keep fixed indexes. Example: only Sci and Art fill slots 0 and 1 but actions 1
		/// and 2. With subtraction, gotTech 125 and a booster share of 25 without building rush
		/// start the counter at 100; the booster pass later rolls it to 125.
		/// </summary>
		void FillResourceSlots(
			Rewards rewards,
			float multiplier,
			Widget multiplySplineSource,
			Action[] rollAnimations,
			bool subtractResourceBooster = false
		)
		{
			int nextSlot = 0;
			if (rewards.gotTech > 0) {
				int resourceAmount = rewards.gotTech;
				if (subtractResourceBooster) {
					resourceAmount -= rewards.ResourceBoosterRewards?.gotTech ?? 0;
				}
				FillResSlot(nextSlot++, resourceAmount, "Tech", multiplier, multiplySplineSource, out rollAnimations[0]);
			}

			if (rewards.gotSci > 0) {
				int resourceAmount = rewards.gotSci;
				if (subtractResourceBooster) {
					resourceAmount -= rewards.ResourceBoosterRewards?.gotSci ?? 0;
				}
				FillResSlot(nextSlot++, resourceAmount, "Sci", multiplier, multiplySplineSource, out rollAnimations[1]);
			}

			if (rewards.gotArt > 0) {
				int resourceAmount = rewards.gotArt;
				if (subtractResourceBooster) {
					resourceAmount -= rewards.ResourceBoosterRewards?.gotArt ?? 0;
				}
				FillResSlot(nextSlot++, resourceAmount, "Art", multiplier, multiplySplineSource, out rollAnimations[2]);
			}
		}

		/// <summary>
		/// Writes the localized amount into every key of both coin text animators. The second
		/// animator is indexed with the first one's key count, so it needs at least as many keys.
		/// </summary>
		public void SetGoldRewardValue(int coins)
		{
			var coinsBase = Root["CoinsGroup/Coins"] as RichText;
			var coinsBaseAnimator = coinsBase.Animators["Text"];
			var coinsRichText = Root["CoinsGroup/CoinsBase"] as RichText;
			var coinsRichTextAnimator = coinsRichText.Animators["Text"];
			for (int i = 0; i < coinsBaseAnimator.Keys.Count; i++) {
				coinsBaseAnimator.Keys[i].Value = coins.Localize("N0");
				coinsRichTextAnimator.Keys[i].Value = coins.Localize("N0");
			}
		}

		/// <summary>
		/// A sprite path takes priority over the marker; a missing marker is only logged. Tier and
		/// daily-event groups exclude each other.
		/// </summary>
		public void SetTierReward(string marker, string iconSpritePath = null)
		{
			if (iconSpritePath != null) {
				tierRewardGroup["Icon"].Sprite = new SerializableSprite(iconSpritePath);
			} else if (!tierRewardGroup.TryRunAnimation(marker)) {
				Logger.Write(LogLevel.Error,
					$"(ClaimRewards) Couldn't find {marker} collectible marker for {city.Id()}");
			}

			tierRewardGroup.Visible = true;
			symbolRewardGroup.Visible = false;
			UpdateCount();
		}

		/// <summary>
		/// Clones the letter widget once per extra symbol and centres the row in 70-unit steps;
		/// with three letters the offsets are -70, 0 and 70. The most recently collected letter
		/// starts locked and unlocks after 0.8 s.
		/// </summary>
		public void SetDailyEventReward(DailyEvent dailyEvent)
		{
			var letters = new List<Widget> { symbolRewardGroup["LetterGroup"] };

			for (var index = 1; index < dailyEvent.Symbols.Count; index++) {
				letters.Add(letters[0].DeepCloneFastInPlace() as Widget);
			}

			for (var index = 0; index < letters.Count; index++) {
				letters[index].Position += new Vector2(35 + index * 70 - letters.Count * 70 * 0.5f, 0f);
				letters[index]["Letter"].Text = $"{dailyEvent.Symbols[index].Symbol}".ToUpper();
				if (dailyEvent.Symbols[index].Collected) {
					if (dailyEvent.LastCollectedSymbolIndex == index) {
						letters[index].RunAnimation("Locked");
						var letter = letters[index];
						Root.Tasks.Add(Lime.Task.Delay(0.8f, () => { letter.RunAnimation("Unlock"); }));
					} else {
						letters[index].RunAnimation("Unlocked");
					}
				} else {
					letters[index].RunAnimation("Locked");
				}
			}

			// With event rewards, OK is hidden, the whole word unlocks at 2.5 s and completes at
			// 3.7 s, and OK reappears when that animation stops.
			if (dailyEvent.Rewards != null) {
				Root["BtnOkGroup"].RunAnimation("Hidden");
				SetupRewards(symbolRewardGroup["Box"], dailyEvent.Rewards, BoxType.Small);
				Root.Tasks.Add(Task.Delay(2.5f,
					() => {
						foreach (var letter in letters) {
							letter.RunAnimation("UnlockWholeWord");
						}
					}));
				Root.Tasks.Add(Task.Delay(3.7f,
					() => {
						symbolRewardGroup.RunAnimation("EventComplete");
						symbolRewardGroup.AnimationStopped += () => {
							Root["BtnOkGroup"].RunAnimation("Show");
						};
					}));
			}

			symbolRewardGroup.Visible = true;
			tierRewardGroup.Visible = false;
			UpdateCount();
		}

		/// <summary>
		/// Without a real multiplier, the counter is set to the amount and no roll action is
		/// produced.
		/// </summary>
		void FillResSlot(
			int id,
			int amount,
			string marker,
			float multiplier,
			Widget multiplySplineSource,
			out Action runRollAnimation
		)
		{
			Widget slot = Root["ResGroup" + (id + 1)];
			Widget icoGroup = slot.TryFind<Widget>("IcoGroup") ?? slot;
			icoGroup.RunAnimation(marker);
			if (multiplier > 1f) {
				Widget multiplierText = slot.TryFind<Widget>("MultiplierText");
				if (multiplierText != null) {
					multiplierText.Text = GetMultiplierText(multiplier);
				}

				// The start value is the truncated pre-multiplier amount, 90 / 1.5 giving 60. It
				// is applied only while the counter is still 0, so an earlier pass's value is
				// kept.
				int amountToAdd = (int)(amount / multiplier);
				if (resourceCounters[id].Value == 0) {
					resourceCounters[id].Set(amountToAdd);
				}

				int nextAmount = amount;
				slot["IcoGroupTransparent"].RunAnimation(marker);
				slot["IcoGroup"].RunAnimation(marker);
				slot["Multiplier"].Text = GetMultiplierText(multiplier);

				// Starts the flying-value spline at the source widget's position, normalized by
				// the slot's parent size.
				var addValueStart = slot.TryFind<SplinePoint>("AddValueStart");
				addValueStart.Position = multiplySplineSource.CalcPositionInSpaceOf(addValueStart.Parent.AsWidget) /
					addValueStart.Parent.AsWidget.Size;

				string rollAnimation = "Roll";
				string rollingAnimation = "Rolling";
				string rolledAnimation = "Rolled";
				var scoreUpdater = resourceCounters[id];
				runRollAnimation = () => {
					// Balanced by the decrement when the slot animation stops; waits on
					// multiplyAnimationsInProgress depend on this pair.
					multiplyAnimationsInProgress++;
					slot.RunAnimation(rollAnimation);
					var rollingMarker = slot.DefaultAnimation.Markers[rollingAnimation];
					Action rollTo = null;
					// Detaches itself so a later run of the same marker cannot roll this counter
					// again.
					rollTo = () => {
						rollingMarker.CustomAction -= rollTo;
						scoreUpdater.RollTo(nextAmount);
					};
					rollingMarker.CustomAction += rollTo;
					Action stopped = null;
					stopped = () => {
						slot.AnimationStopped -= stopped;
						multiplyAnimationsInProgress--;
					};
					slot.AnimationStopped += stopped;
				};
			} else {
				resourceCounters[id].Set(amount);
				runRollAnimation = null;
			}
		}

		/// <summary>
		/// Converts both endpoints into the spline parent's space and stores them as fractions of
		/// the spline size.
		/// </summary>
		void SetupSplineEffect(Widget spline, Widget from, Widget to)
		{
			var transitionFrom = from.ParentWidget.CalcTransitionToSpaceOf(spline.ParentWidget);
			var transitionTo = to.ParentWidget.CalcTransitionToSpaceOf(spline.ParentWidget);

			var globalFrom = transitionFrom * from.Position;
			var globalTo = transitionTo * to.Position;
			spline.Find<SplinePoint>("AddValueStart").Position = globalFrom / spline.Size;
			spline.Find<SplinePoint>("AddValueEnd").Position = globalTo / spline.Size;
		}

		/// <summary>
		/// Gold, resources and a tier or word give "Get03"; gold plus any one other group gives
		/// "Get02"; a word plus resources or a tier gives "Get02_WithoutCoins"; anything else gives
		/// "Get01".
		/// </summary>
		void UpdateCount()
		{
			if (goldRewardGroup.Visible && resourceRewardGroup.Visible && (tierRewardGroup.Visible || symbolRewardGroup.Visible)) {
				Root["Dialog"].RunAnimation("Get03");
			} else if (goldRewardGroup.Visible && (resourceRewardGroup.Visible || tierRewardGroup.Visible || symbolRewardGroup.Visible)) {
				Root["Dialog"].RunAnimation("Get02");
			} else if (symbolRewardGroup.Visible && (resourceRewardGroup.Visible || tierRewardGroup.Visible)) {
				Root["Dialog"].RunAnimation("Get02_WithoutCoins");
			} else {
				Root["Dialog"].RunAnimation("Get01");
			}
		}

		protected override void AfterShow()
		{
			base.AfterShow();

			// Runs in sequence, so reward rolls never start while the tutorial is open.
			Root.Tasks.AddSequence(
				ShowTutorials(),
				ShowDialogAnimations()
			);
		}

		public Widget GetFlyingStarsAnimation() => Root["FlyingStarsAnimation"];

		/// <summary>
		/// OK is enabled again whatever the ad result. When the ad rewards the player, the bonus is
		/// MultiplyResources with multiplier minus 1, so totals end at multiplier times the
		/// original, and progress is saved before the counters roll.
		/// </summary>
		IEnumerator<object> WatchResourceMultiplierAdTask()
		{
			TaskResult<AdvertisementPendingResult> taskResult = new TaskResult<AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(
				taskResult,
				AdvertisementLocation.RewardScreenResources,
				true,
				new DataTracking.LocationStats(city: city, lvl_title: "")
			);

			Root["BtnOk"].Enabled = true;
			if (taskResult.Value.Rewarded) {
				if (CountResources(rewards) == 3) {
					resourceRewardGroup.RunAnimation("Res3BuildingRush");
				}
				Root["BtnOk"].Enabled = true;
				Root["ButtonGroup"].RunAnimation("NoAd");
				resourceMultiplierIconWidget.Visible = true;
				rewardModifierIconList.AddIcon(resourceMultiplierIconWidget, false);
				(int bonusArt, int bonusSci, int bonusTech) = MultiplyResources(rewards, The.Config.ResourceVideoMultiplier - 1);
				The.ApplicationData.Save();
				FireRewardedVideoMultiplierEvent(bonusArt, bonusSci, bonusTech);
				Root.Tasks.Add(MultiplyRewardedVideoResourcesTask(rewards));
			}
		}

		/// <summary>
		/// Waits for the screen transition to end before playing the badges.
		/// </summary>
		IEnumerator<object> ShowBadgesAfterTransitionTask()
		{
			yield return Lime.Task.WaitWhile(() => TransitionScreen.IsTransitionRunning());
			yield return ShowBadges();
		}
	}
}
