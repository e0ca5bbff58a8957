/*
 * Shows a monument statue's badge in a placeholder, together with its "obtained" text. The badge
 * scene is loaded asynchronously. The returned predicate completes at once if the scene is already
 * loaded. Otherwise it completes after waiting for the load and doing the same setup.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using System.Threading.Tasks;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class MonumentStatueBadgeGroup
	{
		public ShowHide ShowHideAni { get; }
		private Widget placeholder;
		public MonumentStatueBadgeGroup(Widget root)
		{
			placeholder = root["Placeholder"];
			ShowHideAni = new ShowHide(root);
			ShowHideAni.Hide(true);
		}

		public WaitPredicate SetupFor(MonumentStatue statue)
		{
			var loader = statue.GetReskinBadgeSceneLoader();
			loader.LoadAsync();
			return SetupFor(statue, loader);
		}

		public WaitPredicate SetupFor(MonumentStatue statue, NodeAssetLoader<Widget> loader)
		{
			// A loaded asset is set up immediately, and a completed predicate is returned.
			if(loader.IsLoaded)
			{
				using (var badge = loader.Asset)
				{
					SetupFor(statue, badge);
					return TaskExtensions.CompletedPredicate;
				}
			}
			else
			{
				// Polls until the load finishes, then sets up. The badge asset is disposed when
				// the using block ends, in both branches.
				return Lime.Task.WaitWhile(() => !loader.IsLoaded)
					.ContinueWith(() =>
					{
						using (var badge = loader.Asset)
						{
							SetupFor(statue, badge);
							return TaskExtensions.CompletedPredicate;
						}
					});
			}
		}

		public void SetupFor(MonumentStatue statue, Widget badge)
		{
			placeholder.ReplaceContentSafe(badge);
			((IText)placeholder["ObtainText"])
				.SetLocalizeArguments(statue.FormatObtainedText());
		}
	}
}
