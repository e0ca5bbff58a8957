/*
 * Grants a chest reward of one power-up kind: Apply adds Amount to the GameProgress power-up
 * counter chosen by Type, leaving cityData untouched, and GetMarkerId returns the enum name of
 * Type as the marker id.
 */
using System;
using ProtoBuf;
using Lime;

namespace Match
{
	[ProtoContract]
	public class PowerUpChestBonus : ChestBonus
	{
		[ProtoMember(1)]
		public PowerUpType Type;

		/// <summary>
		/// Returns the enum member name, so PowerUpType.Shovel gives "Shovel".
		/// </summary>
		public string GetMarkerId()
		{
			return Type.ToString();
		}

		public void Apply(CityData cityData, GameProgress progress)
		{
			// Each case adds to exactly one counter; a Type with no case here changes nothing.
			switch (Type)
			{
				// BombFreeze is counted in the Freezer counter, whose name differs from the enum
				// member.
				case PowerUpType.BombFreeze:
					progress.PowerUpFreezerCount += Amount;
					break;
				case PowerUpType.Cloud:
					progress.PowerUpCloudCount += Amount;
					break;
				case PowerUpType.ColorBomb:
					progress.PowerUpColorBombCount += Amount;
					break;
				case PowerUpType.Earthquake:
					progress.PowerUpEarthquakeCount += Amount;
					break;
				case PowerUpType.ExtraMoves:
					progress.PowerUpExtraMovesCount += Amount;
					break;
				case PowerUpType.ExtraTime:
					progress.PowerUpExtraTimeCount += Amount;
					break;
				case PowerUpType.FrozenTime:
					progress.PowerUpFrozenTimeCount += Amount;
					break;
				case PowerUpType.Oasis:
					progress.PowerUpOasisCount += Amount;
					break;
				case PowerUpType.Shovel:
					progress.PowerUpShovelCount += Amount;
					break;
				case PowerUpType.Shuffle:
					progress.PowerUpShuffleCount += Amount;
					break;
				case PowerUpType.SonicWave:
					progress.PowerUpSonicWaveCount += Amount;
					break;
				case PowerUpType.Stripes:
					progress.PowerUpStripesCount += Amount;
					break;
				case PowerUpType.Waterfall:
					progress.PowerUpWaterfallCount += Amount;
					break;
				case PowerUpType.Wind:
					progress.PowerUpWindCount += Amount;
					break;
				case PowerUpType.Sunshine:
					progress.PowerUpSunshineCount += Amount;
					break;
			}
		}
	}
}
