/*
 * Singleton input event enqueued by the trophy room button and matched by the controller's switch.
 */
using Match.BuildYourIsland;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.TrophyRoomButton;

public class TrophyRoomButtonClicked : BasicEventInstanced<TrophyRoomButtonClicked>
{
}
