using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// Runs the reskin menu from the spot or monument it was opened on; CurrentReskinable is the one last chosen.
	/// </summary>
	public class ReskinMenuController : SwitchControllerManager
	{
		private readonly IslandMapDialog map;
		private readonly IReskinable reskinable;
		private readonly TaskResult<bool> isConfirmed;

		public IReskinable CurrentReskinable { get; set; }

		public ReskinMenuController(IslandMapDialog map, IReskinable reskinable, TaskResult<bool> isConfirmed)
		{
			this.map = map;
			this.reskinable = reskinable;
			this.isConfirmed = isConfirmed;
			CurrentReskinable = reskinable;
		}

		protected override SwitchController GetInitialController()
		{
			switch (reskinable) {
				case Spot spot:
					return new SpotReskinController(this, map, spot, isConfirmed);
				case Monument monument:
					return new MonumentReskinController(this, map, monument, isConfirmed);
				default:
					return null;
			}
		}
	}
}
