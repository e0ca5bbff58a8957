namespace TravelMatch.Types.Components
{
	/// <summary>
	/// GetMaxDelay(count) should cover every GenerateDelay(index, count) for that same count.
	/// </summary>
	public interface IDelayGenerator
	{
		/// <summary>
		/// Generates delay (ex. for spawn/destroy in item list)
		/// </summary>
		/// <param name="index"> Position in item list </param>
		/// <param name="count"> Count of items in item list </param>
		/// <returns> Delay </returns>
		float GenerateDelay(int index, int count);

		/// <summary>
		/// Determines the maximum duration for a series of actions delayed by the GenerateDelay function based on the number of actions.
		/// </summary>
		/// <param name="count">
		/// The number of actions that will be delayed.
		/// </param>
		/// <returns>
		/// The maximum delay duration that encompasses the entire sequence of delayed actions.
		/// </returns>
		float GetMaxDelay(int count);
	}
}
