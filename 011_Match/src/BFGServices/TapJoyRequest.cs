namespace Match.BFGServices
{
	/// <summary>An offer-wall reward shown in the inbox.</summary>
	public class TapJoyRequest : Request { }
}
