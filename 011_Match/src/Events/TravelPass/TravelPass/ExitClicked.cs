/*
 * An empty event class; all behaviour comes from BasicEventInstanced, keyed on itself.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass;

public class ExitClicked : BasicEventInstanced<ExitClicked>
{
}
