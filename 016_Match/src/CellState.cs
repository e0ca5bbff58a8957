namespace Match
{
	/// <summary>
	/// Idle is the default, so a new cell starts out idle.
	/// </summary>
	public enum CellState
	{
		Idle,
		Falling,
		Landed,
		SwappingForward,
		TestingForMatch,
		SwappingBackward,
		Dying,
		DyingSpecial, // Tween should be linear
		DyingSpiral, // Tween is free
		FlyingTo, // Used for tutorials
	}
}
