/*
 * Plays show and hide animations and keeps the last requested state, so a repeated Show or Hide
 * doesn't restart its animation. Instant calls jump to the end markers and return a wait that is
 * already complete.
 */
using Lime;
using Match.Source;

namespace Match.BuildYourIsland.Animations;

public class ShowHide : BasicAnimation
{
	/// <summary>
	/// Null until the first Show or Hide, so IsShown throws before either call.
	/// </summary>
	protected bool? isShown;

	public bool IsShown => isShown.Value;

	public ShowHide(Widget root)
		: this(root.Animations.Find("ShowHide"))
	{
	}

	public ShowHide(Animation ani)
		: base(ani)
	{
	}

	public WaitPredicate Show(bool instant = false)
	{
		if (isShown != true)
		{
			isShown = true;
			animation.Run(instant ? "Shown" : "Show");
		}
		return instant ? TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
	}

	public WaitPredicate Hide(bool instant = false)
	{
		if (isShown != false)
		{
			isShown = false;
			animation.Run(instant ? "Hidden" : "Hide");
		}
		return instant ? TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
	}
}
