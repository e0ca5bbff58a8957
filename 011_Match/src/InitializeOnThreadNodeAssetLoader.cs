/*
 * Loads a node of type T inside BeginLoadAsset and runs the optional InitializeOnLoaderThread
 * callback on it before handing it to EndLoadAsset.
 */
using System;
using Lime;

namespace Match
{
    public class InitializeOnThreadNodeAssetLoader<T> : NodeAssetLoader<T> where T : Node
    {
        public Action<T> InitializeOnLoaderThread;
        
        public InitializeOnThreadNodeAssetLoader(string path) : base(path)
        {
        }

        protected override void BeginLoadAsset()
        {
            var asset = Node.Load<T>(Path, silent: false);

            InitializeOnLoaderThread?.Invoke(asset);

            EndLoadAsset(ref asset);
        }
    }
}
