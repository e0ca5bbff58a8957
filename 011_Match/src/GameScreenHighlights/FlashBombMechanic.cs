using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.GameScreenHighlights;

/// <summary>
/// Mechanic for flash bomb bonus that explodes in cross-shaped pattern
/// </summary>
public class FlashBombMechanic : Mechanic
{
	/// <summary>
	/// Creates a new flash bomb mechanic with 1 HP
	/// </summary>
	public FlashBombMechanic()
	{
		HitPoints = 1;
		Layer = Layer.Item;
	}


	/// <summary>
	/// Special explosions (Earthquake, Shovel) pass through this mechanic
	/// </summary>
	/// <param name="blockingMechanic">The mechanic that might block the hit</param>
	/// <param name="reason">The reason for the hit</param>
	/// <returns>True if special hits can pass through</returns>
	public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
	{
		// Only earthquake and shovel hits pass through; all others stop here.
		return reason switch
		{
			HitReason.Earthquake or HitReason.Shovel => true,
			_ => false,
		};
	}


	/// <summary>
	/// Flash bomb has Lightning goal type
	/// </summary>
	/// <returns>Lightning goal type</returns>
	public override GameScreen.GoalType GetGoalType()
	{
		return GameScreen.GoalType.Lightning;
	}


	/// <summary>
	/// Check if explosion hits reach this flash bomb (blocked by line and special hits)
	/// </summary>
	/// <param name="consumedMechanics">List of consumed mechanics</param>
	/// <param name="reason">The reason for the bomb destruction</param>
	/// <returns>True if this flash bomb can be destroyed by hits</returns>
	public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason)
	{
		// Line, waterfall and sonic-wave hits never reach this bomb; all other reasons do.
		return reason is not (HitReason.VerticalLineBonus or HitReason.HorizontalLineBonus or HitReason.Waterfall or
			HitReason.SonicWave);
	}


	/// <summary>
	/// Flash bomb can only be destroyed by hits, not by earthquake or other effects
	/// </summary>
	/// <param name="reason">The reason for the hit</param>
	public override void Hit(HitReason reason)
	{
		// An earthquake leaves the bomb's hit points unchanged.
		if (reason == HitReason.Earthquake)
		{
			// Do not consume
			return;
		}

		base.Hit(reason);
	}


	/// <summary>
	/// Creates a copy of this flash bomb mechanic
	/// </summary>
	/// <returns>Cloned flash bomb mechanic</returns>
	public override Mechanic Clone()
	{
		// Layer is fixed to Item by the constructor rather than copied.
		return new FlashBombMechanic { HitPoints = HitPoints };
	}


	/// <summary>
	/// Convert flash bomb to character representation for map editor
	/// </summary>
	/// <param name="armour">Current armour level</param>
	/// <param name="chain">Current chain level</param>
	/// <param name="position">Board position (unused)</param>
	/// <returns>Flash bomb character representation</returns>
	public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
	{
		// Uses palette column 19 for the current armour and chain.
		return (GetPaletteSymbol(armour, chain, pos: 19), null);
	}
}
