/*
 * Drives a widget's "Indication" animation and its counter text from a count. A positive count
 * writes the number and turns the indication on, and zero or less turns it off. A nullable flag
 * keeps the last state, so the on or off animation reruns only on a change; the first call always
 * runs one because the flag starts null.
 */
using Lime;
using Match.Source;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.Animations;

public class IndicationCount : BasicAnimation
{
	private Widget root;

	/// <summary>
	/// Null until the first Enable or Disable, so reading IsIndicationEnabled before then throws
	/// InvalidOperationException.
	/// </summary>
	private bool? isIndicationEnabled;

	public bool IsIndicationEnabled => isIndicationEnabled.Value;

	/// <summary>The count last shown; 0 once disabled.</summary>
	public int Count { get; private set; }

	public IndicationCount(Widget root)
		: base(root.Animations.Find("Indication"))
	{
		this.root = root;
	}

	public WaitPredicate AdjustForCount(int count, bool instant = false)
	{
		if (count > 0)
		{
			return Enable(count, instant);
		}
		return Disable(instant);
	}

	public WaitPredicate Enable(int count, bool instant = false)
	{
		Count = count;
		// Counts above 99 show the localized text instead of the number: 150 shows that text,
		// while 99 shows "99".
		root.Components.Get<CounterComponent>().SetCustomText(count > 99 ? "[]99+".Localize() : $"{count}");
		if (isIndicationEnabled != true)
		{
			isIndicationEnabled = true;
			animation.Run(instant ? "Enabled" : "Enable");
		}
		// If the state was unchanged, the non-instant path still waits on whatever the animation
		// is doing.
		return instant ? TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
	}

	public WaitPredicate Disable(bool instant = false)
	{
		Count = 0;
		if (isIndicationEnabled != false)
		{
			isIndicationEnabled = false;
			animation.Run(instant ? "Disabled" : "Disable");
		}
		return instant ? TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
	}
}
