/*
 * Holds a level's record and its info together as one value.
 */
namespace Match
{
	public struct LevelInfoRecordPair
	{
		public LevelRecord LevelRecord;
		public LevelInfo LevelInfo;

		public LevelInfoRecordPair (LevelRecord record, LevelInfo info)
		{
			LevelRecord = record;
			LevelInfo = info;
		}
	}
}
