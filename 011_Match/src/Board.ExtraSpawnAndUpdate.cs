/*
 * Builds and drives a match board's cells, visuals and per-frame work. SetExtraSpawn turns one
 * text token from level data into cell state: blocked codes, timers, bonuses, walls, teleports,
 * generators and multi-cell objects; ApplyExtraLayerToCell and FallDirectionFromCell map one
 * character to and from a cell's gravity. Attach hooks Render, PostRender and Update to a frame,
 * and Detach must undo that with the same LegacyBoardUpdates choice. Update scales time by Speed,
 * keeps desert patch widgets in step with cells whose blocked value is -2, fits the desert render
 * images to those patches, advances per-cell visuals and applies cutout alpha.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.Testing;

namespace Match;

public partial class Board
{
	/// <summary>
	/// Applies one token to the cell at (x, y); invalid coordinates are ignored. Tokens that set
	/// the item's timer or bonus expect the item to be placed already, and several branches do
	/// nothing when the cell is empty.
	/// </summary>
	private void SetExtraSpawn(int x, int y, string type)
	{
		if (!IsValidCell(x, y))
		{
			return;
		}
		Cell cell = cells[x, y];
		switch (type)
		{
		case "sticker lv1":
			cell.blocked = 4;
			cell.originallyBlocked = 4;
			break;
		case "sticker lv2":
			cell.blocked = 5;
			cell.originallyBlocked = 5;
			break;
		case "sticker lv3":
			cell.blocked = 6;
			cell.originallyBlocked = 6;
			break;
		case "desert":
			cell.blocked = -2;
			InitialDesertCount++;
			break;
		case "deep desert":
			cell.blocked = -3;
			cell.Item = null;
			if (cell.armour != 0)
			{
				cell.armour = 0;
			}
			break;
		case "double chain":
			cell.blocked = -4;
			break;
		default:
			// Suffix tokens carry a number before the suffix, e.g. "3 turns limit": the length is
			// 13, which is over 12, so "3" is parsed and both turnLimit and turnsLeft become 3. A
			// prefix that does not parse leaves the item unchanged.
			if (type.Length > 12 && type.Substring(type.Length - 12, 12) == " turns limit")
			{
				int turns;
				if (int.TryParse(type.Substring(0, type.Length - 12), out turns) && cell.Item != null)
				{
					cell.Item.turnLimit = turns;
					cell.Item.turnsLeft = turns;
					cell.Item.iceBomb = false;
				}
			}
			else if (type.Length > 15 && type.Substring(type.Length - 15, 15) == " turns ice bomb")
			{
				int turns;
				if (int.TryParse(type.Substring(0, type.Length - 15), out turns) && cell.Item != null)
				{
					cell.Item.turnLimit = turns;
					cell.Item.turnsLeft = turns;
					cell.Item.iceBomb = true;
				}
			}
			else if (type.Length > 20 && type.Substring(type.Length - 20, 20) == " turns left ice bomb")
			{
				int turns;
				if (int.TryParse(type.Substring(0, type.Length - 20), out turns) && cell.Item != null)
				{
					cell.Item.turnsLeft = turns;
				}
			}
			else if (type.Length > 11 && type.Substring(type.Length - 11, 11) == " turns left")
			{
				int turns;
				if (int.TryParse(type.Substring(0, type.Length - 11), out turns) && cell.Item != null)
				{
					cell.Item.turnsLeft = turns;
				}
			}
			else if (type.Length > 12 && type.Substring(0, 12) == "teleport to ")
			{
				// "teleport to 4x7" yields "4x7", which splits on 'x' into 4 and 7.
				string[] coords = type.Substring(12).Split('x');
				if (coords != null && coords.Length == 2 && int.TryParse(coords[0], out var targetX) && int.TryParse(coords[1], out var targetY) && IsValidCell(targetX, targetY))
				{
					// The link is stored at both ends: the source points at the target and the
					// target records its source. This needs a valid target cell.
					cell.teleportTarget = new global::Lime.IntVector2(targetX, targetY);
					cells[targetX, targetY].teleportSource = new global::Lime.IntVector2(x, y);
				}
			}
			else if (type == "horizontal bomb")
			{
				// Bomb bonuses are applied only when the item's kind casts to a non-negative int.
				if (cell.Item != null && (int)cell.Item.kind >= 0)
				{
					cell.Item.bonus = BonusType.HorizontalBomb;
				}
			}
			else if (type == "vertical bomb")
			{
				if (cell.Item != null && (int)cell.Item.kind >= 0)
				{
					cell.Item.bonus = BonusType.VerticalBomb;
				}
			}
			else if (type == "area bomb")
			{
				if (cell.Item != null && (int)cell.Item.kind >= 0)
				{
					cell.Item.bonus = BonusType.AreaBomb;
				}
			}
			else if (type == "color blocker")
			{
				if (cell.Item != null && (int)cell.Item.kind >= 0)
				{
					// Replaces the item with a BlockerBomb that keeps the old timer and ice bomb
					// fields and records the old kind as its basis.
					Item item = new Item();
					item.kind = ItemKind.BlockerBomb;
					item.turnLimit = cell.Item.turnLimit;
					item.turnsLeft = cell.Item.turnsLeft;
					item.blockerBombBasisItemKind = cell.Item.kind;
					item.iceBomb = cell.Item.iceBomb;
					cell.Item = item;
					cell.Item.predefined = true;
				}
			}
			else if (type == "kite")
			{
				if (cell.Item != null)
				{
					cell.Item.bonus = BonusType.Kite;
				}
			}
			else if (type == "hWall")
			{
				baffleWallsBoard.horizontalWalls[x, y] = Wall.Unbreakable;
			}
			else if (type == "hWall lv1")
			{
				baffleWallsBoard.horizontalWalls[x, y] = Wall.Level1;
			}
			else if (type == "hWall lv2")
			{
				baffleWallsBoard.horizontalWalls[x, y] = Wall.Level2;
			}
			else if (type == "hWall lv3")
			{
				baffleWallsBoard.horizontalWalls[x, y] = Wall.Level3;
			}
			else if (type == "vWall")
			{
				baffleWallsBoard.verticalWalls[x, y] = Wall.Unbreakable;
			}
			else if (type == "vWall lv1")
			{
				baffleWallsBoard.verticalWalls[x, y] = Wall.Level1;
			}
			else if (type == "vWall lv2")
			{
				baffleWallsBoard.verticalWalls[x, y] = Wall.Level2;
			}
			else if (type == "vWall lv3")
			{
				baffleWallsBoard.verticalWalls[x, y] = Wall.Level3;
			}
			// This check and the ones after it are separate if statements, so they run even after
			// the chain above has handled the token. Each compares against a different exact
			// string, though, so one token only matches one of them. The "generator" prefix check
			// is the exception.
			if (type == "Spawn Inversed")
			{
				cell.IsSpawnInversed = true;
			}
			else if (type == "Cornerstone Target Inversed")
			{
				cell.IsCornerstoneTargetInversed = true;
			}
			if (type == "key")
			{
				// A key on an empty cell creates a Key item to carry it.
				if (cell.Item == null)
				{
					cell.Item = new Item();
					cell.Item.kind = ItemKind.Key;
				}
				cell.Item.hasKey = true;
			}
			if (type == "ice lv1")
			{
				cell.blocked = 7;
			}
			if (type == "ice lv2")
			{
				cell.blocked = 8;
			}
			if (type == "ice lv3")
			{
				cell.blocked = 9;
			}
			if (type == "lock lv1")
			{
				cell.lockState = 1;
			}
			if (type == "lock lv2")
			{
				cell.lockState = 2;
			}
			if (type == "lock lv3")
			{
				cell.lockState = 3;
			}
			if (type == "carpet")
			{
				cell.HasCarpet = true;
				// Carpet placed under a Cornerstone item also marks that item as spreading carpet.
				if (cell.Item != null && cell.Item.kind == ItemKind.Cornerstone)
				{
					cell.Item.IsSpreadingCarpet = true;
				}
			}
			if (type == "Booster forbidden")
			{
				cell.IsBoosterSpawnForbidden = true;
			}
			// Any token that starts with "generator" replaces the cell's item. The blocked value
			// becomes 16 only when the cell is not blocked already, and generatorCells stays free
			// of duplicates.
			if (type.StartsWith("generator"))
			{
				cell.Item = new Item();
				cell.Item.predefined = true;
				cell.Item.kind = ItemKind.Generator;
				if (cell.blocked == 0)
				{
					cell.blocked = 16;
				}
				if (!generatorCells.Contains(cell))
				{
					generatorCells.Add(cell);
				}
			}
			if (type == "Tornado Crack")
			{
				cell.blockedByTornado = 1;
			}
			else if (type == "Tornado")
			{
				cell.blockedByTornado = 2;
			}
			else
			{
				// The tokens below are checked only when the token is neither "Tornado Crack" nor
				// "Tornado".
				if (type.StartsWith("Match around"))
				{
					// "Match around X" gives three words, with X at index 2, and a fourth word is
					// passed through when present. Any other word count throws.
					string[] words = type.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length != 3 && words.Length != 4)
					{
						throw new Exception("Wrong match around format");
					}
					SetupMatchAround(words[2], new global::Lime.IntVector2(x, y), (words.Length == 4) ? words[3] : null);
				}
				else if (type.StartsWith("Hidden object"))
				{
					// "Hidden object NAME FLAG" must have exactly four words. A FLAG of any
					// nonzero integer passes true.
					string[] words = type.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length != 4)
					{
						throw new InvalidDataException("Wrong hidden object format");
					}
					SetupHiddenObject(words[2], int.Parse(words[3]) != 0, new global::Lime.IntVector2(x, y));
				}
				else if (type == "MatchAroundHorzBroken")
				{
					SetupMatchAroundDamage(new global::Lime.IntVector2(x, y), isVerticalDamage: false);
				}
				else if (type == "MatchAroundVertBroken")
				{
					SetupMatchAroundDamage(new global::Lime.IntVector2(x, y), isVerticalDamage: true);
				}
				else if (type == "walker")
				{
					cell.blocked = 10;
				}
				else if (type.StartsWith("walker "))
				{
					// The text after "walker " names the graphic. That graphic is applied only on
					// a playable board, and only when a walker already exists at this cell.
					cell.blocked = 10;
					Match.BoardItems.Walker walker = FindWalker(new global::Lime.IntVector2(x, y));
					if (walker != null && playableBoard)
					{
						SetWalkerGraphic(walker, type.Substring(7));
					}
				}
				else if (type.StartsWith("Baking mold "))
				{
					// The substring starts at the last space, so "Baking mold 2/4" gives " 2/4"
					// and then " 2" and "4". int.Parse accepts the leading space. Each stage
					// indexes a five-entry table, so both stages must be 0 to 4.
					string[] stages = type.Substring(type.LastIndexOf(' ')).Split('/');
					int currentStage = int.Parse(stages[0]);
					int originalStage = int.Parse(stages[1]);
					int[] blockedByStage = new int[5] { 11, 12, 13, 14, 15 };
					cell.blocked = blockedByStage[currentStage];
					cell.originallyBlocked = blockedByStage[originalStage];
					if (playableBoard)
					{
						if (cell.BakingMoldVisual == null)
						{
							if (bakingMoldAnimTemplates == null)
							{
								InitializeBakingMoldAnimTemplates();
							}
							CreateBakingMoldVisuals(new global::Lime.IntVector2(x, y));
						}
						// growStage equals the stage index. With a current stage of 2, blocked is
						// 13, so "Grow2" runs. Stage 0 plays no grow animation.
						int growStage = cell.blocked - 11;
						if (growStage > 0)
						{
							cell.BakingMoldVisual?.RunAnimation($"Grow{growStage}");
						}
					}
				}
				else if (type.StartsWith("spawn weights"))
				{
					// The text between the first '[' and the next ']' is handed to the LevelInfo
					// parser. If either bracket is missing, the cell's weights stay untouched.
					int openBracket = type.IndexOf('[');
					if (openBracket > 0)
					{
						int closeBracket = type.IndexOf(']', openBracket);
						if (closeBracket > 0)
						{
							cell.SpawnWeights = LevelInfo.SpawnWeightsFromString(type.Substring(openBracket + 1, closeBracket - openBracket - 1));
						}
					}
				}
				else if (type.StartsWith("spawn order"))
				{
					int openBracket = type.IndexOf('[');
					if (openBracket > 0)
					{
						int closeBracket = type.IndexOf(']', openBracket);
						if (closeBracket > 0)
						{
							cell.SpawnOrder = LevelInfo.SpawnOrderFromString(type.Substring(openBracket + 1, closeBracket - openBracket - 1));
						}
					}
				}
				else if (type.StartsWith("plasma ball"))
				{
					cell.Item = new Item
					{
						kind = ItemKind.PlasmaBall
					};
					cell.Item.predefined = true;
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Encodes a cell's gravity as one character, and ApplyExtraLayerToCell reads it back. Down
	/// gives 'N' when the gravity is visible and 'V' when it is hidden, a null cell gives a space,
	/// and any other direction gives 'V'.
	/// </summary>
	private char FallDirectionFromCell(Cell cell)
	{
		if (cell == null)
		{
			return ' ';
		}
		if (cell.FallDirection == Direction.Left)
		{
			return '<';
		}
		if (cell.FallDirection == Direction.Right)
		{
			return '>';
		}
		if (cell.FallDirection == Direction.Up)
		{
			return '^';
		}
		if (cell.FallDirection == Direction.Down)
		{
			if (!cell.GravityVisible)
			{
				return 'V';
			}
			return 'N';
		}
		return 'V';
	}

	/// <summary>
	/// Inverse of FallDirectionFromCell: Down visible becomes 'N' and reads back as Down visible.
	/// Characters outside the five known ones, including the space written for a null cell, leave
	/// the cell unchanged.
	/// </summary>
	private void ApplyExtraLayerToCell(Cell cell, char c)
	{
		if (c == '<')
		{
			cell.FallDirection = Direction.Left;
			cell.GravityVisible = true;
			return;
		}
		if (c == '>')
		{
			cell.FallDirection = Direction.Right;
			cell.GravityVisible = true;
			return;
		}
		if (c == '^')
		{
			cell.FallDirection = Direction.Up;
			cell.GravityVisible = true;
			return;
		}
		if (c == 'N')
		{
			cell.FallDirection = Direction.Down;
			cell.GravityVisible = true;
			return;
		}
		if (c == 'V')
		{
			cell.FallDirection = Direction.Down;
			cell.GravityVisible = false;
		}
	}

	/// <summary>
	/// The legacyBoardUpdates flag picks the source of Update calls: the frame's Updating event, or
	/// a new UpdateBehaviourNode. Detach reads the same flag to unhook it, so the flag must not
	/// change while the board is attached.
	/// </summary>
	public virtual void Attach(Frame frame, bool legacyBoardUpdates)
	{
		LegacyBoardUpdates = legacyBoardUpdates;
		hdl = frame;
		frame.AddEventOnRendered(Render);
		frame.CompoundPostPresenter.Push(new MigrationExtension.OnRenderedPresenter(PostRender));
		if (LegacyBoardUpdates)
		{
			frame.Updating += Update;
		}
		else
		{
			UpdateBehaviourNode = new UpdateBehaviourNode(frame);
			UpdateBehaviourNode.UpdatingEvent += Update;
		}

        frame.AddNode(anims);
	}

	/// <summary>
	/// Runs one update with zero delta. This creates desert patches and item visuals before the
	/// first frame without advancing time.
	/// </summary>
	public virtual void Initialize()
	{
		Update(0f);
	}

	public virtual void Detach()
	{
		// Only the first Detach after an Attach unhooks the frame, because hdl is then cleared.
		// anims is unlinked on every call.
		if (hdl != null)
		{
			hdl.RemoveEventOnRendered(Render);
			// This empties the frame's whole post-presenter stack, including the presenter pushed
			// by Attach.
			hdl.CompoundPostPresenter.Clear();
			if (LegacyBoardUpdates)
			{
				hdl.Updating -= Update;
			}
			else
			{
				UpdateBehaviourNode.UpdatingEvent -= Update;
				UpdateBehaviourNode.Dispose();
			}
			hdl = null;
		}
        anims.Unlink();
	}

	public void StartTransition()
	{
		isTransitionLocked = false;
	}

	protected virtual void Render()
	{
		// Layers are drawn in call order, each over the ones before. Baking molds are drawn here
		// under the items, and PostRender draws them again over the items.
		RendererWrapper.Current.Blending = Blending.Alpha;
		RendererWrapper.Current.Shader = ShaderId.Diffuse;
		Color4 globalColor = hdl.GlobalColor;
		RenderField(globalColor);
		RenderBorder(globalColor);
		RenderHiddenObjects(aboveItems: false);
		RenderUncoverFxs();
		RenderCarpet(globalColor);
		RenderFieldCovers(globalColor);
		RenderWater(globalColor);
		RenderConveyors(globalColor);
		RenderPaths(globalColor);
		RenderStickers(globalColor);
		RenderWalls(globalColor);
		RenderKiteGenerators(globalColor);
		RenderBakingMolds(globalColor, renderOverItem: false);
		OnAfterBoardRendered();
		RenderItems(globalColor);
		RenderDeepDesert(globalColor);
		RenderKiteGeneratorFxs();
		OnAfterItemsRendered();
	}

	private void PostRender()
	{
		// Does nothing once Detach has cleared hdl.
		if (hdl != null)
		{
			RendererWrapper.Current.Blending = Blending.Alpha;
			RendererWrapper.Current.Shader = ShaderId.Diffuse;
			Color4 globalColor = hdl.GlobalColor;
			RenderBakingMolds(globalColor, renderOverItem: true);
			RenderKiteGeneratorsPeenWheel(globalColor);
			RenderCellNumbers();
			OnAfterPostRender();
		}
	}

	protected virtual void OnAfterPostRender()
	{
	}

	private void RenderAfterItemAnimations()
	{
		// Draws hidden objects again, this time above the items, and then the items' post pass.
		RenderHiddenObjects(aboveItems: true);
		RendererWrapper.Current.Blending = Blending.Alpha;
		RendererWrapper.Current.Shader = ShaderId.Diffuse;
		PostRenderItems(hdl.GlobalColor);
	}

	private void OnAfterWidgetsRendered()
	{
		DrawSurpriseRewardOnIce(hdl.GlobalColor);
		// Draws a chain over each generator cell and kite generator cell that is blocked by a
		// chain. These are drawn after the widgets so the chains sit on top.
		foreach (Cell generatorCell in generatorCells)
		{
			if (generatorCell.BlockedByChain)
			{
				DrawChain(generatorCell, hdl.GlobalColor);
			}
		}
		foreach (Cell item in KiteGenerators.Select((PlayBoard.KiteGeneratorController k) => k.Item.cell))
		{
			if (item.BlockedByChain)
			{
				DrawChain(item, hdl.GlobalColor);
			}
		}
		RenderWrappedCandies(hdl.GlobalColor);
	}

	private void RenderAfterDesert()
	{
		OnAfterDesertRendered();
	}

	protected virtual void OnAfterDesertRendered()
	{
		DrawFlyingItems(hdl.GlobalColor);
	}

	protected virtual void OnAfterBoardRendered()
	{
	}

	protected virtual void OnAfterItemsRendered()
	{
	}

	/// <summary>
	/// Counts cells whose item is a Cornerstone. With the default arguments, every such cell is
	/// counted. Each flag adds one exclusion: cells locked by the longboard, cells outside the
	/// current area only, or cells blocked by a lock.
	/// </summary>
	public virtual int NumCornerstones(bool localOnLongboard = false, bool localOnBoardExclusive = false, bool countBlockedByLock = true)
	{
		int num = 0;
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = cells[i, j];
				if (cell == null || cell.Item == null || cell.Item.kind != ItemKind.Cornerstone)
				{
					continue;
				}
				if (localOnLongboard && cell.isLockedByLongboard)
				{
					continue;
				}
				if (localOnBoardExclusive && !IsCellBelongsToCurrentAreaOnly(i, j))
				{
					continue;
				}
				if (!countBlockedByLock && cell.BlockedByLock)
				{
					continue;
				}
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts cells that have a blocker visual and more hits left than their floor. The floor is 1
	/// for an unremovable blocker and 0 otherwise.
	/// </summary>
	public int NumSpecialWalls()
	{
		int num = 0;
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = cells[i, j];
				if (cell != null && cell.blockedVisual != null && cell.blockedHitCount > (cell.unremovableBlocker ? 1 : 0))
				{
					num++;
				}
			}
		}
		return num;
	}

	private void Update(float delta)
	{
		// All later timing, including the time total, uses the delta scaled by Speed.
		delta *= Speed;
		UpdateTransitionEffect(delta);
		UpdateBakingMolds(delta);
		// Match arounds, hidden objects and OnUpdate advance only while the frame is attached and
		// visible. The work after this block runs every call.
		if (hdl != null && hdl.GloballyVisible)
		{
			UpdateMatchArounds();
			foreach (HiddenObject hiddenObject in HiddenObjects)
			{
				RefreshHiddenObjectPos(hiddenObject);
				if (hiddenObject.Visual != null)
				{
					hiddenObject.Visual.Update(delta);
				}
			}
			OnUpdate(delta);
		}
		time += delta;
		// refreshDesert is consumed here. When it is set, patches are removed at once and new ones
		// start at "Shown" instead of animating.
		bool skipDesertAnimations = refreshDesert;
		refreshDesert = false;
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// A cell that no longer exists loses its desert patch immediately.
				if (cells[i, j] == null)
				{
					if (desertWidgets[i, j] != null)
					{
						desertWidgets[i, j].Unlink();
						desertWidgets[i, j] = null;
					}
					continue;
				}
				Cell cell = cells[i, j];
				// A preset position is kept only while the item still sits on that cell.
				if (cell.Item != null && cell.Item.PresetPosition != InvalidCell && cell.Item.PresetPosition != cell.Position)
				{
					cell.Item.PresetPosition = InvalidCell;
				}
				// A patch whose cell is no longer desert (-2) is hidden or removed. In bot
				// frame-skip mode the patch stays in place.
				if (desertWidgets[i, j] != null && cell.blocked != -2 && !Bot.FrameSkipMode)
				{
					if (skipDesertAnimations)
					{
						desertWidgets[i, j].Unlink();
					}
					else
					{
						desertWidgets[i, j].RunAnimation("Hide");
					}
					desertWidgets[i, j] = null;
				}
				else if (desertWidgets[i, j] == null && cell.blocked == -2)
				{
					// New patches are cloned from the "DesertPatch" template, centred on the cell
					// and given a random rotation of 0, 90, 180 or 270 degrees.
					desertWidgets[i, j] = BoardAnimsFrame.FindNode("DesertPatch").DeepCloneFast() as Widget;
					desertWidgets[i, j].Position = CellCenter(i, j);
					if (!Bot.FrameSkipMode)
					{
						desertWidgets[i, j].RunAnimation(skipDesertAnimations ? "Shown" : "Show");
					}
					desertWidgets[i, j].Rotation = Mathf.RandomInt(4) * 90;
					desertMask.AddNode(desertWidgets[i, j]);
				}
			}
		}
		anims.Size = new Lime.Vector2(width, height) * CellSize;
		desertEffect.Visible = desertMask.Nodes.Count > 0;
		// a and b become the minimum and maximum corners of all patch positions in the mask.
		global::Lime.Vector2 a = global::Lime.Vector2.Zero;
		global::Lime.Vector2 b = global::Lime.Vector2.Zero;
		bool foundPatch = false;
		foreach (Node node in desertMask.Nodes)
		{
			Widget asWidget = node.AsWidget;
			if (asWidget != null)
			{
				if (!foundPatch)
				{
					a = asWidget.Position;
					b = asWidget.Position;
					foundPatch = true;
				}
				else
				{
					a = global::Lime.Vector2.Min(asWidget.Position, a);
					b = global::Lime.Vector2.Max(asWidget.Position, b);
				}
			}
		}
		if (foundPatch)
		{
			// The box grows by one CellSize on each side and is clamped to the mask. For example,
			// with patches at (50,50) and (150,50) and a CellSize of 100, a goes to (-50,-50) and
			// is clamped to (0,0), while b goes to (250,150), capped at the mask size.
			a -= CellSize;
			b += CellSize;
			a.X = (a.X).Max(0f);
			a.Y = (a.Y).Max(0f);
			b.X = (b.X).Min(desertMask.Width);
			b.Y = (b.Y).Min(desertMask.Height);
			for (int k = 0; k < desertRender.Length; k++)
			{
				Image image = desertRender[k];
				// Each desert render image covers that box plus its own offset. Its UVs are the
				// box corners divided by the mask size, so it samples only the matching part of
				// the mask.
				image.Position = a + desertRenderOffsets[k];
				image.Size = b - a;
				image.UV0 = a / desertMask.Size;
				image.UV1 = b / desertMask.Size;
			}
		}
		UpdateKeyState(delta);
		UpdateIceCubeState(delta);
		UpdateLockState(delta);
		UpdateGeneratorState(delta);
		UpdateSurpriseRewardState(delta);
		UpdateConveyorsGraphic(delta);
		UpdateDecorativeItemState(delta);
		UpdateDecorativeLiteItemState(delta);
		UpdateTicketManiaItemState(delta);
		UpdateWaterSplashState(delta);
		UpdateWrappedCandies(delta);
		UpdateKiteGenerators(delta);
		UpdateUncoverFxs(delta);
		// The cutout pass below runs only while CellCutoutEnabled is set.
		if (!CellCutoutEnabled)
		{
			return;
		}
		for (int l = 0; l < width; l++)
		{
			for (int m = 0; m < height; m++)
			{
				Cell cell2 = cells[l, m];
				if (cell2 != null)
				{
					if (cell2.Item != null)
					{
						SetCutoutTransparency(cell2.Item.widget, l, m);
						SetCutoutTransparency(cell2.Item.keyVisual, l, m);
					}
					SetCutoutTransparency(cell2.iceVisual, l, m);
					SetCutoutTransparency(cell2.lockVisual, l, m);
					SetCutoutTransparency(cell2.generatorVisual, l, m);
				}
				SetCutoutTransparency(desertWidgets[l, m], l, m);
			}
		}
		foreach (MatchAroundItem matchAround in MatchArounds)
		{
			SetCutoutTransparency(matchAround.Visual, matchAround.Cells());
		}
		foreach (HiddenObject hiddenObject2 in HiddenObjects)
		{
			SetCutoutTransparency(hiddenObject2.Visual, hiddenObject2.Cells());
		}
		foreach (WalkerPath path in Paths)
		{
			foreach (Match.BoardItems.Walker walker in path.Walkers)
			{
				if (walker.Graphic != null)
				{
					IntVector2 cell3 = walker.GetCell(0);
					SetCutoutTransparency(walker.Graphic, cell3.X, cell3.Y);
				}
			}
		}
		foreach (WrappedCandy wrappedCandy in WrappedCandies)
		{
			if (wrappedCandy.Widget != null)
			{
				IntVector2 position = wrappedCandy.Item.cell.Position;
				SetCutoutTransparency(wrappedCandy.Widget, position.X, position.Y);
			}
		}
		foreach (PlayBoard.KiteGeneratorController kiteGenerator in KiteGenerators)
		{
			IntVector2 position2 = kiteGenerator.Item.cell.Position;
			SetCutoutTransparency(kiteGenerator.Widget, position2.X, position2.Y);
		}
	}

	private void SetCutoutTransparency(Widget w, int x, int y)
	{
		if (w != null)
		{
			Color4 color = w.Color;
			// Alpha is 255 times the cell's cutout progress, truncated: 0.5 gives 127.
			color.A = (byte)(255f * CellCutoutTransitionProgress(x, y));
			w.Color = color;
		}
	}

	/// <summary>
	/// Widgets that span several cells take the mean progress of those cells. For example, 1.0 and
	/// 0.5 average to 0.75, which gives an alpha of 191.
	/// </summary>
	private void SetCutoutTransparency(Widget w, IEnumerable<IntVector2> cells)
	{
		if (w == null)
		{
			return;
		}
		float progressSum = 0f;
		int cellCount = 0;
		foreach (IntVector2 cell in cells)
		{
			progressSum += CellCutoutTransitionProgress(cell.X, cell.Y);
			cellCount++;
		}
		Color4 color = w.Color;
		color.A = (byte)(255f * (progressSum / (float)cellCount));
		w.Color = color;
	}

	public void UpdateKeyState(float delta)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = GetCell(i, j);
				if (cell == null || cell.Item == null)
				{
					continue;
				}
				// The key visual is created on the first update where hasKey is set, at the cell
				// centre. Later updates move it with the item, plus the conveyor offset and scale.
				// An existing visual keeps updating whichever hasKey value is set.
				if (cell.Item.keyVisual == null && cell.Item.hasKey)
				{
					cell.Item.keyVisual = BoardAnimsFrame.FindNode("KeyIdle").DeepCloneFast() as Widget;
					cell.Item.keyVisual.Unlink();
					cell.Item.keyVisual.Position = CellCenter(i, j);
					cell.Item.keyVisual.TryRunAnimation("Show");
					cell.Item.keyVisual.Update(delta);
				}
				else if (cell.Item.keyVisual != null)
				{
					cell.Item.keyVisual.Position = cell.Item.position + cell.ConveyorOffset;
					cell.Item.keyVisual.Scale = Lime.Vector2.One * cell.ConveyorScaleModifier;
					cell.Item.keyVisual.Update(delta);
				}
			}
		}
	}

	public void UpdateSurpriseRewardState(float delta)
	{
		if (SurpriseRewardItem == null)
		{
			return;
		}
		// Tracks one surprise reward item. Its visual is created at the cell centre and afterwards
		// follows the item's position only while hasSurpriseReward stays set.
		if (SurpriseRewardItem.hasSurpriseReward && SurpriseRewardItem.surpriseRewardVisual == null)
		{
			SurpriseRewardItem.surpriseRewardVisual = BoardAnimsFrame.FindNode("SurpriseRewardCell").DeepCloneFast() as Widget;
			SurpriseRewardItem.surpriseRewardVisual.Unlink();
			SurpriseRewardItem.surpriseRewardVisual.Position = CellCenter(SurpriseRewardItem.cell.Position.X, SurpriseRewardItem.cell.Position.Y);
			SurpriseRewardItem.surpriseRewardVisual.TryRunAnimation("Def");
			SurpriseRewardItem.surpriseRewardVisual.Update(delta);
		}
		else
		{
			if (!(SurpriseRewardItem.surpriseRewardVisual != null) || !SurpriseRewardItem.hasSurpriseReward)
			{
				return;
			}
			SurpriseRewardItem.surpriseRewardVisual.Position = SurpriseRewardItem.position;
			SurpriseRewardItem.surpriseRewardVisual.Update(delta);
		}
	}

	public void UpdateDecorativeItemState(float delta)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = GetCell(i, j);
				if (cell == null || cell.Item == null)
				{
					continue;
				}
				if (cell.Item.HasDecorativeItem && cell.Item.decorativeItemVisual == null)
				{
					// The clone plays "Spawn". On reaching its Idle marker, it copies the time of
					// another idle decorative visual, clears the marker action so this happens
					// only once, and stays on Idle. This keeps every decorative idle animation in
					// phase.
					Widget w = (cell.Item.decorativeItemVisual = decorativeItemTemplate.DeepCloneFast<Widget>());
					w.Unlink();
					w.Position = CellCenter(i, j);
					w.TryRunAnimation("Spawn");
					w.DefaultAnimation.Markers.Find("Idle").CustomAction = delegate
					{
						SynchronizeDecorativeItemAnimation(w);
						w.DefaultAnimation.Markers.Find("Idle").CustomAction = null;
						w.DefaultAnimation.RunningMarkerId = "Idle";
					};
					w.Update(delta);
				}
				else if (cell.Item.decorativeItemVisual != null)
				{
					cell.Item.decorativeItemVisual.Position = cell.Item.position + cell.ConveyorOffset;
					// Scale combines the item's zoom with the conveyor scale, so the decoration
					// grows and shrinks with the item.
					cell.Item.decorativeItemVisual.Scale = cell.Item.zoomInFactor * cell.ConveyorScaleModifier;
					cell.Item.decorativeItemVisual.Update(delta);
				}
			}
		}
	}

	public void UpdateDecorativeLiteItemState(float delta)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = GetCell(i, j);
				if (cell == null || cell.Item == null)
				{
					continue;
				}
				if (cell.Item.HasDecorativeLiteItem && cell.Item.decorativeLiteItemVisual == null)
				{
					// Same spawn-then-synchronise pattern as UpdateDecorativeItemState, using the
					// lite template and its own synchronisation method.
					Widget w = (cell.Item.decorativeLiteItemVisual = decorativeLiteItemTemplate.DeepCloneFast<Widget>());
					w.Unlink();
					w.Position = CellCenter(i, j);
					w.TryRunAnimation("Spawn");
					w.DefaultAnimation.Markers.Find("Idle").CustomAction = delegate
					{
						SynchronizeDecorativeLiteItemAnimation(w);
						w.DefaultAnimation.Markers.Find("Idle").CustomAction = null;
						w.DefaultAnimation.RunningMarkerId = "Idle";
					};
					w.Update(delta);
				}
				else if (cell.Item.decorativeLiteItemVisual != null)
				{
					cell.Item.decorativeLiteItemVisual.Position = cell.Item.position + cell.ConveyorOffset;
					cell.Item.decorativeLiteItemVisual.Scale = cell.Item.zoomInFactor * cell.ConveyorScaleModifier;
					cell.Item.decorativeLiteItemVisual.Update(delta);
				}
			}
		}
	}

	public void UpdateTicketManiaItemState(float delta)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = GetCell(i, j);
				if (cell == null || cell.Item == null)
				{
					continue;
				}
				if (cell.Item.HasTicketManiaItem && cell.Item.ticketManiaItemVisual == null)
				{
					// Same spawn-then-synchronise pattern, for ticket mania visuals.
					Widget w = (cell.Item.ticketManiaItemVisual = ticketManiaItemTemplate.DeepCloneFast<Widget>());
					w.Unlink();
					w.Position = CellCenter(i, j);
					w.TryRunAnimation("Spawn");
					w.DefaultAnimation.Markers.Find("Idle").CustomAction = delegate
					{
						SynchronizeTicketManiaItemAnimation(w);
						w.DefaultAnimation.Markers.Find("Idle").CustomAction = null;
						w.DefaultAnimation.RunningMarkerId = "Idle";
					};
					w.Update(delta);
				}
				else if (cell.Item.ticketManiaItemVisual != null)
				{
					cell.Item.ticketManiaItemVisual.Position = cell.Item.position + cell.ConveyorOffset;
					cell.Item.ticketManiaItemVisual.Scale = cell.Item.zoomInFactor * cell.ConveyorScaleModifier;
					cell.Item.ticketManiaItemVisual.Update(delta);
				}
			}
		}
	}

	protected virtual void UpdateWaterSplashState(float delta)
	{
	}

	/// <summary>
	/// Scans columns and then rows, and copies the animation time of the first other decorative
	/// visual that is past "Spawn". If there is none, w keeps its own time.
	/// </summary>
	private void SynchronizeDecorativeItemAnimation(Widget w)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Cell cell = GetCell(i, j);
				if (cell?.Item != null && cell.Item.HasDecorativeItem && cell.Item.decorativeItemVisual != null && cell.Item.decorativeItemVisual.DefaultAnimation.RunningMarkerId != "Spawn" && cell.Item.decorativeItemVisual != w)
				{
					w.DefaultAnimation.Time = cell.Item.decorativeItemVisual.DefaultAnimation.Time;
					return;
				}
			}
		}
	}
}
