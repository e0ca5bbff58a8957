namespace Match
{
	/// <summary>Copy and comparison through the persistence round trip: every persisted member, nested data included.</summary>
	public partial class CityData
	{
		public CityData DeepClone() => The.Persistence.Clone(this);

		object System.ICloneable.Clone() => DeepClone();

		public bool DeepEquals(CityData other) =>
			other != null && The.Persistence.WriteToJsonString(this) == The.Persistence.WriteToJsonString(other);
	}
}
