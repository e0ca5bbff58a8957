/*
 * Creates bullets for a reskinnable city from two prototypes, one normal and one hard. The
 * prototypes come from the city's own templates when both exist in the asset bundle, and from the
 * shared bullet assets otherwise. Each level's placeholder is replaced by a clone of the matching
 * prototype. Both prototypes are disposed once all the bullets exist.
 */
using Lime;
using Match.BuildYourIsland;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using System.Collections.Generic;
using System.Linq;

namespace Match.Bullets
{
	public class ReskinnableCityBulletsController : BulletsController
	{
		public ReskinnableCityConfig Config;
		public override Dictionary<string, Widget> Placeholders { get; set; } = new Dictionary<string, Widget>();
		public override BulletsDecorationController Decorations { get; } = new CommonBulletsDecorationController();

		private Button bulletProto;
		private Button hardBulletProto;

		protected override IEnumerator<object> CreateBulletsInternalTask()
		{
			string templatePath = $"Game/Levels/{Config.Id}/BulletTemplate";
			string hardBulletTemplatePath = $"Game/Levels/{Config.Id}/BulletHardTemplate";

			// Both templates must exist. If either one is missing, both prototypes come from the
			// shared assets.
			if (AssetBundle.Current.FileExists(templatePath + ".tan") && AssetBundle.Current.FileExists(hardBulletTemplatePath + ".tan"))
			{
				TaskResult<Button> asset = new TaskResult<Button>();
				yield return CreateBulletFromTemplate(templatePath, asset);
				bulletProto = asset.Value;
				asset = new TaskResult<Button>();
				yield return CreateBulletFromTemplate(hardBulletTemplatePath, asset);
				hardBulletProto = asset.Value;
			}
			else
			{
				var loader = new NodeAssetLoader<Button>(BulletsLoader.BulletAssetPath);
				yield return loader.LoadAsyncTask();
				bulletProto = loader.Asset;

				loader = new NodeAssetLoader<Button>(BulletsLoader.HardLevelBulletAssetPath);
				yield return loader.LoadAsyncTask();
				hardBulletProto = loader.Asset;
			}

			CreateBullets();

			bulletProto?.Dispose();
			bulletProto = null;
			hardBulletProto?.Dispose();
			hardBulletProto = null;
		}

		protected void CreateBullets()
		{
			for (int i = 0; i < levels.Count; i++)
			{
				var placeholder = Map.Root.TryFind<Widget>("Bullet_" + (i + 1));
				if (placeholder == null)
				{
					Logger.Write(LogLevel.FPS, $"(Reskinnable) Bullet for level {i + 1} not found.");
					// The first missing placeholder stops creation for all later levels.
					return;
				}
				// Only tier 0 decides whether a level is hard here.
				int tier = 0;
				bool isHard = levels.tier[tier][i].IsHard;
				SetupBullet(placeholder, i, isHard ? hardBulletProto : bulletProto);
			}
		}

		private void SetupBullet(Widget w, int level, Button proto)
		{
			ReskinnableCityBullet bullet = new ReskinnableCityBullet(proto.Clone<Button>(), w, new LevelIdentity(City, level), CityData);
			Bullets.Add(bullet);
			bullet.Clicked += BulletClicked;
		}

		private IEnumerator<object> CreateBulletFromTemplate(string templatePath, TaskResult<Button> asset)
		{
			// Builds a new button, moves the template's child nodes and default animation markers
			// into it, and then disposes the loaded template.
			var result = new Button();

			var loader = new NodeAssetLoader<Button>(templatePath, out AssetLoader<Button>.AssetResult assetBundleResult);
			yield return loader.LoadAsyncTask();

			using (var prepare = assetBundleResult.Asset)
			{
				// Nodes are always taken from the front, because unlinking removes each one from
				// the collection.
				while (prepare.Nodes.Count > 0)
				{
					var node = prepare.Nodes.First();
					node.Unlink();
					result.AddNode(node);
				}

				result.HitTestMethod = HitTestMethod.BoundingRect;

				while (prepare.DefaultAnimation.Markers.Count > 0)
				{
					var marker = prepare.DefaultAnimation.Markers.First();

					prepare.DefaultAnimation.Markers.Remove(marker);
					result.DefaultAnimation.Markers.Add(marker);
				}

				asset.Value = result;
			}
		}

		public void HideBullets()
		{
			// Alpha 0 hides the bullets while keeping them in place.
			foreach (var bullet in Bullets)
				bullet.Button.Color = new Lime.Color4(255, 255, 255, 0);
		}
	}
}
