/*
 * Grants a mixed resource pack: Apply adds Coins and Gems to GameProgress and Art, Science and
 * Tech to CityData, all under the single marker id ResPack.
 */
using ProtoBuf;
using Lime;

namespace Match
{
	[ProtoContract]
	public class ResourcePackChestBonus : ChestBonus
	{
		/// <summary>
		/// Tags 1 to 5 identify these fields in serialized data.
		/// </summary>
		[ProtoMember(1)]
		public int Coins;
		[ProtoMember(2)]
		public int Gems;
		[ProtoMember(3)]
		public int Art;
		[ProtoMember(4)]
		public int Science;
		[ProtoMember(5)]
		public int Tech;

		public string GetMarkerId()
		{
			return "ResPack";
		}

		public void Apply(CityData cityData, GameProgress progress)
		{
			progress.Gold += Coins;
			progress.GemsResources += Gems;
			cityData.ArtResources += Art;
			cityData.ScienceResources += Science;
			cityData.TechResources += Tech;
		}
	}
}
