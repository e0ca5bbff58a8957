/*
 * Shows the in-level marble icon with a counter. It appears only when the payload's SoIndex is -1
 * and the event says the level contains its target marble. Initialisation plays "Shown", sets the
 * event's marble sprite and zeroes the counter, and Update writes each new count.
 */
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match
{
	public partial class MarbleEvent
	{
		public class MarbleEventGameScreenIcon : GameScreenEventIcon<MarbleEvent>
		{
			public MarbleEventGameScreenIcon(MarbleEvent @event)
				: base(@event)
			{
			}

			protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
			{
				root.RunAnimation("Shown");
				root["Marble"].Sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
				Update(0);
			}

			public override bool ShouldBeShown(GameScreenPayload levelPayload)
			{
				if (levelPayload.SoIndex == -1)
				{
					return @event.ShouldShowGoalOnGameScreen(levelPayload.LevelInfo);
				}
				return false;
			}

			public override void Update(int count)
			{
				Root["LikeCounter"].Text = count.ToString();
			}
		}
	}
}
