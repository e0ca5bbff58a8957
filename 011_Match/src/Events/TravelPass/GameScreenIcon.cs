/*
 * Game-screen icon for the travel pass event. It removes the like counter, switches the goals
 * display to its TravelPass state, and is shown only on levels where the event is available for
 * that tier and city.
 */
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.Events.TravelPass;

public class GameScreenIcon : GameScreenEventIcon<TravelPassEvent>
{
    public GameScreenIcon(TravelPassEvent @event) : base(@event, null)
    {
    }

    protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
    {
        root["LikeCounter"].UnlinkAndDispose();
        root["Goals"].RunAnimation("TravelPass");
        root.RunAnimation("Shown");

        var wrapper = root["TravelPass"];
    }

    public override void Update(int count)
    {
    }

    public override void OnOrientationChanged(bool isVertical)
    {
        // Ignores the new orientation and reruns the EoC marker of the Position animation.
        Root.RunAnimation("EoC", "Position");
    }

    public override bool ShouldBeShown(GameScreenPayload levelPayload)
    {
        return @event.IsAvailableOnLevel(levelPayload.Tier, levelPayload.LevelIdentity.City);
    }
}
