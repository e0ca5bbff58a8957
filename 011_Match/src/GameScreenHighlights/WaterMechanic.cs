using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.GameScreen;
using ProtoBuf;

namespace Match.GameScreenHighlights;

/// <summary>
/// Mechanic representing water hole or fountain on the board
/// </summary>
public class WaterMechanic : Mechanic
{
	/// <summary>
	/// Initializes water mechanic with specified state and layer
	/// </summary>
	/// <param name="isExists">True if water exists, false if hole</param>
	public WaterMechanic(bool isExists)
	{
		Layer = Layer.Water;
		// One hit point means water is present, zero a hole.
		HitPoints = isExists ? 1 : 0;
	}


	/// <summary>
	/// Creates an empty water mechanic for cloning
	/// </summary>
	private WaterMechanic()
	{
	}


	/// <summary>
	/// Water mechanic does not receive hits
	/// </summary>
	/// <param name="consumedMechanics">List of consumed mechanics</param>
	/// <param name="reason">Hit reason</param>
	/// <returns>Always false</returns>
	public override bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason reason)
	{
		// Water is never damaged by any hit reason.
		return false;
	}


	/// <summary>
	/// Water mechanic does not receive hits from around
	/// </summary>
	/// <returns>Always false</returns>
	public override bool IsReceivingAroundHits()
	{
		return false;
	}


	/// <summary>
	/// Water mechanic does not accept hits passing through
	/// </summary>
	/// <param name="blockingMechanic">The mechanic that might block the hit</param>
	/// <param name="reason">The reason for the hit</param>
	/// <returns>Always false</returns>
	public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
	{
		return false;
	}


	/// <summary>
	/// Water returns None goal type
	/// </summary>
	/// <returns>None goal type</returns>
	public override GameScreen.GoalType GetGoalType()
	{
		return GameScreen.GoalType.None;
	}


	/// <summary>
	/// Water has no character representation
	/// </summary>
	public override (char? symbol, string extra) ToChar(int armour, int chain, IntVector2 position)
	{
		return (null, null);
	}


	/// <summary>
	/// Creates a copy of this water mechanic
	/// </summary>
	/// <returns>Cloned water mechanic</returns>
	public override Mechanic Clone()
	{
		// Goes through the private constructor, so layer and hit points are set explicitly.
		return new WaterMechanic { HitPoints = HitPoints, Layer = Layer.Water };
	}


	/// <summary>
	/// Attempts to encode water fountain positions to Base64 string
	/// </summary>
	/// <param name="model">Board model to scan for water fountains</param>
	/// <returns>Base64 encoded string or null if no water fountains</returns>
	public static string TryEncode(BoardModel model)
	{
		var stream = new BitStream(0);
		var fountains = model.EnumerateCells()
			.Where(c => c != null && c[Layer.Water].HitPoints == 1).ToList();

		if (fountains.Count == 0)
		{
			// Null, not an empty string, signals that the board has no water to encode.
			return null;
		}

		// Layout is count then X,Y per fountain in board enumeration order; a reader must follow
		// the same order.
		stream.WriteDimension(fountains.Count);
		foreach (var cell in fountains)
		{
			stream.WriteDimension(cell.Position.X);
			stream.WriteDimension(cell.Position.Y);
		}

		return Toolbox.ToBase64Sensible(stream.GetBytes());
	}
}
