/*
 * Loads each flying object scene by resource type name once and caches it. Callers always get a
 * deep clone, including on the first load, so the cached template is never handed out.
 */
using System.Collections.Generic;
using Lime;
using Match.Components;

namespace Match.FlyingObjectAnimation
{
	
	public class FlyingObjectWidgetProvider
	{
		private readonly Dictionary<string, Widget> cache;

		public FlyingObjectWidgetProvider ()
		{
			cache = new Dictionary<string, Widget> ();
		}


		public Widget GetWidgetForResourceType (ResourceType type)
		{
			if (cache.ContainsKey (type.ToString ()))
				return cache [type.ToString ()].DeepCloneFast<Widget> ();

			var widget = Widget.Load<Widget> (string.Format ("Shell/UiScenes/FlyingObjects/Flying{0}", type.ToString ()));
			cache [type.ToString ()] = widget;

			return widget.DeepCloneFast<Widget> ();
		}
	}
}
