/*
 * Teaches the trophy room button the first time any competition has earned a cup. It shows a
 * tutorial scene that circles the button and restricts input to it. A tap inside the accent closes
 * the scene and opens the trophy room dialog. After both close, the tutorial is marked shown and
 * data is saved on the next frame. HandlingFlowEvent is kept true throughout, which makes the
 * controller's loop discard queued events.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents;

public class GummyOlympicsTrophyRoomTutorialEvent : MapFlowEvent<GummyOlympicsDialog>
{
    private readonly GummyOlympicsEvent @event;

    public GummyOlympicsTrophyRoomTutorialEvent()
    {
        @event = The.EventManager.GummyOlympics;
    }

    public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog gummyOlympicsDialog)
    {
        Widget trophyRoomButton = gummyOlympicsDialog.UserInterface.TrophyRoomButton.Root;
        // Bounds are measured once in dialog root space. The circle radius is their larger side,
        // so a 120 by 80 button gives 120.
        Rectangle bounds = trophyRoomButton.CalcAABBInSpaceOf(gummyOlympicsDialog.Root);
        GummyOlympicsTrophyRoomDialog trophyRoomDialog = null;
        TutorialInfo info = new TutorialInfo
        {
            Text = "[30922]You got your first Cup! Let’s check it in the Trophy room!",
            Accent = TutorialAccent.Circle,
            CalcCircleAccentRadius = () => Mathf.Max(bounds.Size.X, bounds.Size.Y),
            CalcTargetPoints = () => new Vector2[1] { trophyRoomButton.CalcPositionInWorldSpace() },
            CloseMode = TutorialCloseMode.ClickThrough,
            ForceInputSource = trophyRoomButton,
            Highlight = TutorialHighlight.FingerTap,
            CalcHighlightRotationAngle = () => -110f,
            UpdateHighlightEveryFrame = true,
            AccentAreaHitCallback = delegate(TutorialScene scene)
            {
                scene?.Close();
                trophyRoomDialog = new GummyOlympicsTrophyRoomDialog(@event);
            }
        };
        TutorialScene waitTutorialScene = gummyOlympicsDialog.ShowTutorialScene(info, gummyOlympicsDialog.City);
        gummyOlympicsDialog.HandlingFlowEvent = true;
        // The input restriction lasts only until the tutorial scene disappears, before the trophy
        // room dialog is awaited.
        using (trophyRoomButton.RestrictInputScope())
        {
            yield return waitTutorialScene.WaitForDisappear();
        }
        yield return trophyRoomDialog?.WaitForDisappear();
        gummyOlympicsDialog.HandlingFlowEvent = false;
        // The tutorial is marked shown only after both waits complete.
        TutorialType.GummyOlympicsTrophyRoomButtonTutorial.SetAsShown();
        The.ApplicationData.SaveOnNextFrame();
    }

    public override bool ShouldShow(GummyOlympicsDialog gummyOlympicsDialog)
    {
        if (TutorialType.GummyOlympicsTrophyRoomButtonTutorial.IsShown() || !@event.IsActive())
        {
            return false;
        }
        // Returns true as soon as one competition's medal count yields a cup, that is, when the
        // tuple's first item has a value.
        foreach (var (key, gummyOlympicsCompetitionProgress) in @event.Progress.CompetitionsProgress)
        {
            if (@event.GetLastEarnedCup(gummyOlympicsCompetitionProgress.MedalCount).Item1.HasValue)
            {
                return true;
            }
        }
        return false;
    }
}
