/*
 * Returns the owner's extra progress data, creating and storing an empty one on first request.
 */
namespace Match
{
	public partial class ApplicationData
	{
		public GameProgressExtraData GetProgressExtraData(string owner)
		{
			if (!ExtraProgressDataDB.TryGetValue(owner, out var data))
			{
				data = new GameProgressExtraData();
				ExtraProgressDataDB[owner] = data;
			}
			return data;
		}
	}
}
