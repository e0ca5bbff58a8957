/*
 * Pairs a stage index with the score reached inside that stage.
 */
namespace Match.Events
{
	public struct CascadeEventStageProgress
	{
		public int Stage;
		public int Score;

		public CascadeEventStageProgress(int stage, int score)
		{
			Stage = stage;
			Score = score;
		}
	}
}
