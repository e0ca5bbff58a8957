/*
 * Builds a reward dialog from a scene. Up to eight rewards are cloned from a template into
 * numbered slots, and the player opens the box and then claims. The constructor binds widgets
 * first, then fills the rewards and texts and wires the open and claim buttons. Opening happens by
 * click, or by a delayed task when autoOpen is set, and it plays the Open animation once. A
 * StartRewardAnim marker then plays a reward animation chosen by the reward count. Clicking a
 * reward plays a description animation for it, and claiming fires OnClaim once and closes the
 * dialog.
 */
using Lime;
using Yuzu;
using System;
using System.Collections.Generic;
using System.Linq;
using Match;


namespace Match.RewardDialogs.New
{
	public class GeneralRewardDialog : Dialog
	{
		public string Title
		{
			set => title.Text = value;
			get => title.Text;
		}

		public string Description {
			set => description.Text = value;
			get => description.Text;
		}
		
		public Action OnClaim { get; set; }

		public Action OnClick;
		public Button btnClaim;
		
		private RewardDialog.BoxType boxType;
		/// <summary>
		/// Setting Box plays the box widget's animation named after the enum value. The constructor
		/// writes the field directly, so no animation runs for the initial Small value.
		/// </summary>
		public RewardDialog.BoxType Box
		{
			get => boxType;
			set
			{
				boxType = value;
				box.RunAnimation(value.ToString());
			}
		}

		private IText title;
		private Widget box;
		private Widget rewardTemplate;
		private Node[] rewardNodes;

		private ChestBonus[] rewards;
		/// <summary>
		/// Setting Rewards filters the array, clears every slot, then fills slot i with a fresh
		/// template clone for reward i. Old clones are removed before the count check, so more than
		/// eight rewards leave all slots empty and throw.
		/// </summary>
		public ChestBonus[] Rewards
		{
			get => rewards;
			set
			{
				if (value == null) {
					throw new ArgumentNullException(nameof(value));
				}
				
				rewards = value.ToList().ReplaceBonusesThatShouldNotBeShown(false).ToArray();
				
				foreach (var rewardNode in rewardNodes) {
					rewardNode.Nodes.Clear();
				}
				if (rewards.Length > 8) {
					throw new NotImplementedException("Couldn't show more than 8 rewards.");
				}
				for (var i = 0; i < rewards.Length; i++) {
					var rewardNode = rewardNodes[i];
					var clone = rewardTemplate.DeepCloneSafe<Widget>();
					rewardNode.AddNode(clone);
					clone.CenterOnParent();
					clone.Visible = true;
					RewardDialog.SetupRewardTemplate(clone, rewards[i]);
					
					// The for loop shares one i across all iterations, so each click handler
					// captures its own copy. Without it, every button would see the final value of
					// i.
					var j = i;
					
					var btn = clone["Button"];
					btn.Clicked += () => ShowDescription(rewards[j]);
				}
			}
		}

		private Widget dialog;
		private Widget description;

		private bool opened;

		private bool claimed;
		public bool Claimed {
			get => claimed;
			set
			{
				claimed = value;
			}
		}

		public GeneralRewardDialog(string scene, bool autoOpen = false, ChestBonus[] rewards = null, string customDescription = null, string customTitle = null, Action onClose = null) : base(scene)
		{
			InitWidgets();
			boxType = RewardDialog.BoxType.Small;
			// Null or empty rewards skip the setter, so the slots are left untouched and Rewards
			// becomes an empty array.
			if (rewards.IsNullOrEmpty()) {
				this.rewards = Array.Empty<ChestBonus>();
			} else {
				Rewards = rewards;
			}
			if (customDescription != null) {
				Description = customDescription;
			}
			if (customTitle != null) {
				Title = customTitle;
			}

			Closed += onClose;
			
			btnClaim.Clicked = Claim;
			dialog.RunAnimation("Show");

			dialog["BtnOpen"].Clicked = BtnOpenClicked;

			// The reward animation name comes from the count, e.g. three rewards run Get3.
			dialog.DefaultAnimation.Markers["StartRewardAnim"].CustomAction = () => {
				Root["Rewards"].RunAnimation("Get" + Rewards.Length.ToString());
				Root["TextGroup"].RunAnimation("StartRewardAnim");
			};

			if (autoOpen) {
				// The auto-open delay defaults to 0.35 seconds, or to the Loop marker's frame
				// converted to seconds when that marker exists.
				var dd = 0.35f;

				var m = dialog.DefaultAnimation.Markers.TryFind("Loop");
				if (m != null) {
					dd = (float)AnimationUtils.FramesToSeconds(m.Frame);
				}
				dialog.DefaultAnimation.Markers.TryFind("Loop");
				
				Root.Tasks.Add(Toolbox.RunWithDelayTask(dd, BtnOpenClicked));
			}

			dialog.AttachSimpleAnimationBlender();
		}

		protected Node GetRewardNode(int index) => rewardNodes[index];

		protected virtual void Claim()
		{
			// The flag is set before OnClaim runs, so a second click or a re-entrant call does
			// nothing.
			if (!claimed)
			{
				claimed = true;
				OnClaim.SafeInvoke();
                Close();
            }
		}

		private void BtnOpenClicked()
		{
			// Both the open button and the autoOpen task land here, and the flag lets only the
			// first of them run OnClick and the Open animation.
			if (opened) {
				return;
			}
			OnClick.SafeInvoke();
			opened = true;
			dialog.RunAnimation("Open");
		}

		protected virtual void ShowDescription(ChestBonus reward)
		{
            // A timed bonus passes its amount, formatted as hours and minutes, as the description
            // text's localize argument before the animation is chosen.
            if (reward.IsTimedBonus) {
                ((IText)Root["DescriptionGroup/Text"]).SetLocalizeArguments(new string[] { Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount) });
            }

			// Avatar elements pick the animation named by the element's type, and they return even
			// when the id is not found, so the fallback below never runs for them.
			if (reward.IsAvatarElement) {
                var library = new AvatarLibrary(The.Config.AvatarsConfig);
                if (library.TryGetModelByAvatarElementId(reward.AvatarElementId, out var avatarElement)) {
                    Root["DescriptionGroup"].RunAnimation(avatarElement.Data.Type);
				}
                return;
            }

            Root["DescriptionGroup"].RunAnimation(reward.Type.ToString());
                
		}

		private void InitWidgets()
		{
			dialog =  Root["Dialog"]["Dialog"];
			title = Root["TitleGroup"]["Title"] as IText;
			btnClaim = dialog["BtnOk"] as Button;
			
			rewardTemplate = Root["Rewards"]["RewardTemplate"];

			// Slots are every child except the template, sorted numerically by the id text after
			// its first six characters, so a suffix of 2 sorts before 10. A non-numeric suffix
			// makes int.Parse throw.
			rewardNodes = (Root["Rewards"].Nodes.Where(n => n.Id != "RewardTemplate").OrderBy(n => int.Parse(string.Join("", n.Id.Skip(6).Select(c => c.ToString()).ToArray()))).ToArray());
			
			// BoxGroup for Big Box, GiftBag for Slim Box
			box = Root["Dialog"].TryFind<Widget>("BoxGroup") ?? Root["Dialog"].TryFind<Widget>("GiftBag");

			title.OverflowMode = TextOverflowMode.Ellipsis;
			(rewardTemplate["Value"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			description = Root["TextGroup/Text"];
		}
	}

	public class RandomRewardDialog : UniversalRewardDialog
	{
        private const string RandomRewardBoxesPath = "Shell/UiScenes/RandomRewardGiftBoxes";

        /// <summary>
        /// The scene path appends the box type name to GiftBox, and the inherited description is
        /// cleared.
        /// </summary>
        public RandomRewardDialog(IEnumerable<ChestBonus> rewards, GiftBoxType boxType, bool loadOnConstruct = true) : base($"{RandomRewardBoxesPath}/GiftBox{boxType}", "Shell/UiScenes/CoolShadeLess", rewards, loadOnConstruct)
        {
            Description = "";
        }

        /// <summary>The old box sizes, Small to Prize, are the gift boxes of tiers 0 to 4.</summary>
        public RandomRewardDialog(IEnumerable<ChestBonus> rewards, RewardDialog.BoxType boxType) : this(rewards, (GiftBoxType)boxType) { }
    }
}
