/*
 * Declares two private data holders for GameScreen: a chain's start position, fire count and
 * score, and a fire link that points to its next links.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen;

public abstract partial class GameScreen
{
	private class Chain
	{
		public IntVector2 InitialPosition;
		public int Fires;
		public int Score;
	}

	private class FireLink
	{
		public BonusType Type;
		public IntVector2 Position;
		public int Score;
		public List<FireLink> NextLinks;
	}
}
