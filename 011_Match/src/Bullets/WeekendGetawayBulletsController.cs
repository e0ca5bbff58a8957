using System.Collections.Generic;

namespace Match.Bullets
{
	public class WeekendGetawayBulletsController : ReskinnableCityBulletsController
	{
		// Kyiv doesn't load bullet's animations correctly. The city map already contain bullets
		public override BulletsDecorationController Decorations => new();

		/// <summary>
		/// The map already contains bullets, so nothing is built.
		/// </summary>
		protected override IEnumerator<object> CreateBulletsInternalTask()
		{
			yield break;
		}
	}
}
