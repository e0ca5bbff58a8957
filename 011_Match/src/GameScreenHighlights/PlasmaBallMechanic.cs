using System.Collections.Generic;
using Lime;

namespace Match.GameScreenHighlights;

/// <summary>
/// Explosive effect for plasma ball mechanic (area bomb)
/// </summary>
public class PlasmaBallMechanic : NoneMechanic
{
	/// <summary>
	/// Creates a new plasma ball mechanic
	/// </summary>
	public PlasmaBallMechanic()
	{
		Layer = Layer.Item;
		HitPoints = 1;
	}


	/// <summary>
	/// Convert plasma ball to character representation for map editor
	/// </summary>
	/// <param name="armour">Current armour level (unused)</param>
	/// <param name="chain">Current chain level (unused)</param>
	/// <param name="position">Position of the mechanic for extra settings</param>
	/// <returns>Plasma ball extra settings</returns>
	public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
	{
		// Gives no palette symbol, so the cell's character comes from other layers or the
		// fallback.
		return (palette: default, WrapExtra("plasma ball", position));
	}


	/// <summary>
	/// Check if explosion hits reach this plasma ball (not blocked by waterfall)
	/// </summary>
	/// <param name="consumedMechanics">List of consumed mechanics</param>
	/// <param name="reason">The reason for the bomb destruction</param>
	/// <returns>True if this plasma ball can be destroyed by hits</returns>
	public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason)
	{
		// Every hit reason except waterfall reaches this ball.
		return reason != HitReason.Waterfall;
	}


	/// <summary>
	/// Creates a copy of this plasma ball mechanic
	/// </summary>
	/// <returns>Cloned plasma ball mechanic</returns>
	public override Mechanic Clone()
	{
		// Layer is copied here because the private-state constructor is not used.
		return new PlasmaBallMechanic { HitPoints = HitPoints, Layer = Layer };
	}
}
