/*
 * Describes the Build Your Island event city. Unlock, availability and pin viewing all follow
 * whether the event manager reports that event as active. It never completes, has no bundle, can't
 * be reskinned, and its city slot stays hidden.
 */
namespace Match
{
	public class BuildYourIslandCityInfo : CityInfo
	{
		public BuildYourIslandCityInfo() : base(City.BuildYourIsland.Id())
		{
		}

		public override City City => City.BuildYourIsland;

		public override bool IsUsingPin => !City.NotUsingPin();

		public override DLCBundle GetBundle()
		{
			return null;
		}

		public override string GetLocalizedName(bool expandBrackets = false)
		{
			return City.GetLocalizationName(expandBrackets);
		}

		public override bool IsAvailable()
		{
			return The.EventManager.BuildYourIsland.IsActive();
		}

		public override bool IsCompleted()
		{
			return false;
		}

		public override bool IsEventCity()
		{
			return true;
		}

		public override bool IsReskinnable()
		{
			return false;
		}

		public override bool IsUnlocked()
		{
			return The.EventManager.BuildYourIsland.IsActive();
		}

		public override bool CanPinBeViewed()
		{
			return IsAvailable();
		}

		public override bool IsCitySlotVisible()
		{
			return false;
		}

		/// <summary>
		/// Any two instances are equal regardless of state.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is BuildYourIslandCityInfo;
		}
	}
}
