/*
 * Runs the gift box reward dialog: load the box scene, show it, open it, reveal the rewards, then
 * claim. StartLoading begins the box load, and InitializeTask waits for it. InitializeTask then
 * looks up the widgets and applies Description, the Sam skin and the box content. After that it
 * either opens automatically once the dialog's show animation ends or waits for the open button.
 * Open plays the box animation and hooks animation markers that reveal the rewards and the claim
 * button. Claiming fires Claimed, marks the reward claimed and closes unless CloseOnClaim is off.
 * The public flags are read during initialization and Open, so set them before those run.
 */
using Match.AnimationAcceleration;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using TravelMatch.Types;
using Lime;
using Yuzu;
using TravelMatch.Types.Sam;

namespace Match.RewardDialogs.New
{
	public class UniversalRewardDialog : BasicRewardDialog
	{
		private const string ScenePath = "Shell/RewardDialogNEW.Sam";
		public const string DefaultGiftBoxPath = "Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed";
		public const string DefaultBackgroundPath = "Shell/UiScenes/CoolShadeLess";
		
		public event Action Opened;
		public event Action Claimed;
		
		public Action CustomOpenAnimationInvoke;
		
		public bool AutoOpen;
		public bool AutoClaim;
		public bool CloseOnClaim = true;
		public bool HideClaimButtonAfterClaim;
		public bool RunBackgroundAnimation = true;

		public Widget GiftBox;
		public SamSkin SamSkin = SamSkin.Cells;
		public string Description;
		public bool SamClip = true;
		public bool IsRewardClaimed { get; private set; }

		private NodeAssetLoader<Widget> boxLoader;
		private Widget hudBottomBar;
		private IText descriptionText;

		protected Widget buttonOpen { get; private set; }
		protected Widget buttonClaim { get; private set; }

		/// <summary>
		/// True when the description is empty or whitespace; the bottom HUD then starts hidden and
		/// appears with the rewards instead of at once.
		/// </summary>
		private bool manuallyShowBottomHud => string.IsNullOrEmpty(descriptionText.Text) ||
											  string.IsNullOrWhiteSpace(descriptionText.Text);

		public UniversalRewardDialog(string boxPath, string backgroundPath, IEnumerable<ChestBonus> rewards, bool loadOnConstruct = true, bool showManually = false)
			: base(ScenePath, rewards, backgroundPath, showManually)
		{
			boxLoader = new NodeAssetLoader<Widget>(boxPath);
			RewardClicked += OnRewardButtonClick;

			if (loadOnConstruct)
				StartLoading();
		}

		public override AsyncDialog StartLoading()
		{
			if (!IsLoaded)
				boxLoader.LoadAsync();

			return base.StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			yield return boxLoader.LoadAsyncTask();

			descriptionText = (IText)Root["DialogGroup/TextGroup/Text"];
			hudBottomBar = Root["HUDBarBott"];
			buttonOpen = Root["Dialog/BtnOpen"];
			buttonClaim = Root["Dialog/BtnOk"];
			GiftBox = Root["Dialog/GiftBox"];

			// A null Description keeps the text already in the scene.
			if (Description != null)
				descriptionText.Text = Description;

			if (manuallyShowBottomHud)
				hudBottomBar.RunAnimation("Def");
			else
				hudBottomBar.RunAnimation("Shown");


			foreach (var samWidget in Root.DescendantsOf<SamWidget>())
				samWidget.Skin = SamSkin;

			// The loaded asset is disposed at the end of this block, after its content goes into
			// GiftBox. The loader is cleared, so initialization expects to run once.
			using (var boxContent = boxLoader.Asset)
			{
				boxLoader = null;
				GiftBox.ReplaceContent(boxContent);
				GiftBox.RunAnimation("Show");
				
				if (RunBackgroundAnimation)
					Background.TryRunAnimation("Show", "ActiveShading");

				var dialogShowAnim = Root["Dialog"].RunAnimation("Show");

				if (AutoOpen)
				{
					Root.Tasks.Add(AutoOpenTask(Task.WaitWhile(() => dialogShowAnim.IsRunning)));
				}
				else
				{
					buttonOpen.Clicked += OnOpenButtonClicked;
				}

				if (AutoClaim)
				{
					// With AutoClaim the button is disabled and the claim happens once the
					// ShowClaim animation finishes.
					buttonClaim.Enabled = false;
				}
				else
				{
					buttonClaim.Clicked += OnClaimButtonClicked;
				}
			}
		}

		private void OnOpenButtonClicked()
		{
			// The handler unsubscribes before acting, so a second click cannot open or claim
			// twice.
			buttonOpen.Clicked -= OnOpenButtonClicked;

			Open();
		}

		private void OnClaimButtonClicked()
		{
			buttonClaim.Clicked -= OnClaimButtonClicked;

			Claim();
		}

		private IEnumerator<object> AutoOpenTask(WaitPredicate predicate)
		{
			yield return predicate;

			Open();
		}

		private IEnumerator<object> AutoClaimTask(WaitPredicate predicate)
		{
			yield return predicate;

			Claim();
		}
		
		protected void Claim()
		{
			// Claimed subscribers run before IsRewardClaimed is set, so they still read false.
			Claimed?.Invoke();

			IsRewardClaimed = true;

			if (CloseOnClaim)
				Close();
		}
		
		private void Open()
		{
			Opened?.Invoke();

			if (CustomOpenAnimationInvoke == null)
				GiftBox.RunAnimation("Open");
			else
				CustomOpenAnimationInvoke.SafeInvoke();

			// Each marker handler removes itself after its first call, except the hide handler,
			// which stays attached until the reward has been claimed.
			var rewardAnimMarker = GiftBox.DefaultAnimation.Markers["StartRewardAnim"];
			var showClaimAnimMarker = GiftBox.DefaultAnimation.Markers["StartShowClaimHere"];
			var hideClaimAnimMarker = buttonClaim.DefaultAnimation.Markers["Release"];

			void OnRewardAnimMarkerReached()
			{
				Root["TextGroup"].RunAnimation("StartRewardAnim");

				if (RunBackgroundAnimation)
					Background.TryRunAnimation("StartRewardAnim", "ActiveShading");

				ShowRewards();

				if (manuallyShowBottomHud)
					hudBottomBar.RunAnimation("Show");

				rewardAnimMarker.CustomAction -= OnRewardAnimMarkerReached;
			}

			void OnShowClaimAnimMarkerReached()
			{
				var anim = Root["Dialog"].RunAnimation("ShowClaim");
				if (AutoClaim)
				{
					Root.Tasks.Add(AutoClaimTask(Task.WaitWhile(() => anim.IsRunning)));
				}

				showClaimAnimMarker.CustomAction -= OnShowClaimAnimMarkerReached;
			}

			void OnHideClaimAnimMarkerReached()
			{
				if (IsRewardClaimed)
				{
					Root["Dialog"].RunAnimation("HideClaim");
					hideClaimAnimMarker.CustomAction -= OnHideClaimAnimMarkerReached;
				}
			}

			rewardAnimMarker.CustomAction += OnRewardAnimMarkerReached;
			showClaimAnimMarker.CustomAction += OnShowClaimAnimMarkerReached;

			if (HideClaimButtonAfterClaim)
				hideClaimAnimMarker.CustomAction += OnHideClaimAnimMarkerReached;
		}

		public static List<ChestBonus> GenerateRandomCheatRewards()
		{
			// Only bonus types with a matching template file are used: a file named "Name.ext"
			// matches the type name "Name". Parsing back always succeeds because the names come
			// from the enum itself.
			var availiableTemplates = AssetBundle.Current.EnumerateFiles("Shell/UiScenes/RewardTemplate");
			bool IsAvailiable(string n) => availiableTemplates
				.Any(t => Path.ChangeExtension(Path.GetFileName(t), null) == n);

			var rewards = new List<ChestBonus>();
			var rewardsCount = Mathf.RandomInt(1, 8);
			foreach (var rewardType in Enum.GetNames(typeof(ChestBonusType))
					.Where(IsAvailiable)
					.Shuffle(Mathf.RandomGenerator)
					.Take(rewardsCount))
			{
				if (Enum.TryParse<ChestBonusType>(rewardType, out var type))
				{
					rewards.Add(new ChestBonus
					{
						Type = type,
						Amount = Mathf.RandomInt(1, 1488)
					});
				}
			}
			return rewards;
		}
	}
}
