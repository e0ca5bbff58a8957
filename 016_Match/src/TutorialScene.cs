/*
 * Shows one tutorial dialog at a time, built from cached scene frames, with optional accent and
 * highlight widgets laid over target rectangles taken from TutorialInfo. The constructor only
 * registers the scene in Instance; the dialog exists once ReloadFrame runs, which picks placement
 * and size through CalcDialogOptions, rebuilds the frame when either changes, then repositions
 * accents, highlights and bubble groups. Update, attached to the dialog root, accumulates shown
 * time that gates user-driven closing, fires the accent hit callback and can relayout every frame.
 * CloseDialog tears the dialog down and, when asked, clears Instance and fires
 * Info.ReleaseCallback. Frames and assets are cached statically and shared by all scenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Sam;
using RainbowDash;

namespace Match
{
	public partial class TutorialScene : ITutorial
	{
		public readonly TutorialInfo Info;
		public TutorialSceneDialog Dialog { get { return dialog; } }
		/// <summary>
		/// True before the first ReloadFrame, because dialog is still null, and again after
		/// CloseDialog nulls it.
		/// </summary>
		public bool Closed { get { return dialog == null || dialog.IsClosed; } }

		/// <summary>
		/// Used only when Info.Intro is false; when null, the skin comes from city.GetSamSkin().
		/// </summary>
		private SamSkin? skin;
		private TutorialSceneDialog dialog;
		private Layer layer;

		/// <summary>
		/// Last applied placement and size. ReloadFrame rebuilds the frame when either differs, and
		/// Update compares only the placement.
		/// </summary>
		private TutorialPlacement? prevPlacement = null;
		private TutorialSize? prevSize = null;
		/// <summary>
		/// Clone of the "Fade" asset holding the background and accent images; null until
		/// ReloadAccent first creates it for the current dialog.
		/// </summary>
		private Widget accentContainer;
		/// <summary>
		/// One clone of the highlight asset per target rectangle; null until ReloadHighlight
		/// creates them, and reset to null on every frame rebuild.
		/// </summary>
		private Widget[] highlightWidgets;
		private Widget[] accentWidgets;
		private TutorialCloseMode closeMode;
		/// <summary>
		/// Widget whose input is polled for presses: the dialog root by default, and the world or
		/// Info.ForceInputSource in non-blocking and click-through modes.
		/// </summary>
		private Widget inputSource;
		/// <summary>
		/// Rotation of each freshly cloned highlight, used as the base angle for the arrow
		/// orientation search.
		/// </summary>
		private float[] initialHighlightRotations;
		/// <summary>
		/// Compared with Info.CompulsoryShowTime by the Next, close, close-request and
		/// click-through paths, so none of them can close the dialog earlier.
		/// </summary>
		private float elapsedSinceShown;
		/// <summary>
		/// Set after CloseButtonClicked fires the accent hit callback, so Update does not fire it a
		/// second time.
		/// </summary>
		private bool areaHitCallbackCalledByClosingDialogMethod;
		private City? city;

		#region Tutorial Bubbles Positions
		/// <summary>
		/// Group positions captured before the portrait shift, so repeated reloads place the group
		/// at original plus offset instead of stacking the offset.
		/// </summary>
		private Vector2? topBigBubbleInitialPosition;
		private Vector2? topSmallBubbleInitialPosition;
		private Vector2? bottomBigBubbleInitialPosition;
		private Vector2? bottomSmallBubbleInitialPosition;
		#endregion // Tutorial Bubbles Positions

		/// <summary>
		/// Only one scene is tracked. A previous scene that is still open is closed immediately,
		/// which runs its release callback and clears Instance before this scene takes its place.
		/// </summary>
		public TutorialScene(TutorialInfo info, Layer layer = Layer.DialogTutorial, City? city = null, SamSkin? samSkin = null, Frame customScene = null)
		{
			Info = info;
			this.city = city;
			this.skin = samSkin;
			this.customScene = customScene;
			this.layer = layer;

			if (Instance != null && !Instance.Closed)
			{
				Instance.Close(immediate: true);
			}

			Instance = this;
		}

		/// <summary>
		/// When no rectangles are passed, they are recomputed from Info. The frame reuses the
		/// cached scene for the chosen placement unless customScene is set.
		/// </summary>
		public void ReloadFrame(Rectangle[] targetRectangles = null)
		{
			targetRectangles = targetRectangles == null ? CalcTargetRectangles() : targetRectangles;
			Tuple<TutorialPlacement, TutorialSize> options = CalcDialogOptions(The.World.Size, Info, targetRectangles);
			// The frame is rebuilt only on first show or when the placement or size changes. Otherwise only
			// accents and highlights are repositioned.
			if (dialog == null || prevPlacement != options.Item1 || prevSize != options.Item2)
			{
				// With Auto, a Fade or None accent gives ManualBlocking and any other accent gives
				// ManualNonBlocking. For example, Auto with a Circle accent becomes
				// ManualNonBlocking; any explicit mode is kept as it is.
				closeMode = Info.CloseMode == TutorialCloseMode.Auto ?
				            (Info.Accent == TutorialAccent.Fade || Info.Accent == TutorialAccent.None ? TutorialCloseMode.ManualBlocking : TutorialCloseMode.ManualNonBlocking) :
				            	Info.CloseMode;

				var tapAnywhere = closeMode == TutorialCloseMode.TapAnywhere;

				// The clone keeps the edits below out of the shared cached frame.
				Frame frameNode = (Frame)(customScene ?? GetCachedFrame(options.Item1)).DeepCloneFast();

				// For example, Bottom with Small gives "BottomGroupSmall", the only bubble group
				// kept from the frame.
				var scaleGroupName = string.Format("{0}Group{1}", options.Item1, options.Item2);

				// Walks backwards so removals do not shift the unvisited indices; BtnBack survives
				// only in tap-anywhere mode.
				for (int i = frameNode.Nodes.Count - 1; i >= 0; i--)
				{
					if (frameNode.Nodes[i].Id != scaleGroupName && 
					    (tapAnywhere ? frameNode.Nodes[i].Id != "BtnBack" : true))
					{
						frameNode.Nodes[i].UnlinkAndDispose();
					}
				}

				// The old dialog is closed without the release callback, so Instance and
				// ReleaseCallback are untouched. It closes immediately only when a previous
				// placement exists and differs; a size-only change closes with animation.
				CloseDialog(prevPlacement.HasValue && prevPlacement != options.Item1, false);
				
				// Accents and highlights were attached to the old dialog root, so they are
				// disposed and nulled here, which makes ReloadAccent and ReloadHighlight recreate
				// them on the new root.
				if (accentContainer != null)
				{
					accentContainer.UnlinkAndDispose();
					accentContainer = null;
				}

				if (highlightWidgets != null)
				{
					foreach (Widget widget in highlightWidgets)
					{
						widget.UnlinkAndDispose();
					}

					highlightWidgets = null;
				}
				
				if (accentWidgets != null)
				{
					foreach (Widget widget in accentWidgets)
					{
						widget.UnlinkAndDispose();
					}
					
					accentWidgets = null;
				}
				
				// CreateDialog throws if a dialog still exists, so this must follow CloseDialog,
				// which nulls it.
				CreateDialog(frameNode);

				inputSource = dialog.Root;

				// The Next and Skip buttons are looked up and wired only for the Top frame; Skip
				// is hidden unless Info.EnableCloseButton is set.
				if (options.Item1 == TutorialPlacement.Top)
				{
					var btnSkipTutorial = dialog.Root["BtnSkipTutorial"] as Button;
					var btnNext = dialog.Root["BtnNext"] as Button;

					if (!Info.EnableCloseButton)
					{
						btnSkipTutorial.Visible = false;
					}

					btnNext.Clicked += NextButtonClicked;
					btnSkipTutorial.Clicked += CloseButtonClicked;
				}

				if (tapAnywhere)
				{
					var btnBack = dialog.Root.Nodes.First(n => n.Id == "BtnBack").AsWidget;
					btnBack.Clicked += () =>
					{
						CloseButtonClicked();
					};
				}
				else if (closeMode == TutorialCloseMode.ManualNonBlocking)
				{
					// Releasing input lets taps reach the game, so presses are read from the world
					// or the forced source instead of the dialog.
					dialog.Root.Input.ReleaseAll();
					inputSource = Info.ForceInputSource != null ? Info.ForceInputSource : The.World;
				}
				else if (closeMode == TutorialCloseMode.ClickThrough)
				{
					dialog.Root.Input.ReleaseAll();
					inputSource = Info.ForceInputSource != null ? Info.ForceInputSource : The.World;

					// Click-through mode also closes on the next press anywhere, via a task on the
					// dialog root.
					dialog.Root.Tasks.Add(CloseOnClickTask());
				}
			}
		
			// These run on every call, even without a rebuild, so accents and highlights follow
			// the current target rectangles.
			ReloadAccent(targetRectangles);
			ReloadHighlight(targetRectangles);
			IPhone10WasMistake(options.Item1, options.Item2);

			prevPlacement = options.Item1;
			prevSize = options.Item2;
		}
		
		/// <summary>
		/// Checks once per frame until the scene is closed. A press before the compulsory show time
		/// ends is ignored by CloseButtonClicked, so the task keeps waiting.
		/// </summary>
		private IEnumerator<object> CloseOnClickTask()
		{
			while (!Closed)
			{
				if (inputSource.Input.WasMousePressed(0))
				{
					CloseButtonClicked();
				}

				yield return null;
			}
		}

		/// <summary>
		/// Unlike the buttons, does not wait for the compulsory show time, and always fires the
		/// release callback when a dialog exists.
		/// </summary>
		public void Close(bool immediate = false)
		{
			CloseDialog(immediate, true);
		}

		/// <summary>
		/// Runs only when Toolbox.IsIPhoneX() is true. In portrait, Top groups go 60 units down and
		/// Bottom groups 40 units up from their remembered position. For example, a Top Big group
		/// first seen at y=100 is stored as 100 and set to 160; a later reload sets 160 again, not
		/// 220.
		/// </summary>
		private void IPhone10WasMistake(TutorialPlacement placement, TutorialSize size)
		{
			if (Toolbox.IsIPhoneX())
			{
				Widget group = dialog.Root[string.Format("{0}Group{1}", placement, size)];

				if (placement == TutorialPlacement.Top)
				{
					if (Application.Instance.IsPortraitOrientation)
					{
						if (size == TutorialSize.Big)
						{
							if (!this.topBigBubbleInitialPosition.HasValue)
							{
								this.topBigBubbleInitialPosition = group.Position;
							}
							group.Position = this.topBigBubbleInitialPosition.Value + new Vector2(0, 60);
						}
						else if (size == TutorialSize.Small)
						{
							if (!this.topSmallBubbleInitialPosition.HasValue)
							{
								this.topSmallBubbleInitialPosition = group.Position;
							}
							group.Position = this.topSmallBubbleInitialPosition.Value + new Vector2(0, 60);
						}
					}
					else
					{
						// In landscape the shift is undone once if a position was remembered, then
						// cleared so the next portrait pass captures a fresh origin.
						if (this.topSmallBubbleInitialPosition.HasValue || this.topBigBubbleInitialPosition.HasValue)
						{
							group.Position -= new Vector2(0, 60);
						}

						this.topSmallBubbleInitialPosition = null;
						this.topBigBubbleInitialPosition = null;
					}
				}
				else if (placement == TutorialPlacement.Bottom)
				{
					if (Application.Instance.IsPortraitOrientation)
					{
						if (size == TutorialSize.Big)
						{
							if (!this.bottomBigBubbleInitialPosition.HasValue)
							{
								this.bottomBigBubbleInitialPosition = group.Position;
							}
							group.Position = this.bottomBigBubbleInitialPosition.Value - new Vector2(0, 40);
						}
						else if (size == TutorialSize.Small)
						{
							if (!this.bottomSmallBubbleInitialPosition.HasValue)
							{
								this.bottomSmallBubbleInitialPosition = group.Position;
							}
							group.Position = this.bottomSmallBubbleInitialPosition.Value - new Vector2(0, 40);
						}
					}
					else
					{
						if (this.bottomSmallBubbleInitialPosition.HasValue || this.bottomBigBubbleInitialPosition.HasValue)
						{
							group.Position += new Vector2(0, 40);
						}

						this.bottomSmallBubbleInitialPosition = null;
						this.bottomBigBubbleInitialPosition = null;
					}
				}
			}
		}

		/// <summary>
		/// Builds the accent container once per dialog: it tints the background by DimMode, makes
		/// one accent image per rectangle, keeps only the background and those images, stretches
		/// the container over the dialog root and plays its Show animation.
		/// </summary>
		private void ReloadAccent(Rectangle[] rects = null)
		{
			rects = rects == null ? CalcTargetRectangles() : rects;

			if (Info.Accent != TutorialAccent.None)
			{
				if (accentContainer == null)
				{
					accentContainer = GetCachedAsset("Fade").DeepCloneFast<Widget>();
					var imgGroup = accentContainer["ImgGroup"];
					var accentName = "Accent" + GetAccentName(Info.Accent);

					var dimMode = Info.DimMode;
					var background = imgGroup["Background"];

					// Only these three modes change the tint; any other mode keeps the asset's own
					// background color.
					switch (dimMode)
					{
						case TutorialBackgroundDim.Medium:
							background.Color = new Color4(47, 112, 153, 210);
							break;

						case TutorialBackgroundDim.Light:
							background.Color = new Color4(111, 174, 211, 228);
							break;

						case TutorialBackgroundDim.Dark:
							background.Color = new Color4(32, 82, 106, 229);
							break;

						default:
							break;
					}

					accentWidgets = new Widget[rects.Length];

					for (int i = 0; i < rects.Length; i++)
					{
						accentWidgets[i] = imgGroup[accentName].DeepCloneFast<Widget>();
						accentWidgets[i].InsertAfter(imgGroup[accentName]);
					}

					// The clones keep the template's Id, so after the template is unlinked they
					// survive the sweep below, which removes every other child.
					imgGroup[accentName].Unlink();

					for (int i = imgGroup.Nodes.Count - 1; i >= 0; i--)
					{
						if (imgGroup.Nodes[i].Id != "Background" && imgGroup.Nodes[i].Id != accentName)
						{
							imgGroup.Nodes[i].UnlinkAndDispose();
						}
					}

					dialog.Root.AddNode(accentContainer);

					Expand(accentContainer);

					accentContainer.RunAnimation("Show");
				}

				// Cell mode places images at the centers returned by Info.CalcCellMask. Each image
				// is 1.2 times the cell size, which defaults to 90, so 90 becomes 108.
				if (Info.Accent == TutorialAccent.Cell)
				{
					var cellCenters = Info.CalcCellMask == null ? new Vector2[] { } : Info.CalcCellMask();
					var cellSize = Info.CalcCellSize == null ? new Vector2(90) : Info.CalcCellSize();

					// With no cell centers, the existing images are left as they are.
					if (cellCenters.Length == 0)
					{
						return;
					}

					var cellsContainer = accentWidgets[0].Parent;

					// Count is compared to cells plus 2. When it differs, only the missing cells
					// are added, and surplus cells are hidden below.
					if (cellsContainer.Nodes.Count != cellCenters.Length + 2)
					{
						for (int i = cellsContainer.Nodes.Count; i < cellCenters.Length + 2; i++)
						{
							var image = accentWidgets[0].DeepCloneFast<Image>();
							cellsContainer.PushNode(image);
						}
					}

					for (int i = 0; i < cellCenters.Length; i++)
					{
						var cellWidget = cellsContainer.Nodes[i].AsWidget;
						cellWidget.Position = cellCenters[i];
						cellWidget.Size = cellSize * 1.2f;
						cellWidget.Visible = true;
					}

					// Images past the current cell count are hidden, not removed, so they can be
					// reused when the count grows.
					for (int i = cellCenters.Length; i < cellsContainer.Nodes.Count - 2; i++)
					{
						cellsContainer.Nodes[i].AsWidget.Visible = false;
					}

					// Runs last, so any per-rectangle clone that the loops above made visible is
					// hidden again.
					for (int i = 0; i < accentWidgets.Length; i++)
					{
						accentWidgets[i].Visible = false;
					}

					return;
				}

				// Accents are moved only when the rectangle count still matches the one used at
				// creation; otherwise they keep their old positions.
				if (accentWidgets.Length == rects.Length)
				{
					for (int i = 0; i < accentWidgets.Length; i++)
					{
						accentWidgets[i].Position = rects[i].Center;
						accentWidgets[i].Size = rects[i].Size;
					}
				}
			}
		}

		/// <summary>
		/// Clones the asset named after Info.Highlight once per rectangle and records each clone's
		/// initial rotation. It then centers each clone on its rectangle, adding
		/// Info.CalcHighlightOffset when set, and for arrows sets the rotation.
		/// </summary>
		private void ReloadHighlight(Rectangle[] rects = null)
		{
			rects = rects == null ? CalcTargetRectangles() : rects;

			if (Info.Highlight != TutorialHighlight.None)
			{
				if (highlightWidgets == null)
				{
					var asset = GetCachedAsset(Info.Highlight.ToString());

					highlightWidgets = new Widget[rects.Length];

					for (int i = 0; i < highlightWidgets.Length; i++)
					{
						highlightWidgets[i] = asset.DeepCloneFast<Widget>();
					}

					initialHighlightRotations = new float[rects.Length];

					for (int i = 0; i < highlightWidgets.Length; i++)
					{
						initialHighlightRotations[i] = highlightWidgets[i].Rotation;
						dialog.Root.PushNode(highlightWidgets[i]);
						highlightWidgets[i].RunAnimation("Show");
					}
				}

				// Bounded by both lengths, so a later change in rectangle count cannot index past
				// either array.
				for (int i = 0; i < highlightWidgets.Length && i < rects.Length; i++)
				{
					highlightWidgets[i].Position = rects[i].Center + (Info.CalcHighlightOffset == null ? Vector2.Zero : Info.CalcHighlightOffset());
				}

				if (Info.Highlight == TutorialHighlight.Arrow)
				{
					if (Info.CalcHighlightRotationAngle != null)
					{
						for (int i = 0; i < highlightWidgets.Length; i++)
						{
							highlightWidgets[i].Rotation = Info.CalcHighlightRotationAngle();
						}
					}
					else
					{
						// The safe-zone window is grown by 5 on each side. Each arrow then tries
						// its initial rotation plus 0, 90, 180, 270 and 360 and keeps the first
						// whose window bounds fit. If none fits, it ends at initial plus 360.
						var windowRect = Toolbox.CalcWorldAABBWithSafeZone();
						const int step = 90;
						windowRect.A -= new Vector2(5, 5);
						windowRect.B += new Vector2(5, 5);

						for (int i = 0; i < highlightWidgets.Length; i++)
						{
							for (int angle = 0; angle <= 360; angle += step)
							{
								highlightWidgets[i].Rotation = initialHighlightRotations[i] + angle;
								var rect = highlightWidgets[i].CalcAABBInWindowSpace();

								if (Contains(windowRect, rect))
								{
									break;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Priority is Info.CalcTargetRects, then CalcTargetPoints turned into squares of the
		/// accent radius, else one all-zero rectangle, which CalcDialogOptions treats as no target
		/// and places at Bottom.
		/// </summary>
		private Rectangle[] CalcTargetRectangles()
		{
			var radius = Info.CalcCircleAccentRadius != null ?
			             Info.CalcCircleAccentRadius() :
			             Info.CircleAccentRadius;

			var rect = new Rectangle(0, 0, 0, 0);

			return Info.CalcTargetRects != null ?
			       Info.CalcTargetRects() :
			       Info.CalcTargetPoints != null ?
			       CreateRects(Info.CalcTargetPoints(), radius) :
			       new Rectangle[] { rect };
		}

		/// <summary>
		/// The skin is Intro for intro tutorials, otherwise this.skin or the city's skin. The root
		/// fades in at FadeInSpeed, runs at normal speed once shown and at FadeOutSpeed while
		/// closing.
		/// </summary>
		private void CreateDialog(Frame frame)
		{
			if (dialog != null)
			{
				throw new Exception("Dialog already exists.");
			}

			dialog = new TutorialSceneDialog(frame, layer, Info.SafeText,
											   Info.Intro ? SamSkin.Intro : (this.skin ?? this.city.GetSamSkin()),
											   Info.SamAnimation ?? SamAnimation.Def);

			dialog.OrientationChanged += OrientationChanged;
			dialog.CloseRequested += DialogRequestsClosing;
			dialog.Closing += () => dialog.Root.AnimationSpeed = Info.FadeOutSpeed;
			dialog.Shown += () => dialog.Root.AnimationSpeed = 1;
			dialog.Root.AnimationSpeed = Info.FadeInSpeed;

			dialog.Root.Updated += Update;
			dialog.Root.Rendered += Render;
		}

		/// <summary>
		/// Does nothing without a dialog. The Updated handler is not detached here, which is why
		/// Update checks dialog for null. Accent and highlight Hide animations are tried, and
		/// Instance is cleared only together with the release callback.
		/// </summary>
		private void CloseDialog(bool immediate = false, bool invokeReleaseCallback = true)
		{
			if (dialog != null)
			{
				dialog.OrientationChanged -= OrientationChanged;
				dialog.Root.Rendered -= Render;
				dialog.Close(immediate);

				if (accentContainer != null)
				{
					accentContainer.TryRunAnimation("Hide");
				}

				if (highlightWidgets != null)
				{
					for (int i = 0; i < highlightWidgets.Length; i++)
					{
						highlightWidgets[i].TryRunAnimation("Hide");
					}
				}
				
				dialog = null;

				if (invokeReleaseCallback)
				{
					Instance = null;
					Info.ReleaseCallback.SafeInvoke(this);
				}
			}
		}

		private void NextButtonClicked()
		{
			if (elapsedSinceShown >= Info.CompulsoryShowTime)
			{
				CloseDialog(immediate: false);
			}
		}

		/// <summary>
		/// If the press lies inside any accent widget's box in world space, AccentAreaHitCallback
		/// fires at most once before the dialog closes.
		/// </summary>
		private void CloseButtonClicked()
		{
			if (elapsedSinceShown >= Info.CompulsoryShowTime)
			{
				if (Info.Accent != TutorialAccent.None &&
				    Info.Accent != TutorialAccent.Fade &&
				    Info.AccentAreaHitCallback != null)
				{
					if (accentWidgets.Any(w =>
					{
						return w.CalcAABBInSpaceOf((Widget)The.World).Contains(The.Window.Input.MousePosition);
					}))
					{
						if (!areaHitCallbackCalledByClosingDialogMethod)
						{
							Info.AccentAreaHitCallback(this);

							areaHitCallbackCalledByClosingDialogMethod = true;
						}
					}
				}

				CloseDialog(immediate: false);
			}
		}

		/// <summary>
		/// A full reload with freshly computed rectangles, so placement and size are chosen again
		/// for the new orientation.
		/// </summary>
		private void OrientationChanged()
		{
			ReloadFrame();
		}

		private void DialogRequestsClosing()
		{
			if (elapsedSinceShown >= Info.CompulsoryShowTime)
			{
				CloseDialog(immediate: false);
			}
		}

		/// <summary>
		/// The accent hit check runs before the closed check, so it still runs after the dialog is
		/// gone. With UpdateHighlightEveryFrame, a placement change triggers a full ReloadFrame;
		/// otherwise only accents and highlights move. Text is refreshed every frame when
		/// Info.GetText is set.
		/// </summary>
		private void Update(float delta)
		{
			elapsedSinceShown += delta;

			if (Info.Accent != TutorialAccent.None && Info.Accent != TutorialAccent.Fade && Info.AccentAreaHitCallback != null)
			{
				if (inputSource.Input.WasMousePressed())
				{
					if (accentWidgets.Any(w =>
					{
						return w.CalcAABBInSpaceOf((Widget)The.World).Contains(The.Window.Input.MousePosition);
					}))
					{
						if (!areaHitCallbackCalledByClosingDialogMethod)
						{
							Info.AccentAreaHitCallback(this);
						}
					}
				}
			}

			if (dialog == null || dialog.IsClosed)
			{
				return;
			}

			if (Info.UpdateHighlightEveryFrame)
			{
				var rect = CalcTargetRectangles();

				if (CalcDialogOptions(The.World.Size, Info, rect).Item1 != prevPlacement)
				{
					ReloadFrame();
				}
				else
				{
					if (Info.Accent != TutorialAccent.None)
					{
						ReloadAccent(rect);
					}

					if (Info.Highlight != TutorialHighlight.None)
					{
						ReloadHighlight(rect);
					}
				}
			}

			if (Info.GetText != null)
			{
				dialog.Text = Info.SafeText;
			}
		}

		private void Render()
		{
		}

		#region Helpers

		/// <summary>
		/// Static caches shared by every scene; frames are loaded on first use or by PreloadScenes.
		/// </summary>
		private static Frame cachedAssets = null;
		private static Dictionary<TutorialPlacement, Frame> cachedFrames = null;

		/// <summary>
		/// With force, both caches are dropped and reloaded from the scene files.
		/// </summary>
		public static void PreloadScenes(bool force = false)
		{
			if (force)
			{
				cachedAssets = null;
				cachedFrames = null;
			}

			if (cachedAssets == null)
			{
				cachedAssets = new Frame("Shell/Tutorial.Assets.scene");
			}

			if (cachedFrames == null)
			{
				cachedFrames = new Dictionary<TutorialPlacement, Frame>();
				cachedFrames.Add(TutorialPlacement.Top, new Frame("Shell/Tutorial.Top.scene"));
				cachedFrames.Add(TutorialPlacement.Center, new Frame("Shell/Tutorial.Center.scene"));
				cachedFrames.Add(TutorialPlacement.Bottom, new Frame("Shell/Tutorial.Bottom.scene"));
			}
		}

		/// <summary>
		/// Returns null when no top-level node has the given Id.
		/// </summary>
		private static Widget GetCachedAsset(string name)
		{
			if (cachedAssets == null)
			{
				cachedAssets = new Frame("Shell/Tutorial.Assets.scene");
			}

			return cachedAssets.Nodes.FirstOrDefault(n => n.Id == name) as Widget;
		}

		private static Frame GetCachedFrame(TutorialPlacement placement)
		{
			if (cachedFrames == null)
			{
				cachedFrames = new Dictionary<TutorialPlacement, Frame>();
				cachedFrames.Add(TutorialPlacement.Top, new Frame("Shell/Tutorial.Top.scene"));
				cachedFrames.Add(TutorialPlacement.Center, new Frame("Shell/Tutorial.Center.scene"));
				cachedFrames.Add(TutorialPlacement.Bottom, new Frame("Shell/Tutorial.Bottom.scene"));
			}

			return cachedFrames[placement];
		}
		
		/// <summary>
		/// Fills the parent. Position is Pivot times the parent size, so pivot (0.5, 0.5) in a
		/// 1000x600 parent gives (500, 300). Anchors are set last so the widget keeps stretching
		/// when the parent resizes.
		/// </summary>
		private static void Expand(Widget widget)
		{
			widget.Anchors = Anchors.None;
			widget.Position = widget.Pivot * widget.ParentWidget.Size;
			widget.Size = widget.ParentWidget.Size;
			widget.Anchors = Anchors.LeftRightTopBottom;
		}

		/// <summary>
		/// Placement is Bottom when there are no real targets, or when every rectangle's top edge
		/// lies within 230 of the window top; otherwise it is Top. For example, with window height
		/// 1000, a rectangle from y=100 to y=300 gives Bottom. Size is Small when the text fits
		/// that placement's Small bubble, else Big.
		/// </summary>
		private static Tuple<TutorialPlacement, TutorialSize> CalcDialogOptions(Vector2 windowSize, TutorialInfo info, Rectangle[] rects)
		{
			// 011's callers ask for the automatic placement by Auto, which this older scene takes as none forced.
			var placement = info.ForcePlacement == TutorialPlacement.Auto ? null : info.ForcePlacement;
			var size = info.ForceSize;

			if (!placement.HasValue)
			{
				if (rects.Length == 0 || rects.All(r => r.A == Vector2.Zero && r.B == Vector2.Zero))
				{
					placement = TutorialPlacement.Bottom;
				}
				else
				{
					var down = rects.All(r => r.B.Y > windowSize.Y - 230f);
					var up = rects.All(r => r.A.Y < 230f);

					if ((down && up))
					{
						placement = TutorialPlacement.Bottom;
					}
					else if (up && !down)
					{
						placement = TutorialPlacement.Bottom;
					}
					else if (!up && down)
					{
						placement = TutorialPlacement.Top;
					}
					else
					{
						placement = TutorialPlacement.Top;
					}
				}
			}

			if (!size.HasValue)
			{
				var text = info.SafeText;

				var container = ((Frame)GetCachedFrame(placement.Value))[string.Format("{0}Group{1}",
				                                                                        placement.Value,
				                                                                        TutorialSize.Small)]["Bubble"]["Text"] as RichText;

				size = Fits(container, text) ? TutorialSize.Small : TutorialSize.Big;
			}

			return Tuple.Create(placement.Value, size.Value);
		}

		/// <summary>
		/// The result is appended to "Accent" to find the template, so Circle gives "AccentNormal".
		/// </summary>
		private static string GetAccentName(TutorialAccent accent)
		{
			if (accent == TutorialAccent.Circle)
			{
				return "Normal";
			}

			if (accent == TutorialAccent.CircleLarge)
			{
				return "NormalLarge";
			}

			return accent.ToString();
		}

		/// <summary>
		/// Measures on the shared cached RichText, so the previous text is restored before
		/// returning.
		/// </summary>
		private static bool Fits(RichText container, string text)
		{
			var prevText = container.Text;
			container.Text = text;
			var res = container.MeasureText().Height <= container.Height;
			container.Text = prevText;
			return res;
		}

		/// <summary>
		/// Builds a square around the center: center (100, 200) with radius 50 gives corners (50,
		/// 150) and (150, 250).
		/// </summary>
		private static Rectangle CreateRect(Vector2 center, float radius)
		{
			return new Rectangle(center.X - radius,
			                     center.Y - radius,
			                     center.X + radius,
			                     center.Y + radius);
		}

		private static Rectangle[] CreateRects(Vector2[] centers, float radius)
		{
			var res = new Rectangle[centers.Length];

			for (int i = 0; i < centers.Length; i++)
			{
				res[i] = CreateRect(centers[i], radius);
			}

			return res;
		}

		/// <summary>
		/// Edges are inclusive, so a box touching the container's border still counts as inside.
		/// </summary>
		private static bool Contains(Rectangle container, Rectangle box)
		{
			return
				container.A.X <= box.A.X &&
				container.A.Y <= box.A.Y &&
				container.B.X >= box.B.X &&
				container.B.Y >= box.B.Y;
		}

		#endregion							
	}
}
