/*
 * Abstract map city whose subclasses supply the city, its state checks and its bundle, while the
 * base class works out the pin name. Equality goes through object.Equals, so == and != follow any
 * Equals override a subclass defines.
 */
using System;
using Lime;

namespace Match
{
	public abstract class CityInfo
	{
		public abstract City City { get; }
		public string Id { get; }
		public virtual string SafeId {
			get {
				// Puzzle event cities skip the reskin config even when reskinnable and fall
				// through to the ship-pin check, then to Id.
				if (IsReskinnable() && !City.IsPuzzleEventCity()) {
					return ReskinnableCity.ReskinnableCityConfig.GetConfig(City).PinName;
				}

				// Cities using the ship pin share the "MutableCity" pin.
				if (City.IsUsingShipPin()) {
					return "MutableCity";
				}

				return Id;
			}
		}
		
		/// <summary>
		/// If any city was reskinned/custimized this property returns the parent's ID
		/// </summary>
		public virtual string OriginalId => Id;
		public abstract string GetLocalizedName(bool expandBrackets = false);
		public abstract bool IsUnlocked();
		public abstract bool IsAvailable();
		public abstract bool IsCompleted();
		public abstract bool IsUsingPin { get; }
		public abstract DLCBundle GetBundle();

		public bool IsBundleInstalled()
		{
			var bundle = GetBundle();
			// A city without a bundle counts as installed.
			return bundle == null || bundle.Installed;
		}

		public abstract bool IsEventCity();
		public abstract bool IsReskinnable();
		public abstract bool CanPinBeViewed();
		public abstract bool IsCitySlotVisible();

		protected CityInfo(string id)
		{
			Id = id;
		}

		public static bool operator ==(CityInfo lhs, CityInfo rhs)
		{
			// object.Equals handles null on either side before it calls lhs.Equals, so comparing
			// with null here does not loop back into this operator.
			return object.Equals(lhs, rhs);
		}

		public static bool operator !=(CityInfo lhs, CityInfo rhs)
		{
			return !object.Equals(lhs, rhs);
		}
	}
}
