/*
 * Holds back the gold display on the first bullets of the Sydney map until enough key buildings
 * are built.
 */
using System.Linq;
using System.Collections.Generic;
namespace Match.Bullets
{
    public class SydneyMapBulletsController : MapBulletsController
    {
        private int numKbForTiersUnlock;
        /// <summary>
        /// With a threshold of 3 and one key building built, LockedTiers is 20. Once the threshold
        /// is met it is 0.
        /// </summary>
        public override int LockedTiers => CityData.KeyBuildings.Count(b => b) < numKbForTiersUnlock ? (numKbForTiersUnlock - 1) * 10 : 0;

        protected override IEnumerator<object> CreateBulletsInternalTask()
        {
            yield return base.CreateBulletsInternalTask();
            
            numKbForTiersUnlock = The.Config.NumKBForTiersUnlock;

            // The count is captured before construction, so the handler still knows how many
            // bullets to update after LockedTiers drops to 0.
            var savedLockedTiers = LockedTiers;
            if (CityData.KeyBuildings.Count(b => b) < numKbForTiersUnlock)
                Map.OnAfterKeyBuildingContructed += kbId =>
                {
                    // Reacts only to the key building whose id is the threshold minus one. It then
                    // plays GoldGroup Show on the first savedLockedTiers bullets, plus gold frame
                    // "1" when the config asks for it.
                    if (kbId == numKbForTiersUnlock - 1)
                    {
                        for (var i = 0; i < savedLockedTiers; i++)
                        {
                            Bullets[i].Button["GoldGroup"].RunAnimation("Show");
                            if (The.Config.ShowGoldWithLockedTiers)
                                Bullets[i].Button["GoldGroup/Gold"].RunAnimation("1");
                        }
                    }

                    return false;
                };
        }
    }
}
