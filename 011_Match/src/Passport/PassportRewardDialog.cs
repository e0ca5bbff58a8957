/*
 * Shows a gift box dialog that opens to reveal up to eight chest rewards and then flies them into
 * a resource bar. The constructor filters the rewards and starts loading the box asset.
 * InitializeTask binds one RewardGroup per reward, loads their icons and the box, and then either
 * opens the box when the show animation stops or waits for the open button. Markers in the box's
 * open animation reveal the rewards and the claim button. Claiming runs FlyTask, which animates
 * coins and boosters into the bar in parallel, and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Avatars;
using TravelMatch;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match.Passport;

public class PassportRewardDialog : AsyncDialog
{
	private const string PassportRewardBoxesPath = "Shell/UiScenes/PassportRewardGiftBoxes";
	private readonly List<ChestBonus> initialRewards;
	private readonly bool autoOpen;
	private List<RewardGroup> Rewards = new List<RewardGroup>();
	private ResourceBar resourceBar;
	private CoinsCounter coinsCounter;
	private NodeAssetLoader<Widget> boxLoader;
	private Widget buttonOpen;
	private Widget buttonClaim;
	private Widget giftBox;
	private Widget background;
	private Widget hudBottomBar;
	protected override bool DisableBackgroundRendering => true;
	protected override bool DisableBackgroundUpdating => true;

	public PassportRewardDialog(List<ChestBonus> rewards,
		Match.RewardDialogs.New.GiftBoxType boxType,
		bool autoOpen = true) : base("Shell/Passport/PassportScenes/PassportRewards.Sam")
	{
		// An empty list is only logged. The dialog still builds, with no reward groups.
		if (!rewards.Any())
		{
			Logger.Error($"Requested {GetType().Name} reward dialog with 0 rewards");
		}

		if (rewards.Any(r => r == null))
		{
			throw new ArgumentException("One of rewards is null");
		}

		this.autoOpen = autoOpen;
		rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(rewards, false);
		// Take isn't functional - it just takes first N items - we need to limit only bonuses with visual representation
		this.initialRewards = rewards.Where(r => r.HasVisualRepresentation())
			.Take(8)
			.ToList();
		// The box type's name is appended to the folder path, so each type loads its own "GiftBox"
		// scene.
		this.boxLoader = new NodeAssetLoader<Widget>($"{PassportRewardBoxesPath}/GiftBox{boxType}");
		StartLoading();
	}

	private void OnRewardButtonClick(RewardGroup item)
	{
		// For a timed bonus, Amount is formatted as hours and minutes into the description text.
		// The description marker below still runs as well.
		if (item.Reward.IsTimedBonus)
		{
			((IText)Root["DescriptionGroup/Text"]).SetLocalizeArguments(
				Toolbox.FormatHoursAndMinutesSimultaneously(item.Reward.Amount));
		}

		// Avatar elements pick the description animation from the element's type in the avatar
		// config. If the id is not found, no animation runs.
		if (item.Reward.IsAvatarElement)
		{
			AvatarLibrary library = new AvatarLibrary(The.Config.AvatarsConfig);

			if (library.TryGetModelByAvatarElementId(item.Reward.AvatarElementId, out AvatarElementModel elementModel))
			{
				Root["DescriptionGroup"].RunAnimation(elementModel.Data.Type);
			}
		}
		else
		{
			string markerId = item.Reward.Type.ToString();
			// Other rewards use the bonus type's name as the marker. A missing marker is logged,
			// not thrown.
			if (!Root["DescriptionGroup"].TryRunAnimation(markerId))
			{
				Logger.Error("Marker for reward description not found: " + markerId);
			}
		}
	}

	protected override IEnumerator<object> InitializeTask()
	{
		giftBox = Root["Dialog/GiftBox"];
		buttonOpen = Root["Dialog/BtnOpen"];
		buttonClaim = Root["Dialog/BtnOk"];
		hudBottomBar = Root["HUDBarBott"];
		resourceBar = new ResourceBar(Root["ResourceBar"]);
		coinsCounter = new CoinsCounter(resourceBar.Root["Resources/Coins"]);
		background = Root["Shade"];
		coinsCounter.Set(The.Progress.Gold, instant: true);

		// Reward widgets use two-digit names starting at 01, so the third reward binds to
		// "Reward03".
		for (int i = 0; i < initialRewards.Count; i++)
		{
			Widget rewardRoot = Root[$"Reward{i + 1:00}"];
			// Non-coin rewards fly along this spline to the boosts target. Coin rewards use the
			// counter's spawner spline instead.
			rewardRoot["Spline"].Components.GetOrAdd<SplineHomingComponent>()
				.Target = Root["ResourceBar/Boosts/SplineTarget"];
			RewardGroup group = new RewardGroup(rewardRoot, initialRewards[i]);
			group.Clicked += () => OnRewardButtonClick(group);
			Rewards.Add(group);
		}

		// All reward icons load in parallel before the box asset is awaited.
		yield return TaskExtensions.RunParallel(Rewards.Select(r => r.InitializeTask()));
		yield return boxLoader.LoadAsync();

		using Widget giftBoxWidget = boxLoader.Asset;
		// The loader is dropped once its asset is taken. The using declaration disposes the loaded
		// widget when this task ends.
		boxLoader = null;
		giftBox.ReplaceContent(giftBoxWidget);
		giftBox.RunAnimation("Show");
		Animation animation = Root["Dialog"].RunAnimation("Show");

		// With autoOpen, the box opens as soon as the dialog's Show animation stops; otherwise it
		// waits for the open button.
		if (autoOpen)
		{
			animation.Stopped += Open;
		}
		else
		{
			buttonOpen.Clicked += OnOpenButtonClicked;
		}

		// The claim handler is wired in both cases. Its button is revealed later by "ShowClaim" at
		// the box's marker.
		buttonClaim.Clicked += OnClaimButtonClicked;
	}

	private void OnOpenButtonClicked()
	{
		// Unsubscribing first makes the handler fire once, so repeated taps cannot replay the
		// opening.
		buttonOpen.Clicked -= OnOpenButtonClicked;
		Open();
	}

	private void OnClaimButtonClicked()
	{
		// Unsubscribing first keeps ClaimTask from being queued twice.
		buttonClaim.Clicked -= OnClaimButtonClicked;
		Root.Tasks.Add(ClaimTask);
	}

	private IEnumerator<object> ClaimTask()
	{
		yield return FlyTask();
		Close();
	}

	private void ShowRewards()
	{
		// The animation is chosen by count; for example, three rewards run "Get3".
		if (!Root["Rewards"].TryRunAnimation($"Get{Rewards.Count}"))
		{
			Logger.Error($"Failed to play animation for {Rewards.Count} rewards");
		}
	}

	private void Open()
	{
		giftBox.RunAnimation("Open");
		// Both handlers remove themselves after firing, so each marker acts once per Open call.
		Marker rewardAnimMarker = giftBox.DefaultAnimation.Markers["StartRewardAnim"];
		Marker showClaimAnimMarker = giftBox.DefaultAnimation.Markers["StartShowClaimHere"];

		rewardAnimMarker.CustomAction += OnStartRewardAnim;
		showClaimAnimMarker.CustomAction += OnStartShowClaim;

		void OnStartRewardAnim()
		{
			Root["TextGroup"].RunAnimation("StartRewardAnim");
			background.TryRunAnimation("StartRewardAnim", "ActiveShading");
			ShowRewards();
			hudBottomBar.RunAnimation("Show");
			rewardAnimMarker.CustomAction -= OnStartRewardAnim;
		}

		void OnStartShowClaim()
		{
			Root["Dialog"].RunAnimation("ShowClaim");
			showClaimAnimMarker.CustomAction -= OnStartShowClaim;
		}
	}

	private IEnumerator<object> FlyTask()
	{
		// A local copy is captured by the coin task closures below.
		CoinsCounter coinsCounter = this.coinsCounter;
		int coinsSpawned = 0;
		List<IEnumerator<object>> coinsTasks = new List<IEnumerator<object>>();
		List<IEnumerator<object>> boosterTasks = new List<IEnumerator<object>>();
		// The counter's parent and every reward root are pushed to the tutorial layer for the
		// whole flight. They are restored when the using block ends, after the bar hides.
		using (this.coinsCounter.Spawner.Owner.Parent.AsWidget.PushToLayer(Layer.DialogTutorial))
		using (DisposableList<WidgetExtensions.LayerPusher> disposables = new DisposableList<WidgetExtensions.LayerPusher>(Rewards.Select(r => r.Root.PushToLayer(Layer.DialogTutorial))))
		{
			yield return resourceBar.TryShow();

			foreach (RewardGroup reward in Rewards)
			{
				if (reward.Reward.Type == ChestBonusType.Coins)
				{
					int coinsRewardAmount = reward.Reward.Amount;
					// This only creates the iterator; it runs once RunParallel in CoinsTask starts
					// it.
					coinsTasks.Add(task());
					continue;

					IEnumerator<object> task()
					{
						SplineHomingComponent homingComponent =
							coinsCounter.Spawner.Owner.AsWidget["Spline"].Components.GetOrAdd<SplineHomingComponent>();
						homingComponent.StartingPosition = reward.Root["SplineTarget"];
						homingComponent.Target = coinsCounter.Root["SplineTarget"];

						// Try to spawn a reward for each 10 coins, but not more than allowed items in pool (0: infinity)
						int itemsToSpawn = Math.Min(coinsCounter.Spawner.ItemsCount,
							(int)Math.Round(coinsRewardAmount / 10f));
						// For example, 125 coins gives 12.5, which Math.Round rounds to even as
						// 12, and Math.Min then caps it at the pool's ItemsCount.
						var context = coinsCounter.Spawner.Spawn(itemsToSpawn);
						float spawnDuration = (float)WidgetExtensions.CalcSpawnDuration(coinsCounter.Spawner, itemsToSpawn);

						yield return context.WaitSpawnCompleted();

						// The returned wait is not awaited, so the reward's countdown and Remove
						// animation overlap the coin flight.
						reward.RunRemoveAni(spawnDuration);
						// when all rewards have animation loop on loading, we can start moving the counter
						coinsSpawned++;
						// The target is the current gold plus this reward; for example, 500 plus
						// 125 rolls the counter to 625 over spawnDuration.
						yield return context.WaitFirstItemAnimationCompleted();
						// when the items fly to the coin counter, the counter starts up
						yield return coinsCounter.Set(The.Progress.Gold + coinsRewardAmount, spawnDuration);
					}
				}
				else
				{
					// Booster rewards fly from their own anchor to the boosts target in the bar.
					// Their fly tasks are created here and run later in MainTask.
					reward.Root.Find<Spline>("Spline").Components.GetOrAdd<SplineHomingComponent>().StartingPosition =
						reward.Root["SplineTarget"];
					reward.Root.Find<Spline>("Spline")
						.Components.GetOrAdd<SplineHomingComponent>()
						.Target = resourceBar.Root["Boosts/SplineTarget"];
					boosterTasks.Add(reward.FlyRewardTask());
				}
			}

			// The bar hides only after both the booster and coin sequences finish.
			yield return TaskExtensions.RunParallel(MainTask(), CoinsTask());
			yield return resourceBar.TryHide();
		}

		yield break;

		IEnumerator<object> MainTask()
		{
			// delay fetching boosts & coins
			yield return Task.WaitWhile(() => coinsSpawned != coinsTasks.Count);
			// coinsSpawned equals coinsTasks.Count once every coin task has finished spawning.
			// With no coin rewards both are 0, so this wait passes at once.
			yield return TaskExtensions.RunParallel(boosterTasks);

			// if there were boosters, play their animation
			if (boosterTasks.Any())
			{
				yield return resourceBar.RunBoostsCollectedAni();
			}
		}

		IEnumerator<object> CoinsTask()
		{
			yield return TaskExtensions.RunParallel(coinsTasks);

			if (coinsTasks.Any())
			{
				yield return resourceBar.RunCoinsCollectedAni();
			}
		}
	}

	/// <summary>
	/// Wraps the gold amount widget and the item spawner under root. Both Set overloads store the
	/// value, start the ScoreUpdater and return a wait that holds while it is still playing.
	/// </summary>
	private class CoinsCounter(Widget root)
	{
		public Widget Root { get; } = root;
		public int CurrentValue { get; private set; }
		private ScoreUpdater scoreUpdater = new ScoreUpdater(root["Amount"]);
		public readonly ItemSpawnerComponent Spawner = root["SplineResource"].Components.Get<ItemSpawnerComponent>();

		public WaitPredicate Set(int amount, float duration)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, immediate: false, duration);
			return WaitScoreUpdater();
		}

		public WaitPredicate Set(int amount, bool instant = false)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, immediate: instant);
			return WaitScoreUpdater();
		}

		private WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}

	/// <summary>
	/// The isShown flag makes TryShow and TryHide do nothing when already in that state. The flag
	/// changes only after the animation completes.
	/// </summary>
	private class ResourceBar
	{
		private bool isShown;
		public Widget Root { get; }

		public ResourceBar(Widget root)
		{
			Root = root;
			// The bar starts hidden, and FlyTask shows it before any reward flies.
			Root.RunAnimation("Hidden", "ShowHide");
		}

		public IEnumerator<object> TryShow()
		{
			if (isShown) yield break;
			
			Root.Layer = 24;
			yield return Root.RunAnimation("Show", "ShowHide");
			isShown = true;
		}

		public IEnumerator<object> TryHide()
		{
			if (!isShown) yield break;
			
			yield return Root.RunAnimation("Hide", "ShowHide");
			isShown = false;
		}

		public IEnumerator<object> RunBoostsCollectedAni()
		{
			yield return Root["Boosts"].RunAnimation("Run", "CollectAni");
		}

		public IEnumerator<object> RunCoinsCollectedAni()
		{
			yield return Root["Coins"].RunAnimation("Run", "CollectAni");
		}
	}

	private class RewardGroup
	{
		public Widget Root { get; }
		public ChestBonus Reward { get; }
		public Action Clicked;

		public RewardGroup(Widget root, ChestBonus reward)
		{
			Root = root;
			Reward = reward;
		}

		public IEnumerator<object> InitializeTask()
		{
			// Loads the reward's icon asset and sets it up inside "Frame".
			Match.RewardDialogs.New.BasicRewardDialog.ChestBonusItem initializer = new(Reward);
			yield return initializer.Loader.LoadAsyncTask();
			initializer.Setup(Root["Frame"]);

			// The field is read at click time, so handlers added to Clicked after this still
			// receive clicks.
			Root["FrameGroup"]
				.Clicked += () => { Clicked?.Invoke(); };
		}

		public IEnumerator<object> FlyRewardTask()
		{
			yield return Root.RunAnimation("Run", "FlyAni");
		}

		/// <summary>
		/// If a "Value" widget exists, its number counts down from Amount to 0 over rollDuration.
		/// The returned wait ends when the Remove animation finishes.
		/// </summary>
		public WaitPredicate RunRemoveAni(float rollDuration)
		{
			if (Root.TryFind<Widget>("Value", out var targetNode))
			{
				ScoreUpdater updater = new ScoreUpdater(targetNode);
				updater.Reset(Reward.Amount);
				updater.Set(0, immediate: false, rollDuration);
			}

			return Task.WaitForAnimation(Root.RunAnimation("Remove", "RemoveAni"));
		}
	}
}
