/*
 * Abstract event that carries a typed Value and adds it to the base ToString text.
 */
namespace Match.BuildYourIsland
{
	public abstract class BasicEvent<T> : BasicEvent
	{
		public T Value;
		
		public override string ToString ()
		{
			return $"{base.ToString ()} : {Value}";
		}
	}
}
