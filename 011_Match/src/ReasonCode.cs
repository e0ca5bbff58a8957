namespace Match
{
	/// <summary>
	/// Reason codes keep fixed numeric values.
	/// </summary>
	public enum ReasonCode
	{
		/// <summary>
		/// Default reason code with a value of 0
		/// </summary>
		NoReasonCode = 0,

		/// <summary>
		/// Used when a timeout occurred before a response from the BrainCloud server could be received
		/// </summary>
		Timeout = 90001,
	}
}
