/*
 * Holds a name together with a value of any chosen type.
 */
namespace Match
{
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
