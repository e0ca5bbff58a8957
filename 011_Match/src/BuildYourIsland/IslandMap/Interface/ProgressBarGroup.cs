/*
 * Drives the island progress bar: it holds the goal text and the animation helpers built on named
 * child widgets and animations, and forwards reward and infographics clicks to the event queue.
 * CurrentValue and GoalAmount redraw the goal text only when their value actually changes, and
 * each redraw also moves the thumb-up group next to the text. Reset sets a new goal and moves the
 * bar back to zero.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class ProgressBarGroup
	{
		public int CurrentLevel = -1;

		public Widget Root { private set; get; }
		private readonly Widget thumbUpGroup;
		public Widget ThumbUpIcon { private set; get; }

		private readonly EventQueue eventQueue;
		public readonly SimpleText goalText;

		int currentValue;

		public Animations.ShowHide ShowHideAni { private set; get; }
		public ProgressBar.ProgressAnimation ProgressAni { get; private set; }
		public ProgressBar.IslandLevelCounter LevelCounterAni { get; private set; }
		public ProgressBar.FlyingResources FameFlyingResourcesAni { get; private set; }
		public Animations.ShowHide PenetrationHighlightAni { get; private set; }
		public Animations.EnableDisable ProgressFillSoundAni { get; private set; }
		public ProgressBar.GiftBoxGroup GiftBox { get; private set; }

		public Widget InfographicsBtn { get { return Root["InfographicsBtn"]; } }
		public Widget TutorialTarget { get { return Root["TutorialTarget"]; } }
		public Widget PopupTipTarget { get { return Root["PopupTip"]; } }

		/// <summary>
		/// The backing field starts at 0, so assigning 0 before any other value leaves the text
		/// untouched.
		/// </summary>
		public int CurrentValue {
			get { return currentValue; }
			set {
				if (currentValue != value) {
					currentValue = value;
					ResetGoalText();
				}
			}
		}
		
		int goalAmount;

		public int GoalAmount {
			get { return goalAmount; }
			private set {
				if (goalAmount != value) {
					goalAmount = value;
					ResetGoalText();
				}
			}
		}

		public ProgressBarGroup(Widget root, EventQueue queue)
		{
			Root = root;
			eventQueue = queue;
			goalText = (SimpleText)Root["GoalText"];
			thumbUpGroup = Root["TextFrame/ThumbUp"];
			ThumbUpIcon = thumbUpGroup["ThumbUpIcon"];
			ShowHideAni = new Animations.ShowHide(Root);
			// ProgressAni and LevelCounterAni receive the group itself, so anything they read from
			// it while being constructed has to be assigned above them.
			ProgressAni = new ProgressBar.ProgressAnimation(this);
			LevelCounterAni = new ProgressBar.IslandLevelCounter(this);
			FameFlyingResourcesAni = new ProgressBar.FlyingResources(Root["FlyResourcesGroup"]);
			PenetrationHighlightAni = new Animations.ShowHide(Root.Animations.Find("PenetrationHighlight"));
			ProgressFillSoundAni = new Animations.EnableDisable(Root.Animations.Find("ProgressFillSound"));
			GiftBox = new ProgressBar.GiftBoxGroup(Root["Reward"]);

			Root["BtnGiftBox"].Clicked += () => {
				eventQueue.Enqueue(BasicEventInstanced<ProgressBar.RewardClicked>.Instance);
			};

			InfographicsBtn.Clicked += () => {
				eventQueue.Enqueue(BasicEventInstanced<ProgressBar.InfographicsClicked>.Instance);
			};

			ShowHideAni.Hide(instant: true);
			PenetrationHighlightAni.Hide(instant: true);
		}

		public void SetGoalAmount(int amount)
		{
			GoalAmount = amount;
		}

		/// <summary>
		/// A first Reset(0) leaves the goal text unrefreshed, since GoalAmount already holds 0.
		/// </summary>
		public void Reset(int goal)
		{
			SetGoalAmount(goal);
			ProgressAni.AdvanceProgressTo(0, true);
		}

		/// <summary>
		/// A non-null value is shown in place of the stored current value without changing it:
		/// currentValue 3, goal 10 and value 5 give the arguments "5" and "10". The thumb-up group
		/// is then placed left of the text position by half the measured width, 40 units for a text
		/// 80 wide.
		/// </summary>
		public void ResetGoalText(int? value=null)
		{
			goalText.Text = "[]{0}/{1}";
			goalText.SetLocalizeArguments(value?.ToString() ?? currentValue.ToString(), goalAmount.ToString());
			var size = goalText.MeasureText().Size;
			thumbUpGroup.Position = goalText.Position - new Vector2(size.X / 2, 0);
		}
	}
}
