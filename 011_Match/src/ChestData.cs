namespace Match
{
	/// <summary>
	/// The treasure chest that 016's News globe marks on a city. Today's save keeps no chest, so the chest is done and
	/// the globe marks none.
	/// </summary>
	public class ChestData
	{
		public ChestStatus Status = ChestStatus.Done;
		public City City;

		// The chest's look is named after its city.
		public string GetAppearanceId() => City.Id();
	}

	public partial class GameProgress
	{
		public ChestData ChestData { get; } = new ChestData();
		public bool HasNewTreasure { get; set; }

		// Nothing to update: no chest is hidden.
		public void UpdateChest() { }
	}
}
