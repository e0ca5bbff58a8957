/*
 * A value type holding five resource counts that are saved through both Yuzu and protobuf-net and
 * combined member by member. MemberwiseCalc is the core: the +, - and memberwise * operators and
 * CalcLack each pass it a per-member function, while the scalar * builds its result directly. Unit
 * properties and GetUnit give one-resource amounts for scaling, and Parse and MakeResourcePair
 * convert through Toolbox helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;
using Lime;

namespace Match
{
	// General resources.
	[ProtoContract]
	public struct Resources
	{
		/// <summary>
		/// The ProtoMember numbers identify fields in stored protobuf data, so they must not be
		/// renumbered or reused.
		/// </summary>
		[YuzuMember]
		[ProtoMember(1)]
		public int GreenGem;
		[YuzuMember]
		[ProtoMember(2)]
		public int Tech;
		[YuzuMember]
		[ProtoMember(3)]
		public int Science;
		[YuzuMember]
		[ProtoMember(4)]
		public int Art;
		[YuzuMember]
		[ProtoMember(5)]
		public int Gold;

		public long Total
		{
			get { return GreenGem + Tech + Science + Art + Gold; }
		}

		/// <summary>
		/// Counts only Tech, Science and Art; GreenGem and Gold are left out.
		/// </summary>
		public long TotalResources
		{
			get { return Tech + Science + Art; }
		}

		public static Resources Zero { get { return new Resources(); } }

		public Resources(int greenGem, int tech, int science, int art) : this(greenGem, tech, science, art, 0) { }

		public Resources(int greenGem, int tech, int science, int art, int gold)
		{
			GreenGem = greenGem;
			Tech = tech;
			Science = science;
			Art = art;
			Gold = gold;
		}

		/// <summary>
		/// True when at least one member is positive; negative members do not count, so an
		/// all-negative value gives false.
		/// </summary>
		public bool Any()
		{
			return GreenGem > 0 || Tech > 0 || Science > 0 || Art > 0 || Gold > 0;
		}

		public delegate int ResourceFunc(int first, int second);

		public static Resources MemberwiseCalc(Resources first, Resources second, ResourceFunc f)
		{
			var result = new Resources();
			result.GreenGem = f(first.GreenGem, second.GreenGem);
			result.Tech = f(first.Tech, second.Tech);
			result.Science = f(first.Science, second.Science);
			result.Art = f(first.Art, second.Art);
			result.Gold = f(first.Gold, second.Gold);
			return result;
		}

		/// <summary>
		/// For each member, the amount of needs still missing: needs minus resources, floored at
		/// zero. Example: needing Tech 10 while holding 4 gives 6, and holding 12 gives 0.
		/// </summary>
		public static Resources CalcLack(Resources resources, Resources needs)
		{
			return MemberwiseCalc(needs - resources, Zero, Math.Max);
		}

		/// <summary>
		/// Adds a pending gain to the city's current resources before computing the shortfall; the
		/// overload without gain passes Zero.
		/// </summary>
		public static Resources CalcLackUsingProgress(CityData cityData, Resources gain, Resources needs)
		{
			return CalcLack(cityData.Resources + gain, needs);
		}

		public static Resources CalcLackUsingProgress(CityData cityData, Resources needs)
		{
			return CalcLackUsingProgress(cityData, Zero, needs);
		}

		public static Resources operator +(Resources left, Resources right)
		{
			return MemberwiseCalc(left, right, (int l, int r) => l + r);
		}

		public static Resources operator -(Resources left, Resources right)
		{
			return MemberwiseCalc(left, right, (int l, int r) => l - r);
		}

		/// <summary>
		/// Multiplies member by member, so each field of the result is the product of the matching
		/// fields.
		/// </summary>
		public static Resources operator *(Resources left, Resources right)
		{
			return MemberwiseCalc(left, right, (int l, int r) => l * r);
		}

		public static Resources operator *(Resources left, int right)
		{
			return new Resources(
				left.GreenGem * right,
				left.Tech * right,
				left.Science * right,
				left.Art * right,
				left.Gold * right);
		}

		public static Resources operator *(int left, Resources right)
		{
			return right * left;
		}

		public static Resources GreenGemUnit { get { return new Resources(1, 0, 0, 0); } }
		public static Resources TechUnit { get { return new Resources(0, 1, 0, 0); } }
		public static Resources ScienceUnit { get { return new Resources(0, 0, 1, 0); } }
		public static Resources ArtUnit { get { return new Resources(0, 0, 0, 1); } }
		public static Resources GoldUnit { get { return new Resources(0, 0, 0, 0, 1); } }
		public static Resources ImportantResourcesUnit { get { return new Resources(1, 1, 1, 1, 1); } }
		/// <summary>
		/// Holds the same values as ImportantResourcesUnit.
		/// </summary>
		public static Resources One { get { return new Resources(1, 1, 1, 1, 1); } }

		/// <summary>
		/// ResourceBuildingType.None maps to gold, and any value not listed throws
		/// NotSupportedException.
		/// </summary>
		public static Resources GetUnit(ResourceBuildingType type)
		{
			switch (type) {
			case ResourceBuildingType.GreenGemFactory: return GreenGemUnit;
			case ResourceBuildingType.Industrial: return TechUnit;
			case ResourceBuildingType.Science: return ScienceUnit;
			case ResourceBuildingType.Art: return ArtUnit;
			case ResourceBuildingType.None: return GoldUnit;
			default: throw new NotSupportedException();
			}
		}

		public IEnumerable<int> EnumerateMembers()
		{
			yield return GreenGem;
			yield return Tech;
			yield return Science;
			yield return Art;
			yield return Gold;
		}

		/// <summary>
		/// Toolbox fills the fields in place through ref; a false return becomes an
		/// ArgumentException, so callers that may pass malformed text must catch it.
		/// </summary>
		public static Resources Parse(string value)
		{
			var result = new Resources();
			
			if (!Toolbox.TryParseResources(value, ref result.GreenGem, ref result.Tech, ref result.Science, ref result.Art, ref result.Gold))
			{
				throw new System.ArgumentException("Invalid resources format");
			}
			return result;
		}

		/// <summary>
		/// Members go in the order Science, Tech, Art, GreenGem, Gold, which differs from field
		/// order; Gold is sent as 0 unless useGold is set.
		/// </summary>
		public List<(string identifier, int value)> MakeResourcePair(bool useGold = false)
		{
			return Toolbox.MakeResourcePairs(
				Science,
				Tech,
				Art,
				GreenGem,
				useGold ? Gold : 0
			);
		}
	}
}
