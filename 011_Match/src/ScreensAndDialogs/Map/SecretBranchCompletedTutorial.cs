/*
 * Map flow step that plays the map's secret-branch-completed tutorial after a qualifying win.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>After the win that completes the secret branch, shows its reward chest.</summary>
		public class SecretBranchCompletedTutorial : MapFlowEvent<Map>
		{
			private readonly bool won;
			private readonly Rewards rewards;

			public SecretBranchCompletedTutorial(bool won, Rewards rewards)
			{
				this.won = won;
				this.rewards = rewards;
			}

			/// <summary>
			/// Null rewards short-circuit before any field is read; otherwise the step needs level
			/// 0, a non-negative sub-level and a completed branch.
			/// </summary>
			public override bool ShouldShow(Map map) =>
				won && rewards != null && rewards.level == 0 && rewards.subLevel >= 0 && map.IsSecretBranchCompleted();

			public override IEnumerator<object> PlayEventTask(Map map) => map.ShowSecretBranchCompletedTutorial();
		}
	}
}
