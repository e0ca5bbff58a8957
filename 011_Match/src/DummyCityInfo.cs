/*
 * Stands in for a progression city that has no City value. It shows a localized name and a
 * progression number, and unlocks once the preceding City is completed, but it is never available
 * or completed and has no bundle.
 */
using System;

namespace Match
{
	public class DummyCityInfo : CityInfo, IProgressionCity
	{
		private readonly string localizedName;
		private readonly City previousCity;

		public override string SafeId => Id;

		/// <summary>
		/// Throws on any access, which is why CityInfoChain never puts this type in its City map.
		/// </summary>
		public override City City => throw new InvalidOperationException();

		public override bool IsUsingPin => true;

		public int ProgressionNumber { get; }

		public DummyCityInfo(string id, string localizedName, City previousCity, int progressionNumber) : base(id)
		{
			this.localizedName = localizedName;
			this.previousCity = previousCity;
			ProgressionNumber = progressionNumber;
		}

		public override string GetLocalizedName(bool expandBrackets = false)
		{
			// Localizes the stored name, keeping bracket content when expandBrackets is set and
			// stripping it otherwise.
			return expandBrackets
				? Toolbox.LocalizeAndApplyBracketsWithText(localizedName)
				: Toolbox.LocalizeAndStripBracketsWithText(localizedName);
		}

		public override bool IsUnlocked()
		{
			return previousCity.IsCompleted();
		}

		public override bool IsCompleted()
		{
			return false;
		}

		public override bool IsAvailable()
		{
			return false;
		}

		public override DLCBundle GetBundle()
		{
			return null;
		}

		public override bool IsEventCity()
		{
			return false;
		}

		public override bool IsReskinnable()
		{
			return false;
		}

		public override bool CanPinBeViewed()
		{
			return true;
		}

		public override bool IsCitySlotVisible()
		{
			return true;
		}

		public override bool Equals(object obj)
		{
			return obj is DummyCityInfo otherCityInfo && Id == otherCityInfo.Id;
		}
	}
}
