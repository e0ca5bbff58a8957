namespace Match.DecorativeEvents
{
	/// <summary>Tutorial layers for the event's scenes: a host from the screen-tutorial layer up gets the dialog tutorial layer, a lower one the screen tutorial layer.</summary>
	public static class Layers
	{
		public static class NodeLayers
		{
			public const int Level = (int)Layer.ScreenTutorial;
		}

		public const Layer TutorialLayer = Layer.DialogTutorial;
		public const Layer DialogTutorialLayer = Layer.ScreenTutorial;
	}
}
