/*
 * Shows the three reward tiers of a puzzle-event city: the first two level-completion reward
 * lists, then the completion rewards. Each tier is a RewardGroup whose status comes from how many
 * reward intervals the city's levels span. InitializeTask builds the groups, loads their item
 * assets and the city's reward box in parallel, then gives each group its own clone of the box.
 * The dialog closes on Cancel, on the back button or on a press outside the HUD bar. Close
 * detaches the Cancel and Update handlers it added.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;
using Match;
using Match.RewardDialogs.New;
using TravelMatch;
using Toolbox = Match.Toolbox;
using Vector2 = Lime.Vector2;

namespace Match.PuzzleEvent
{
	public class PuzzleRewardInfoDialog : AsyncDialog
	{
		private class RewardGroup
		{
			public enum Status
			{
				Active,
				Current,
				Inactive
			}

			private readonly List<BasicRewardDialog.ChestBonusItem> items;
			private readonly Widget root;
			private readonly int number;
			private readonly Status status;

			public RewardGroup(Widget root, List<ChestBonus> rewards, int number, Status status)
			{
				this.root = root;
				this.number = number;
				this.status = status;

				// Picks the layout for this many rewards. SetupRewards then fills the "Reward01",
				// "Reward02", … slots by index.
				root.RunAnimation($"Get{rewards.Count}");
				items = new List<BasicRewardDialog.ChestBonusItem>(rewards.Count);

				foreach (ChestBonus reward in rewards)
				{
					items.Add(new BasicRewardDialog.ChestBonusItem(reward));
				}
			}

			public IEnumerator<object> LoadAssets()
			{
				List<IEnumerator<object>> loadTask = items.Select(i => i.Loader.LoadAsyncTask()).ToList();
				yield return loadTask.RunParallel();
			}

			/// <summary>
			/// Needs LoadAssets to have finished first. The box clone replaces "BoxPlaceHolder",
			/// and its tier marker is zero-based, so group 1 plays "Tier0".
			/// </summary>
			public void SetupRewards(Widget rewardBox)
			{
				for (int i = 0; i < items.Count; i++)
				{
					items[i].Setup(root[$"Reward0{i + 1}"]);
				}

				root["Title"].Text = root["Title"].Text.Localize(number);
				root.RunAnimation(status.ToString(), "Status");
				Widget boxPlaceHolder = root["BoxPlaceHolder"];
				rewardBox.InsertAfter(boxPlaceHolder);
				rewardBox.Position = boxPlaceHolder.Position;
				boxPlaceHolder.UnlinkAndDispose();
				rewardBox.RunAnimation($"Tier{number - 1}");
			}
		}
		
		private readonly City city;
		private Widget hudBarSmall;
		
		public PuzzleRewardInfoDialog(City city) : base("Game/PuzzleEventCommon/PuzzleRewardInfo",
			"Show",
			Layer.ShopCoinEffect,
			false,
			DataTracking.PurchaseLocation.None,
			true,
			false)
		{
			if (!city.IsPuzzleEventCity())
			{
				throw new System.ArgumentException("City should be puzzle.");
			}
			this.city = city;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			PuzzleEventConfig config = The.Config.GetPuzzleEventConfig(city);
			List<List<ChestBonusConfig>> rewardInfo = new List<List<ChestBonusConfig>>
														  {
															  config.LevelCompletionRewards[0],
															  config.LevelCompletionRewards[1],
															  config.CompletionRewards
														  };

			CityData cityData = city.Data(The.Progress);
			PuzzleEventStaticCityConfig puzzleConfig = PuzzleEventStaticCityConfig.GetConfig(city.Id());
			PuzzleEventData.GetPuzzleGridIndex(puzzleConfig, cityData);
			int pieces = puzzleConfig.PuzzlePath.Count;
			// Used to set status. For example, 1 interval makes group 0 Inactive, group 1 Current
			// and group 2 Active. With 2 intervals, groups 0 and 1 are Inactive and group 2 is
			// Current.
			int rewardInterval = cityData.Levels.Count / puzzleConfig.LevelsForReward;

			List<RewardGroup> rewardGroups = new List<RewardGroup>(rewardInfo.Count);
			for (int i = 0; i < rewardInfo.Count; i++)
			{
				List<ChestBonus> rewards = rewardInfo[i].GenerateBonuses();
				RewardGroup.Status status = RewardGroup.Status.Active;
				if (rewardInterval > i)
				{
					status = RewardGroup.Status.Inactive;
				}
				else if (rewardInterval == i)
				{
					status = RewardGroup.Status.Current;
				}

				// The completion tier never turns Inactive. With 3 or more intervals, groups 0 and
				// 1 are Inactive but the last group is forced back to Active.
				if (i == rewardInfo.Count - 1 && rewardInterval > i)
				{
					status = RewardGroup.Status.Active;
				}

				rewardGroups.Add(new RewardGroup(Root[$"RewardGroup0{i + 1}"], rewards, i + 1, status));
			}

			NodeAssetLoader<Widget> rewardBoxAsset = new NodeAssetLoader<Widget>($"Game/Levels/{city.Id()}/RewardInfoBoxContent");

			List<IEnumerator<object>> loadTask = rewardGroups.Select(g => g.LoadAssets()).ToList();
			loadTask.Add(rewardBoxAsset.LoadAsyncTask());
			yield return loadTask.RunParallel();

			foreach (RewardGroup rewardGroup in rewardGroups)
			{
				// Each group gets its own clone because SetupRewards moves the box into that
				// group's tree.
				rewardGroup.SetupRewards(rewardBoxAsset.Asset.Clone<Widget>());
			}

			hudBarSmall = Root["HUDBarSmallMore"];

			Button btnCancel = (Button)Root["BtnCancel"];
			btnCancel.Clicked += Close;
			Root.Updated += Update;
		}
		
		private void Update(float delta)
		{
			// Any mouse press outside the HUD bar's global rectangle closes the dialog.
			if (Input.WasMousePressed())
			{
				if (!hudBarSmall.CalcGlobalBoundingRect().Contains(Input.MousePosition))
				{
					Close();
				}
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		public override void Close()
		{
			Button btnCancel = (Button)Root["BtnCancel"];
			btnCancel.Clicked -= Close;
			Root.Updated -= Update;
			base.Close();
		}	
	}
}
