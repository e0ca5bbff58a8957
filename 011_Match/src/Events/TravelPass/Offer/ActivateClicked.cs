/*
 * Event class whose Value holds the PassSlot whose buy button was clicked.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.Offer;

public class ActivateClicked : BasicEvent<PassSlot>
{
}
