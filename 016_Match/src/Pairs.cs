/*
 * Plain mutable structs pair a level record with its info, and a string name with a value of any
 * type.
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

	public struct NameValuePair<TValue>
	{
		public string Name;
		public TValue Value;

		public NameValuePair (string name, TValue value)
		{
			Name = name;
			Value = value;
		}
	}
}
