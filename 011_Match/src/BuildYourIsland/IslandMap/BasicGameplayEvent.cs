/*
 * Gives gameplay events value-based equality: two events match when the base comparison passes and
 * their Value payloads are equal, with two null payloads counting as equal.
 */
using System;

namespace Match.BuildYourIsland.IslandMap
{
	public abstract class BasicGameplayEvent<T> : BasicEvent<T>
	{
		public override bool Equals(object rhs)
		{
			if (!base.Equals(rhs))
				return false;

			// The cast throws if base.Equals accepted an object that is not a
			// BasicGameplayEvent<T>.
			var casted = (BasicGameplayEvent<T>) rhs;

			// If only one side is null the result is false: a null Value against "x" skips the ?.
			// call and falls back to false, while "x" against null calls Equals(null).
			if (Value != null || casted.Value != null)
				return Value?.Equals(casted.Value) ?? false;


			return true;
		}

		public override int GetHashCode()
		{
			// A null Value hashes as 0, so two null-payload events get equal hashes, in step with
			// Equals.
			return HashCode.Combine(base.GetHashCode(), Value?.GetHashCode() ?? 0);
		}
	}
}
