/*
 * Grants a chest reward of one booster kind: Apply adds Amount to the GameProgress counter
 * matching Type, and GetMarkerId names the reward by the enum name of Type.
 */
using System;
using ProtoBuf;
using Lime;

namespace Match
{
	[ProtoContract]
	public class BoosterChestBonus : ChestBonus
	{
		[ProtoMember(1)]
		public BoosterType Type;

		public string GetMarkerId()
		{
			return Type.ToString();
		}

		public void Apply(CityData cityData, GameProgress progress)
		{
			// A Type with no case below leaves progress unchanged.
			switch (Type)
			{
				case BoosterType.Energy:
					progress.BoosterEnergyCount += Amount;
					break;
				case BoosterType.Kites:
					progress.BoosterKitesCount += Amount;
					break;
				case BoosterType.Lightning:
					progress.BoosterLightningCount += Amount;
					break;
				case BoosterType.PlasmaBall:
					progress.BoosterPlasmaBallCount += Amount;
					break;
			}
		}
	}
}
