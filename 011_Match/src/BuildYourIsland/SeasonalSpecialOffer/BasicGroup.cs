/*
 * Base for offer widget sections: holds the root widget and declares an asynchronous setup step
 * for subclasses.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
    public abstract class BasicGroup
    {
        public Widget Root { get; }

        public BasicGroup(Widget root)
        {
            Root = root;
        }

        public abstract IEnumerator<object> InitializeTask();
    }
}
