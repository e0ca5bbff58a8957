/*
 * Loads per-city pin settings and pin textures for the global map and answers lookups by city or
 * by CityInfo. InitializeTask must finish before any Get call, or the lookups throw. It loads the
 * config once, creates a texture for each distinct override path across every PinState, and
 * registers one default texture for each of five states. Lookups for a dummy CityInfo or a city
 * where NotUsingPin is true get no config. For textures, a dummy CityInfo gets the default, while
 * a NotUsingPin city gets null. Dispose and the finalizer release every texture once.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Match.ConfigParser;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match
{
    public sealed class PinsConfigManager : IDisposable
    {
        /// <summary>
        /// This private exception is thrown by Get and GetPinTexture when they are called before
        /// InitializeTask has set pinConfigs.
        /// </summary>
        private class PinsConfigNotLoadedBeforeUseException : Exception
        {
            public PinsConfigNotLoadedBeforeUseException(string message) : base(message){}
        }

        public bool IsLoaded { get; private set; }
        public const string ConfigPath = "Shell/GlobalMap/Pins.config";

        /// <summary>
        /// Texture cache keyed by path. Cities whose configs share a path share a single texture
        /// instance.
        /// </summary>
        private readonly Dictionary<string, SerializableTexture> textures = new Dictionary<string, SerializableTexture>();
        private readonly Dictionary<PinState, SerializableTexture> defaultTextures = new Dictionary<PinState, SerializableTexture>();
        private Dictionary<City, PinConfig> pinConfigs;
        private bool disposed = false;

        /// <summary>
        /// A dummy CityInfo has no config, so it returns false with a null result.
        /// </summary>
        public bool TryGet(CityInfo cityInfo, out PinConfig config)
        {
            if (cityInfo is DummyCityInfo )
            {
                config = null;
                return false;
            }
            return TryGet(cityInfo.City, out config);
        }
        
        public bool TryGet(City city, out PinConfig config)
        {
            config = Get(city);
            return config != null;
        }

        public PinConfig Get(CityInfo cityInfo)
        {
            if (cityInfo is DummyCityInfo)
            {
                return null;
            }
            return Get(cityInfo.City);
        }
        
        public PinConfig Get(City city)
        {
            if (pinConfigs == null)
            {
                throw new PinsConfigNotLoadedBeforeUseException("Pins config not loaded before get pin config");
            }

            // A city is missing from the result if it does not use a pin or has no entry in the
            // loaded dictionary.
            if (!city.NotUsingPin() && pinConfigs.TryGetValue(city, out var result))
            {
                return result;
            }
            return null;
        }
        
        public bool TryGetPinTexture(CityInfo cityInfo, PinState state, out SerializableTexture config)
        {
            if (cityInfo is DummyCityInfo)
            {
                // The out value is the default texture for the state, yet the method returns
                // false. A caller that checks only the return value never sees that texture.
                config = defaultTextures[state];
                return false;
            }
            return TryGetPinTexture(cityInfo.City, state, out config);
        }
        
        public bool TryGetPinTexture(City city, PinState state, out SerializableTexture config)
        {
            config = GetPinTexture(city, state);
            return config != null;
        }

        public SerializableTexture GetPinTexture(CityInfo cityInfo, PinState state)
        {
            if (cityInfo is DummyCityInfo)
            {
                return defaultTextures[state];
            }
            return GetPinTexture(cityInfo.City, state);
        }
        
        /// <summary>
        /// Only the five states added in InitializeTask exist in defaultTextures. Indexing with any
        /// other state throws KeyNotFoundException.
        /// </summary>
        public SerializableTexture GetPinTexture(City city, PinState state)
        {
            if (pinConfigs == null)
            {
                throw new PinsConfigNotLoadedBeforeUseException("Pins config not loaded before get pin texture");
            }

            if (city.NotUsingPin())
            {
                return null;
            }

            if (pinConfigs.TryGetValue(city, out var config) && config.HasOverrideTextures)
            {
                var path = config.GetTexturePath(state);
                // The lookup succeeds because InitializeTask created a texture for every PinState
                // path of every config with override textures.
                return textures[path];
            }
            return defaultTextures[state];
        }

        public IEnumerator<object> InitializeTask()
        {
            // A second call returns at once, which keeps the default texture registrations below
            // from running twice.
            if (pinConfigs != null)
            {
                yield break;
            }
            
            if (!AssetBundle.Current.FileExists(ConfigPath))
            {
                throw new FileNotFoundException();
            }
            
            using (var fileStream = AssetBundle.Current.OpenFile(ConfigPath))
            {
                // The config is parsed on a background Task while the coroutine checks each frame.
                // The stream stays open inside the using block until the parse completes, and
                // Result rethrows any parse failure.
                var loadStreamTask = GenericConfigLoader<Dictionary<City, PinConfig>>.LoadFromStreamAsync(fileStream, ConfigPath);
                yield return Lime.Task.WaitWhile(() => !loadStreamTask.IsCompleted);
                pinConfigs = loadStreamTask.Result;

                // Textures are created for every PinState, not just the states in use, so later
                // lookups by path cannot miss.
                foreach (var config in pinConfigs.Values.Where(c => c.HasOverrideTextures))
                {
                    foreach (PinState state in Enum.GetValues(typeof(PinState)))
                    {
                        var path = config.GetTexturePath(state);
                        if (!textures.ContainsKey(path))
                        {
                            textures.Add(path, new SerializableTexture(path));
                        }
                    }
                }
                
                defaultTextures.Add(PinState.Completed, new SerializableTexture("Shell/GlobalMap/PinRed"));
                defaultTextures.Add(PinState.Play, new SerializableTexture("Shell/GlobalMap/PinPlay"));
                defaultTextures.Add(PinState.Unlocked, new SerializableTexture("Shell/GlobalMap/Pin"));
                defaultTextures.Add(PinState.UnlockedPromoCooldown, new SerializableTexture("Shell/GlobalMap/PinPromoPlay"));
                defaultTextures.Add(PinState.UnlockedPromo, new SerializableTexture("Shell/GlobalMap/PinPromo"));
                
                // IsLoaded becomes true only after all configs and textures are registered.
                IsLoaded = true;
            }
        }

        #region destructor/dispose
        
        /// <summary>
        /// The disposed flag makes repeated calls, or the finalizer after Dispose, do nothing.
        /// </summary>
        private void DisposeInternal()
        {
            if (disposed)
            {
                return;
            }

            foreach (var texture in textures)
            {
                texture.Value.Dispose();
            }

            foreach (var texture in defaultTextures)
            {
                texture.Value.Dispose();
            }

            disposed = true;
        }

        ~PinsConfigManager()
        {
            DisposeInternal();
        }
        
        public void Dispose()
        {
            DisposeInternal();
            // Finalization is suppressed once Dispose has released the textures.
            GC.SuppressFinalize(this);
        }        

        #endregion
    }
}
