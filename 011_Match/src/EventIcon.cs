/*
 * Game-screen icon for the Magic Hat event, shown only while the event is active and a qualifying
 * level has been started. The multiplier is read once, when the icon is constructed, so the
 * counter keeps that value for the whole level.
 */
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match
{
	public partial class MagicHat
	{
		public class EventIcon : GameScreenEventIcon<MagicHat>
		{
			private readonly int multiplier = The.EventManager.MagicHat.CurrentMultiplier;

			public EventIcon(MagicHat @event) : base(@event)
			{
			}

			protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
			{
				root["Goals"].RunAnimation("MagicHat");
				root["MagicHat"].RunAnimation("Start");
				(root["LikeCounter"] as IText).SetLocalizeArguments(multiplier.ToString());
				root.RunAnimation("Show");
			}

			public override bool ShouldBeShown(GameScreenPayload levelPayload)
			{
				// MagicHat.OnLevelStarted sets LevelStarted only for valid levels, so the icon
				// stays hidden on any other level.
				return @event.IsActive() && @event.Progress.LevelStarted;
			}

			public override void OnOrientationChanged(bool isVertical)
			{
				SetTextProperties(isVertical);
				Root.RunAnimation(isVertical ? "Vertical" : "Horizontal", "Position");
			}

			public override void Update(int count)
			{
			}

			protected override void SetTextProperties(bool isVertical)
			{
				Root.RunAnimation(isVertical ? "BuildingRushVertical" : "BuildingRushHorizontal", "TextProperties");
			}
		}
	}
}
