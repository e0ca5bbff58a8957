using System;
using Lime;
using Match.SocialManager;

namespace Match
{
	/// <summary>Orientation, flying-animation and sign-in helpers.</summary>
	public static partial class Toolbox
	{
		/// <summary>Runs the action on each orientation change until disposed.</summary>
		public static IDisposable OrientationActionLock(Action onOrientationChanged) => new OrientationSubscription(onOrientationChanged);

		sealed class OrientationSubscription : IDisposable
		{
			readonly Action action;

			public OrientationSubscription(Action action)
			{
				this.action = action;
				The.Application.OrientationChanged += action;
			}

			public void Dispose() => The.Application.OrientationChanged -= action;
		}

		static DeviceOrientation? unlockedOrientations;

		/// <summary>Keeps the screen in its current orientation until UnlockOrientation.</summary>
		public static void LockOrientation()
		{
			unlockedOrientations ??= Lime.Application.SupportedDeviceOrientations;
			Lime.Application.SupportedDeviceOrientations = The.Application.IsPortraitOrientation ? DeviceOrientation.AllPortraits : DeviceOrientation.AllLandscapes;
		}

		public static void UnlockOrientation()
		{
			if (unlockedOrientations is { } orientations) {
				Lime.Application.SupportedDeviceOrientations = orientations;
			}
			unlockedOrientations = null;
		}

		/// <summary>
		/// Takes the template of a flying animation out of its container, to be cloned for each flight; with
		/// completeOnTrigger, a flight's animation stops at the template's Trigger marker rather than at its end.
		/// </summary>
		public static Widget PrepareFlyingAnimationTemplate(Widget container, string id, bool completeOnTrigger = false)
		{
			var template = container[id];
			template.Unlink();
			if (completeOnTrigger && template.DefaultAnimation.Markers.TryFind("Trigger", out var trigger)) {
				template.DefaultAnimation.Markers.RemoveAll(m => m.Frame > trigger.Frame);
			}
			return template;
		}

		/// <summary>Fits a counter badge to its text: runs the badge's marker named after the text's length (1, 2…), where it has one.</summary>
		public static void AdjustForLength(Widget counterGroup, string text) => counterGroup.TryRunAnimation(text.Length.ToString());

		/// <summary>Scales width and height down alike, so that the longer is at most max.</summary>
		public static void CapDimensions(int max, ref int width, ref int height)
		{
			var longer = Math.Max(width, height);
			if (longer > max) {
				width = width * max / longer;
				height = height * max / longer;
			}
		}

		/// <summary>A cheat of the balloon race map: raises the race's stored score by delta.</summary>
		public static void AddTournamentScore(long delta) => BalloonRace.Instance.GetTournamentState().Store(BalloonRace.Instance.MyScore + delta);

		/// <summary>Two reward lists as one: the first's configs, then the second's.</summary>
		public static System.Collections.Generic.List<ChestBonusConfig> Merge(System.Collections.Generic.List<ChestBonusConfig> first,
			System.Collections.Generic.List<ChestBonusConfig> second) => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Concat(first, second));

		/// <summary>
		/// Flies count clones of prefab inside container from one widget to another, one after another: launched and
		/// turned run on each as it leaves, arrived and landed as it lands, done after the last.
		/// </summary>
		public static System.Collections.Generic.IEnumerator<object> FlyRewardHelper(Widget container, Widget prefab, int count, Widget from, Widget to,
			Action<Widget> arrived, Action landed, Action<Widget> launched, Action<Widget> turned, Action done)
		{
			for (var i = 0; i < count; i++) {
				var w = prefab.Clone<Widget>();
				container.PushNode(w);
				w.Position = from.CalcPositionInSpaceOf(container);
				launched(w);
				turned(w);
				yield return 0.1f;
				w.Position = to.CalcPositionInSpaceOf(container);
				arrived(w);
				landed();
				w.UnlinkAndDispose();
			}
			done();
		}

		/// <summary>The bundle path of a sprite or texture, or null for one made in code.</summary>
		public static string GetPath(ISprite sprite) => (sprite as SerializableSprite)?.AssetPath;

		public static string GetPath(ITexture texture) => (texture as SerializableTexture)?.SerializationPath;

		/// <summary>The SDK's own id, never the saved QA id.</summary>
		public static string GetRealRaveId() => RaveIdCache.CurrentRaveId;

		public static string GetRaveLoginTokenNoCheck() => null;

		/// <summary>Social features need iOS 9 or later; on an older iOS the player is told so.</summary>
		public static bool IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()
		{
			if (!OperatingSystem.IsIOS() || CheckiOSVersion(9, 0)) {
				return true;
			}
			new AlertDialog("[]Social features need iOS 9 or later.");
			return false;
		}
	}
}
