using ProtoBuf;

namespace Match.GameScreenHighlights;

/// <summary>
/// Represents a wall mechanic that can block cell exits
/// </summary>
public class WallMechanic
{
	/// <summary>
	/// Type of wall (Level1-3, Unbreakable, None)
	/// </summary>
	private readonly Wall wall;

	/// <summary>
	/// Remaining hit points for the wall
	/// </summary>
	public int HitPoints;


	/// <summary>
	/// Creates a wall mechanic with specific hit points based on wall type
	/// </summary>
	/// <param name="wall">Type of wall to create</param>
	public WallMechanic(Wall wall)
	{
		this.wall = wall;
		// Unbreakable uses int.MaxValue; Hit never decrements it because those walls return early.
		HitPoints = wall switch
		{
			Wall.Level1 => 1,
			Wall.Level2 => 2,
			Wall.Level3 => 3,
			Wall.Unbreakable => int.MaxValue,
			_ => 0,
		};
	}


	/// <summary>
	/// Creates a copy of this wall mechanic
	/// </summary>
	/// <returns>Cloned wall mechanic</returns>
	public WallMechanic Clone()
	{
		return new WallMechanic(wall) { HitPoints = HitPoints };
	}


	/// <summary>
	/// Processes wall hit and returns score
	/// </summary>
	/// <param name="config">Board configuration for scoring</param>
	/// <returns>Score for hitting the wall</returns>
	public int Hit(BoardConfig config)
	{
		// None and Unbreakable score nothing and keep their hit points.
		if (wall is Wall.None or Wall.Unbreakable)
		{
			return 0;
		}

		// Damage that leaves at least one point scores a hit; the last point scores destruction,
		// e.g. Level2 gives HitWallScore then DestroyWallScore.
		if (HitPoints > 1)
		{
			HitPoints--;
			return config.HitWallScore;
		}

		if (HitPoints == 1)
		{
			HitPoints--;
			return config.DestroyWallScore;
		}

		// Already destroyed walls score zero and stay at zero.
		return 0;
	}
}
