/*
 * Sets up the board's fixed 9x9 grid and its visual assets, and holds several per-frame helpers
 * for updating and drawing the board and answering wall queries. The constructor always allocates
 * the grids and the wall board. Only for a playable board does it load sprites, clone the board
 * scene, look up its named containers and hook render callbacks into them. The render helpers
 * share one pattern: collect widgets into a reused RenderChain, push a renderer state, set the
 * board frame's local-to-world transform, draw, then clear the chain for the next user. The wall
 * queries turn a cell coordinate into an index in the horizontal or vertical wall array and filter
 * the stored wall through DetectWall by detection mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public partial class Board
	{
		/// <summary>
		/// Draws one widget tinted with the given color, using the board frame's transform instead
		/// of the widget's own parent chain. It goes through the shared renderChain field, which is
		/// why the chain is cleared at the end: otherwise the next caller would draw this widget
		/// again. If the widget has no RenderChainBuilder, the chain stays empty and only the state
		/// push and pop happen.
		/// </summary>
		private void RenderWidgetInBoardSpace(Widget widget, Color4 color)
		{
			// The transform is read before the state push so that it is the board frame's current
			// transform when Transform2 is assigned inside the pushed state.
			Matrix32 localToWorldTransform = hdl.LocalToWorldTransform;
			widget.Color = color;
			widget.RenderChainBuilder?.AddToRenderChain(renderChain);
			RendererWrapper.Current.PushState((RenderState)30);
			RendererWrapper.Current.Transform2 = localToWorldTransform;
			RendererWrapper.Current.DrawRenderChain(renderChain);
			RendererWrapper.Current.PopState();
			renderChain.Clear();
		}

		/// <summary>
		/// Advances every baking mold animation by the frame delta; cells that are null or have no
		/// mold visual are skipped.
		/// </summary>
		private void UpdateBakingMolds(float delta)
		{
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					Cell cell = cells[i, j];
					if (cell != null && cell.BakingMoldVisual != null)
					{
						cell.BakingMoldVisual.Update(delta);
					}
				}
			}
		}

		/// <summary>
		/// Draws the water layer. It walks the grid with a one-cell margin on every side, coloring
		/// each water cell by its transition alpha. For longboards, cells next to the active area's
		/// cutout edges get a split, directional draw. Splash visuals, dying animations and water
		/// animations are gathered into waterRenderChain and drawn together at the end under a
		/// pushed renderer state.
		/// </summary>
		private void RenderWater(Color4 globalColor)
		{
			Vector2 cellSize = CellSize;
			Vector2 halfCell = cellSize * 0.5f;
			// Without a longboard, the rectangle is fixed at origin with size 8, and it is only
			// read when inLongboardArea is true.
			IntRectangle rect = (IsLongboard ? GetCellCutout() : new IntRectangle(0, 0, 8, 8));
			// The split-edge handling needs all three: not an editor board, a longboard, and a
			// valid active area index; -1 means no area is current.
			bool inLongboardArea = !IsEditorBoard() && IsLongboard && CurrentLongboardAreaIndex != -1;
			// Outside an active area the direction defaults to Horizontal, but the branch below
			// never reads it in that case.
			LongboardDirection direction = ((!inLongboardArea) ? LongboardDirection.Horizontal : LongboardActiveAreas[CurrentLongboardAreaIndex].Direction);
			// Rows run from -1 through height and columns from -1 through width, so for the 9x9
			// board indices -1..9 are visited. Note that i is the row (y) and j the column (x) in
			// every call below.
			for (int i = -1; i <= height; i++)
			{
				for (int j = -1; j <= width; j++)
				{
					Water waterAtPosition = GetWaterAtPosition(j, i);
					if (waterAtPosition == null)
					{
						continue;
					}
					int textureNumber = waterAtPosition.TextureNumber;
					// A texture number of zero or less means there is nothing to draw here, so
					// neither the sprite lookup nor the caustic update happens.
					if (textureNumber <= 0)
					{
						continue;
					}
					Vector2 cellPosition = TransitedPosition(j, i);
					Color4 firstColor;
					// Both colors start as default(Color4), whose alpha is 0. The second draw
					// below only happens in branches that assign secondColor.
					firstColor = default(Color4);
					Color4 secondColor;
					secondColor = default(Color4);
					// A thickness of 0 with Direction.Right is the plain case: every cell not on a
					// cutout edge passes these values to DrawClippedHelper.
					float thickness = 0f;
					Direction dir = Direction.Right;
					if (inLongboardArea)
					{
						// In a vertical area the checks compare the row against the cutout's
						// Bottom and Top. Example with rect.Bottom = 5: row 5 gets one draw, Down,
						// with its own alpha. Row 4 (i + 1 == 5) gets its own alpha plus row 5's
						// alpha as the second color. The checks run in order, so when two
						// conditions hold at once, the first one wins.
						if (direction == LongboardDirection.Vertical)
						{
							if (rect.Bottom == i)
							{
								firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
								thickness = 0.5f;
								dir = Direction.Down;
							}
							else if (rect.Bottom == i + 1)
							{
								firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
								secondColor = ModulateAlpha(globalColor, TransitedAlpha(j, i + 1));
								thickness = 0.5f;
								dir = Direction.Down;
							}
							else if (rect.Top == i + 1)
							{
								// At the top edge the roles swap: the first color comes from the
								// row below (i + 1) and the direction is Up, mirroring the bottom
								// edge.
								firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i + 1));
								secondColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
								thickness = 0.5f;
								dir = Direction.Up;
							}
							else if (rect.Top == i + 2)
							{
								firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i + 1));
								thickness = 0.5f;
								dir = Direction.Up;
							}
							else
							{
								firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
							}
						}
						else if (rect.Right == j)
						{
							firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
							thickness = 0.5f;
							dir = Direction.Right;
						}
						else if (rect.Right == j + 1)
						{
							firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
							secondColor = ModulateAlpha(globalColor, TransitedAlpha(j + 1, i));
							thickness = 0.5f;
							dir = Direction.Right;
						}
						else if (rect.Left == j + 1)
						{
							firstColor = ModulateAlpha(globalColor, TransitedAlpha(j + 1, i));
							secondColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
							thickness = 0.5f;
							dir = Direction.Left;
						}
						else if (rect.Left == j + 2)
						{
							firstColor = ModulateAlpha(globalColor, TransitedAlpha(j + 1, i));
							thickness = 0.5f;
							dir = Direction.Left;
						}
						else
						{
							firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
						}
					}
					else
					{
						firstColor = ModulateAlpha(globalColor, TransitedAlpha(j, i));
					}
					// The sprite is picked by texture number, then by the water cell's variant.
					ISprite sprite = waterFrameSprites[textureNumber][waterAtPosition.TextureVariant];
					// The second color is drawn first, with the opposite direction, so that the
					// first color's draw lands on top of it.
					if (secondColor.A > 0)
					{
						DrawClippedHelper(sprite, secondColor, cellPosition * cellSize + halfCell, cellSize, thickness, dir.Inverse());
					}
					DrawClippedHelper(sprite, firstColor, cellPosition * cellSize + halfCell, cellSize, thickness, dir);
					// Splash visuals are only queued here; they are drawn later with the rest of
					// waterRenderChain, under the state pushed after the loop.
					Cell cellSafe = GetCellSafe(j, i);
					if (cellSafe != null && cellSafe.Item != null && cellSafe.Item.WaterSplashVisual != null)
					{
						cellSafe.Item.WaterSplashVisual.RenderChainBuilder?.AddToRenderChain(waterRenderChain);
					}
					if (waterAtPosition.Caustic != null)
					{
						// Caustics take the same color as the cell's first draw, so they fade with
						// the cell's transition alpha.
						waterAtPosition.Caustic.Color = firstColor;
					}
				}
			}
			// The chain holds splash visuals from the loop plus the animations added below. It is
			// cleared in finally, so a throwing draw does not leave widgets queued for the next
			// frame.
			RendererWrapper.Current.PushState((RenderState)6);
			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
			try
			{
				foreach (Widget waterDyingAnimation in waterDyingAnimations)
				{
					waterDyingAnimation.RenderChainBuilder.AddToRenderChain(waterRenderChain);
				}
				// waterAnimations may be null and is checked; waterDyingAnimations is iterated
				// without a check.
				if (waterAnimations != null)
				{
					foreach (List<Widget> waterAnimation in waterAnimations)
					{
						foreach (Widget item in waterAnimation)
						{
							item.RenderChainBuilder.AddToRenderChain(waterRenderChain);
						}
					}
				}
				RendererWrapper.Current.DrawRenderChain(waterRenderChain);
			}
			finally
			{
				waterRenderChain.Clear();
			}
			RendererWrapper.Current.PopState();
		}

		/// <summary>
		/// Kite generator controllers and their three separate render chains, each filled and drawn
		/// on its own.
		/// </summary>
		public readonly List<PlayBoard.KiteGeneratorController> KiteGenerators = new List<PlayBoard.KiteGeneratorController>();

		private readonly RenderChain kiteGeneratorsRenderChain = new RenderChain();

		private readonly RenderChain kiteGeneratorsPeenWheelRenderChain = new RenderChain();

		private readonly RenderChain kiteGeneratorFxsRenderChain = new RenderChain();

		private readonly List<Widget> kiteGeneratorFxs = new List<Widget>();

		public UpdateBehaviourNode UpdateBehaviourNode { get; private set; }

		/// <summary>
		/// Width and Height expose the grid size set in the constructor, which is 9 for each.
		/// </summary>
		public int Width => width;

		public int Height => height;

		/// <summary>
		/// The board's frame, whose LocalToWorldTransform the render helpers use as their drawing
		/// transform.
		/// </summary>
		public Frame Frame => hdl;

		/// <summary>
		/// Maps a city to a board version by its underlying integer value: values below 3 give
		/// version 1, all others give 2. For example, (City)2 gives 1 and (City)3 gives 2.
		/// </summary>
		public static int VersionFromCity(City city)
		{
			if ((int)city < 3)
			{
				return 1;
			}
			return 2;
		}

		/// <summary>
		/// Shared by RenderWidgetInBoardSpace, which clears it after each draw.
		/// </summary>
		private readonly RenderChain renderChain = new RenderChain();

		/// <summary>
		/// Filled during RenderWater and cleared in its finally block.
		/// </summary>
		private RenderChain waterRenderChain = new RenderChain();

		public float BobEffectTime = 0.16f;

		public List<BoardItems.MatchAroundItem> MatchArounds = new List<BoardItems.MatchAroundItem>();

		public List<BoardItems.HiddenObject> HiddenObjects = new List<BoardItems.HiddenObject>();

		public List<PowerUpType> AllowedBonusesInSqueeze = new List<PowerUpType>();

		public float Speed = 1f;

		public WallDetectionMode DefaultWallDetection = WallDetectionMode.All;

		private float transitionTime = 0.5f;

		/// <summary>
		/// Transition lock flag and the two scale factors kept beside it for locked content.
		/// </summary>
		protected bool isTransitionLocked = true;

		protected float scaleUnderLock = 0.84f;

		protected float scaleUnderLockLine = 0.64f;

		private RenderChain uncoverFxsRenderChain = new RenderChain();

		private List<Widget> uncoverFxs = new List<Widget>();

		private RenderChain hiddenObjectRenderChain = new RenderChain();

		private readonly RenderChain conveyorsRenderChain = new RenderChain();

		private List<Cell> flyingItems = new List<Cell>();

		private RenderChain bombFXRenderChain = new RenderChain();

		private RenderChain keyRenderChain = new RenderChain();

		private RenderChain surpriseRewardRenderChain = new RenderChain();

		private RenderChain decorativeItemRenderChain = new RenderChain();

		private RenderChain decorativeLiteItemRenderChain = new RenderChain();

		private RenderChain ticketManiaItemRenderChain = new RenderChain();

		private RenderChain flyingRenderChain = new RenderChain();

		private readonly RenderChain carpetRenderChain = new RenderChain();

		public readonly List<LongboardActiveArea> LongboardActiveAreas = new List<LongboardActiveArea>();

		public bool HaveModifiedFallDirection => haveModifiedFallDirection;

		public List<BoardItems.WalkerPath> Paths = new List<BoardItems.WalkerPath>();

		public List<BoardItems.ConveyorBelt> ConveyorBelts = new List<BoardItems.ConveyorBelt>();

		public List<BoardItems.Conveyor> Conveyors = new List<BoardItems.Conveyor>();

		/// <summary>
		/// Creates a 9x9 board. The grids and the wall board are always allocated, as are the
		/// marble and cornerstone arrays, but those arrays are filled only when playableBoard is
		/// true. A non-playable board therefore keeps null sprite entries, no cloned scene and no
		/// render hooks. preloadedBoard, when given, replaces loading the board frame from disk.
		/// </summary>
		public Board(int version, bool playableBoard = true, Frame preloadedBoard = null)
		{
			SwapTime = DefaultSwapTime;
			this.version = version;
			width = 9;
			height = 9;
			// cells, desertWidgets and the wall board are all sized from width and height, so
			// these must be set first.
			cells = new Cell[width, height];
			desertWidgets = new Widget[width, height];
			this.playableBoard = playableBoard;
			baffleWallsBoard = new BaffleWallsBoard(width, height);
			marbleSprites = new ISprite[11];
			cornerstoneSprites = new ISprite[1];
			if (playableBoard)
			{
				BoardAnimsFrame = preloadedBoard ?? Node.Load<Frame>("Shell/Board");
				marbleSprites[0] = new SerializableSprite("Shell/Board/Items/Marble01");
				marbleSprites[1] = new SerializableSprite("Shell/Board/Items/Marble04");
				marbleSprites[2] = new SerializableSprite("Shell/Board/Items/Marble07");
				marbleSprites[3] = new SerializableSprite("Shell/Board/Items/Marble10");
				marbleSprites[4] = new SerializableSprite("Shell/Board/Items/Marble11");
				marbleSprites[5] = new SerializableSprite("Shell/Board/Items/Marble12");
				marbleSprites[6] = new SerializableSprite("Shell/Board/Items/Marble13");
				marbleSprites[7] = new SerializableSprite("Shell/Board/Items/Marble14");
				marbleSprites[8] = new SerializableSprite("Shell/Board/Items/Marble15");
				marbleSprites[9] = new SerializableSprite("Shell/Board/Items/Marble16");
				marbleSprites[10] = new SerializableSprite("Shell/Board/Items/Marble17");
				cornerstoneSprites[0] = new SerializableSprite("Shell/Board/Items/ConerStone");
				timeBonusSprite = new SerializableSprite("Shell/Board/Items/timeBonus");
				fieldSprite = new SerializableSprite("Shell/Board/FieldACell");
				highlightSprites = new ISprite[3];
				highlightSprites[0] = new SerializableSprite("Shell/Board/Items/Add");
				highlightSprites[1] = new SerializableSprite("Shell/Board/Items/VWallHighlight");
				highlightSprites[2] = new SerializableSprite("Shell/Board/Items/HWallHighlight");
				selectionSprite = new SerializableSprite("Shell/Board/Items/Ramka");
				chain1SpriteFlat = new SerializableSprite("Shell/Board/Items/NEWChains/Chain01");
				chain2SpriteFlat = new SerializableSprite("Shell/Board/Items/NEWChains/Chain02");
				// Only entries whose second index is not above the first are filled: [0,0],
				// [1,0..1] and [2,0..2]. The rest stay null.
				blockedSprites = new ISprite[3, 3];
				blockedSprites[0, 0] = new SerializableSprite("Shell/Board/Items/Obstacle1");
				blockedSprites[1, 0] = new SerializableSprite("Shell/Board/Items/Obstacle1");
				blockedSprites[1, 1] = new SerializableSprite("Shell/Board/Items/Obstacle2Layers");
				blockedSprites[2, 0] = new SerializableSprite("Shell/Board/Items/Obstacle1");
				blockedSprites[2, 1] = new SerializableSprite("Shell/Board/Items/Obstacle2Layers");
				blockedSprites[2, 2] = new SerializableSprite("Shell/Board/Items/Obstacle3Layers");
				armorSprites = new ISprite[2];
				armorSprites[0] = new SerializableSprite("Shell/Board/FieldB");
				armorSprites[1] = new SerializableSprite("Shell/Board/FieldC");
				horizontalBonusSprites = new ISprite[11];
				horizontalBonusSprites[0] = new SerializableSprite("Shell/Board/Bonuses/Horiz01");
				horizontalBonusSprites[1] = new SerializableSprite("Shell/Board/Bonuses/Horiz04");
				horizontalBonusSprites[2] = new SerializableSprite("Shell/Board/Bonuses/Horiz07");
				horizontalBonusSprites[3] = new SerializableSprite("Shell/Board/Bonuses/Horiz10");
				horizontalBonusSprites[4] = new SerializableSprite("Shell/Board/Bonuses/Horiz11");
				horizontalBonusSprites[5] = new SerializableSprite("Shell/Board/Bonuses/Horiz12");
				horizontalBonusSprites[6] = new SerializableSprite("Shell/Board/Bonuses/Horiz13");
				horizontalBonusSprites[7] = new SerializableSprite("Shell/Board/Bonuses/Horiz14");
				horizontalBonusSprites[8] = new SerializableSprite("Shell/Board/Bonuses/Horiz15");
				horizontalBonusSprites[9] = new SerializableSprite("Shell/Board/Bonuses/Horiz16");
				horizontalBonusSprites[10] = new SerializableSprite("Shell/Board/Bonuses/Horiz17");
				verticalBonusSprites = new ISprite[11];
				verticalBonusSprites[0] = new SerializableSprite("Shell/Board/Bonuses/Vert01");
				verticalBonusSprites[1] = new SerializableSprite("Shell/Board/Bonuses/Vert04");
				verticalBonusSprites[2] = new SerializableSprite("Shell/Board/Bonuses/Vert07");
				verticalBonusSprites[3] = new SerializableSprite("Shell/Board/Bonuses/Vert10");
				verticalBonusSprites[4] = new SerializableSprite("Shell/Board/Bonuses/Vert11");
				verticalBonusSprites[5] = new SerializableSprite("Shell/Board/Bonuses/Vert12");
				verticalBonusSprites[6] = new SerializableSprite("Shell/Board/Bonuses/Vert13");
				verticalBonusSprites[7] = new SerializableSprite("Shell/Board/Bonuses/Vert14");
				verticalBonusSprites[8] = new SerializableSprite("Shell/Board/Bonuses/Vert15");
				verticalBonusSprites[9] = new SerializableSprite("Shell/Board/Bonuses/Vert16");
				verticalBonusSprites[10] = new SerializableSprite("Shell/Board/Bonuses/Vert17");
				bombBonusSprites = new ISprite[11];
				bombBonusSprites[0] = new SerializableSprite("Shell/Board/Bonuses/Bomb01");
				bombBonusSprites[1] = new SerializableSprite("Shell/Board/Bonuses/Bomb04");
				bombBonusSprites[2] = new SerializableSprite("Shell/Board/Bonuses/Bomb07");
				bombBonusSprites[3] = new SerializableSprite("Shell/Board/Bonuses/Bomb10");
				bombBonusSprites[4] = new SerializableSprite("Shell/Board/Bonuses/Bomb11");
				bombBonusSprites[5] = new SerializableSprite("Shell/Board/Bonuses/Bomb12");
				bombBonusSprites[6] = new SerializableSprite("Shell/Board/Bonuses/Bomb13");
				bombBonusSprites[7] = new SerializableSprite("Shell/Board/Bonuses/Bomb14");
				bombBonusSprites[8] = new SerializableSprite("Shell/Board/Bonuses/Bomb15");
				bombBonusSprites[9] = new SerializableSprite("Shell/Board/Bonuses/Bomb16");
				bombBonusSprites[10] = new SerializableSprite("Shell/Board/Bonuses/Bomb17");
				FlashBombBaseSprite = new SerializableSprite("Shell/Board/Bonuses/LightningBase");
				FlashBombCoreSprite = new SerializableSprite("Shell/Board/Bonuses/Lightning");
				crackSprite = new SerializableSprite("Shell/Board/Items/crack");
				circleSprite = new SerializableSprite("Shell/Board/circle");
				deepDesertSprite = new SerializableSprite("Shell/Board/Items/deep_desert");
				// The first loop produces names 01..09 with a leading zero, for indices 0..8. The
				// second produces 10 upward, for indices 9 through BakingMoldFour - 1.
				frameSprites = new ISprite[BakingMoldFour];
				for (int i = 0; i < 9; i++)
				{
					frameSprites[i] = new SerializableSprite("Shell/Board/Frame/0" + (i + 1));
				}
				for (int j = 9; j < BakingMoldFour; j++)
				{
					frameSprites[j] = new SerializableSprite("Shell/Board/Frame/" + (j + 1));
				}
				frameCornersSprite = new SerializableSprite("Shell/Board/Frame/Coners");
				paperSprites = new ISprite[4];
				paperSprites[0] = new SerializableSprite("Shell/Board/Items/Obstacle1");
				paperSprites[1] = new SerializableSprite("Shell/Board/Items/Obstacle2");
				paperSprites[2] = new SerializableSprite("Shell/Board/Items/Obstacle2");
				paperSprites[3] = new SerializableSprite("Shell/Board/Items/Obstacle3");
				// The scene is cloned so each board owns its own widget tree. It is placed at the
				// origin and sized to 9x9 cells, and the named containers below are looked up in
				// that clone.
				anims = BoardAnimsFrame.FindNode("BoardScene").Clone() as Widget;
				anims.Position = Vector2.Zero;
				anims.Size = new Vector2(width, height) * CellSize;
				marbleAnims = anims["MarbleAnims"];
				blockerBombsContainer = anims["BlockerBombs"];
				blockerBombsClippedContainer = anims["BlockerBombsClipped"];
				topBlockerBombsContainer = anims["TopBlockerBombs"];
				overlays = anims["Overlays"];
				iceContainer = anims["IceContainer"];
				gravityFXContainer = anims["GravityFXContainer"];
				lockContainer = anims["LockContainer"];
				topLockContainer = anims["TopLockContainer"];
				bonusesContainer = anims["BonusesContainer"];
				blockedBonusesContainer = anims["BlockedBonusesContainer"];
				walkersContainer = anims["WalkersContainer"];
				GeneratorContainer = anims["GeneratorContainer"];
				conveyorHighlightsContainer = anims["ConveyorHighlightsContainer"];
				desertEffect = anims["DesertEffect"];
				desertMask = anims["DesertMask"];
				surpriseRewardContainer = anims["SurpriseRewardContainer"];
				wrappedCandiesContainer = anims["WrappedCandiesContainer"];
				kiteGeneratorsContainer = anims["KiteGeneratorsContainer"];
				tilesContainer = anims["TileFxsContainer"];
				// Collects every Image named Render under the desert effect. desertRenderOffsets
				// stores each one's position at load time, index-aligned with desertRender.
				desertRender = ((IEnumerable<Image>)desertEffect.DescendantsOf<Image>("Render")).ToArray();
				desertRenderOffsets = new Vector2[desertRender.Length];
				for (int k = 0; k < desertRender.Length; k++)
				{
					desertRenderOffsets[k] = desertRender[k].Position;
				}
				animatedCarpetShowing = new Widget[width, height];
				// These callbacks run when their containers are rendered, so the board's custom
				// drawing is layered at those containers' places in the scene order.
				lockContainer.AddEventOnRendered(OnAfterWidgetsRendered);
				bonusesContainer.AddEventOnRendered(RenderFreeBonuses);
				blockedBonusesContainer.AddEventOnRendered(RenderBlockedBonuses);
				(overlays as Frame).AddEventOnRendered(RenderAfterDesert);
				(anims["MarbleAnimsOverlays"] as Frame).AddEventOnRendered(RenderAfterItemAnimations);
				(anims["BlockerBombsOverlay"] as Frame).AddEventOnRendered(BlockerBombsOverlayRender);
				// Both palettes come from the loaded board frame, not the clone.
				palette = CreatePalette(BoardAnimsFrame["Palette/UsualPalette"]);
				gradientPalette = CreatePalette(BoardAnimsFrame["Palette/GradientPalette"]);
				// When NoTransitionEffect is set, the transition effect is skipped right away
				// during construction.
				if (NoTransitionEffect)
				{
					SkipTransitionEffect();
				}
				horizontalWallsSprites = new ISprite[4];
				horizontalWallsSprites[0] = new SerializableSprite("Shell/Board/Items/WallH_lv1");
				horizontalWallsSprites[1] = new SerializableSprite("Shell/Board/Items/WallH_lv2");
				horizontalWallsSprites[2] = new SerializableSprite("Shell/Board/Items/WallH_lv3");
				horizontalWallsSprites[3] = new SerializableSprite("Shell/Board/Items/WallH");
				verticalWallsSprites = new ISprite[4];
				verticalWallsSprites[0] = new SerializableSprite("Shell/Board/Items/WallV_lv1");
				verticalWallsSprites[1] = new SerializableSprite("Shell/Board/Items/WallV_lv2");
				verticalWallsSprites[2] = new SerializableSprite("Shell/Board/Items/WallV_lv3");
				verticalWallsSprites[3] = new SerializableSprite("Shell/Board/Items/WallV");
				stickerSprites = new ISprite[5];
				stickerSprites[0] = new SerializableSprite("Shell/Board/Items/Sticker1");
				stickerSprites[1] = new SerializableSprite("Shell/Board/Items/Sticker2Layers");
				stickerSprites[2] = new SerializableSprite("Shell/Board/Items/Sticker3Layers");
				stickerSprites[3] = new SerializableSprite("Shell/Board/Items/Sticker2");
				stickerSprites[4] = new SerializableSprite("Shell/Board/Items/Sticker3");
				pathSprites = new ISprite[BakingMoldFour];
				pathSprites[0] = new SerializableSprite("Shell/Board/Path/Left-Up");
				pathSprites[1] = new SerializableSprite("Shell/Board/Path/Left-Right");
				pathSprites[2] = new SerializableSprite("Shell/Board/Path/Left-Down");
				pathSprites[3] = new SerializableSprite("Shell/Board/Path/Up-Right");
				pathSprites[4] = new SerializableSprite("Shell/Board/Path/Up-Down");
				pathSprites[5] = new SerializableSprite("Shell/Board/Path/Right-Down");
				pathSprites[6] = new SerializableSprite("Shell/Board/Path/Left");
				pathSprites[7] = new SerializableSprite("Shell/Board/Path/Up");
				pathSprites[8] = new SerializableSprite("Shell/Board/Path/Right");
				pathSprites[9] = new SerializableSprite("Shell/Board/Path/Down");
				pathSprites[10] = new SerializableSprite("Shell/Board/Path/Caps/Down");
				pathSprites[11] = new SerializableSprite("Shell/Board/Path/Caps/Left");
				pathSprites[12] = new SerializableSprite("Shell/Board/Path/Caps/Up");
				pathSprites[13] = new SerializableSprite("Shell/Board/Path/Caps/Right");
				pathSprites[14] = new SerializableSprite("Shell/Board/Path/Target");
				// Each index's file name is that index written as four binary digits; for example,
				// index 5 maps to 0101 and index 15 to 1111.
				carpetFrameSprites = new ISprite[16];
				carpetFrameSprites[0] = new SerializableSprite("Shell/Board/FrameCarpet/0000");
				carpetFrameSprites[1] = new SerializableSprite("Shell/Board/FrameCarpet/0001");
				carpetFrameSprites[2] = new SerializableSprite("Shell/Board/FrameCarpet/0010");
				carpetFrameSprites[3] = new SerializableSprite("Shell/Board/FrameCarpet/0011");
				carpetFrameSprites[4] = new SerializableSprite("Shell/Board/FrameCarpet/0100");
				carpetFrameSprites[5] = new SerializableSprite("Shell/Board/FrameCarpet/0101");
				carpetFrameSprites[6] = new SerializableSprite("Shell/Board/FrameCarpet/0110");
				carpetFrameSprites[7] = new SerializableSprite("Shell/Board/FrameCarpet/0111");
				carpetFrameSprites[8] = new SerializableSprite("Shell/Board/FrameCarpet/1000");
				carpetFrameSprites[9] = new SerializableSprite("Shell/Board/FrameCarpet/1001");
				carpetFrameSprites[10] = new SerializableSprite("Shell/Board/FrameCarpet/1010");
				carpetFrameSprites[11] = new SerializableSprite("Shell/Board/FrameCarpet/1011");
				carpetFrameSprites[12] = new SerializableSprite("Shell/Board/FrameCarpet/1100");
				carpetFrameSprites[13] = new SerializableSprite("Shell/Board/FrameCarpet/1101");
				carpetFrameSprites[14] = new SerializableSprite("Shell/Board/FrameCarpet/1110");
				carpetFrameSprites[15] = new SerializableSprite("Shell/Board/FrameCarpet/1111");
				// Entry 0 is the same 1111 sprite as carpetFrameSprites[15]; entries 1..8 are its
				// numbered variants.
				carpetDiversedCenterSprites = new ISprite[9];
				carpetDiversedCenterSprites[0] = new SerializableSprite("Shell/Board/FrameCarpet/1111");
				carpetDiversedCenterSprites[1] = new SerializableSprite("Shell/Board/FrameCarpet/1111_1");
				carpetDiversedCenterSprites[2] = new SerializableSprite("Shell/Board/FrameCarpet/1111_2");
				carpetDiversedCenterSprites[3] = new SerializableSprite("Shell/Board/FrameCarpet/1111_3");
				carpetDiversedCenterSprites[4] = new SerializableSprite("Shell/Board/FrameCarpet/1111_4");
				carpetDiversedCenterSprites[5] = new SerializableSprite("Shell/Board/FrameCarpet/1111_5");
				carpetDiversedCenterSprites[6] = new SerializableSprite("Shell/Board/FrameCarpet/1111_6");
				carpetDiversedCenterSprites[7] = new SerializableSprite("Shell/Board/FrameCarpet/1111_7");
				carpetDiversedCenterSprites[8] = new SerializableSprite("Shell/Board/FrameCarpet/1111_8");
				clipSprite = new SerializableSprite("Shell/Board/Items/PaperClip");
				trashSprites = new ISprite[3];
				trashSprites[0] = new SerializableSprite("Shell/Board/Items/Trash1");
				trashSprites[1] = new SerializableSprite("Shell/Board/Items/Trash2");
				trashSprites[2] = new SerializableSprite("Shell/Board/Items/Trash3");
				randomItemSprite = new SerializableSprite("Shell/Board/Items/Random");
				randomItemForMatch3TestSprite = new SerializableSprite("Shell/Ui/Editor/RandomItem");
				iceBombIcoSprite = new SerializableSprite("Shell/Board/Items/IceBombIco");
				timeBombIcoSprite = new SerializableSprite("Shell/Board/Items/Bomb");
				extraMovesBombSprites = new ISprite[3];
				extraMovesBombSprites[0] = new SerializableSprite("Shell/Board/Items/AddMoves1");
				extraMovesBombSprites[1] = new SerializableSprite("Shell/Board/Items/AddMoves2");
				extraMovesBombSprites[2] = new SerializableSprite("Shell/Board/Items/AddMoves3");
				// Event item templates load only while their event allows it; otherwise the
				// template fields are not assigned here.
				if (The.EventManager.DecorativeEvent.IsActiveAndNotCompleted())
				{
					decorativeItemTemplate = Node.Load<Widget>(The.EventManager.DecorativeEvent.GetDecorativeItemPath());
				}
				if (The.EventManager.DecorativeEventLite.CanSpawnBoardItems())
				{
					decorativeLiteItemTemplate = Node.Load<Widget>(The.EventManager.DecorativeEventLite.GetDecorativeItemPath());
				}
				if (The.EventManager.TicketMania.CanSpawnBoardItems())
				{
					ticketManiaItemTemplate = Node.Load<Widget>(The.EventManager.TicketMania.GetBoardItemPath());
				}
				// These two initializers run last, after BoardAnimsFrame and the sprite arrays are
				// set.
				InitializeBakingMoldTextures();
				InitializeWaterTextures();
			}
			// Created for both playable and non-playable boards.
			generatorCells = new List<Cell>();
		}

		/// <summary>
		/// Decides whether a stored wall counts under a detection mode. Default is first replaced
		/// by DefaultWallDetection. All (or Default, if that is the default) counts any wall except
		/// None. OnlyUnbreakable counts only Wall.Unbreakable, and OnlyBreakable counts only
		/// Level1, Level2 and Level3. Wall.None with any mode, and every other mode, gives false.
		/// </summary>
		protected bool DetectWall(Wall wall, WallDetectionMode mode)
		{
			if (mode == WallDetectionMode.Default)
			{
				mode = DefaultWallDetection;
			}
			// Reaching true directly needs mode All or Default and a wall other than None.
			// Everything else falls into the narrower checks below.
			if ((mode != WallDetectionMode.All && mode != WallDetectionMode.Default) || wall == Wall.None)
			{
				if (mode != WallDetectionMode.OnlyUnbreakable || wall != Wall.Unbreakable)
				{
					if (mode == WallDetectionMode.OnlyBreakable)
					{
						if (wall != Wall.Level1 && wall != Wall.Level2)
						{
							return wall == Wall.Level3;
						}
						return true;
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Row 0 has nothing above it, so y &lt;= 0 gives false. Otherwise the wall sits at
		/// horizontalWalls[x, y - 1]: the wall above (3, 4) is the same entry as the wall below (3,
		/// 3).
		/// </summary>
		public bool IsWallAbove(int x, int y, WallDetectionMode mode = WallDetectionMode.Default)
		{
			if (x < 0 || x >= width || y <= 0 || y >= height)
			{
				return false;
			}
			return DetectWall(baffleWallsBoard.horizontalWalls[x, y - 1], mode);
		}

		/// <summary>
		/// Reads horizontalWalls[x, y], so horizontal wall index y lies between rows y and y + 1.
		/// Coordinates outside the board give false instead of throwing.
		/// </summary>
		public bool IsWallBelow(int x, int y, WallDetectionMode mode = WallDetectionMode.Default)
		{
			if (x < 0 || x >= width || y < 0 || y >= height)
			{
				return false;
			}
			return DetectWall(baffleWallsBoard.horizontalWalls[x, y], mode);
		}

		/// <summary>
		/// Column 0 has nothing on its left, so x &lt;= 0 gives false. Otherwise the wall sits at
		/// verticalWalls[x - 1, y]: the wall left of (4, 2) is verticalWalls[3, 2].
		/// </summary>
		public bool IsWallOnLeft(int x, int y, WallDetectionMode mode = WallDetectionMode.Default)
		{
			if (x <= 0 || x >= width || y < 0 || y >= height)
			{
				return false;
			}
			return DetectWall(baffleWallsBoard.verticalWalls[x - 1, y], mode);
		}
	}
}
