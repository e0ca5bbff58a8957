/*
 * Frame that hosts a character scene chosen by its Skin, and forwards Animation and UseCamera to
 * that loaded scene. The scene is first loaded on Awoke and reloaded when Skin changes. LoadScene
 * resolves Auto through AutoSkinResolver and falls back to Default when a skin is None, Auto,
 * unavailable or fails to load. It records the resolved skin in loadedSkin for camera lookup.
 * Setters touch the scene only once frame exists, and Update resizes and centers that frame on
 * every update.
 */
using System;
using Lime;
using Match;
using Yuzu;
using Logger = Match.Logger;

namespace TravelMatch.Types.Sam;

public static class SamSkinExtensions
{
	public static bool IsSubSkin(this SamSkin skin)
	{
		// Traced on numeric values: 1000 is not a sub-skin, 1001 is; GetMainSkin turns 2005 into
		// the skin with value 2.
		return (int)skin > 1000;
	}

	public static SamSkin GetMainSkin(this SamSkin skin)
	{
		return (SamSkin)((int)skin / 1000);
	}

	public static bool IsSkinResourcesInMainBundle(this SamSkin skin)
	{
		return skin is SamSkin.Default 
			or SamSkin.Intro
			or SamSkin.Easter_2022
			or SamSkin.IntroHalloween
			or SamSkin.Halloween;
	}
}

[TangerineRegisterNode]
[TangerineAllowedChildrenTypes]
public class SamWidget : Frame
{
	[YuzuMember]
	[TangerineStaticProperty]
	[TangerineTooltip("Property defines specific appearance of Sam in scene.\nIf Auto is set, then Sam's appearance will be selected automatically depending on configs and active events.")]
	public SamSkin Skin
	{
		get => skin;
		set
		{
			// Setting the same skin does nothing; before the first load only the field is stored,
			// and Reload uses it later.
			if (skin == value) {
				return;
			}
			skin = value;
			if (frame != null) {
				Reload();
			}
		}
	}

	[YuzuMember]
	[TangerineTooltip("Current Sam animation.\nIt can be animated, as well as set from the code.")]
	public SamAnimation Animation
	{
		get => animation;
		set
		{
			animation = value;
			if (frame != null) {
				SetAnimation(animation);
			}
		}
	}

	[YuzuMember]
	[TangerineTooltip("Property responsible for displaying Sam's camera.")]
	public bool UseCamera
	{
		get => useCamera;
		set
		{
			useCamera = value;
			if (frame != null) {
				SetCameraVisibility(useCamera);
			}
		}
	}

	/// <summary>
	/// Auto by default, so LoadScene asks AutoSkinResolver unless a skin is set explicitly.
	/// </summary>
	private SamSkin skin = SamSkin.Auto;
	private SamAnimation animation = SamAnimation.Idle01;

	private bool useCamera;
	/// <summary>
	/// True only between the before and after Yuzu serialization hooks, during which Reload does
	/// nothing.
	/// </summary>
	private bool preventReloading;
	private Frame frame;
	/// <summary>
	/// The skin actually loaded, which can differ from Skin after Auto resolution or a fallback.
	/// </summary>
	private SamSkin loadedSkin;

	public SamWidget()
	{
		Awoke += Initialize;
	}

	[YuzuBeforeSerialization, YuzuBeforeDeserialization]
	private void BeforeSerialization() => preventReloading = true;

	[YuzuAfterSerialization, YuzuAfterDeserialization]
	private void AfterSerialization() => preventReloading = false;

	/// <summary>
	/// Consulted only for skins whose resources are not in the main bundle; a false result falls
	/// back to Default.
	/// </summary>
	public static Predicate<SamSkin> IsSkinResourcesAvailable;
	public static Func<SamSkin> AutoSkinResolver;


	private void Initialize(Node _)
	{
		// Unsubscribes itself so the scene is loaded once on Awoke; later loads come from Skin
		// changes or explicit Reload calls.
		Awoke -= Initialize;
		Reload();
	}

	public void Reload()
	{
		// A None skin leaves any already loaded frame in place.
		if (Skin == SamSkin.None) {
			return;
		}
		if (preventReloading) {
			return;
		}
		// The old frame is disposed and Update detached before loading, so only one frame and one
		// Update subscription exist.
		if (frame != null) {
			frame.UnlinkAndDispose();
			Updating -= Update;
		}
		frame = LoadScene(Skin);
		AddNode(frame);
		Updating += Update;
		// frame must be assigned first, because both calls index into it.
		SetAnimation(Animation);
		SetCameraVisibility(useCamera);
	}

	private Frame LoadScene(SamSkin skin)
	{
		if (skin == SamSkin.Auto) {
			if (AutoSkinResolver == null) {
				Logger.Error("[ALARM] AutoSkinResolver is not set!!!");
			} else {
				skin = AutoSkinResolver();
			}
		}
		// Also catches the case where AutoSkinResolver is missing or itself returns None or Auto.
		if (skin == SamSkin.None || skin == SamSkin.Auto) {
			skin = SamSkin.Default;
		}
		if (!skin.IsSkinResourcesInMainBundle() && !IsSkinResourcesAvailable(skin)) {
			skin = SamSkin.Default;
		}

		loadedSkin = skin;
		try {
			// The path uses the enum name; if loading throws, the exception is logged and the
			// Default scene is loaded instead.
			return Load<Frame>($"Shell/Sam/Skins/Sam_{skin}");
		} catch (Exception e) {
			Logger.WriteException(e);
			loadedSkin = SamSkin.Default;
			return Load<Frame>($"Shell/Sam/Skins/Sam_Default");
		}
	}

	private void SetCameraVisibility(bool value)
	{
		// A skin scene with its own camera node, named after loadedSkin, forces the generic camera
		// mesh and blink hidden whatever value is.
		if (frame.TryFind<Node>($"{loadedSkin}_Camera", out var _)) {
			frame["CameraMesh"].Visible = false;
			frame["CameraBlink"].Visible = false;
		} else {
			frame["CameraMesh"].Visible = value;
			frame["CameraBlink"].Visible = value;
		}
	}

	private void SetAnimation(SamAnimation animation)
	{
		var sam = frame["Sam"];
		// Uses the enum name as the marker id, and skips the run when that marker is already
		// running so it doesn't restart.
		if (sam.DefaultAnimation.RunningMarkerId != animation.ToString()) {
			sam.TryRunAnimation(animation.ToString());
		}
	}

	public override bool IsNotDecorated() => false;

	private void Update(float delta)
	{
		// Keeps the loaded frame filling this widget with its pivot centered: a Size of (200,100)
		// puts it at position (100,50).
		frame.Pivot = Vector2.Half;
		frame.Size = Size;
		frame.Rotation = Rotation;
		frame.Scale = Vector2.One;
		frame.Position = frame.Size * frame.Pivot * frame.Scale;
	}
}
