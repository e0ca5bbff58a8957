/*
 * Shows an integer count toward a goal both as a bar fraction on the root and as a "current/goal"
 * label. Setting either value rewrites the label at once. AdvanceProgressTo stores the target
 * first, then either snaps the bar or starts a task on the root that eases bar and label from the
 * old value over FillTime divided by speed.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland
{
	/// <summary>A "current/goal" bar: the root's animation stands between its Min and Max markers at the value's share of the goal.</summary>
	public class CommonProgressBar : IProgressBar
	{
		const float FillTime = 0.5f;
		int currentValue;
		int goalAmount;

		public Widget Root { get; }
		public IText GoalText { get; }
		public int CurrentValue { get => currentValue; set { currentValue = value; ResetGoalText(); } }
		public int GoalAmount { get => goalAmount; set { goalAmount = value; ResetGoalText(); } }

		public CommonProgressBar(Widget root, IText goalText)
		{
			Root = root;
			GoalText = goalText;
		}

		/// <summary>
		/// A passed value changes only the number shown, so the fill task can display in-between
		/// counts while currentValue already holds the target.
		/// </summary>
		public void ResetGoalText(int? value = null)
		{
			if (GoalText != null) {
				GoalText.Text = $"{value ?? currentValue}/{goalAmount}";
			}
		}

		public WaitPredicate AdvanceProgressTo(int value, bool dontAnimate = false, float speed = 1f)
		{
			var from = currentValue;
			CurrentValue = value;
			if (dontAnimate) {
				SetFraction(value);
				return TaskExtensions.CompletedPredicate;
			}
			return TaskExtensions.WaitTask(Root.Tasks.Add(FillTask(from, value, FillTime / speed)));
		}

		IEnumerator<object> FillTask(int from, int to, float time)
		{
			for (var t = 0f; t < time; t += Task.Current.Delta) {
				var value = from + (to - from) * t / time;
				SetFraction(value);
				ResetGoalText((int)value);
				yield return null;
			}
			// The loop's last step stops short of the target, so the bar and label are set to the
			// exact end here.
			SetFraction(to);
			ResetGoalText();
		}

		/// <summary>
		/// With goalAmount 0 the fraction is 0, so nothing is divided by zero; 30 of a goal of 40
		/// gives 0.75.
		/// </summary>
		void SetFraction(float value) => Root.SetProgressBarSafe("Min", "Max", goalAmount > 0 ? Mathf.Clamp(value / goalAmount, 0, 1) : 0);
	}
}
