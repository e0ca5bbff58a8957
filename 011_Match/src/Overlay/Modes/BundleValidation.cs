/*
 * Summarises bundle validation results fetched through the supplied callback each frame. It lists
 * bundles with errors in orange and bundles with warnings in yellow, or shows a single green line
 * when no bundle has either.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Testing.BundleValidation;

namespace Match.Overlay.Modes
{
	public class BundleValidation : OverlayMode
	{
		/// <summary>
		/// Called on every Update, so the lines follow whatever the callback returns at that
		/// moment.
		/// </summary>
		private Func<IEnumerable<ValidationResult>> getResults;

		public BundleValidation(Func<IEnumerable<ValidationResult>> getResults) : base("BundleValidation")
		{
			this.getResults = getResults;
		}

		public override void Update(float delta)
		{
			var failedBundles = new List<string>();
			var warningsBundles = new List<string>();
			var total = 0;
			
			foreach (var results in getResults())
			{
				total += 1;
				// A bundle with both errors and warnings lands in both lists.
				if (!results.NoErrors())
				{
					failedBundles.Add(results.ValidationTargetName);
				}
				
				if (!results.NoWarnings())
				{
					warningsBundles.Add(results.ValidationTargetName);
				}
			}
			AddInfoString($"Validated {total - 1} bundles");
			if (failedBundles.Count == 0 && warningsBundles.Count == 0)
			{
				AddInfoString("Everything is fine", Color4.Green, Color4.Transparent);
				// Returning here skips both section headers.
				return;
			}

			// Each section appears only when it has entries.
			if (failedBundles.Count != 0)
			{
				AddInfoString("FAILED BUNDLES:", Color4.Black, Color4.Red);
				foreach (var failedBundle in failedBundles)
				{
					AddInfoString(failedBundle, Color4.Orange, Color4.Transparent);
				}
			}
			
			if (warningsBundles.Count != 0)
			{
				AddInfoString("BUNDLES WITH WARNINGS:", Color4.Black, Color4.Orange);
				foreach (var failedBundle in warningsBundles)
				{
					AddInfoString(failedBundle, Color4.Yellow, Color4.Transparent);
				}
			}
		}
	}
}
