using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using TravelMatch.Types.Components;
using FastWaitPredicate = Match.TaskExtensions.FastWaitPredicate;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>The pass level with the points bar toward the current stage's threshold; EoC stages are counted in coins.</summary>
public class ProgressBar
{
	public enum GoalType { StarCandies, Coins }

	readonly CommonProgressBar bar;
	readonly Widget levelGroup;

	public Widget Root { get; }
	public Widget InfographicsButton => Root["BtnInfo"];
	public StateAnimation<GoalType> GoalTypeAni { get; }
	public int GoalAmount { get => bar.GoalAmount; set => bar.GoalAmount = value; }

	public ProgressBar(Widget root, EventQueue eventQueue)
	{
		Root = root;
		bar = new CommonProgressBar(Root, Root["Count"] as IText);
		levelGroup = Root["LevelGroup"];
		GoalTypeAni = new StateAnimation<GoalType>(Root.Animations.Find("GoalType"));
		InfographicsButton.Clicked += () => eventQueue.Enqueue(BasicEventInstanced<InfoClicked>.Instance);
	}

	public WaitPredicate AdvanceProgressTo(int value, bool force = false, float multiplier = 1f) => bar.AdvanceProgressTo(value, force, multiplier);

	public void Reset(int goal)
	{
		GoalAmount = goal;
		bar.AdvanceProgressTo(0, true);
	}

	/// <summary>Shows the stage index + 1 as the level at once (waitTask) and plays the level-up; the result waits for its end.</summary>
	public FastWaitPredicate IncreaseLevel(int level, out FastWaitPredicate waitTask, bool force, bool skipAnimation) =>
		IncreaseLevel(level, out waitTask, force || skipAnimation, "LevelUp");

	public FastWaitPredicate IncreaseLevelFast(int level, out FastWaitPredicate waitTask, bool force, bool skipAnimation) =>
		IncreaseLevel(level, out waitTask, force || skipAnimation, "LevelUpFast");

	FastWaitPredicate IncreaseLevel(int level, out FastWaitPredicate waitTask, bool instant, string marker)
	{
		levelGroup["Level"].Text = (level + 1).ToString();
		waitTask = FastWaitPredicate.CompletedPredicate;
		if (instant) {
			return FastWaitPredicate.CompletedPredicate;
		}
		levelGroup.RunAnimation(marker);
		return FastWaitPredicate.FromWaitPredicate(Task.WaitForAnimation(levelGroup.DefaultAnimation));
	}

	/// <summary>Flies the points along the bar's spline to the target.</summary>
	public WaitPredicate StartSplineAnimation(Widget target)
	{
		var group = Root["SplineGroup"];
		var spline = group["Spline"].Components.GetOrAdd<SplineHomingComponent>();
		spline.StartingPosition = Root;
		spline.Target = target;
		group.RunAnimation("Start");
		return Task.WaitForAnimation(group.DefaultAnimation);
	}
}
