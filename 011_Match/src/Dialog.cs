/*
 * Base class for modal screens. A dialog loads its root frame from a prototype or a scene file.
 * Show pushes the root into the world, adds the dialog to a static list of visible dialogs kept in
 * show order, and restricts input scope. Once the optional show animation ends, AfterShow marks
 * the dialog shown and recomputes background rendering and updating for all visible dialogs. Hide
 * reverses this: it removes the dialog, unsubscribes the back-button and orientation handlers, and
 * unlinks and optionally disposes the frame after the hide animation. Layer values decide which
 * dialog counts as top, and orientation changes reapply notch insets to the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Lime;
using TravelMatch.Types.Components;
using static Match.DataTracking;
using RainbowDash;
using Match.Source.Utility;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match {

public class Dialog : IDisposable
{
	/// <summary>
	/// Snapshot of a widget's design-time size and position, plus clones of its Size and Position
	/// animators, so later adjustments start from these values rather than from already adjusted
	/// ones.
	/// </summary>
	private class SavedSizeAndPositionComponent : NodeComponent
	{
		public Vector2 Size;
		public Vector2 Position;
		public Animator<Vector2> SizeAnimator;
		public Animator<Vector2> PositionAnimator;
	}
	
	/// <summary>
	/// Holds dialogs between Show and Hide, in show order. The last entry is the most recently
	/// shown one, which Top, the focus restore in Hide and the purchase-location lookup rely on.
	/// </summary>
	public static readonly List<Dialog> VisibleDialogs = new List<Dialog>();
	/// <summary>
	/// Holds weak references to shown dialogs. Show drops entries whose targets were collected
	/// before adding itself, so the list does not keep dialogs alive.
	/// </summary>
	public static List<WeakReference<Dialog>> AliveDialogs = new List<WeakReference<Dialog>>();

	/// <summary>
	/// Optional container. When it is set before Show, the root is placed inside it, it is sized to
	/// the world, and Hide unlinks it in place of the root.
	/// </summary>
	public Frame RootWrapper;
	public List<KeyBoundCheat> KeyBoundCheats = new List<KeyBoundCheat>();

	public Frame Root { get; protected set; }
	public DialogComponent DialogComponent { get; protected set; }
	public static Dialog Top => VisibleDialogs.Count > 0 ? VisibleDialogs.Last() : null;
	public bool IsShown { get; private set; }
	public bool IsClosed { get; private set; }
	public Action Showing;
	public Action OnAfterShow;

	public virtual bool IsCheatMenuEnabled => true;
	/// <summary>
	/// Proxies Root.Layer, so it needs a loader to have set Root first.
	/// </summary>
	public int RootLayer { get { return Root.Layer; } set { Root.Layer = value; } }
	protected static WindowInput Input => The.Window.Input;
	
	/// <summary>
	/// When false, Hide only unlinks the frame and leaves disposal to its owner, as with a
	/// prototype passed with cloneProto false.
	/// </summary>
	protected bool disposeRootOnClose = true;

	private List<Frame> savedDialogs;
	private readonly PurchaseLocation purchaseLocation;

	public Dialog(PurchaseLocation purchaseLocation = PurchaseLocation.None)
	{
		// Creating a dialog off the main thread is only recorded; construction continues.
		if (!Application.IsMain(Thread.CurrentThread)) {
			Crashlytics.RecordException(new DialogOutsideMainThreadException(
				$"Attempt to create dialog \'{this}\' in non main thread \'{Thread.CurrentThread}\'"));
		}
		
		this.purchaseLocation = purchaseLocation;
		// This is a virtual call from the constructor, so subclass overrides run before their own
		// constructor bodies.
		FillKeyBoundCheatsList();
	}

	public static PurchaseLocation GetCurrentPurchaseLocation()
	{
		// Searches from the newest visible dialog backward and returns the first location that
		// isn't None. With no such dialog the result is None.
		return VisibleDialogs
			.FindLast(d => d.purchaseLocation != PurchaseLocation.None)?.purchaseLocation ?? PurchaseLocation.None;
	}

	private bool HandleAndroidBackButtonForTopDialog()
	{
		// Only the dialog that is top by layer handles the back button, and only when the current
		// input scope isn't tagged as an input locker. Otherwise it returns false.
		if (IsTopDialog() && Root.Input.CurrentScope?.Tag != "InputLocker") {
			return HandleAndroidBackButton();
		}

		return false;
	}

	protected virtual bool HandleAndroidBackButton()
	{
		// By default the press is reported as handled and nothing closes; subclasses override this
		// to react.
		return true;
	}

	/// <summary>
	/// When either property is true for a shown dialog, SetDialogsActivity hides, or stops
	/// updating, the older dialogs at or below its layer.
	/// </summary>
	protected virtual bool DisableBackgroundRendering => false;
	protected virtual bool DisableBackgroundUpdating => false;
	public event Action Closed;
	public event Action Hidden;

	protected void InvokeClosed()
	{
		Closed?.Invoke();
	}

	public bool IsPortrait => The.Application.IsPortraitOrientation;

	/// <summary>
	/// Extra height taken off the bottom for the home bar when NeedToConsiderHomeBar returns true.
	/// </summary>
	protected const float homeBarOffset = 40f;
	private List<Widget> uiWidgets;

	protected const float notchOffsetLandscapeLeftRight = 73;
	protected const float notchOffsetLandscapeBottom    = 40;
	protected const float notchOffsetPortraitTop        = 80;
	protected const float notchOffsetPortraitBottom     = 73;

	protected float NotchOffset => Toolbox.NotchOffset;

	protected virtual bool NeedToAdjustForNotch(bool portrait)
	{
		return true;
	}

	protected virtual bool NeedToConsiderHomeBar(bool portrait)
	{
		return false;
	}

	/// <summary>
	/// With cloneProto false the given frame itself becomes the root and is moved into the world;
	/// passing disposeRootOnClose false keeps it usable after close.
	/// </summary>
	public Dialog(Frame windowProto, string animation = "Show", Layer layer = Layer.Dialog, bool cloneProto = true, bool showManually = false, PurchaseLocation locationType = PurchaseLocation.None, bool disposeRootOnClose = true)
		: this(locationType)
	{
		this.disposeRootOnClose = disposeRootOnClose;
		LoadFromProto(windowProto, layer, cloneProto);
		// Advancing the delay task once right away takes the input lock before the first frame
		// when inputActivationDelay is positive.
		Root.Tasks.Add(InputActivationDelayTask).Advance(0);

		// With showManually set, the caller must call Show; until then the dialog is not in
		// VisibleDialogs.
		if (!showManually) {
			Show(animation);
		}
	}
	
	/// <summary>
	/// Seconds during which the root is locked after construction. Zero or less skips the lock.
	/// </summary>
	protected virtual float inputActivationDelay => 0;

	public Dialog(string scenePath, string animation = "Show", Layer layer = Layer.Dialog, bool showManually = false, PurchaseLocation purchaseLocation = PurchaseLocation.None)
		: this(purchaseLocation)
	{
		LoadFromFile(scenePath, layer);
		Root.Tasks.Add(InputActivationDelayTask).Advance(0);

		if (!showManually) {
			Show(animation);
		}
	}

	// Callers show no use of shade or city beyond passing them.
	public Dialog(string scenePath, string animation, Layer layer, bool shade, City city, bool showManually = false, PurchaseLocation purchaseLocation = PurchaseLocation.None)
		: this(scenePath, animation, layer, showManually, purchaseLocation) { }

	/// <summary>
	/// Both loaders set the layer, set a "$Dialog_" tag used by Hide and the name listing, ensure
	/// the DialogComponent that SetDialogsActivity writes to, and log the load time.
	/// </summary>
	protected void LoadFromProto(Frame windowProto, Layer layer, bool cloneProto = true)
	{
		var timer = new Stopwatch();
		timer.Start();
		if (cloneProto) {
			Root = windowProto.Clone<Frame>();
		} else {
			Root = windowProto;
		}
		Root.Layer = (int)layer;
		Root.Tag = "$Dialog_" + windowProto.Id;
		DialogComponent = Root.Components.GetOrAdd<DialogComponent>();
		timer.Stop();
		Logger.Info((cloneProto ? "Cloning" : "Loading") + " scene " + windowProto.Id + " from frame (" + timer.ElapsedMilliseconds + "ms)");
	}

	protected void LoadFromFile(string scenePath, Layer layer)
	{
		var timer = new Stopwatch();
		timer.Start();
		Root = Frame.Load<Frame>(scenePath);
		Root.Layer = (int)layer;
		Root.Tag = "$Dialog_" + Path.GetFileName(scenePath);
		DialogComponent = Root.Components.GetOrAdd<DialogComponent>();
		timer.Stop();
		Logger.Info("Loading scene " + scenePath + " from file (" + timer.ElapsedMilliseconds + "ms)");
	}
	public virtual void FillDebugMenuItems(Menu menu)
	{
		GlobalCheats.AddGlobalCheatsToMenu(menu);
	}

	/// <summary>
	/// Strips a trailing "_ui" from the ids of the root's direct child widgets, for example
	/// "Panel_ui" becomes "Panel". It snapshots and collects those widgets, then snapshots the
	/// root.
	/// </summary>
	private void SetupFrame(string sceneId, Layer layer)
	{
		foreach (var w in Root.Nodes.OfType<Widget>()) {
			if (w.Id != null && w.Id.EndsWith("_ui")) {
				SaveWidgetTransform(w);
				w.Id = w.Id.Substring(0, w.Id.Length - 3);
				if (uiWidgets == null) {
					uiWidgets = new List<Widget>();
				}
				uiWidgets.Add(w);
			}
		}
		
		SaveWidgetTransform(Root);
		
		Root.Layer = (int)layer;
		Root.Tag = "$Dialog_" + Path.GetFileName(sceneId);
		Root.Update(0);
	}

	public void Show(string animation = "Show")
	{
		// Resetting IsClosed lets a hidden dialog be shown again.
		IsClosed = false;
		VisibleDialogs.Add(this);
		AliveDialogs.RemoveAll(d => !d.TryGetTarget(out _));
		AliveDialogs.Add(new WeakReference<Dialog>(this));

		if (RootWrapper != null) {
			RootWrapper.Size = The.World.Size;
			Root.PushToNode(RootWrapper);
			RootWrapper.PushToNode(The.World);
		} else {
			Root.PushToNode(The.World);
		}
		// The root is sized to the world whether or not a wrapper is used.
		Root.Size = The.World.Size;

		// Minigame-layer dialogs leave the input scope unrestricted, and Hide skips the matching
		// DerestrictScope for that layer.
		if (RootLayer != (int)Layer.Minigames) {
			Root.Input.RestrictScope();
		}

		// AfterShow runs when the show animation stops, through a local handler that unsubscribes
		// itself so it runs once. Without an animation, AfterShowHelper runs it one task frame
		// later.
		if (animation != null && Root.TryRunAnimation(animation)) {
			Root.AnimationStopped += AfterShowOnce;

			void AfterShowOnce()
			{
				Root.AnimationStopped -= AfterShowOnce;
				AfterShow();
			}
		} else {
			Root.Tasks.Add(AfterShowHelper());
		}

		// Hide undoes these subscriptions. OnOrientationChanged is also called at once so the
		// notch insets fit the current orientation.
		The.Application.AndroidBackButtonPressed += HandleAndroidBackButtonForTopDialog;
		The.Application.OrientationChanged += OnOrientationChanged;
		OnOrientationChanged();

		// each dialog should set its own ui focus, otherwise layer restriction will crop out cursor
		Root.SetFocus();

		Showing?.Invoke();
	}

	/// <summary>
	/// Decides by layer, with show order breaking ties. An earlier dialog covers this one only with
	/// a strictly higher layer, while a later one covers it at an equal layer too. For example,
	/// with [A:5, this:5, C:3] this dialog is top, but with [this:5, C:5] C is top. Returns false
	/// when the dialog isn't visible.
	/// </summary>
	public bool IsTopDialog()
	{
		var layer = RootLayer;
		var separatorFound = false;
		for (var i = 0; i < VisibleDialogs.Count; i++) {
			if (VisibleDialogs[i] == this) {
				separatorFound = true;
			} else if (!separatorFound && VisibleDialogs[i].RootLayer > layer || separatorFound && VisibleDialogs[i].RootLayer >= layer) {
				return false;
			}
		}

		return separatorFound;
	}

	/// <summary>
	/// Returns the first visible dialog that IsTopDialog accepts, or null when no dialog is
	/// visible.
	/// </summary>
	public static Dialog GetTopDialog()
	{
		foreach (var d in VisibleDialogs) {
			if (d.IsTopDialog()) {
				return d;
			}
		}

		return null;
	}

	public static IEnumerable<string> GetDialogNames()
	{
		foreach (var d in VisibleDialogs) {
			var f = d.Root;
			// Yields entries in show order, such as "(l:5) Shop" for a root tagged "$Dialog_Shop"
			// on layer 5.
			yield return "(l:" + f.Layer + ") " + f.Tag.Replace("$Dialog_", "");
		}
	}

	/// <summary>
	/// Yields entries newest first, using ToString and prefixing async dialogs. The array copy lets
	/// VisibleDialogs change while a caller iterates.
	/// </summary>
	public static IEnumerable<string> EnumerateDialogNames()
	{
		var dialogs = VisibleDialogs.ToArray();
		for (var i = dialogs.Length - 1; i >= 0; i--) {
			var name = dialogs[i].ToString();
			if (dialogs[i] is AsyncDialog) {
				name = "AsyncDialog_" + name;
			}
			yield return name;
		}
	}

	public virtual void OnWindowActivated()
	{
	}

	public virtual void OnWindowDeactivated()
	{
	}

	/// <summary>For the dialog's life, a tap on the cheats hot spot opens a menu with the debug info.</summary>
	protected void AddDefaultCheatsMenu() => Root.Tasks.Add(Task.Repeat(() => {
		if (WasCheatsHotSpotClicked()) {
			var menu = new RainbowDash.Menu(The.World, 31);
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}
		return true;
	}));

	/// <summary>Runs the node's orientation marker for this screen: the custom one, else the iPhone X, 4:3 or narrow one where
	/// the screen is so, else the plain one.</summary>
	protected virtual void ApplyOrientationAnimation(Node node, string name, string preferredCustom, string preferredNarrow, string preferredIPad, string preferredExtraWide, string preferredIPhoneX)
	{
		bool Run(string marker) => marker != null && node.TryRunAnimation(marker);
		// Short-circuiting stops at the first marker that is non-null and runs; the plain name is
		// the last fallback.
		var _ = Run(preferredCustom) || Toolbox.IsIPhoneX() && Run(preferredIPhoneX) || The.Application.IsWindowSize4x3 && Run(preferredIPad)
			|| The.Application.IsWindowSizeNarrow && Run(preferredNarrow) || Run(name);
	}

	/// <summary>
	/// Works only with cheats enabled or a forced stage environment. It fires on F1, or on a press
	/// of mouse button 0 strictly inside the 50-by-50 top-left corner of the root's input
	/// coordinates.
	/// </summary>
	protected bool WasCheatsHotSpotClicked()
	{
		return (Globals.CheatsEnabled || Toolbox.ForceStageEnvironment)
			&& (Root.Input.WasKeyPressed(Key.F1)
				|| (Root.Input.WasMousePressed(0)
					&& (Root.Input.MousePosition.X < 50 && Root.Input.MousePosition.Y < 50
						&& Root.Input.MousePosition.X > 0 && Root.Input.MousePosition.Y > 0)));
	}

	protected virtual void OnOrientationChanged()
	{
		if (RootWrapper != null) {
			RootWrapper.Size = The.World.Size;
		}
		AdjustInterfaceSize();
	}

	/// <summary>
	/// Stores clones of the widget's Size and Position animators; a missing animator is stored as
	/// null.
	/// </summary>
	private static void SaveWidgetTransform(Widget w)
	{
		w.Animators.TryFind("Size", out var sizeAnimator, animationId: null);
		w.Animators.TryFind("Position", out var positionAnimator, animationId: null);
		
		w.Components.Add(new SavedSizeAndPositionComponent {
			Size = w.Size,
			Position = w.Position,
			SizeAnimator = (Animator<Vector2>)sizeAnimator?.Clone(),
			PositionAnimator = (Animator<Vector2>)positionAnimator?.Clone(),
		});
	}

	/// <summary>
	/// Resets a widget from its snapshot, adds iPhone X offsets to the values and to every Size and
	/// Position key, and needs snapshots on both the root and the widget. If the parent's default
	/// animation is past frame 0, the saved animator's value at that time is used. For example, in
	/// portrait a saved size of (640, 1136) becomes (640, 983) and the position moves down by 7.
	/// </summary>
	protected virtual void AdjustInterfaceSize(Widget w)
	{
		var info = Root.Components.Get<SavedSizeAndPositionComponent>();
		var widgetInfo = w.Components.Get<SavedSizeAndPositionComponent>();
		var sizeFixup = Vector2.Zero;
		var posFixup = Vector2.Zero;
		if (Toolbox.IsIPhoneX()) {
			if (Application.Instance.IsPortraitOrientation) {
				sizeFixup = -new Vector2(0, 153f);
				posFixup = new Vector2(0, 7f);
			}
			else {
				sizeFixup = -new Vector2(146f, 40f);
				posFixup = new Vector2(0, -20f);
			}
		}

		var rootSize = Root.Size;
		// The root is held at its saved size while the widget is rewritten and is restored at the
		// end.
		Root.Size = info.Size;
		w.Size = (w.Parent.DefaultAnimation.Frame != 0 && widgetInfo.SizeAnimator != null
			? widgetInfo.SizeAnimator.CalcValue(w.Parent.DefaultAnimation.Time)
			: widgetInfo.Size) + sizeFixup;
		w.Position = (w.Parent.DefaultAnimation.Frame != 0 && widgetInfo.PositionAnimator != null
			? widgetInfo.PositionAnimator.CalcValue(w.Parent.DefaultAnimation.Time)
			: widgetInfo.Position) + posFixup;
		if (widgetInfo.SizeAnimator != null) {
			// The live animator's keys are rebuilt from the saved keys plus the offset; only
			// simple keyframes are copied.
			var animator = w.Animators["Size"] as Animator<Vector2>;
			animator.Dispose();
			foreach (var key in widgetInfo.SizeAnimator.ReadonlyKeys.OfType<SimpleKeyframe<Vector2>>()) {
				AnimatorHelper.Add(animator.Keys, key.Frame, key.Value + sizeFixup, key.Function);
			}
		}
		if (widgetInfo.PositionAnimator != null) {
			var animator = w.Animators["Position"] as Animator<Vector2>;
			animator.Dispose();
			foreach (var key in widgetInfo.PositionAnimator.ReadonlyKeys.OfType<SimpleKeyframe<Vector2>>()) {
				AnimatorHelper.Add(animator.Keys, key.Frame, key.Value + posFixup, key.Function);
			}
		}
		
		Root.Size = rootSize;
	}

	protected virtual string GetCustomRotationAnimation()
	{
		return null;
	}

	public void Hide(string animation = "Hide")
	{
		// Relies on the "$Dialog_" tag set by the loaders.
		var dialogName = Root.Tag.Substring("$Dialog_".Length);
		// A second Hide only logs and returns.
		if (IsClosed) {
			Logger.Write("Trying to close already closed dialog: " + dialogName);
			return;
		}

		Logger.Write("Closing dialog: " + dialogName);
		IsClosed = true;
		VisibleDialogs.Remove(this);

		// Recomputing right after removal lets the dialogs beneath regain rendering and updating
		// while the hide animation still plays.
		SetDialogsActivity();

		The.Application.AndroidBackButtonPressed -= HandleAndroidBackButtonForTopDialog;
		The.Application.OrientationChanged -= OnOrientationChanged;

		// Hidden fires after the hide animation if one runs, otherwise at once. The wrapper, when
		// present, is unlinked instead of the root, and disposal is deferred through the
		// application.
		void OnHidden()
		{
			Logger.Write("Closed dialog: " + dialogName);

			Hidden?.Invoke();

			var frame = RootWrapper ?? Root;
			frame.Unlink();
			if (disposeRootOnClose) {
				The.Application.DeferredDisposeNode(frame);
			}
		}
		
		if (animation != null && Root.TryRunAnimation(animation)) {
			Logger.Write("Closing delayed by animation " + animation + ": " + dialogName);
			Root.AnimationStopped += AfterStopped;

			void AfterStopped()
			{
				OnHidden();
				Root.AnimationStopped -= AfterStopped;
			}
		} else {
			OnHidden();
		}

		// Scope release and focus on the newest remaining dialog happen at once, not after the
		// animation.
		if (RootLayer != (int)Layer.Minigames) {
			Root.Input.DerestrictScope();
		}

		if (VisibleDialogs.Any()) {
			VisibleDialogs.Last().Root.SetFocus();
		}
	}

	IEnumerator<object> AfterShowHelper()
	{
		yield return null;
		AfterShow();
	}
	
	/// <summary>
	/// An override must call the base, because IsShown is set here and SetDialogsActivity and
	/// WaitTillShown depend on it.
	/// </summary>
	protected virtual void AfterShow()
	{
		IsShown = true;
		Dialog.SetDialogsActivity();

		OnAfterShow?.SafeInvoke();
	}
	
	public virtual void Close()
	{
		Close("Hide");
	}

	public virtual void ForceClose()
	{
		Close();
	}

	/// <summary>
	/// Closed fires before Hide starts, on every call.
	/// </summary>
	public virtual void Close(string animation)
	{
		Closed?.Invoke();
		Hide(animation);
	}

	/// <summary>
	/// Disposing closes the dialog with the default "Hide" animation.
	/// </summary>
	public void Dispose()
	{
		Close();
	}

	/// <summary>
	/// Ends one frame after the root, or the wrapper when used, loses its parent, which happens
	/// when Hide unlinks it.
	/// </summary>
	public virtual IEnumerator<object> WaitForDisappear()
	{
		var nodeToTest = RootWrapper != null ? (Node)RootWrapper : Root;
		while (nodeToTest.Parent != null) {
			yield return null;
		}
		yield return null;
	}

	public virtual IEnumerator<object> WaitTillClosed()
	{
		while (!IsClosed) {
			yield return null;
		}
	}

	/// <summary>
	/// Also ends if the dialog is closed before AfterShow runs.
	/// </summary>
	public virtual IEnumerator<object> WaitTillShown()
	{
		while (!IsClosed && !IsShown) {
			yield return null;
		}
	}

	/// <summary>
	/// After the layer changes, the input scope is released and restricted again.
	/// </summary>
	public void BringToLayer(int layer)
	{
		Root.Layer = layer;
		Root.Input.DerestrictScope();
		Root.Input.RestrictScope();
	}

	/// <summary>
	/// Does nothing when the other dialog's root isn't in the tree.
	/// </summary>
	public void InsertAfter(Dialog other)
	{
		if (other.Root.Parent != null) {
			Root.InsertAfter(other.Root);
		}
	}

	public void InsertBefore(Dialog other)
	{
		if (other.Root.Parent != null) {
			Root.InsertBefore(other.Root);
		}
	}

	/// <summary>
	/// Returns how far, in world units, the widget's bottom plus extraOffset sits below the top of
	/// the soft keyboard, or zero if it already clears it. For example, with window height 2000,
	/// keyboard 800 and scale 2 the border is 600; a widget bottom at 1400 pixels is 700, so with
	/// offset 10 the lift is 110.
	/// </summary>
	static float CalcOnscreenKeyboardLiftAmount(Widget widget, float extraOffset)
	{
		var scale = ResolutionWorldCoordinator.Instance.WorldScale;
		var bottomBorder = (Window.Current.ClientSize.Y - Application.SoftKeyboard.Height) / scale;
		var widgetBottom = widget.CalcAABBInWindowSpace().Bottom / scale;
		return Math.Max(0f, widgetBottom + extraOffset - bottomBorder);
	}

	/// <summary>
	/// The callback runs once, when the widget's default animation stops or the root is clicked.
	/// The root is made hit-testable so the click can register.
	/// </summary>
	protected IEnumerator<object> AfterAnimationOrTap(Widget animation, Action callback)
	{
		Root.HitTestTarget = true;

		while (true) {
			if (!animation.DefaultAnimation.IsRunning || Root.WasClicked()) {
				callback?.Invoke();
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Ends one frame after a touch, or after orTime seconds when given. For example, with orTime 2
	/// and 0.5-second frames, reaching exactly zero doesn't count, so the loop breaks on the fifth
	/// check.
	/// </summary>
	public static IEnumerator<object> WaitClickTask(Widget root, float? orTime = null)
	{
		while (true) {
			if (root.Input.WasKeyPressed(Key.Touch0)) {
				break;
			}
			if (orTime != null) {
				orTime -= Task.Current.Delta;
				if (orTime < 0) {
					break;
				}
			}
			yield return null;
		}
		yield return null;
	}

	public TutorialScene ShowTutorialScene(TutorialInfo info, City? city = null, SamSkin? skin = null, Frame customScene = null)
	{
		// The tutorial uses Tutorial1 when this dialog's layer is below it, and Tutorial2
		// otherwise.
		var scene = RootLayer < (int)Layer.Tutorial1 ? Layer.Tutorial1 : Layer.Tutorial2;
		var tutorialScene = new TutorialScene(info, scene, city, skin, customScene) ;
		tutorialScene.ReloadFrame();
		return tutorialScene;
	}

	public TutorialDialog NewTutorialDialog(Tutorial.TutorialData data, City? city = null, Sam.Skin? samSkin = null)
	{
		return new TutorialDialog(data, RootLayer < (int)Layer.Tutorial1 ? Layer.Tutorial1 : Layer.Tutorial2, city: city);
	}

	/// <summary>
	/// The handler runs through SafeInvoke on the given task list once WaitForDisappear ends.
	/// </summary>
	public void AfterDisappear(TaskList tasks, Action handler)
	{
		tasks.Add(WaitForDisappearAndCall(handler));
	}

	/// <summary>
	/// Swaps X and Y; the nullable overload needs a value.
	/// </summary>
	protected Vector2 Rev(Vector2 vec)
	{
		return new Vector2(vec.Y, vec.X);
	}

	protected Vector2 Rev(Vector2? vec)
	{
		return new Vector2(vec.Value.Y, vec.Value.X);
	}

	protected Vector2 RealRootSize()
	{
		return The.World.Size;
	}

	/// <summary>
	/// Offsets from the last notch adjustment of Root. AdjustForNotch undoes them first, so
	/// repeated orientation changes don't stack insets.
	/// </summary>
	private Vector2 savedRootSizeFixup;
	private Vector2 savedRootPositionFixup;

	protected virtual void AdjustInterfaceSize()
	{
		if (!NeedToAdjustForNotch(Application.Instance.IsPortraitOrientation)) {
			return;
		}

		AdjustForNotch(Root, ref savedRootSizeFixup, ref savedRootPositionFixup, NeedToConsiderHomeBar(Application.Instance.IsPortraitOrientation));
	}

	/// <summary>
	/// Undoes the previous offset first. On iPhone X or 14 it then shrinks and shifts the widget by
	/// NotchOffset, taking homeBarOffset off the height when asked, and stores the differences for
	/// the next call. For example, in portrait with NotchOffset 80 and the home bar, the height
	/// drops by 120, the widget moves down 80, and the fixups become (0, 120) and (0, -80).
	/// </summary>
	protected void AdjustForNotch(Widget widget, ref Vector2 sizeFixup, ref Vector2 posFixup, bool considerHomeBar = false)
	{
		widget.Size += sizeFixup;
		widget.Position += posFixup;

		sizeFixup = new Vector2();
		posFixup = new Vector2();
		
		if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14()) {
			var savedSize = widget.Size;
			var savedPos = widget.Position;
			if (Application.Instance.IsPortraitOrientation) {
				widget.Size -= new Vector2(0.0f, NotchOffset + (considerHomeBar ? homeBarOffset : 0f));
				widget.Position += new Vector2(0.0f, NotchOffset);
			} else {
				widget.Size -= new Vector2((NotchOffset), considerHomeBar ? homeBarOffset : 0f);
				widget.Position += new Vector2(NotchOffset, 0.0f);
			}

			sizeFixup = savedSize - widget.Size;
			posFixup = savedPos - widget.Position;
		}
	}

	/// <summary>
	/// Walks from the newest shown dialog to the oldest. The first one with
	/// DisableBackgroundRendering records its layer, and older dialogs at or below that layer are
	/// hidden, while older ones above it keep their flag. Updating works the same way. For example,
	/// with [A:5, B:3 disabling rendering, C:4], C and B stay visible and A keeps its previous
	/// flag. Dialogs not yet shown, or closed, get both flags cleared.
	/// </summary>
	public static void SetDialogsActivity()
	{
		var rendering = false;
		var updating = false;
		var renderingLayer = 0;
		var updatingLayer = 0;
		for (var i = VisibleDialogs.Count - 1; i >= 0; i--) {
			var dialog = VisibleDialogs[i];
			if (!dialog.IsShown || dialog.IsClosed) {
				dialog.DialogComponent.HiddenOnBackground = false;
				dialog.DialogComponent.IsSkipUpdateOnBackground = false;
				continue;
			}
			if (dialog.RootLayer <= renderingLayer || !rendering) {
				dialog.DialogComponent.HiddenOnBackground = rendering;
			}
			if (dialog.RootLayer <= updatingLayer || !updating) {
				dialog.DialogComponent.IsSkipUpdateOnBackground = updating;
			}

			if (!rendering && dialog.DisableBackgroundRendering) {
				renderingLayer = dialog.RootLayer;
			}
			if (!updating && dialog.DisableBackgroundUpdating) {
				updatingLayer = dialog.RootLayer;
			}

			rendering = rendering || dialog.DisableBackgroundRendering;
			updating = updating || dialog.DisableBackgroundUpdating;
		}
	}

	IEnumerator<object> WaitForDisappearAndCall(Action handler)
	{
		yield return WaitForDisappear();
		handler?.SafeInvoke();
	}

	public Func<GoldBar> GoldBarProvider;

	/// <summary>
	/// Returns the provider's bar, or null when no provider is set.
	/// </summary>
	public virtual GoldBar GetGoldBar()
	{
		if (GoldBarProvider != null) {
			return GoldBarProvider();
		}
		return null;
	}

	public virtual void OnCoinsCloudShown() { }
	
	public virtual void OnCoinsCloudHidden() { }

	/// <summary>
	/// Both cheats need Control held while the second key is pressed. Backspace force-closes the
	/// dialog, and Q moves to the next cheat language with wrap-around. For example, with 3
	/// languages at index 2, (2+1)%3 = 0; a current language missing from the list gives IndexOf -1
	/// and so index 0.
	/// </summary>
	protected virtual void FillKeyBoundCheatsList() {
		var forceCloseDialog = new KeyBoundCheatBuilder("Force close dialog")
			.AddKeyCondition(key => Input.IsKeyPressed(key), Key.Control)
			.AddKeyCondition(key => Input.WasKeyPressed(key), Key.BackSpace)
			.Build(_ => ForceClose());
		KeyBoundCheats.Add(forceCloseDialog);
		
		var changeLanguage = new KeyBoundCheatBuilder("Next language")
			.AddKeyCondition(key => Input.IsKeyPressed(key), Key.Control)
			.AddKeyCondition(key => Input.WasKeyPressed(key), Key.Q)
			.Build(_ => {
				var langList = GlobalCheats.Langs;
				var langIndex = langList.IndexOf(The.Application.CurrentLanguage) + 1;
				langIndex %= langList.Length;
				GlobalCheats.SetLanguage(langList[langIndex]);
			});
		KeyBoundCheats.Add(changeLanguage);
	}
	
	public virtual void ProcessCheatKeys(float delta) { }

	public virtual void LanguageChangedWithCheat() { }
	
	IEnumerator<object> InputActivationDelayTask()
	{
		if (inputActivationDelay <= 0) {
			yield break;
		}
		// The using-declared lock is disposed once the delay has elapsed and the task finishes.
		using var lockRoot = new LockingFrame(Root, nameof(InputActivationDelayTask));
		yield return inputActivationDelay;
	}
}
	
	public class GoldBar
	{
		public Widget Icon;
		public Action<int> AmountUpdater;
		public Action ItemDeliveryHandler;
	}
	
	/// <summary>
	/// The constructor records this exception when a dialog is created off the main thread; it is
	/// not thrown.
	/// </summary>
	public class DialogOutsideMainThreadException : Exception {
		public DialogOutsideMainThreadException(string msg) : base(msg) { }
	}
}
