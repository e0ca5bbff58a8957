/*
 * Keeps an ordered list of decorations that subclasses fill through AddDecoration. Init waits on
 * each decoration's Init in the order they were added, and Dispose disposes every one.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace Match.Bullets
{
	public class BulletsDecorationController : IEnumerable<BulletsDecoration>, IDisposable
	{
		private readonly List<BulletsDecoration> decorations = new List<BulletsDecoration>();

		public IEnumerator<object> Init(BulletsController bulletsController)
		{
			foreach (var decoration in decorations)
			{
				yield return decoration.Init(bulletsController);
			}
		}

		/// <summary>
		/// Matches the exact runtime type, so a subclass of T is not returned; gives null when
		/// nothing matches.
		/// </summary>
		public T GetDecorationOfType<T>() where T : BulletsDecoration => decorations.FirstOrDefault(d => d.GetType() == typeof(T)) as T;

		public IEnumerator<BulletsDecoration> GetEnumerator()
		{
			return decorations.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected void AddDecoration(BulletsDecoration decoration) => decorations.Add(decoration);

		public void Dispose()
		{
			foreach (var decoration in this)
			{
				decoration.Dispose();
			}
		}
	}
}
