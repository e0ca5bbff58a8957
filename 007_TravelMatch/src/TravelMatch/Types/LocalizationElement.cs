/*
 * On registration, runs the first animation marker named "@" plus the current language (or "@EN"
 * when no language is set), falling back to "@other".
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class LocalizationElement : NodeBehavior
	{
		protected override void OnRegister()
		{
			Apply();
		}

		public void Apply()
		{
			string[] vs = new[] {
				string.IsNullOrEmpty(Application.CurrentLanguage) ? "@EN" : "@" + Application.CurrentLanguage, "@other"
			};
			// Animations are searched in order, so an earlier animation's "@other" wins over a
			// later one's language marker.
			foreach (var animation in Owner.Animations) {
				foreach (string v in vs) {
					Marker m;
					if (animation.Markers.TryFind(v, out m)) {
						animation.Run(v);
						return;
					}
				}
			}
		}
	}
}
