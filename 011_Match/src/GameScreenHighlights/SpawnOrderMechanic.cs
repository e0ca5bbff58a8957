using System.Collections.Generic;
using System.Linq;
using Match.Source.Game;

namespace Match.GameScreenHighlights;

/// <summary>
/// Mechanic for defining item spawn order on a cell
/// </summary>
public class SpawnOrderMechanic
{
	/// <summary>
	/// Whether the spawn order should loop back to the beginning
	/// </summary>
	public bool Loop;

	/// <summary>
	/// List of items in spawn order (ItemKind, BonusType tuples)
	/// </summary>
	public List<(ItemKind kind, BonusType bonus)> Items = [];


	/// <summary>
	/// Create a new spawn order mechanic from a spawn order
	/// </summary>
	/// <param name="order">Source spawn order</param>
	public SpawnOrderMechanic(SpawnOrder order)
	{
		// Tuples are values, so this copy is independent of the source order's items.
		foreach (var item in order.ToList())
		{
			Items.Add((item.kind, item.bonus));
		}

		Loop = order.Loop;
	}


	/// <summary>
	/// Create an empty spawn order mechanic
	/// </summary>
	private SpawnOrderMechanic()
	{
	}


	/// <summary>
	/// Create a copy of this spawn order mechanic
	/// </summary>
	/// <returns>Cloned spawn order mechanic</returns>
	public SpawnOrderMechanic Clone()
	{
		return new SpawnOrderMechanic
		{
			Items = Items.ToList(),
			Loop = Loop,
		};
	}
}
