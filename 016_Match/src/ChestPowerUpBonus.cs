/*
 * Describes a chest reward of one power-up, serialized with protobuf-net, whose marker id is the
 * enum name and which, when applied, adds one to the GameProgress counter chosen by the power-up
 * type.
 */
using ProtoBuf;

namespace Match
{
    [ProtoContract]
    public class ChestPowerUpBonus : ChestBonus
    {
        /// <summary>
        /// The number 1, not the field name, identifies this value in serialized data, so changing
        /// it would stop existing data from filling this field.
        /// </summary>
        [ProtoMember(1)] public PowerUpType Type;

        /// <summary>
        /// Gives the enum member's name, for example Cloud yields "Cloud"; a numeric value with no
        /// defined member yields its digits instead.
        /// </summary>
        public string GetMarkerId()
        {
            return Type.ToString();
        }

        public void AddToProgress(GameProgress progress)
        {
            // Maps each of the fifteen listed types to one counter; a value outside them changes
            // nothing, and since progress is then never dereferenced, even a null progress does
            // not throw.
            switch (Type)
            {
                // BombFreeze is counted in PowerUpFreezerCount, the only case whose counter name
                // differs from its enum member name.
                case PowerUpType.BombFreeze:
                    progress.PowerUpFreezerCount++;
                    break;
                case PowerUpType.Cloud:
                    progress.PowerUpCloudCount++;
                    break;
                case PowerUpType.ColorBomb:
                    progress.PowerUpColorBombCount++;
                    break;
                case PowerUpType.Earthquake:
                    progress.PowerUpEarthquakeCount++;
                    break;
                case PowerUpType.ExtraMoves:
                    progress.PowerUpExtraMovesCount++;
                    break;
                case PowerUpType.ExtraTime:
                    progress.PowerUpExtraTimeCount++;
                    break;
                case PowerUpType.FrozenTime:
                    progress.PowerUpFrozenTimeCount++;
                    break;
                case PowerUpType.Oasis:
                    progress.PowerUpOasisCount++;
                    break;
                case PowerUpType.Shovel:
                    progress.PowerUpShovelCount++;
                    break;
                case PowerUpType.Shuffle:
                    progress.PowerUpShuffleCount++;
                    break;
                case PowerUpType.SonicWave:
                    progress.PowerUpSonicWaveCount++;
                    break;
                case PowerUpType.Stripes:
                    progress.PowerUpStripesCount++;
                    break;
                case PowerUpType.Waterfall:
                    progress.PowerUpWaterfallCount++;
                    break;
                case PowerUpType.Wind:
                    progress.PowerUpWindCount++;
                    break;
                case PowerUpType.Sunshine:
                    progress.PowerUpSunshineCount++;
                    break;
            }
        }
    }
}
