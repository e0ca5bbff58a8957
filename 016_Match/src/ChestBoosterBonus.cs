/*
 * Describes a chest reward of one booster, serialized with protobuf-net, whose marker id is its
 * booster type's name and which, when applied, adds one to the matching booster counter of a
 * GameProgress.
 */
using ProtoBuf;

namespace Match
{
    [ProtoContract]
    public class ChestBoosterBonus : ChestBonus
    {
        /// <summary>
        /// Protobuf field number 1 identifies this value in serialized data, so it must stay fixed
        /// for stored or sent data to read back.
        /// </summary>
        [ProtoMember(1)]
        public BoosterType Type;

        public string GetMarkerId()
        {
            return Type.ToString();
        }

        public void AddToProgress(GameProgress progress)
        {
            // Each listed type raises its own counter by one; any other value leaves progress
            // unchanged, and progress is not read at all in that case.
            switch (Type)
            {
                case BoosterType.PlasmaBall:
                    progress.BoosterPlasmaBallCount++;
                    break;
                case BoosterType.Lightning:
                    progress.BoosterLightningCount++;
                    break;
                case BoosterType.Kites:
                    progress.BoosterKitesCount++;
                    break;
                case BoosterType.Energy:
                    progress.BoosterEnergyCount++;
                    break;
            }
        }
    }
}
