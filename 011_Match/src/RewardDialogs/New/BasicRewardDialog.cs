/*
 * Turns a list of chest bonuses into reward tiles inside a dialog that loads asynchronously, and
 * can swap in a custom backdrop. The constructor filters the rewards and makes one ChestBonusItem
 * per shown reward, each holding a loader for its template. StartLoading starts those loads along
 * with the background, and InitializeTask waits for all of them before SetupRewards puts each
 * template into its numbered slot. Once an item is set up its Loader is null, which is how
 * ChestBonusItemBatchLoader tells used items from spare ones. Slot clicks are passed on through
 * RewardClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.RewardDialogs.New
{
	public abstract class BasicRewardDialog : AsyncDialog
	{
		/// <summary>
		/// Pairs one reward with a loader for its template scene and, after Setup, with the
		/// placeholder widget that holds the template.
		/// </summary>
		public class ChestBonusItem
		{
			public ChestBonus Reward { get; private set; }

			public NodeAssetLoader<Widget> Loader { get; private set; }

			public Widget Widget { get; private set; }

			/// <summary>
			/// Path for a single reward: builds a fresh item, waits for its template, then fills
			/// the given placeholder.
			/// </summary>
			public static IEnumerator<object> LoadAndSetupTask(ChestBonus reward, Widget placeholder)
			{
				var item = new ChestBonusItem(reward);
				yield return item.Loader.LoadAsyncTask();
				item.Setup(placeholder);
			}

			/// <summary>An avatar element that isn't timed has no time to show: the template's AvatarTimedGroup is taken out.</summary>
			public static void RemoveAvatarTimedGroup(ChestBonus reward, Widget placeholder)
			{
				// The library lookup and type test run only for avatar elements; any other reward
				// leaves the placeholder untouched.
				if (reward.IsAvatarElement && !(new AvatarLibrary(The.Config.AvatarsConfig).TryGetModelByAvatarElementId(reward.AvatarElementId, out var model)
					&& model is Avatars.Special.TimedAvatarElementModel)) {
					placeholder.TryFind<Widget>("AvatarTimedGroup")?.UnlinkAndDispose();
				}
			}

			public ChestBonusItem(ChestBonus reward)
			{
				// The template is chosen by reward type alone, so rewards of the same type load
				// the same scene, e.g. Coins gives Shell/UiScenes/RewardTemplate/Coins.
				string path = $"Shell/UiScenes/RewardTemplate/{reward.Type.ToString()}";
				Reward = reward;
				Loader = new NodeAssetLoader<Widget>(path);
			}

			public void Setup(Widget placeholder)
			{
				// Both callers await the loader before calling this. Loader is cleared so the item
				// counts as used and can't be set up again, and the asset is disposed when the
				// block ends, also on the early return below.
				using (var widget = Loader.Asset)
				{
					Loader = null;
					// Scale is set before Size so the placeholder keeps its on-screen size: a
					// 100×100 placeholder taking a 200×200 template gets a component-wise scale of
					// 0.5 and size 200×200, still drawn at 100×100.
					placeholder.Scale = placeholder.Size / widget.Size;
					placeholder.Size = widget.Size;
					placeholder.ReplaceContent(widget);
					Widget = placeholder;

					// Fires the frame-zero triggers of every animator on the direct children, so
					// the template starts in its first-frame state.
					foreach (var item in Widget.Nodes.SelectMany(n => n.Animators))
					{
						item.ExecuteTriggersInRange(0, 0);
					}

					if(Reward.Type == ChestBonusType.BuildYourIslandTicketMania || Reward.Type == ChestBonusType.VIPAccount)
					{
						// Amount is read as seconds here: at least one day's worth is shown in
						// days, anything shorter in hours.
						var oneDay = Times.SecondsInDay;
						if (Reward.Amount >= oneDay)
						{
							Widget["EffectTime"].Text = Toolbox.FormatDays(Reward.Amount / oneDay);
						}
						else
						{
							Widget["EffectTime"].Text = Toolbox.FormatHours(Reward.Amount / Times.SecondsInHour);
						}
					}
					else if (Reward.Type == ChestBonusType.AvatarElement)
					{	
						var avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);

						// An unknown avatar element is logged and Setup stops here, which also
						// skips the statue-icon step below.
						if (!avatarLibrary.TryGetModelByAvatarElementId(Reward.AvatarElementId, out var model))
						{
							Logger.Error("Avatar element not found in library: " + Reward.AvatarElementId);
							return;
						}
						Widget.Find<Image>(model.Data.Type.ToString()).Sprite = new SerializableSprite(model.AssetPath);

						// Only the image named after the model's element type is shown with the
						// model's sprite; every other element-type image is hidden.
						foreach (var avatarElement in Toolbox.GetEnumValues<Avatars.AvatarElementType>())
						{
							var element = Widget.Find<Image>(avatarElement.ToString());
							var SpriteContainsAvatar = avatarElement == model.Data.Type;

							if (SpriteContainsAvatar)
							{
								Widget.RunAnimation(avatarElement, "TypeAvatarTemplate");
								element.Visible = true;
								element.Sprite = new SerializableSprite(model.AssetPath);
							}
							else
							{
								element.Visible = false;
							}
						}
					}	
					else
					{
						Widget effectTimeGroup;
						// Timed bonuses show formatted time if the template has EffectTimeGroup.
						// Otherwise the template decides: a counter if it has one, else a plain
						// Value text.
						if (Reward.IsTimedBonus && Widget.TryFind("EffectTimeGroup", out effectTimeGroup))
						{
							effectTimeGroup["EffectTime"].Text = Toolbox.GetFormattedTime(Reward.Amount);
						}
						else
						{
							Widget counterGroup;
							if (Widget.TryFind("CounterGroup", out counterGroup))
							{
								// Amounts of one or less hide the counter.
								if (Reward.Amount <= 1)
								{
									counterGroup.Visible = false;
								}
								else
								{
									counterGroup.Components.Get<TravelMatch.Types.Components.CounterComponent>().SetCount(Reward.Amount);
								}
							}
							else
							{
								Widget value;
								if (Widget.TryFind("Value", out value))
								{
									if (Reward.Type == ChestBonusType.GreenGems && Reward.Amount <= 1)
									{
										value.Visible = false;
									}
									else
									{
										value.Text = Reward.Amount.Localize("N0");
									}
								}
							}
						}
					}

					// Runs after the type branches, so a statue skin also gets its icon from the
					// event's statue directory.
					if(Reward.Type == ChestBonusType.BuildYourIslandMonumentStatueSkin)
					{
						Widget["Ico"].Sprite = new SerializableSprite($"{The.EventManager.BuildYourIsland.GetMonumentStatueDirectory(Reward.StatueId)}/RewardIconBig");
					}
				}
			}
		}

		/// <summary>Loads the templates of many rewards together; a placeholder takes the first unused item of its reward.</summary>
		public class ChestBonusItemBatchLoader : IDisposable
		{
			/// <summary>
			/// Items in reward order; an item whose Loader is null has already filled a
			/// placeholder.
			/// </summary>
			readonly List<ChestBonusItem> items;

			public ChestBonusItemBatchLoader(IEnumerable<ChestBonus> rewards) => items = rewards.Select(r => new ChestBonusItem(r)).ToList();

			/// <summary>
			/// Starts every load without waiting; SetupPlaceholderTask later awaits the one it
			/// needs.
			/// </summary>
			public void BeginLoad() => items.ForEach(i => i.Loader.LoadAsync());

			public IEnumerator<object> SetupPlaceholderTask(ChestBonus reward, Widget placeholder)
			{
				// Matches with == and skips used items, so duplicate rewards take separate items
				// in order. A reward not in the batch gets a newly made item that loads on its
				// own.
				var item = items.FirstOrDefault(i => i.Reward == reward && i.Loader != null) ?? new ChestBonusItem(reward);
				yield return item.Loader.LoadAsyncTask();
				item.Setup(placeholder);
			}

			public void Dispose()
			{
				// Only items never set up still hold a loader, so those are the ones disposed
				// here.
				items.ForEach(i => i.Loader?.Dispose());
				items.Clear();
			}
		}

		/// <summary>
		/// When true the back button closes the dialog; the press is consumed either way.
		/// </summary>
		public bool CloseOnBackButton;

		public Widget Background;

		public string Title;

		private NodeAssetLoader<Widget> backgroundLoader;

		/// <summary>
		/// These overrides return true only while a custom background is in place.
		/// </summary>
		protected override bool DisableBackgroundRendering => Background != null;

		protected override bool DisableBackgroundUpdating => Background != null;

		protected ChestBonusItem[] boxRewardItems { get; private set; }

		public event Action<ChestBonusItem> RewardClicked;

		public BasicRewardDialog(string scenePath, IEnumerable<ChestBonus> rewards, string backgroundPath = null, bool showManually = false) : base(scenePath, "Show", showManually: showManually)
		{
			// An empty list is only logged, but a null entry throws before any filtering.
			if (!rewards.Any())
			{
				Logger.Error("Requested " + GetType().Name + " reward dialog with 0 rewards");
			}
			if (rewards.Any((ChestBonus r) => r == null))
			{
				throw new ArgumentException("One of rewards is null");
			}
			rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(rewards, true);
			// The cap of eight applies before rewards without a visual representation are dropped,
			// so ten rewards with the third one invisible yield seven items, not eight.
			boxRewardItems = rewards.Take(8).Where(r => r.HasVisualRepresentation()).Select((ChestBonus r) => new ChestBonusItem(r)).ToArray();
			if (backgroundPath != null)
			{
				backgroundLoader = new NodeAssetLoader<Widget>(backgroundPath);
			}
		}

		/// <summary>
		/// Loads begin only on the first call; InitializeTask later awaits the same loaders.
		/// </summary>
		public override AsyncDialog StartLoading()
		{
			if (!IsLoaded)
			{
				ChestBonusItem[] array = boxRewardItems;
				foreach (ChestBonusItem chestBonusItem in array)
				{
					chestBonusItem.Loader.LoadAsync();
				}
				backgroundLoader?.LoadAsync();
			}
			return base.StartLoading();
		}

		protected void OnRewardButtonClick(ChestBonusItem item)
		{
			// Timed bonuses fill the description text with their duration before the tip animation
			// runs.
			if (item.Reward.IsTimedBonus)
			{
				(Root["DescriptionGroup/Text"] as IText).SetLocalizeArguments(Toolbox.FormatHoursAndMinutesSimultaneously(item.Reward.Amount));
			}

			if (item.Reward.IsAvatarElement)
			{
				var avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);

				var avatarFoundInLibrary = avatarLibrary.TryGetModelByAvatarElementId(item.Reward.AvatarElementId, out var model);
				if (avatarFoundInLibrary)
				{
					// Avatar elements choose the description marker by element type; an id missing
					// from the library leaves the description unchanged.
					Root["DescriptionGroup"].RunAnimation(model.Data.Type);
				}
			}
			else
			{
				string tipName = item.Reward.Type.ToString();

				if (!Root["DescriptionGroup"].TryRunAnimation(tipName))
				{
					Logger.Error("Marker for reward description not found: " + tipName);
				}
			}
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Templates and background load in parallel, and rewards are set up only after all of
			// them finish.
			yield return TaskExtensions.RunParallel(boxRewardItems.Select(i => i.Loader.LoadAsyncTask()).Append((backgroundLoader != null) ? backgroundLoader.LoadAsyncTask() : null));
			SetupRewards();
			if (Title != null)
			{
				Root["Title"].Text = Title;
			}
			// The Shade node receives the custom background. Without one the node is removed and
			// Background is cleared, so the background overrides return false.
			Background = Root["Shade"];
			if (backgroundLoader != null)
			{
				using (Widget shade = backgroundLoader.Asset)
				{
					Background.ReplaceContent(shade);
					backgroundLoader = null;
				}
				yield break;
			}
			Background.UnlinkAndDispose();
			Background = null;
		}

		private void SetupRewards()
		{
			Widget rewards = Root["Dialog/Rewards"];
			for (int i = 0; i < boxRewardItems.Length; i++)
			{
				ChestBonusItem item = boxRewardItems[i];
				// Slot names are one-based: item 0 goes to Reward01 and item 7 to Reward08, which
				// the eight-item cap keeps to one digit.
				var rewardWidget = rewards[$"Reward0{i + 1}/FrameGroup"];
				var placeholder = rewardWidget["Frame"];
				item.Setup(placeholder);
				// The handler captures this iteration's item, so each slot reports its own reward.
				rewardWidget.Clicked += () =>
				{
					RewardClicked?.Invoke(item);
				};
			}
		}

		protected void ShowRewards()
		{
			// The marker name carries the item count, e.g. three items play Get3.
			if (!Root["Rewards"].TryRunAnimation($"Get{boxRewardItems.Length}"))
			{
				Logger.Error($"Failed to play animation for {boxRewardItems.Length} rewards");
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			if (CloseOnBackButton)
			{
				Close();
			}
			return true;
		}
	}
}
