/*
 * A click event with no fields of its own, based on BasicEventInstanced.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass;

public class ActivateClicked : BasicEventInstanced<ActivateClicked>
{
}
