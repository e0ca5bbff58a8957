using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.GameScreenHighlights;

/// <summary>
/// Multi-cell mechanic for walker characters that move through cells
/// </summary>
public class WalkerMechanic : MultiCellMechanic
{
	/// <summary>
	/// Current position tracker for the walker (became different from Positions[0])
	/// </summary>
	private IntVector2 walkerPos;

	/// <summary>
	/// Unique identifier for this walker instance
	/// </summary>
	private string id;

	/// <summary>
	/// Represents path for this walker
	/// </summary>
	private string path;


	/// <summary>
	/// Create a new walker mechanic
	/// </summary>
	/// <param name="walker">Source walker model</param>
	public WalkerMechanic(Walker walker)
	{
		walkerPos = walker.GetCell(0);
		positions = walker.Parent.Cells;
		// A non-blank graphic id is prefixed with a space so it joins "walker" readably; otherwise
		// the suffix is empty.
		id = walker.Graphic != null && !string.IsNullOrWhiteSpace(((Node)walker.Graphic).Id) ? " " + ((Node)walker.Graphic).Id : "";
		path = WalkerPathEncoder.Encode(walker.Parent);
	}


	/// <summary>
	/// Create an empty walker mechanic for cloning
	/// </summary>
	private WalkerMechanic()
	{
	}


	/// <summary>
	/// Check if walker has reached target and should be cleared
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="hitEntry">Hit entry from the current hit operation</param>
	/// <returns>True if walker has reached target and should be cleared</returns>
	public override bool OnAfterHit(BoardModel model, HitEntry hitEntry)
	{
		// Scans the whole board each time, but only the walker cell at walkerPos is examined.
		var walkerCells = model.EnumerateCells().Where(c => c[Layer.OverItem] is WalkerMechanicCell).ToList();
		foreach (var cell in walkerCells)
		{
			if (cell.Position != walkerPos)
			{
				continue;
			}

			var walker = cell[Layer.OverItem] as WalkerMechanicCell;
			// A walker cell with no hit points left marks this walker completed.
			if (walker.HitPoints == 0)
			{
				IsCompleted = true;

				// When walker contact finish cell with carpet, all carpets hits at once
				if (positions.Any(p =>
				{
					// Path positions may lie off the board, so each lookup is null-checked.
					if (model.GetCellSafe(p) == null)
					{
						return false;
					}
					var carpetMechanic = model.GetCellSafe(p)[Layer.Carpet];
					return carpetMechanic is CarpetCellMechanic && carpetMechanic.HitPoints == 0;
				}))
				{
					foreach (var position in positions)
					{
						var cell2 = model.GetCellSafe(position);
						if (cell2 == null)
						{
							continue;
						}

						// Assumes every on-board path cell holds a carpet layer; a null carpet
						// here would throw.
						cell2[Layer.Carpet].HitPoints = 0;
					}
				}

				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Get the goal type for this walker mechanic
	/// </summary>
	/// <returns>Walker goal type</returns>
	public override GameScreen.GoalType GetGoalType()
	{
		return GameScreen.GoalType.Walker;
	}


	/// <summary>
	/// Get removal score for the walker
	/// </summary>
	/// <param name="config">Board configuration</param>
	/// <returns>Removal score for walker</returns>
	public override int GetRemoveScore(BoardConfig config)
	{
		return config.RemoveWalkerScore;
	}


	/// <summary>
	/// Create a copy of this walker mechanic
	/// </summary>
	/// <returns>Cloned walker mechanic</returns>
	public override MultiCellMechanic Clone()
	{
		return new WalkerMechanic
		{
			positions = new List<IntVector2>(positions),
			needScore = needScore,
			IsCompleted = IsCompleted,
			walkerPos = walkerPos,
			id = id,
			path = path,
		};
	}


	/// <summary>
	/// Return string representation for the walker path
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <returns>Walker path printable list</returns>
	public override List<string> ToString(BoardModel model)
	{
		return
		[
			"Path: " + path,
			WrapExtra("walker" + id, walkerPos)
		];
	}
}
