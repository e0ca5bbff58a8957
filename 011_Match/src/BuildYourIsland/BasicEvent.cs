/*
 * Makes any two instances of the same runtime type equal, gives them the same hash, and prints the
 * type name.
 */
namespace Match.BuildYourIsland
{
	public abstract class BasicEvent
	{
		public override bool Equals(object rhs)
		{
			return rhs != null && rhs.GetType() == GetType();
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}

		public override string ToString()
		{
			return GetType().Name;
		}
	}
}
