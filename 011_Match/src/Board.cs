/*
 * Keeps the match board's shared state and builds and draws several kinds of board pieces. Kite
 * generators and wrapped candies live in lists next to their cells' items. Widgets for them are
 * built in a separate pass after the items exist. They are then updated each frame and drawn
 * through render chains, and are removed by unlinking the widget and clearing the cell.
 * Baking-mold and water code loads edge-tile sprite tables. Water picks each tile from a 4-bit
 * mask of neighbouring water cells and varies sprites and animations so that adjacent tiles
 * differ.
 */
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using Lime;
using Match.BoardItems;
using System;

namespace Match
{
	public partial class Board
	{
		public const int LatestVersion = 2;
		/// <summary>
		/// Marble kind count.
		/// </summary>
		public const int NumMarbles = 11;
		/* Protected */ protected int version;
		/* Protected */ protected Cell[,] cells;
		/* Protected */ protected int width;
		/* Protected */ protected int height;
		/* Protected */ protected ISprite[] marbleSprites;
		/* Protected */ protected ISprite[] cornerstoneSprites;
		/* Protected */ protected ISprite timeBonusSprite;
		/* Protected */ protected ISprite fieldSprite;
		/* Protected */ protected ISprite waterSprite;
		/* Protected */ protected ISprite clipSprite;
		/* Protected */ protected ISprite[] highlightSprites;
		/* Protected */ protected ISprite selectionSprite;
		/* Protected */ protected ISprite chain1SpriteFlat;
		/* Protected */ protected ISprite chain2SpriteFlat;
		/* Protected */ protected ISprite chain1SpriteCurved;
		/* Protected */ protected ISprite chain2SpriteCurved;
		/* Protected */ protected ISprite[] stickerSprites;
		/* Protected */ protected ISprite[] trashSprites;
		/* Protected */ protected ISprite[,] blockedSprites;
		/* Protected */ protected ISprite[] armorSprites;
		/* Protected */ protected ISprite[] horizontalBonusSprites;
		/* Protected */ protected ISprite[] verticalBonusSprites;
		/* Protected */ protected ISprite[] bombBonusSprites;
		/* Protected */ protected ISprite FlashBombBaseSprite;
		/* Protected */ protected ISprite FlashBombCoreSprite;
		/* Protected */ protected ISprite crackSprite;
		/* Protected */ protected ISprite circleSprite;
		/* Protected */ protected ISprite deepDesertSprite;
		/* Protected */ protected ISprite[] frameSprites;
		/* Protected */ protected ISprite frameCornersSprite;
		/* Protected */ protected ISprite[] paperSprites;
		/* Protected */ protected ISprite randomItemSprite;
		/* Protected */ protected ISprite randomItemForMatch3TestSprite;
		/* Protected */ protected ISprite[] extraMovesBombSprites;
		/* Protected */ protected ITexture keyTexture;
		/* Protected */ protected ITexture keyShadowTexture;
		/* Protected */ protected Frame hdl;
		/* Protected */ protected Widget anims;
		/* Protected */ protected Widget[,] desertWidgets;
		/// <summary>
		/// Set from outside this file.
		/// </summary>
		protected bool allowStonesSpawnEverywhere;
		public int InitialWrappedCandiesCount;
		public int CollectedWrappedCandies;
		public Widget marbleAnims;
		public Widget blockerBombsContainer;
		public Widget blockerBombsClippedContainer;
		public Widget topBlockerBombsContainer;
		public Widget overlays;
		public Widget iceContainer;
		public Widget gravityFXContainer;
		public Widget lockContainer;
		public Widget topLockContainer;
		public Widget bonusesContainer;
		public Widget blockedBonusesContainer;
		public Widget surpriseRewardContainer;
		public Widget wrappedCandiesContainer;
		protected Widget kiteGeneratorsContainer;
		protected Widget tilesContainer;
		/// <summary>
		/// Colour lookup tables keyed by string name.
		/// </summary>
		protected Dictionary<string, Color4> palette;
		protected Dictionary<string, Color4> gradientPalette;
		protected float time;

		protected ISprite[,] bakingMoldTiles;
		protected ISprite bakingMoldCorners;
		protected ISprite[] bakingMoldTiers;
		protected Widget[] bakingMoldAnimTemplates;

		/// <summary>
		/// Private desert rendering state.
		/// </summary>
		private bool refreshDesert;
		private Widget desertEffect;
		private Widget desertMask;
		private Image[] desertRender;
		private Vector2[] desertRenderOffsets;
		
		protected bool playIceCubeBreakSound = false;
		
		protected BaffleWallsBoard baffleWallsBoard;
		
		protected ISprite[] horizontalWallsSprites;
		protected ISprite[] verticalWallsSprites;
		protected ISprite iceBombIcoSprite;
		protected ISprite timeBombIcoSprite;
		
		protected ISprite[] pathSprites;
		protected ISprite[] carpetFrameSprites;
		protected ISprite[] carpetDiversedCenterSprites;
		
		protected bool playIceCubeAppearAnimations;
		protected bool haveModifiedFallDirection;
		/// <summary>
		/// Board cells in top-to-bottom order; the ordering itself is built elsewhere.
		/// </summary>
		public Cell[] cellsFromTopToBottom;
		public Item SurpriseRewardItem;
		public int InitialDesertCount;
		protected bool playableBoard;
		public BoardItems.BakingMoldColor? BakingMoldGlobalColor;
		protected Widget[,] animatedCarpetShowing;
		public Widget GeneratorContainer;
		
		/// <summary>
		/// Generator cells and the one most recently hit.
		/// </summary>
		public List<Cell> generatorCells;
		public Cell generatorLastHittedCell;
		
		/// <summary>
		/// Per-kind weights that override the default spawn odds when set.
		/// </summary>
		public Dictionary<ItemKind, int> CustomSpawnWeights;
		public bool TierReplay;
		public int SoIndex;
		
		protected Widget decorativeItemTemplate;
		protected Widget decorativeLiteItemTemplate;
		protected Widget ticketManiaItemTemplate;
		protected Widget walkersContainer;
		/// <summary>
		/// Raised with the walker that was collected.
		/// </summary>
		public Action<BoardItems.Walker> WalkerCollected;
		public const float ItemWalkerSwapTime = 0.3f;
		protected Widget waterSplashTemplate;
		protected Widget conveyorHighlightsContainer;

		public bool ShowingInitialization;
		protected bool LegacyBoardUpdates;
		
		/// <summary>
		/// Codes for a cell's blocked state. Negative values are chain and desert layers and zero
		/// means unblocked. This file also uses some of these constants as plain integers:
		/// Generator (16) is the length of the 16-entry tile tables, and Walker and the BakingMold*
		/// constants (10 to 15) are indices into them.
		/// </summary>
		public const int
			Chain2 = -4, 
			DeepDesert = -3, 
			Desert = -2, 
			Chain1 = -1, 
			None = 0,
			Obstacle1 = 1, 
			Obstacle2 = 2, 
			Obstacle3 = 3, 
			Sticker1 = 4, 
			Sticker2 = 5, 
			Sticker3 = 6,
			IceCube1 = 7,
			IceCube2 = 8,
			IceCube3 = 9,
			Walker = 10,
			Generator = 16,
			KiteGenerator = 17,
			BakingMoldEmpty = 11,
			BakingMoldOne = 12,
			BakingMoldTwo = 13,
			BakingMoldThree = 14,
			BakingMoldFour = 15;
			
		/// <summary>
		/// Timing and size constants for swaps, bounce and bonus stretch effects, in seconds or
		/// pixels as their names suggest.
		/// </summary>
		public const float 
			DefaultCellSize = 85f,
			DefaultSwapTime = 0.225f,
			DefaultBobEffectTime = 0.16f,
			
			BonusStretchEffectSpeed = 5f,
			LineBonusStretchEffectSize = 15f,
			BombBonusStretchEffectSize = 4f,
			FlashBonusStretchEffectSize = 4f,
			
			BonusHighlightTime = 1f,
			MatchHighlightTime = 2f;
			
		public const int
			DefaultWidth = 9,
			DefaultHeight = 9,
			MatchHighlightBlinks = 3;
			
		public const float
			MatchHightlightBrightness = 0.5f,
			MatchHightlightSize = 0.2f;

		
		public Frame BoardAnimsFrame;

		public const string
			Resources = "123",
			Marbles = "45678àáâ";
			
		/// <summary>
		/// Private state for field transitions and sticker positions.
		/// </summary>
		private float fieldTransitionProgress;
		private List<IntVector2> stickerCoords;
		public bool IsShowingCellNumbersCheatEnabled = false;
		public int CurrentLongboardAreaIndex;
		public float LongboardTransitionFactor;
		public bool FirstScreenTransitionInProgress = false;

		#region Cell cutout
		/// <summary>
		/// When enabled, RenderWrappedCandies fades the swap partner's alpha by
		/// CellCutoutTransitionProgress; otherwise the global colour is used unchanged.
		/// </summary>
		public bool CellCutoutEnabled = false;
		public Rectangle CellCutout = new Rectangle();
		#endregion
		
		public int InitialPathsCount;
#region Kite generator
		/// <summary>
		/// Draws the one-shot damage effects started by PlayKiteGeneratorDamageEffect. Render state
		/// is pushed so the board-local transform from hdl does not leak into later drawing, and
		/// the chain is cleared after drawing so the next frame does not redraw stale entries.
		/// </summary>
		private void RenderKiteGeneratorFxs()
		{
			RendererWrapper.Current.PushState(RenderState.World | RenderState.View | RenderState.Projection | RenderState.DepthState);
			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
			foreach (var fx in kiteGeneratorFxs) {
				fx.AddToRenderChain(kiteGeneratorFxsRenderChain);
			}
			RendererWrapper.Current.DrawRenderChain(kiteGeneratorFxsRenderChain);
			kiteGeneratorFxsRenderChain.Clear();
			RendererWrapper.Current.PopState();
		}

		/// <summary>
		/// Draws each kite generator body, tinted by the global colour with its alpha scaled by
		/// TransitedAlpha for the generator's cell. Generators whose widgets have not been built
		/// yet are skipped.
		/// </summary>
		private void RenderKiteGenerators(Color4 globalColor)
		{
			RendererWrapper.Current.PushState(RenderState.World | RenderState.View | RenderState.Projection | RenderState.DepthState);
			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
			foreach (var kiteGenerator in KiteGenerators) {
				var color = ModulateAlpha(globalColor, TransitedAlpha(kiteGenerator.Item.cell.Position.X, kiteGenerator.Item.cell.Position.Y));
				if (kiteGenerator.Widget != null) {
					kiteGenerator.Widget.Color = color;
					kiteGenerator.Widget.RenderChainBuilder.AddToRenderChain(kiteGeneratorsRenderChain);
				}
			}
			RendererWrapper.Current.DrawRenderChain(kiteGeneratorsRenderChain);
			kiteGeneratorsRenderChain.Clear();
			RendererWrapper.Current.PopState();
		}

		/// <summary>
		/// Same push/draw/clear/pop pattern as RenderKiteGenerators, but for the pinwheel widgets.
		/// These use their own render chain so they can be drawn in a separate pass.
		/// </summary>
		private void RenderKiteGeneratorsPeenWheel(Color4 globalColor)
		{
			RendererWrapper.Current.PushState(RenderState.World | RenderState.View | RenderState.Projection | RenderState.DepthState);
			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
			foreach (var kiteGenerator in KiteGenerators) {
                var color = ModulateAlpha(globalColor, TransitedAlpha(kiteGenerator.Item.cell.Position.X, kiteGenerator.Item.cell.Position.Y));
				if (kiteGenerator.PeenWheelWidget != null) {
					kiteGenerator.PeenWheelWidget.Color = color;
					kiteGenerator.PeenWheelWidget.RenderChainBuilder.AddToRenderChain(kiteGeneratorsPeenWheelRenderChain);
				}
			}
			RendererWrapper.Current.DrawRenderChain(kiteGeneratorsPeenWheelRenderChain);
			kiteGeneratorsPeenWheelRenderChain.Clear();
			RendererWrapper.Current.PopState();
		}


		/// <summary>
		/// Clones the effect template on every call, places it at pos with the given rotation and
		/// starts it. The clone lives in kiteGeneratorFxs until UpdateKiteGenerators sees that its
		/// default animation has stopped.
		/// </summary>
		public void PlayKiteGeneratorDamageEffect(Vector2 pos, float rotation, string animation = "Start")
		{
			var fx = BoardAnimsFrame.FindNode("GeneratedPetardHitFXSide").DeepCloneFast() as Widget;
			fx.Position = pos;
			fx.Rotation = rotation;
			kiteGeneratorFxs.Add(fx);
			fx.RunAnimation(animation);
		}

		/// <summary>
		/// Puts a predefined kite generator item in the cell, replacing any item already there. The
		/// blocked code is set to KiteGenerator only when the cell was unblocked, so an existing
		/// blocker is kept. No widgets are built here; CreateKiteGeneratorsWidgets must run before
		/// the generator is rendered or removed.
		/// </summary>
		public void CreateKiteGenerator(IntVector2 position, PlayBoard.KiteGeneratorController.KiteGeneratorState initialState = PlayBoard.KiteGeneratorController.KiteGeneratorState.Ready)
		{
			var kiteGenerator = new PlayBoard.KiteGeneratorController(initialState);
			var cell = GetCell(position);
			cell.Item = new Item {
				kind = ItemKind.KiteGenerator,
				KiteGenerator = kiteGenerator,
				predefined = true,
			};
			if (cell.blocked == Board.None) {
				cell.blocked = KiteGenerator;
			}
			// Two-way link: the controller reaches its cell through Item.cell.
			kiteGenerator.Item = cell.Item;
			KiteGenerators.Add(kiteGenerator);
		}

		/// <summary>
		/// Builds widgets only for generators whose Widget is null, so calling it again after
		/// adding generators leaves existing ones alone. The animation state is synced and queued
		/// before the animation is applied immediately, so the first frame shows the generator's
		/// current state rather than the template's.
		/// </summary>
		public void CreateKiteGeneratorsWidgets()
		{
			foreach (var kiteGenerator in KiteGenerators) {
				if (kiteGenerator.Widget == null) {
					kiteGenerator.Widget = BoardAnimsFrame["KiteGenerator"].DeepCloneFast<Widget>();
					kiteGenerator.PeenWheelWidget = BoardAnimsFrame["KiteGeneratorPinwheel"].DeepCloneFast<Widget>();
					kiteGenerator.LongPetardVisualTemplate = BoardAnimsFrame["GeneratedPetard_Long"];
					kiteGenerator.ShortPetardVisualTemplate = BoardAnimsFrame["GeneratedPetard_Short"];
					kiteGenerator.SyncFinalAnimationStateWithKiteGeneratorState();
					kiteGenerator.InitializeAnimationsQueue();
					kiteGenerator.Widget["KiteGenerator"].ApplyAnimationImmediately();
				}
			}
		}

		/// <summary>
		/// Unlinks the widget, empties the cell and sets blocked back to None, whatever blocked
		/// code the cell had before CreateKiteGenerator.
		/// </summary>
		public void RemoveKiteGenerator(PlayBoard.KiteGeneratorController kiteGenerator)
		{
			kiteGenerator.Widget.Unlink();
			var cell = kiteGenerator.Item.cell;
			cell.Item = null;
			cell.blocked = Board.None;
			KiteGenerators.Remove(kiteGenerator);
		}

		/// <summary>
		/// Iterates over a copy because RemoveKiteGenerator removes from KiteGenerators.
		/// </summary>
		protected void ClearKiteGenerators()
		{
			foreach (var kiteGenerator in KiteGenerators.ToArray()) {
				RemoveKiteGenerator(kiteGenerator);
			}
		}

		/// <summary>
		/// Effects are pruned after they are updated, so an effect whose animation ends during this
		/// update is dropped in the same frame.
		/// </summary>
		private void UpdateKiteGenerators(float delta)
		{
			foreach (var kiteGenerator in KiteGenerators) {
				kiteGenerator.Update(delta);
			}

			foreach (var fx in kiteGeneratorFxs) {
				fx.Update(delta);
			}
			kiteGeneratorFxs.RemoveAll(fx => !fx.DefaultAnimation.IsRunning);
		}

		#endregion

		#region Wrapped Candies

		/// <summary>
		/// Every wrapped candy on the board; each one points back to its Item, and through it to
		/// the cell.
		/// </summary>
		public List<WrappedCandy> WrappedCandies = new List<WrappedCandy>();

		public event Action<WrappedCandy, bool> WrappedCandyCollected;

		/// <summary>
		/// Lets derived boards raise WrappedCandyCollected; the flag is passed through unchanged to
		/// subscribers.
		/// </summary>
		protected void InvokeWrappedCandyCollectedEvent(WrappedCandy candy, bool instantCollection)
		{
			WrappedCandyCollected?.Invoke(candy, instantCollection);
		}

		/// <summary>
		/// Reuses the cell's existing item if there is one, so its other fields, such as turnLimit
		/// or iceBomb, are kept. Only the kind, the candy and the predefined flag are overwritten.
		/// Widgets come later from CreateWrappedCandiesWidgets.
		/// </summary>
		protected void CreateWrappedCandy(Cell cell, int startingHealth)
		{
			cell.Item = cell.Item ?? new Item();
			cell.Item.kind = ItemKind.WrappedCandy;
			cell.Item.WrappedCandy = new WrappedCandy(cell.Item, startingHealth);
			cell.Item.predefined = true;
			WrappedCandies.Add(cell.Item.WrappedCandy);
		}

		public void CreateWrappedCandy(IntVector2 position, int startingHealth)
		{
			CreateWrappedCandy(GetCell(position), startingHealth);
		}

		/// <summary>
		/// Widgets are made only for candies that lack one. Each is cloned from the template, added
		/// to the container, set idle and given its health visuals right away (the true argument).
		/// </summary>
		public void CreateWrappedCandiesWidgets()
		{
			foreach (var candy in WrappedCandies) {
				if (candy.Widget == null) {
					candy.Widget = (Widget)BoardAnimsFrame["WrappedCandy"].Clone();
					wrappedCandiesContainer.AddNode(candy.Widget);
					candy.BecomeIdle();
					candy.UpdateHealthVisuals(true);
				}
			}
		}

		/// <summary>
		/// If the cell's item still carries a turn limit, the timed or ice-bomb marble's Matched
		/// animation is played before the cell is emptied. The widget may be null if widgets were
		/// never built.
		/// </summary>
		protected void RemoveWrappedCandy(WrappedCandy candy)
		{
			candy.Widget?.Unlink();
			WrappedCandies.Remove(candy);
			var cell = candy.Item.cell;
			if (cell.Item?.turnLimit > 0) {
				AnimateItem(cell.Item, cell.Item.iceBomb ? "IceBombMarble" : "TimedMarble", "Matched");
			}
			cell.Item = null;
		}

		/// <summary>
		/// Updates a copy of the list so that the list can change during a candy's Update without
		/// breaking the enumeration.
		/// </summary>
		protected void UpdateWrappedCandies(float delta)
		{
			foreach (var candy in WrappedCandies.ToArray()) {
				candy.Update(delta);
			}
		}

		protected void ClearWrappedCandies()
		{
			foreach (var candy in WrappedCandies.ToArray()) {
				RemoveWrappedCandy(candy);
			}
		}

		/// <summary>
		/// Counts candies with health left whose cells are not locked by the longboard; for
		/// example, 3 candies with healths 2, 0 and 1, one of them locked, give 1 or 2 depending on
		/// which is locked.
		/// </summary>
		public int NumAlivedWrappedCandies()
		{
			int count = 0;
			foreach (var candy in WrappedCandies) {
				if (candy.Health > 0 && !candy.Item.cell.isLockedByLongboard) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// With the flag off, every candy is counted, locked or not. With it on, candies in cells
		/// locked by the longboard are left out, but health is not checked.
		/// </summary>
		public int NumWrappedCandies(bool localOnLongboard = false)
		{
			if (!localOnLongboard) {
				return WrappedCandies.Count;
			}
			int count = 0;
			foreach (var candy in WrappedCandies) {
				if (!candy.Item.cell.isLockedByLongboard) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Candies whose cell has no item are skipped. Scale is the swap scale times the average of
		/// the conveyor X and Y scale modifiers; for example, modifiers (1, 0.8) give 0.9.
		/// </summary>
		private void RenderWrappedCandies(Color4 globalColor)
		{
			foreach (var candy in WrappedCandies) {
				if (candy.Item?.cell?.Item != null) {
					Cell cell = candy.Item.cell;
					var position = cell.Item.position + cell.ConveyorOffset;
					var mag = CalculateSwappingCellScale(cell) * (cell.ConveyorScaleModifier.X + cell.ConveyorScaleModifier.Y) / 2f;
					// A clipped candy is drawn here by hand from its texture sprite, centred on
					// position. With zero alpha, the candy is skipped entirely, including its
					// chain and overlays and any swap partner.
					if (candy.IsBeingClipped())
					{
						var color = ModulateAlpha(globalColor, TransitedAlpha(cell.Position.X, cell.Position.Y));
						var widget = (Widget)candy.Widget.Find<Image>("TextureGroup/Texture");
						if (color.A == 0)
						{
							continue;
						}
						var sprite = widget.Sprite;
						var size = sprite.Size * mag;
						var p = position - size * 0.5f;
						DrawSpriteClipped(cell.Item, sprite, color, p, size);
					}
				
					if (cell.BlockedByChain) {
						DrawChain(cell, hdl.GlobalColor);
					}

					if (cell.Item.turnLimit > 0)
					{
						DrawTurnsOverlay(cell, Color4.White, position, mag);
					}
					if (cell.Item.iceBomb)
						DrawIceBombIco(Color4.White, position, mag, cell.Item.iceBombIcoRotation, CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y));
					

					// Continues only when this cell started a swap (it is not the swap target) and
					// is moving forward or backward. The partner cell's item and decorations are
					// then drawn after the candy.
					if (cell.swapTarget || (cell.state != CellState.SwappingForward &&
					    cell.state != CellState.SwappingBackward)) {
						continue;
					}

					var targetCell = GetCell(candy.Item.cell.Position + candy.Item.cell.direction);
					DrawItem(targetCell, globalColor);
					// With cutout enabled, alpha is 255 times the partner's cutout progress; for
					// example, progress 0.5 gives alpha 127.
					var color2 = CellCutoutEnabled ? ModulateAlpha(globalColor, (byte) (255 * CellCutoutTransitionProgress(targetCell.Position.X, targetCell.Position.Y))) : globalColor;
					DrawKey(targetCell, color2);
					DrawSurpriseReward(targetCell, color2);
					DrawDecorativeItem(targetCell, color2);
					DrawDecorativeLiteItem(targetCell, color2);
					if (targetCell.Item != null && targetCell.Item.iceBomb)
						DrawIceBombIco(Color4.White, targetCell.Item.position, CalculateSwappingCellScale(targetCell), targetCell.Item.iceBombIcoRotation, CellCutoutTransitionProgress(targetCell.Position.X, targetCell.Position.Y));
				}
			}
		}
		#endregion

		#region BakingMold
		/// <summary>
		/// True when exactly one of the two cells is a baking mold, or both are molds belonging to
		/// different molds. Null cells count as non-mold, so two nulls give false.
		/// </summary>
		protected bool IsBakingMoldBorder(Cell a, Cell b)
		{
			bool isBakingMoldA = a != null && a.IsBakingMold;
			bool isBakingMoldB = b != null && b.IsBakingMold;
			if (!isBakingMoldA && !isBakingMoldB)
				return false;
			if (isBakingMoldA != isBakingMoldB)
				return true;
			return a.BakingMold != b.BakingMold;
		}

		/// <summary>
		/// Column 0 of the 16-entry table gets a sprite for each index 0 to 15. Column 1 gets its
		/// own entries only at indices 6, 3 and 7, and the loop below copies column 0 into every
		/// other slot, so neither column has null entries.
		/// </summary>
		protected void InitializeBakingMoldTextures()
		{
			bakingMoldTiles = new ISprite[Generator, 2];
			bakingMoldTiles[6, 0] = new SerializableSprite("Shell/Board/BakingMold/001");
			bakingMoldTiles[3, 0] = new SerializableSprite("Shell/Board/BakingMold/002");
			bakingMoldTiles[7, 0] = new SerializableSprite("Shell/Board/BakingMold/003");
			bakingMoldTiles[9, 0] = new SerializableSprite("Shell/Board/BakingMold/004");
			bakingMoldTiles[11, 0] = new SerializableSprite("Shell/Board/BakingMold/005");
			bakingMoldTiles[Board.BakingMoldOne, 0] = new SerializableSprite("Shell/Board/BakingMold/006");
			bakingMoldTiles[Board.BakingMoldThree, 0] = new SerializableSprite("Shell/Board/BakingMold/007");
			bakingMoldTiles[Board.BakingMoldTwo, 0] = new SerializableSprite("Shell/Board/BakingMold/008");
			bakingMoldTiles[Board.BakingMoldFour, 0] = new SerializableSprite("Shell/Board/BakingMold/009");

			bakingMoldTiles[6, 1] = new SerializableSprite("Shell/Board/BakingMold/001");
			bakingMoldTiles[3, 1] = new SerializableSprite("Shell/Board/BakingMold/002");
			bakingMoldTiles[7, 1] = new SerializableSprite("Shell/Board/BakingMold/003");

			bakingMoldTiles[2, 0] = new SerializableSprite("Shell/Board/BakingMold/010");
			bakingMoldTiles[4, 0] = new SerializableSprite("Shell/Board/BakingMold/011");
			bakingMoldTiles[1, 0] = new SerializableSprite("Shell/Board/BakingMold/012");
			bakingMoldTiles[8, 0] = new SerializableSprite("Shell/Board/BakingMold/013");
			bakingMoldTiles[Board.Walker, 0] = new SerializableSprite("Shell/Board/BakingMold/014");
			bakingMoldTiles[0, 0] = new SerializableSprite("Shell/Board/BakingMold/015");
			bakingMoldTiles[5, 0] = new SerializableSprite("Shell/Board/BakingMold/016");

			for (int i = 0; i < Generator; ++i)
			{
				if (bakingMoldTiles[i, 1] == null)
					bakingMoldTiles[i, 1] = bakingMoldTiles[i, 0];
			}

			bakingMoldCorners = new SerializableSprite("Shell/Board/BakingMold/Corners");

			bakingMoldTiers = new ISprite[5];
			bakingMoldTiers[0] = new SerializableSprite("Shell/Board/BakingMold/Tier0");
			bakingMoldTiers[1] = new SerializableSprite("Shell/Board/BakingMold/Tier1");
			bakingMoldTiers[2] = new SerializableSprite("Shell/Board/BakingMold/Tier2");
			bakingMoldTiers[3] = new SerializableSprite("Shell/Board/BakingMold/Tier3");
			bakingMoldTiers[4] = new SerializableSprite("Shell/Board/BakingMold/Tier4");
		}

		/// <summary>
		/// A mold covering several cells is returned once because the set drops duplicates; the
		/// array's order is not defined.
		/// </summary>
		public BoardItems.BakingMold[] GetAllBakingMolds()
		{
			HashSet<BoardItems.BakingMold> res = new HashSet<BoardItems.BakingMold>();
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					Cell cell = cells[x, y];
					if (cell?.BakingMold != null)
					{
						res.Add(cell.BakingMold);
					}
				}
			}

			return res.ToArray();
		}

		/// <summary>
		/// Counts cells, not distinct molds: one mold over four cells adds 4. With the flag on, a
		/// locked cell still counts if it belongs only to the current area.
		/// </summary>
		public int NumBakingMolds(bool localOnLongboard = false)
		{
			int count = 0;
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					var cell = cells[x, y];
					if (cell?.BakingMold != null)
					{
						if (!localOnLongboard || !cell.isLockedByLongboard || IsCellBelongsToCurrentAreaOnly(cell.Position))
						{
							count++;
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Scans the whole grid, so the cost grows with width times height.
		/// </summary>
		protected List<Cell> GetBakingMoldCells(BoardItems.BakingMold bakingMold)
		{
			List<Cell> res = new List<Cell>();
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					var cell = cells[x, y];
					if (cell?.BakingMold != null && cell.BakingMold == bakingMold)
					{
						res.Add(cell);
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Must run before CreateBakingMoldVisuals, which indexes this array.
		/// </summary>
		protected void InitializeBakingMoldAnimTemplates()
		{
			bakingMoldAnimTemplates = new Widget[4];

			bakingMoldAnimTemplates[0] = BoardAnimsFrame["MoldAnimated1"];
			bakingMoldAnimTemplates[1] = BoardAnimsFrame["MoldAnimated2"];
			bakingMoldAnimTemplates[2] = BoardAnimsFrame["MoldAnimated3"];
			bakingMoldAnimTemplates[3] = BoardAnimsFrame["MoldAnimated4"];
		}

		/// <summary>
		/// The template is chosen by originallyBlocked minus BakingMoldOne, which maps
		/// BakingMoldOne..BakingMoldFour to 0..3; for example, BakingMoldThree (14) gives index 2,
		/// the "MoldAnimated3" template. Coordinates with no cell are ignored.
		/// </summary>
		protected void CreateBakingMoldVisuals(IntVector2 pos)
		{
			int x = pos.X;
			int y = pos.Y;
			var cell = GetCellSafe(x, y);
			if (cell == null)
			{
				return;
			}

			cell.BakingMoldVisual = bakingMoldAnimTemplates[cell.originallyBlocked - BakingMoldOne].Clone<Widget>();
			cell.BakingMoldVisual.Position = CellCenter(x, y);
			// Per-axis scale, so the clone fills exactly one cell whatever the template's size.
			cell.BakingMoldVisual.Scale = CellSize / cell.BakingMoldVisual.Size;
			
			ApplyBakingMoldColor(cell);
		}

		/// <summary>
		/// Runs, on each child whose Id starts with "TierGroup", the animation named after the
		/// mold's colour enum value; it needs both BakingMoldVisual and BakingMold set.
		/// </summary>
		protected void ApplyBakingMoldColor(Cell cell)
		{
			foreach (var tierGroup in cell.BakingMoldVisual.Nodes.Where(n => n.Id.StartsWith("TierGroup")))
			{
				tierGroup.RunAnimation(cell.BakingMold.Color.ToString());
			}
		}
		#endregion
		
		#region Water
		/// <summary>
		/// Indexed by the 4-bit mask from GetWaterTextureNumber. Each file name spells the matching
		/// bit pattern, and some masks get several interchangeable sprites for variety.
		/// </summary>
		private void InitializeWaterTextures()
		{
			waterFrameSprites = new ISprite[Generator][];
			waterFrameSprites[0] = new [] { new SerializableSprite("Shell/Board/WaterCell/0000") };
			waterFrameSprites[1] = new [] { new SerializableSprite("Shell/Board/WaterCell/0001") };
			waterFrameSprites[2] = new [] { new SerializableSprite("Shell/Board/WaterCell/0010") };
			waterFrameSprites[3] = new [] { new SerializableSprite("Shell/Board/WaterCell/0011"), new SerializableSprite("Shell/Board/WaterCell/0011_1") };
			waterFrameSprites[4] = new [] { new SerializableSprite("Shell/Board/WaterCell/0100") };
			waterFrameSprites[5] = new [] { new SerializableSprite("Shell/Board/WaterCell/0101") };
			waterFrameSprites[6] = new [] { new SerializableSprite("Shell/Board/WaterCell/0110"), new SerializableSprite("Shell/Board/WaterCell/0110_1") };
			waterFrameSprites[7] = new [] { new SerializableSprite("Shell/Board/WaterCell/0111") };
			waterFrameSprites[8] = new [] { new SerializableSprite("Shell/Board/WaterCell/1000") };
			waterFrameSprites[9] = new [] { new SerializableSprite("Shell/Board/WaterCell/1001"), new SerializableSprite("Shell/Board/WaterCell/1001_1") };
			waterFrameSprites[Walker] = new [] { new SerializableSprite("Shell/Board/WaterCell/1010") };
			waterFrameSprites[11] = new [] { new SerializableSprite("Shell/Board/WaterCell/1011") };
			waterFrameSprites[BakingMoldOne] = new [] { new SerializableSprite("Shell/Board/WaterCell/1100"), new SerializableSprite("Shell/Board/WaterCell/1100_1") };
			waterFrameSprites[BakingMoldTwo] = new [] { new SerializableSprite("Shell/Board/WaterCell/1101") };
			waterFrameSprites[BakingMoldThree] = new [] { new SerializableSprite("Shell/Board/WaterCell/1110") };
			waterFrameSprites[BakingMoldFour] = new [] { new SerializableSprite("Shell/Board/WaterCell/1111"), 
														 new SerializableSprite("Shell/Board/WaterCell/1111_1"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_2"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_3"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_4"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_5"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_6"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_7"),
														 new SerializableSprite("Shell/Board/WaterCell/1111_8"),
			};
		}

		/// <summary>
		/// A fresh deep clone on every call, so callers own and may change the result.
		/// </summary>
		public Widget GetWaterSplashWidget()
		{
			return waterSplashTemplate.DeepCloneFast<Widget>();
		}
		private ISprite[][] waterFrameSprites;

		/// <summary>
		/// Builds the tile mask from four cells: bit 0 for (x+1, y), bit 1 for (x, y), bit 2 for
		/// (x, y+1) and bit 3 for (x+1, y+1). For example, water only at (x, y) and (x, y+1) gives
		/// 2 + 4 = 6.
		/// </summary>
		private int GetWaterTextureNumber(int x, int y)
		{
			return GetWaterValue(x + 1, y) +
				   (GetWaterValue(x, y) << 1) +
				   (GetWaterValue(x, y + 1) << 2) +
				   (GetWaterValue(x + 1, y + 1) << 3);
		}

		/// <summary>
		/// Coordinates off the board give 0, so the mask can be computed for the border row and
		/// column at -1 and at the far edge.
		/// </summary>
		protected int GetWaterValue(int x, int y)
		{
			if (IsCellWithinBoard(x, y))
			{
				var cell = cells[x, y];
				if (cell != null && cell.IsWater)
				{
					return 1;
				}
			}
			
			return 0;
		}

		/// <summary>
		/// The grid is padded by one on every side, so board coordinates -1..width map to indices
		/// 0..width+1. Columns are filled in order from left to right, top to bottom within a
		/// column, which the variant pickers rely on: the left, upper and upper-left neighbours are
		/// already set.
		/// </summary>
		protected void InitializeWater()
		{
			waterDyingAnimations = new List<Widget>();
			waterPieces = new Water[width + 2, height + 2];
			int i = 0;
			for (int x = -1; x < width + 1; ++x)
			for (int y = -1; y < height + 1; ++y)
			{
				var num = GetWaterTextureNumber(x, y);
				// Mask 0 means no water touches this corner, so the slot stays null. The counter
				// still advances, so the fourth argument cycles 0 to 3 in loop order.
				if (num > 0)
					waterPieces[x + 1, y + 1] = new Water(num, GetWaterSpriteVariant(x, y, num), GetWaterAnimationVariant(x + 1, y + 1), i % 4);
				i++;
			}
		}

		/// <summary>
		/// Takes padded indices. The corner slot picks freely; elsewhere the left and upper
		/// neighbours' variants are removed from 0..2 when those neighbours exist and are past
		/// index 1, and a random remaining variant is chosen. At most two are removed, so at least
		/// one choice is always left.
		/// </summary>
		private int GetWaterAnimationVariant(int x, int y)
		{
			if (x < 1 && y < 1)
				return Mathf.RandomInt(3);

			List<int> lst = new List<int>(Enumerable.Range(0, 3));
			if (x > 1 && waterPieces[x - 1, y] != null)
				lst.Remove(waterPieces[x - 1, y].AnimationVariant);
			if (y > 1 && waterPieces[x, y - 1] != null)
				lst.Remove(waterPieces[x, y - 1].AnimationVariant);
			return lst[(new System.Random()).Next(0, lst.Count)];
		}
		
		/// <summary>
		/// Takes board coordinates and adds the padding offset; anything below -1 gives null.
		/// </summary>
		protected Water GetWaterAtPosition(int x, int y)
		{
			if (x < -1 || y < -1)
				return null;
			return waterPieces[x + 1, y + 1];
		}


		/// <summary>
		/// Single-sprite masks always use variant 0. Only the fully-covered mask (15) avoids
		/// repeating the variant of a left, upper or upper-left neighbour with the same mask, and
		/// it stops removing options when one is left. The other multi-sprite masks pick at random
		/// from all their variants.
		/// </summary>
		private int GetWaterSpriteVariant(int x, int y, int textureNumber)
		{
			ISprite[] vars = waterFrameSprites[textureNumber];
			if (vars.Length == 1)
				return 0;

			List<int> options = new List<int>(Enumerable.Range(0, vars.Length));
			void RemoveNeighbour(Water neighbour)
			{
				if (neighbour == null || neighbour.TextureNumber != textureNumber)
					return;
				if (options.Count > 1)
					options.Remove(neighbour.TextureVariant);
			}
	    
			if (textureNumber == BakingMoldFour)
			{
				RemoveNeighbour(GetWaterAtPosition(x - 1, y));
				RemoveNeighbour(GetWaterAtPosition(x, y - 1));
				RemoveNeighbour(GetWaterAtPosition(x - 1, y - 1));
			}

			return options[(new System.Random()).Next(0, options.Count)];
		}
		/// <summary>
		/// Padded water grid filled by InitializeWater; see GetWaterAtPosition for the offset.
		/// </summary>
		protected Water[,] waterPieces;
		protected List<Widget> waterDyingAnimations;
		protected List<List<Widget>> waterAnimations;
		#endregion
	}
}
