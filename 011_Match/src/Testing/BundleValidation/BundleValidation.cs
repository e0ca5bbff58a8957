/*
 * Checks every file of an asset bundle by loading, parsing, showing or playing it, and collects
 * problems as messages in a shared ValidationResult. The DLCBundle overload opens the bundle and
 * hands it to the AssetBundle overload. That overload turns off missing-asset alerts and saves
 * audio volumes, then on the asset thread pool narrows the application's bundle set to the target
 * bundle plus the "Data" bundle and dispatches each file by its extension. Visual and sound checks
 * run on the main thread while the worker blocks on a ManualResetEvent until they finish; parsing
 * checks go through CheckOnMainThread. Bundles, volumes and alerts are restored in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using Lime;
using System;
using TravelMatch.Types;
using TravelMatch.Types.Configs;
using Match.ScreensAndDialogs.Map;
using Match.ReskinnableCity;
using static Match.ExclusiveBackpack;
using static Match.DecorativeEvents.DecorativeEvent;
using static Match.DecorativeEventsLite.DecorativeEventLite;
using Threading = System.Threading;
using System.Linq;
using Match.ConfigParser;

namespace Match.Testing.BundleValidation
{
	public static class BundleValidation
	{
		/// <summary>
		/// Built-in bundles skip the disk check, and only external ones must exist at their path. A
		/// missing file or a failed open records an Error and ends the task without validating
		/// anything. Otherwise the opened bundle is passed on by yielding the other overload's
		/// enumerator.
		/// </summary>
		public static IEnumerator<object> ValidateBundleTask(DLCBundle dlcBundle, BundleValidationConfig config, TaskResult<ValidationResult> taskResult)
		{
			var path = dlcBundle.GetFilePath();
			if (!dlcBundle.IsBuiltIn && !File.Exists(path)) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, $"File not found {path}"));
				yield break;
			}

			AssetBundle bundle;
			try {
				bundle = dlcBundle.Open();
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, $"Failed to load bundle {path} : {e}"));
				yield break;
			}

			yield return ValidateBundleTask(bundle, config, taskResult);
		}


		public static IEnumerator<object> ValidateBundleTask(AssetBundle bundle, BundleValidationConfig config, TaskResult<ValidationResult> taskResult)
		{
			try {
				// Missing texture, audio and attachment alerts stay off for the whole run and are
				// switched back on by the outer finally, after the pool work has ended.
				SetupExtraLogging(false);
				// Volumes are captured before the worker starts and restored in the worker's own
				// finally.
				var savedSoundSettings = PrepareSoundsForValidation();
				// Yielding here holds the task until the queued work returns, so the outer finally
				// cannot run while files are still being checked.
				yield return AssetLoader.ThreadPool.EnqueueWorkAndWait(() => {
					AssetBundle.SetCurrent(Application.Bundle);
					AssetBundle userBundle = null;
					foreach (var b in Application.Bundle.GetBundles()) {
						// The user bundle is the first packed bundle whose file name without
						// extension is "Data".
						if (b is PackedAssetBundle && Path.GetFileNameWithoutExtension((b as PackedAssetBundle).Path) == "Data") {
							userBundle = b;
							break;
						}
					}
					var filteredBundles = new List<AssetBundle>() { bundle };
					// The target bundle always comes first, and "Data" is added only when it is a
					// different bundle, so it is never listed twice.
					if (userBundle != null && bundle != userBundle) {
						filteredBundles.Add(userBundle);
					}

					// While the lock is held, only these bundles are visible, so external
					// references resolve against the target or "Data" alone; prevBundles is put
					// back at the finally below.
					Application.Bundle.ChangeBundlesAndLockAttach(filteredBundles, out var prevBundles);
					try {
						// Files are counted once and then iterated from an array snapshot. The
						// progress counter starts at 0, so with 5 files the log shows 0/5 through
						// 4/5.
						var totalItems = bundle.EnumerateFiles().Count();
						var currentItem = 0;

						foreach (var path in bundle.EnumerateFiles().ToArray()) {
							Logger.Write($"Processing file ({currentItem++}/{totalItems}) : {path}");
							var extension = Path.GetExtension(path);
							switch (extension) {
								case ".tan":
								case ".t3d":
									if (config.ValidateScenes) {
										ValidateScene(path, taskResult);
									}
									break;
								case ".sprite":
									if (config.ValidateSprites) {
										ValidateSprite(path, config.TextureShowFrames, taskResult);
									}
									break;
								case ".png":
								case ".jpg":
								case ".dds":
								case ".ktx":
								case ".pvr":
									if (config.ValidateAtlases) {
										ValidateAtlas(path, config.TextureShowFrames, taskResult);
									}
									break;
								case ".sound":
									if (config.ValidateSounds) {
										ValidateSound(path, config.SoundSpeed, taskResult);
									}
									break;
								case ".txt":
								case ".levels":
								case ".json":
									if (config.ValidateConfigs) {
										ValidateTextFile(path, bundle, taskResult);
									}
									break;
								case ".config":
									if (config.ValidateConfigs) {
										ValidateConfig(path, bundle, taskResult);
									}
									break;
								case ".ogv":
									if (config.ValidateMovies) {
										ValidateMovie(path, config.TextureShowFrames, taskResult);
									}
									break;
								case ".texture":
									// Texture parameter files are checked when either atlas or
									// sprite validation is on.
									if (config.ValidateAtlases || config.ValidateSprites) {
										ValidateTextureParams(path, taskResult);
									}
									break;
								case ".scenario":
									if (config.ValidateByiScenarios) {
										ValidateByiScenarios(path, taskResult);
									}
									break;
								case ".tft":
									if (config.ValidateByiScenarios) {
										ValidateFont(path, taskResult);
									}
									break;
								case ".msh":
									if (config.Validate3DModels) {
										ValidateModel3D(path, taskResult);
									}
									break;
								default:
									taskResult.Value.AddUniqueMessage(new ValidationMessage(MessageCategory.Warning, $"Unknown file format {extension}, skip validation"));
									break;
							}
						}
					} catch (Exception e) {
						// Each validator catches its own failures, so this catch records one Error
						// only for what escapes them, and it stops the remaining files.
						taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, $"Validation failed: {e}"));
					} finally {
						Application.Bundle.ChangeBundlesAndUnlockAttach(prevBundles);
						RestoreSoundSettings(savedSoundSettings);

					}
				});
			} finally {
				SetupExtraLogging(true);
			}
		}

		private static void SetupExtraLogging(bool value)
		{
			Application.ShowAlertOnMissingTexture = value;
			Application.ShowAlertOnMissingAudio = value;
			Application.ShowBundleAttachmentAlerts = value;
		}

		/// <summary>
		/// Loads the scene by its path without extension and collects every descendant node that
		/// names external contents. Each reference is resolved and looked up in the narrowed bundle
		/// set, and an unresolved one is recorded only as Info. A scene that fails to load records
		/// an Error and skips the reference check.
		/// </summary>
		static void ValidateScene(string path, TaskResult<ValidationResult> taskResult)
		{
			List<Node> externalNodes = new List<Node>();
			try {
				foreach (var node in Node.Load(Path.ChangeExtension(path, null)).DescendantsOf<Node>()) {
					if (!node.ContentsPath.IsNullOrWhiteSpace()) {
						externalNodes.Add(node);
					}
				}
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to load scene : " + path + " : " + e.Message));
				return;
			}

			foreach (var node in externalNodes) {
				var realPath = Node.ResolveScenePath(node.ContentsPath);
				if (realPath == null || !Application.Bundle.FileExists(realPath)) {
					taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Info, $"External path neither in Data not in current bundle : {node.ContentsPath} : {node}"));
				}
			}
		}

		static void ValidateSprite(string path, int showFrames, TaskResult<ValidationResult> taskResult)
		{
			try {
				var spriteData = The.Persistence.ReadFromCurrentBundle<SpriteData>(path);
				// The atlas path is taken from the serialized texture with leading slashes
				// removed, so the file lookup is relative to the bundle root.
				var textureSerializationPath = (spriteData.AtlasTexture as SerializableTexture).SerializationPath.TrimStart('/');
				using (var texture = new Texture2D()) {
					// The flag starts true and the load callback clears it; any call of that
					// callback is treated as a missing texture.
					bool didMissingTextureTriggered = true;
					texture.LoadImage(textureSerializationPath, _ =>
					{
						didMissingTextureTriggered = false;
					});
					if (!didMissingTextureTriggered) {
						throw new Exception("Texture missing");
					}

					// The loaded texture replaces the serialized one before the sprite is built.
					// The using block disposes it only after CheckSprite returns, which happens
					// once the frames have been shown.
					spriteData.AtlasTexture = texture;
					CheckSprite(new Sprite(spriteData), showFrames);
				}
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to load image : " + path + " : " + e.Message));
			}
		}

		/// <summary>
		/// A loose image file is loaded by its path without extension and wrapped in a rectangular
		/// sprite that covers the whole texture, using the same missing-texture flag as
		/// ValidateSprite.
		/// </summary>
		static void ValidateAtlas(string path, int showFrames, TaskResult<ValidationResult> taskResult)
		{
			try {
				using (var texture = new Texture2D()) {
					bool didMissingTextureTriggered = true;
					texture.LoadImage(Path.ChangeExtension(path, null), _ =>
					{
						didMissingTextureTriggered = false;
					});
					if (!didMissingTextureTriggered) {
						throw new Exception("Texture missing");
					}

					CheckSprite(new Sprite(SpriteData.CreateRectangularFromTexture(texture)), showFrames);
				}
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to load image : " + path + " : " + e.Message));
			}
		}

		static void ValidateSound(string path, int soundSpeed, TaskResult<ValidationResult> taskResult)
		{
			try {
				CheckSound(soundSpeed, Path.ChangeExtension(path, null));
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed play sound : " + path + " : " + e.Message));
			}
		}

		static void ValidateMovie(string path, int showFrames, TaskResult<ValidationResult> taskResult)
		{
			try {
				CheckMovie(Path.ChangeExtension(path, null), showFrames);
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to play movie : " + path + " : " + e.Message));
			}
		}

		/// <summary>
		/// For a .texture parameters file, the only check is that an image with the same base path
		/// can be located in the current bundle set.
		/// </summary>
		static void ValidateTextureParams(string path, TaskResult<ValidationResult> taskResult)
		{
			try {
				if (!Texture2D.TryLocateTextureInCurrentBundle(Path.ChangeExtension(path, null), out string foundPath)) {
					throw new Exception("Associated image file not found");
				}
			} catch (Exception e) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to validate texture parameters : " + path + " : " + e.Message));
			}
		}

		/// <summary>
		/// Every line is read so that the whole file is opened and decoded on the main thread. An
		/// exception from that is returned by CheckOnMainThread and recorded as an Error.
		/// </summary>
		static void ValidateTextFile(string path, AssetBundle bundle, TaskResult<ValidationResult> taskResult)
		{
			var result = CheckOnMainThread(() => {
				using (var stream = bundle.OpenFile(path, FileMode.Open))
				using (var reader = new StreamReader(stream)) {
					while (reader.ReadLine() != null) { }
				}
			});

			if (result != null) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to read text : " + path + " : " + result.Message));
			}
		}

		/// <summary>
		/// The loader type is chosen from the file name without extension, for example "Map.config"
		/// parses as MapConfig. An unknown name adds its own Error and does not throw, so no second
		/// "Failed to parse" message follows.
		/// </summary>
		static void ValidateConfig(string path, AssetBundle bundle, TaskResult<ValidationResult> taskResult)
		{
			var result = CheckOnMainThread(() => {
				switch (Path.GetFileNameWithoutExtension(path)) {
					case "So": {
						using (var inputStream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<List<SoConfig>>.LoadFromStream(inputStream, path);
						}
						break;
					}
					case "Kb": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<List<ScreensAndDialogs.Map.KeyBuildingConfig>>.LoadFromStream(stream, path);
						}
						break;
					}
					case "Map": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<MapConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "Collectibles": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<OrderedDictionary<string, CollectibleMetadata>>.LoadFromStream(stream, path);
						}
						break;
					}
					case "Puzzle": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<PuzzleEventStaticCityConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "Reskinnable": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<ReskinnableCityConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "Backpack": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<ExclusiveBackpackStaticConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "Decorative": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<DecorativeEventStaticConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "DecorativeLite": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<DecorativeEventLiteStaticConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "MarbleEvent": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<MarbleEvent.MarbleEventStaticConfig>.LoadFromStream(stream, path);
						}
						break;
					}
					case "PuzzleEvents": {
						using (var stream = bundle.OpenFile(path, FileMode.Open)) {
							GenericConfigLoader<Dictionary<string, List<string>>>.LoadFromStream(stream, path);
						}
						break;
					}
					default: {
						taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Unknown config file type : " + path));
						break;
					}
				}
			});

			if (result != null) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to parse config : " + path + " : " + result.Message));
			}
		}

		static void ValidateByiScenarios(string path, TaskResult<ValidationResult> taskResult)
		{
			var result = CheckOnMainThread(() => {
				// The scenario name drops the folder and the extension; for example
				// "Narrative/Scenarios/Intro.scenario" becomes "Intro" before it is loaded
				// synchronously.
				Narrative.ScenarioManager.GetScenarioLoader(Path.ChangeExtension(path, null).Replace("Narrative/Scenarios/", "")).LoadSync();
			});

			if (result != null) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to read BYI scenario : " + path + " : " + result.Message));
			}
		}

		static void ValidateFont(string path, TaskResult<ValidationResult> taskResult)
		{
			var result = CheckOnMainThread(() => {
				// For example, "Fonts/Main.tft" becomes "Main". Indexing the pool loads that font,
				// and any exception from the load becomes the returned error.
				var fontPath = Path.ChangeExtension(path, null).Replace("Fonts/", "");
				var _ = FontPool.Instance[fontPath];
			});

			if (result != null) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to read font : " + path + " : " + result.Message));
			}
		}

		static void ValidateModel3D(string path, TaskResult<ValidationResult> taskResult)
		{
			var result = CheckOnMainThread(() => {
				Lime.Model3D.MeshData.Load(Path.ChangeExtension(path, null));
			});

			if (result != null) {
				taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to read Model3D : " + path + " : " + result.Message));
			}
		}

		/// <summary>
		/// The image is built on the worker on layer 99 and then pushed onto the world on the main
		/// thread. Its task lets showFrames updates pass, releases the waiting worker from a render
		/// callback and disposes the image. With showFrames 0, the release is requested on the
		/// task's first step.
		/// </summary>
		static void CheckSprite(ISprite sprite, int showFrames)
		{
			var manualResetEvent = new Threading.ManualResetEvent(false);
			var image = new Image(sprite);
			image.Layer = 99;

			Application.InvokeOnMainThread(() => {
				The.World.PushNode(image);
				image.CenterOnParent();

				image.Tasks.Add(Task());

				IEnumerator<object> Task()
				{
					for (int i = 0; i < showFrames; i++) {
						yield return null;
					}

					Window.Current.InvokeOnRendering(() => manualResetEvent.Set());
					image.UnlinkAndDispose();
				}
			});

			manualResetEvent.WaitOne();
		}

		/// <summary>
		/// Starts the sound on the main thread in the Effects group at playSpeed and subscribes to
		/// AudioMissing. A world task waits for loading to end and then for playback to stop, then
		/// releases the worker and unsubscribes. A missing sound is only logged and is not added to
		/// the result.
		/// </summary>
		static void CheckSound(int playSpeed, string path)
		{
			var resetEvent = new Threading.ManualResetEvent(false);
			Sound sound = null;

			Application.InvokeOnMainThread(() => {
				AudioSystem.AudioMissing += AudioSystem_AudioMissing;
				sound = AudioSystem.Play(path, AudioChannelGroup.Effects, false, 0.5f, 0.0f, false, 1.0f, 0.0f, playSpeed);
				The.World.Tasks.Add(UpdateTask());
			});

			resetEvent.WaitOne();
			void AudioSystem_AudioMissing(string p)
			{
				if (path == p) {
					Logger.Write("[ERROR][VALIDATE_BUNDLES]: sound missed {0}", path);
				}
			}

			IEnumerator<object> UpdateTask()
			{
				yield return null;
				yield return Task.WaitWhile(() => sound.IsLoading);
				yield return null;
				yield return Task.WaitWhile(() => !sound.IsStopped);
				resetEvent.Set();

				AudioSystem.AudioMissing -= AudioSystem_AudioMissing;
			}
		}

		/// <summary>
		/// Follows the CheckSprite pattern: the movie plays on layer 99 for showFrames updates,
		/// then releases the worker from a render callback and is disposed.
		/// </summary>
		static void CheckMovie(string path, int showFrames)
		{
			var manualResetEvent = new Threading.ManualResetEvent(false);
			var movie = new Movie();
			movie.Path = path;
			movie.Layer = 99;

			Application.InvokeOnMainThread(() => {
				The.World.PushNode(movie);
				movie.Play();
				movie.CenterOnParent();

				movie.Tasks.Add(Task());

				IEnumerator<object> Task()
				{
					for (int i = 0; i < showFrames; i++) {
						yield return null;
					}

					Window.Current.InvokeOnRendering(() => manualResetEvent.Set());
					movie.UnlinkAndDispose();
				}
			});

			manualResetEvent.WaitOne();
		}

		/// <summary>
		/// Runs the action on the main thread and blocks the calling worker until it has run. It
		/// returns the exception thrown by the action or by the dispatch and wait, and null on
		/// success.
		/// </summary>
		static Exception CheckOnMainThread(Action mainThreadAction)
		{
			Exception outputException = null;
			try {
				Threading.ManualResetEvent resetEvent = new Threading.ManualResetEvent(false);
				Application.InvokeOnMainThread(() => {
					try {
						mainThreadAction();
					} catch (Exception e) {
						outputException = e;
					}
					resetEvent.Set();
				});
				resetEvent.WaitOne();
			} catch (Exception e) {
				outputException = e;
			}

			return outputException;
		}

		/// <summary>
		/// Stops all playback and records every channel group's volume before raising it to 1, so
		/// each group has an entry for RestoreSoundSettings to index.
		/// </summary>
		static Dictionary<AudioChannelGroup, float> PrepareSoundsForValidation()
		{
			AudioSystem.StopAll();
			var savedSettings = new Dictionary<AudioChannelGroup, float>();
			foreach (var group in Toolbox.GetEnumValues<AudioChannelGroup>()) {
				savedSettings[group] = AudioSystem.GetGroupVolume(group);
				AudioSystem.SetGroupVolume(group, 1f);
			}
			return savedSettings;
		}

		static void RestoreSoundSettings(Dictionary<AudioChannelGroup, float> settings)
		{
			foreach (var group in Toolbox.GetEnumValues<AudioChannelGroup>()) {
				AudioSystem.SetGroupVolume(group, settings[group]);
			}
		}
	}
}
