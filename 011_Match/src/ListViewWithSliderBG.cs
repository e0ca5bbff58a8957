/*
 * Extends a list view with a background behind the slider that appears while the list scrolls and
 * hides shortly afterwards. The constructor moves the background after the frame's SliderGroup
 * node, hides it, and adds two late tasks to the content. The first task refreshes a time-to-live
 * whenever scrolling, dragging or slider use is seen. The second task counts that time down each
 * frame to show or hide the background, and stretches the background along the scroll axis to the
 * frame's length.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match;

public class ListViewWithSliderBG : ListView
{
	private readonly Widget slider;

	private Widget sliderBG;

	/// <summary>
	/// Seconds the background stays visible; counted down by the frame delta while it is positive.
	/// </summary>
	private float sliderBGTimeToLive;

	private ShowHide sliderBGShowHide;

	public ListViewWithSliderBG(Frame frame, Widget slider, Widget sliderBG, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false)
		: base(frame, slider, scrollDirection, processChildrenFirst)
	{
		this.slider = slider;
		this.sliderBG = sliderBG;
		if (sliderBG != null)
		{
			sliderBG.Unlink();
			sliderBG.InsertAfter(frame["SliderGroup"]);
			sliderBGShowHide = new ShowHide(sliderBG.DefaultAnimation);
			sliderBGShowHide.Hide(true);
			Content.LateTasks.Add(ShowSliderBGWhenScrollingTask());
			Content.LateTasks.Add(AdjustSliderBGTask());
		}
	}

	public void ResetScroll()
	{
		StopScrolling();
		foreach (Task lateTask in Content.LateTasks)
		{
			lateTask.Advance(1f);
		}
		sliderBGShowHide?.Hide(true);
		slider.RunAnimation("Def");
	}

	private IEnumerator<object> ShowSliderBGWhenScrollingTask()
	{
		yield return Task.WaitWhile(() => sliderBG == null);
		while (true)
		{
			if (ScrollBySlider)
			{
				// Using the slider keeps the background alive only if the content is longer than
				// the frame: 500 versus 400 gives 0.1, and 300 versus 400 gives 0.
				sliderBGTimeToLive = ((ContentLength > ProjectToScrollAxis(Frame.Size)) ? 0.1f : 0f);
			}
			else if (IsScrolling() || IsDragging)
			{
				sliderBGTimeToLive = 1f;
			}
			yield return null;
		}
	}

	private IEnumerator<object> AdjustSliderBGTask()
	{
		while (true)
		{
			ShowSliderBGIfNeeded();
			AdjustSliderBGSize();
			yield return null;
		}
	}

	private void ShowSliderBGIfNeeded()
	{
		if (sliderBGTimeToLive > 0f)
		{
			// Once the time-to-live drops to zero or below, the else branch hides the background
			// on the next frame.
			sliderBGTimeToLive -= Task.Current.Delta;
			sliderBGShowHide.Show();
		}
		else
		{
			sliderBGShowHide.Hide();
		}
	}

	private void AdjustSliderBGSize()
	{
		sliderBG.Size = ((base.ScrollDirection == ScrollDirection.Horizontal) ? new Vector2(ProjectToScrollAxis(Frame.Size), sliderBG.Size.Y) : new Vector2(sliderBG.Size.X, ProjectToScrollAxis(Frame.Size)));
	}
}
