/*
 * Runs a slide-out panel of tool buttons that, while opened and with one button selected, edits
 * the board cell under a mouse press: it toggles bomb bonuses, sets a kite bonus, or swaps the
 * item for a flash bomb or plasma ball. The constructor makes each Button child of the container
 * selectable, with the one shared highlight widget moving onto the selected button, and hooks
 * Update onto the root's Updating event. Dispose unhooks Update and releases the slide controller.
 * Update locks the board's own input while the panel is active, counts each successful edit in the
 * level play summary, and plays a Failed animation on the highlight otherwise.
 */
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	public class CheatsPanel
	{
		Widget root;
		Widget highlight;
		/// <summary>
		/// The selected tool, or null when none is selected; Update edits cells only while this is
		/// non-null.
		/// </summary>
		Button activeButton;
		SlideController slideCtl;
		PlayBoard board;
		Match.Analytics.Types.LevelPlaySummary levelPlaySummary;

		public CheatsPanel(Widget root, Widget highlight, PlayBoard board, Match.Analytics.Types.LevelPlaySummary levelPlaySummary)
		{
			this.root = root;
			this.board = board;
			this.levelPlaySummary = levelPlaySummary;
			this.highlight = highlight;
			// Starts hidden, and while hidden Update neither edits cells nor refreshes the toggle
			// arrow.
			this.root.Visible = false;

			var cheatsPanel = root["CheatsPanel"];
			// The drag direction given here is replaced by OrientationChanged at the end of the
			// constructor.
			this.slideCtl = new SlideController(cheatsPanel, 725, Vector2.Down, cheatsPanel);
			this.slideCtl.ToggleButton = this.root["CheatsPanelDragButton"];
			var cheatsButtonsContainer = this.root["CheatsButtonsContainer"];

			// Only direct children that are Buttons become selectable tools; other nodes are left
			// alone.
			foreach (var node in cheatsButtonsContainer.Nodes) {
				if (node is Lime.Button) {
					this.SetupButton(node as Button);
				}
			}

			// Run once here so that the drag direction and button layout match the current
			// orientation before the first frame.
			OrientationChanged();
			root.Updating += Update;
		}

		public void Dispose()
		{
			this.root.Updating -= this.Update;
			this.slideCtl.Dispose();
		}

		public bool Visible
		{
			get {
				return this.root.Visible;
			}

			set {
				this.root.Visible = value;
			}
		}

		public bool Opened
		{
			get { return !slideCtl.IsClosed; }
			set {
				if (value)
					slideCtl.Open();
				else
					slideCtl.Close();
			}
		}

		public void OrientationChanged()
		{
			// Portrait drags left, landscape drags down.
			slideCtl.DragDirection = The.Application.IsPortraitOrientation ? Vector2.Left : Vector2.Down;
			Toolbox.ArrangeChildren(this.root["CheatsButtonsContainer"], false, false, 0.18f);
		}

		void SetupButton(Button button)
		{
			// Clicking the selected button again deselects it, and clicking another moves the
			// single highlight onto that one. Unlink runs first in both cases, so the highlight
			// never stays on a deselected button.
			button.Clicked = () => {
				this.highlight.Unlink();
				if (this.activeButton == button) {
					this.activeButton = null;
				} else {
					this.activeButton = button;
					this.activeButton.AddNode(this.highlight);
					this.highlight.CenterOnParent();
				}
			};
		}

		void SetBonus(Cell cell, BonusType bonus)
		{
			// Applying the bonus the item already has clears it to None, so a second tap with the
			// same tool undoes the first.
			if (cell.Item.bonus == bonus) {
				cell.Item.bonus = BonusType.None;
			} else {
				cell.Item.bonus = bonus;
			}
		}

		void Update(float delta)
		{
			// Board input stays locked for every frame in which the panel is visible, opened and
			// has a selection, and unlocks as soon as any of these stops holding.
			bool enabled = this.root.Visible && this.Opened && this.activeButton != null;
			board.CheatLocked = enabled;
			// An edit needs a press of mouse button 0 on a cell the board accepts as valid.
			if (enabled && this.board.Frame.Input.WasMousePressed(0) && this.board.IsValidCell(this.board.GetMouseCell())){
				bool success = false;
				var c = this.board.GetCell(this.board.GetMouseCell());
				if (c.Item != null){
					// Items with a negative kind are not basic colored and are refused by the
					// three bomb tools and the kite.
					var isItemBasicColored = c.Item.kind >= 0;
					if (this.activeButton.Id == "BtnVerticalBomb" && isItemBasicColored) {
						this.SetBonus(c, BonusType.VerticalBomb);
						success = true;
					}
					if (this.activeButton.Id == "BtnHorizontalBomb" && isItemBasicColored) {
						this.SetBonus(c, BonusType.HorizontalBomb);
						success = true;
					}
					if (this.activeButton.Id == "BtnAreaBomb" && isItemBasicColored) {
						this.SetBonus(c, BonusType.AreaBomb);
						success = true;
					}
					if (this.activeButton.Id == "BtnKite" && isItemBasicColored) {
						// Unlike the bombs, the kite bonus is set outright and is never toggled
						// back to None.
						c.Item.bonus = BonusType.Kite;
						success = true;
					}
					// Lightning accepts any item. A non-flash item becomes a FlashBomb with no
					// bonus, and a FlashBomb becomes a fresh Item with a random marble kind.
					if (this.activeButton.Id == "BtnLightning") {
						if (c.Item.kind != ItemKind.FlashBomb) {
							c.Item.kind = ItemKind.FlashBomb;
							c.Item.bonus = BonusType.None;
						} else {
							c.Item = new Item();
							c.Item.kind = this.board.RandomMarbleKind();
						}
						success = true;
					}
					// Plasma ball is refused on items that carry a Kite bonus.
					if (this.activeButton.Id == "BtnPlasmaBall"
						&& c.Item.bonus != BonusType.Kite
					) {
						c.Item.kind = ItemKind.PlasmaBall;
						c.Item.bonus = BonusType.None;
						success = true;
					}
				}
				// A press on an empty cell, or on one the active tool rejects, plays Failed on the
				// highlight instead of counting a cheat.
				if (success) {
					this.levelPlaySummary.CheatsUsed++;
				}
				else{
					this.highlight.RunAnimation("Failed");
				}
			}
			if (Visible) {
				this.slideCtl.ToggleButton["UpOrDown"].SwitchAnimation(Opened ? "Up" : "Down");
			}
		}
	}
}
