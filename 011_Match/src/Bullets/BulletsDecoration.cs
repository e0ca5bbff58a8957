/*
 * Base for bullet decorations: Init stores the controller that later members read, and subclasses
 * add their own setup and disposal.
 */
using System;
using System.Collections.Generic;

namespace Match.Bullets
{
	public abstract class BulletsDecoration : IDisposable
	{
		protected BulletsController bulletsController;

		public abstract void Dispose();

		public virtual IEnumerator<object> Init(BulletsController bulletsController)
		{
			this.bulletsController = bulletsController;
			yield break;
		}
	}
}
