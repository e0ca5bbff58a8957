/*
 * Countdown badge for the city resource offer in one city, with a one-time grow-in introduction.
 * introduceStage gates visibility: the badge starts Hidden unless the offer is active and already
 * introduced. Introduce() moves it to Introducing and returns a wait that ends once a later Show
 * or ShowImmediately finishes the grow-in, and the Hidden event resets it. InitInternal must run
 * before Update, because it loads Root and the timer label.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.CityResourceOfferPack;

public class CityResourceOfferPackBadge : EventBadge<CityResourceOfferPack>
{
    private enum IntroduceStage
    {
        Hidden,
        Introducing,
        Shown
    }
    
    string cityId;
    IText timerText;
    IntroduceStage introduceStage;
    Vector2 initialScale;

    public Action Clicked;

    public CityResourceOfferPackBadge(CityResourceOfferPack @event, string cityId) : base(@event)
    {
        this.cityId = cityId;
        InitOnce = false;
        introduceStage = IntroduceStage.Hidden;
        if (@event.IsActive(cityId) && @event.Progress.GetOrAddCityProgress(cityId).Introduced)
        {
            introduceStage = IntroduceStage.Shown;
        }
        // After hiding, ShouldShow stays false until Introduce is called again.
        Hidden += () => introduceStage = IntroduceStage.Hidden;
    }

    public override TimeSpan GetTimeLeft()
    {
        return @event.GetTimeLeft(cityId);
    }
    
    public override void Update(float delta)
    {
        timerText.Text = Toolbox.GetFormattedTime(GetTimeLeft());
    }

    protected override void InitInternal()
    {
        Root = Node.Load<Widget>(@event.GetFolderPath() + "/Badge", null);
        timerText = Root.Get<IText>("Timer");
        initialScale = Root.Scale;
        // An introducing badge starts with zero height so AnimateRootTask can grow it.
        if (introduceStage == IntroduceStage.Introducing)
        {
            Root.Scale = new Vector2(initialScale.X, 0f);
        }
    }

    protected override void OnClick()
    {
        Clicked?.Invoke();
    }

    public override void Show()
    {
        Root.Visible = true;
        Shown = true;

        if (introduceStage == IntroduceStage.Introducing)
        {
            Root.RunAnimation("Introduce");
            // The stage becomes Shown only after the grow task ends, which releases the wait
            // returned by Introduce.
            Root.Tasks.Add(AnimateRootTask().ContinueWith(() => introduceStage = IntroduceStage.Shown)).Advance(0);
        }
        else
        {
            Root.TryRunAnimation(showAni, null, 0);
            introduceStage = IntroduceStage.Shown;
        }
    }

    public override void ShowImmediately()
    {
        Root.Visible = true;
        Shown = true;
        
        if (introduceStage == IntroduceStage.Introducing)
        {
            Root.RunAnimation("Introduce");
            Root.Tasks.Add(AnimateRootTask().ContinueWith(() => introduceStage = IntroduceStage.Shown)).Advance(0);
        }
        else
        {
            // Unlike Show, jumps to the end-state shownAni instead of playing showAni; the
            // introduce path is identical.
            Root.TryRunAnimation(shownAni, null, 0);
            introduceStage = IntroduceStage.Shown;
        }
    }
    
    private IEnumerator<object> AnimateRootTask()
    {
        // Grows the height from 0 to the saved initial height over 0.3 seconds on a sine curve,
        // applying one step per frame.
        foreach (var p in Task.SinMotion(0.3f, 0f, initialScale.Y))
        {
            Root.Scale = new Vector2(initialScale.X, p);
            yield return null;
        }
    }

    public override bool ShouldShow()
    {
        // Hidden stage wins even when the offer is active, so a new badge waits for Introduce
        // unless the constructor found it already introduced.
        return introduceStage != IntroduceStage.Hidden && @event.IsActive(cityId);
    }

    public override bool ShouldHide()
    {
        return !@event.IsActive(cityId);
    }

    public WaitPredicate Introduce()
    {
        // Does not display anything itself; a Show call is still needed to finish the
        // introduction.
        introduceStage = IntroduceStage.Introducing;
        return Task.WaitWhile(() => introduceStage != IntroduceStage.Shown);
    }

    public WaitPredicate Highlight()
    {
        return Task.WaitForAnimation(Root.RunAnimation("Highlight"));
    }
}
