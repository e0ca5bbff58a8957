/*
 * Wraps the resource bar widget with an isShown flag, so the show and hide animations run only
 * when the state changes. TryShow also lifts the bar to layer 24 and resets the boosts collect
 * animation. The flag changes only after the animation finishes.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Events
{
	internal class ConversionOfferResourceBar
	{
		private readonly Widget root;
		private bool isShown;

		public ConversionOfferResourceBar(Widget root)
		{
			this.root = root;
		}

		public IEnumerator<object> TryShow()
		{
			if (isShown)
			{
				yield break;
			}
			root.Layer = 24;
			root["Boosts"].RunAnimation("Def", "CollectAni");
			yield return root.RunAnimation("Show", "ShowHide");
			isShown = true;
		}

		public IEnumerator<object> TryHide()
		{
			if (!isShown)
			{
				yield break;
			}
			yield return root.RunAnimation("Hide", "ShowHide");
			isShown = false;
		}

		public IEnumerator<object> RunBoostsCollectedAni()
		{
			yield return root["Boosts"].RunAnimation("Run", "CollectAni");
		}

		public IEnumerator<object> RunCoinsCollectedAni()
		{
			yield return root["Coins"].RunAnimation("Run", "CollectAni");
		}
	}
}
