namespace Match.ScreensAndDialogs.Map
{
	public class NapaWineValley : EventCityMap
	{
		public NapaWineValley() : base()
		{
			AfterLoad += OnAfterLoad;
		}

		private void OnAfterLoad()
		{
			// workaround for an iPhone 5 issue:
			// right now for event maps forcing min scale doesn't
			// prohibit scrolling outside of map boundaries
			Camera.ForcedMaxScale = 2f;
		}
	}
}
