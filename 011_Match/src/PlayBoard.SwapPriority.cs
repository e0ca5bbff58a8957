/*
 * Ranks swap kinds: None is -1, Regular is 1, and each later member counts one higher.
 */
using Lime;

namespace Match
{
	public partial class PlayBoard : Board
	{
		public enum SwapPriority
		{
			None = -1,
			Regular = 1,
			CollectResource,
			SingleBonusFire,
			BonusSpawn,
			BreaksArmor,
			LightningFire,
			DoubleBonusFire,
			DoubleLightning
		}
	}
}
