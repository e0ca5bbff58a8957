/*
 * On registration, or whenever Apply is called, passes the owning widget to the static
 * ApplySocialIco hook if one is set.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class SocialIco : NodeBehavior
	{
		public static System.Action<Node> ApplySocialIco;

		protected override void OnRegister()
		{
			Apply();
		}

		public void Apply()
		{
			ApplySocialIco?.Invoke(Owner);
		}
	}
}
