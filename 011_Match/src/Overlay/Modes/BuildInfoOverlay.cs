/*
 * Shows branch and commit as fixed text, the same on every frame.
 */
namespace Match.Overlay.Modes
{
	public class BuildInfoOverlay : OverlayMode
	{
		public BuildInfoOverlay() : base("BuildInfo")
		{
		}
		
		public override void Update(float delta)
		{
			AddInfoString("Branch: Unknown branch name");
			AddInfoString("Commit: 4df5e7907d");
		}
	}
}
