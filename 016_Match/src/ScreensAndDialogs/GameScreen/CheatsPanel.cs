/*
 * Runs a debug panel that slides over the play board and lets a selected tool button rewrite the
 * item in a clicked cell. The constructor attaches a SlideController to the panel and its drag
 * button, turns every Button in the buttons container into a toggle that carries the shared
 * highlight, and subscribes Update to the root's Updating event. Each frame Update locks the board
 * while the panel is shown, open and has a tool selected, applies that tool on a mouse press over
 * a valid cell, and counts each successful edit in the level summary.
 */
using System.Linq;
using Lime;
using Match.Analytics.Types;


namespace Match.ScreensAndDialogs.GameScreen
{
	public class CheatsPanel
	{
		private Widget root;
		private Widget highlight;
		/// <summary>
		/// Currently selected tool, or null when none is selected; Update ignores board clicks
		/// while it is null.
		/// </summary>
		private Button activeButton;
		private SlideController slideCtl;
		private PlayBoard board;
		private LevelPlaySummary levelPlaySummary;

		public CheatsPanel(Widget root, Widget highlight, PlayBoard board, LevelPlaySummary levelPlaySummary)
		{
			this.root = root;
			this.board = board;
			this.levelPlaySummary = levelPlaySummary;
			this.highlight = highlight;
			// Starts hidden; callers show it through Visible.
			this.root.Visible = false;
			var widget = root["CheatsPanel"];
			slideCtl = new SlideController(widget, 725, Vector2.Down, widget);
			slideCtl.ToggleButton = root["CheatsPanelDragButton"];
			(slideCtl.ToggleButton as Button).Draggable = true;
			foreach (var node in root["CheatsButtonsContainer"].Nodes.Where(node => node is Button))
			{
				SetupButton(node as Button);
			}

			// Called here so the drag direction and button layout match the orientation at
			// creation.
			OrientationChanged();
			root.Updating += Update;
		}
		
		public bool Visible { get { return root.Visible; } set { root.Visible = value; } }

		public bool Opened {
			get { return !slideCtl.IsClosed; }
			set
			{
				if (value)
				{
					slideCtl.Open();
				}
				else
				{
					slideCtl.Close();
				}
			}
		}
		
		public void OrientationChanged()
		{
			slideCtl.DragDirection = The.Application.IsPortraitOrientation ? Vector2.Left : Vector2.Down;
			Toolbox.ArrangeChildren(root["CheatsButtonsContainer"],false, 0.18f);
		}

		private void SetupButton(Button button)
		{
			button.Draggable = true;
			button.Clicked = () =>
			{
				// The highlight is unlinked before either branch, so it sits on at most one button
				// and disappears when the active button is clicked again.
				highlight.Unlink();
				if (activeButton == button)
				{
					activeButton = null;
					return;
				}
				activeButton = button;
				activeButton.AddNode(highlight);
				highlight.CenterOnParent();
			};
		}

		private void SetBonus(Cell cell, BonusType bonus)
		{
			// Toggles: applying the bonus an item already has resets it to None.
			if (cell.Item.bonus == bonus)
			{
				cell.Item.bonus = BonusType.None;
				return;
			}
			cell.Item.bonus = bonus;
		}

		private void Update(float delta)
		{
			bool blocking = root.Visible && Opened && activeButton != null;
			// CheatLocked follows blocking every frame, so the board is released as soon as the
			// panel closes or hides, or the tool is deselected.
			board.CheatLocked = blocking;

			if (blocking && board.Frame.Input.WasMousePressed() && board.IsValidCell(board.GetMouseCell()))
			{
				bool addPoints = false;
				Cell currentCell = board.GetCell(board.GetMouseCell());
				if (currentCell.Item != null)
				{
					// Bomb and kite tools act only on items of kind 0 or above; unlike the bombs,
					// the kite is set outright rather than toggled.
					if (activeButton.Id == "BtnVerticalBomb" && currentCell.Item.kind >= 0)
					{
						SetBonus(currentCell, BonusType.VerticalBomb);
						addPoints = true;
					}
					if (activeButton.Id == "BtnHorizontalBomb" && currentCell.Item.kind >= 0)
					{
						SetBonus(currentCell, BonusType.HorizontalBomb);
						addPoints = true;
					}
					if (activeButton.Id == "BtnAreaBomb" && currentCell.Item.kind >= 0)
					{
						SetBonus(currentCell, BonusType.AreaBomb);
						addPoints = true;
					}
					if (activeButton.Id == "BtnKite" && currentCell.Item.kind >= 0)
					{
						currentCell.Item.bonus = BonusType.Kite;
						addPoints = true;
					}
					if (activeButton.Id == "BtnLightning")
					{
						// Lightning toggles: an item not of kind -2 becomes kind -2 with no bonus,
						// and one already of kind -2 is replaced by a freshly generated item.
						if (currentCell.Item.kind != -2)
						{
							currentCell.Item.kind = -2;
							currentCell.Item.bonus = BonusType.None;
						}
						else
						{
							currentCell.Item = board.GenerateRandomItem(true, -1, true);
						}
						addPoints = true;
					}
					if (activeButton.Id == "BtnPlasmaBall" && currentCell.Item.bonus != BonusType.Kite)
					{
						currentCell.Item.kind = -4;
						currentCell.Item.bonus = BonusType.None;
						addPoints = true;
					}
				}
				// An empty cell, an item the tool rejects or an unmatched button Id leaves
				// addPoints false, so the highlight plays Failed instead of a cheat being counted.
				if (addPoints)
				{
					levelPlaySummary.CheatsUsed++;
				}
				else
				{
					highlight.RunAnimation("Failed");
				}
			}
			if (Visible)
			{
				slideCtl.ToggleButton["UpOrDown"].SwitchAnimation(Opened ? "Up" : "Down");
			}
		}
	}
}
