namespace Match.ScreensAndDialogs.Map
{
	/// <summary>Key building ids (their index in the city) of the event cities that name them.</summary>
	public enum BuildingIdtype
	{
		BilboardSerengetiSafari2023 = 0,
		BalloonTowerSerengetiSafari2023 = 1,
		FireplaceSerengetiSafari2023 = 2,
		Snackbar = 0,
		PartyTree = 1,
		Carousel = 2,
		SnorkelReef = 0,
		GravityChair = 1,
		MissionControlRoom = 2,
		BeanStalk = 2,
		BoardwalkPier = 3,
		FoodStall = 4,
		Gameszone = 4
	}
}
