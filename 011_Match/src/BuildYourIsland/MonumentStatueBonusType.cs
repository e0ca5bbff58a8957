/*
 * Lists monument statue bonus kinds with explicit values 0 to 4.
 */
namespace Match.BuildYourIsland
{
	public enum MonumentStatueBonusType
	{
		Tickets = 0,
		RefillLives = 1,
		LivesCooldownDecrease = 2,
		RandomGift = 3,
		ExchangeOfferCountIncrease = 4,
	}
}
