namespace Match
{
	public static partial class Purchases
	{
		/// <summary>One product per island monument statue, filled when the statue list loads.</summary>
		public static Product[] MonumentStatueProductIds;
	}
}
